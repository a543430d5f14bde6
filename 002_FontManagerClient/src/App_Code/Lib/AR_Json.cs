/*
 * Turns JSON reply text into an XmlDocument through the framework's JSON-to-XML reader, or pulls
 * one value out of the raw text by plain string searching for a small fixed set of key names.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.Serialization.Json;

namespace FontManagerClient.App_Code.Lib
{
    class AR_Json
    {
        /// <summary>
        /// Json文本反序列化，当转换失败时返回空的XmlDocument。
        /// </summary>
        /// <param name="strJson">Json原始文本</param>
        public static XmlDocument JS_JsonStrToXmlTree(string strJson)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(strJson);
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
                    XmlDictionaryReader jsonReader = JsonReaderWriterFactory.CreateJsonReader(stream, quotas);
                    xmlDoc.Load(jsonReader);

                    stream.Close();
                }
            }
            catch
            {
                return xmlDoc;
            }
            return xmlDoc;
        }


        /// <summary>
        /// Any key name other than the five listed returns an empty string.
        /// </summary>
        public static string JS_GetFirstLevelJsonNodeValue(string strJson, string strNodeName)
        {
            string strRetVal = string.Empty;
            if (("error_code".Equals(strNodeName)) || ("error_msg".Equals(strNodeName)) || ("font_list".Equals(strNodeName)))
            {
                // The value is the text between the first two quotes after the key. With
                // {"error_code":"0",...} the cut leaves :"0",..., so i becomes 2, j is 1, and "0"
                // is returned.
                strJson = strJson.Substring(strJson.IndexOf(strNodeName) + strNodeName.Length + 1);
                int i = strJson.IndexOf("\"") + 1;
                string s = strJson.Substring(i);
                int j = s.IndexOf("\""); // 有可能文本里面还有 \" 这样的东西
                strRetVal = strJson.Substring(i, j);
            }
            else if (("group_list".Equals(strNodeName)) || ("font_id_list".Equals(strNodeName)))
            {
                // Here the key is not searched for: the result runs from the first [ to the last ]
                // anywhere in the text, brackets included, and is empty if no such pair exists.
                int i = strJson.IndexOf("[");
                int j = strJson.LastIndexOf("]");
                if (i >= 0 && j > i)
                    strRetVal = strJson.Substring(i, j - i + 1);
            }

            return strRetVal;
        }

    }
}
