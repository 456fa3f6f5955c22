/*
 * Loads an XML text asset by name from Resources/Data and deserializes it with XmlSerializer into
 * the caller's variable. Deserialize runs only when retVal is not null on entry, so a
 * reference-type target must be created beforehand. When the asset is missing it logs an error and
 * leaves retVal unchanged. CheckExistence reports whether the asset loads.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// 配置器，类似Spring.
/// </summary>
public class XmlUtil
{
    public static void Deserialize<T>(string xmlFile, ref T retVal)
    {
        if (null != retVal)
        {
            TextAsset textFig = Resources.Load(string.Format("Data/{0}", xmlFile)) as TextAsset;
            if (textFig == null)
            {
                DortanorLog.Error(string.Format("XML文件{0}.xml不存在", xmlFile));
                return;
            }
            string xml = textFig.text;

            XmlSerializer ser = new XmlSerializer(typeof(T));
            StringReader tr = new StringReader(xml);

            XmlTextReader xTextReader = new XmlTextReader(tr);
            // A null resolver stops the reader from fetching external resources referenced by the
            // XML.
            xTextReader.XmlResolver = null;
            retVal = (T)ser.Deserialize(xTextReader);
            tr.Close();
            xTextReader.Close();
            // The asset is unloaded once its text has been deserialized.
            Resources.UnloadAsset(textFig);
        }
    }

    public static bool CheckExistence(string xmlFile)
    {
        TextAsset textFig = Resources.Load(string.Format("Data/{0}", xmlFile)) as TextAsset;
        return textFig != null;
    }
}
