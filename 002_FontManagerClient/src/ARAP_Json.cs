/*
 * Turns a JSON string into an XmlDocument by reading it through the framework's JSON-to-XML
 * reader. Any exception is swallowed, so a null or malformed string returns the document as far as
 * it was loaded, possibly empty, instead of throwing.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;

namespace FontManagerClient
{
    public class ARAP_Json
    {
        //------------------------------------------------------------------
        public static XmlDocument JS_JsonStrToXmlTree(string strJson)
        {
            XmlDocument doc = new XmlDocument();

            try
            {
                using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strJson)))
                {
                    // Default quotas cap nesting depth and string length, so JSON beyond those
                    // limits throws and ends in the catch.
                    XmlDictionaryReaderQuotas nodeReaderQuotas = new XmlDictionaryReaderQuotas();

                    XmlDictionaryReader jsonReader = JsonReaderWriterFactory.CreateJsonReader(stream, nodeReaderQuotas);

                    doc.Load(jsonReader);

                    stream.Close();
                }
            }
            catch
            {
                return doc;
            }

            return doc;
        }
    }
}
