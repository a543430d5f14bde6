/*
 * Converts a JSON string into an XmlDocument with the JSON reader from
 * System.Runtime.Serialization.Json, which turns each JSON property into an XML element under a
 * single root element.
 */
using System.Xml;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;

namespace FontManagerUpdater
{
    public class AR_Json
    {
        //解析字串(JSON格式) 並轉換為 XML樹
        public static XmlDocument JS_JsonStrToXmlTree(string strJson)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(strJson)))
                {
                    XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(stream, quotas);
                    xmlDoc.Load(reader);
                    stream.Close();
                }
            }
            catch
            {
                // On any failure the empty document is returned, not null, so callers detect a
                // failure by finding no child nodes.
                return xmlDoc;
            }

            return xmlDoc;
        }
    }
}
