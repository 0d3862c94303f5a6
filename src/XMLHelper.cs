using System;
using System.IO;
using System.Xml;
using UnityEngine;

public static class XMLHelper
{
    /// <summary>
    /// Loads the Resources text asset as XML and passes the root element's child nodes to
    /// onLoaded. Comments are skipped, as the callers cast every node to XmlElement.
    /// </summary>
    public static void LoadXML(string resourceName, Action<XmlNodeList> onLoaded)
    {
        TextAsset asset = Resources.Load<TextAsset>(resourceName);
        if (asset == null)
        {
            Debug.LogError("XMLHelper: no XML resource " + resourceName);
            return;
        }
        XmlDocument doc = new XmlDocument();
        using (XmlReader reader = XmlReader.Create(new StringReader(asset.text), new XmlReaderSettings { IgnoreComments = true }))
        {
            doc.Load(reader);
        }
        onLoaded(doc.DocumentElement.ChildNodes);
    }
}
