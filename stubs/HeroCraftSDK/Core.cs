// Stand-in for the HeroCraft SDK core and device calls: start-up is logged, the device answers for this machine.
using UnityEngine;

namespace HeroCraftSDK.API
{
    public static class Core
    {
        public static void Initialize(string key, bool debug, int store, int partner, int game, bool ads, bool logs)
        {
            Debug.Log("HeroCraftSDK: initialized for game " + game);
        }
    }

    public static class Device
    {
        public struct ConnectionInfo
        {
            public bool connected;
            public string type;
            public string subtype;
        }

        /// <summary>
        /// No application manifest here, so no metadata.
        /// </summary>
        public static string GetManifestMetadata(string key)
        {
            return null;
        }

        public static ConnectionInfo ConnectionInfoType()
        {
            bool connected = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            return new ConnectionInfo { connected = connected, type = connected ? "ETHERNET" : "NONE", subtype = string.Empty };
        }
    }
}
