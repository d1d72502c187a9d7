// Stand-in for the HeroCraft SDK tools: text conversion and the SDK's pop-up (written to the log).
using UnityEngine;

namespace HeroCraftSDK.Tools
{
    public static class Convert
    {
        public static byte[] StringToByteArray(string text)
        {
            return text == null ? null : System.Text.Encoding.UTF8.GetBytes(text);
        }

        public static string ByteArrayToString(byte[] bytes)
        {
            return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
        }
    }
}

public static class HCSDKGUI
{
    public static void ShowPopUp(string text)
    {
        Debug.Log("HCSDK pop-up: " + text);
    }
}
