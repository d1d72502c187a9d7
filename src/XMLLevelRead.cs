using System.Xml;
using UnityEngine;

/// <summary>
/// Reads a level's XML (a TextAsset in Resources).
/// </summary>
public static class XMLLevelRead
{
    /// <summary>
    /// The difficulty of the last stage whose chest count is reached, e.g. with stages at chests
    /// 0, 1 and 2, two chests taken give the third stage. 0 when the file is missing.
    /// </summary>
    public static int ReadObject(string path, int chests)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            return 0;
        }
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(asset.text);
        int difficulty = 0;
        foreach (XmlElement stage in doc.DocumentElement.GetElementsByTagName("stage"))
        {
            if (int.Parse(stage.GetAttribute("chest")) <= chests)
            {
                difficulty = int.Parse(stage.GetAttribute("difficulty"));
            }
        }
        return difficulty;
    }
}
