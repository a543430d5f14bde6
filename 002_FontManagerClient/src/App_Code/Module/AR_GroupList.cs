/*
 * Keeps the client's font groups in shared static state and moves them between the web API, hidden
 * local files and memory. xdGroupListDoc holds the group list XML: a GroupList root with one Group
 * element per group, sorted by sequence, with a custom group added when it is missing.
 * xdGroupListDocNew receives a downloaded list, and GL_MergeGroupList folds the user's own groups
 * from the old list into it before replacing the old one. listlistGroupFontMap is a table whose
 * header row lists font ids and whose other rows mark each group's member fonts with T or F. The
 * two refresh methods align its columns with the font list and its rows with the group list, then
 * fill in special groups and fetch changed groups from the network.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;

namespace FontManagerClient.App_Code.Module
{
    class AR_GroupList
    {
        public static readonly string RAWGROUPLIST_NODE_GROUPID = "group_id";
        public static readonly string RAWGROUPLIST_NODE_SEQUENCE = "sequence";
        public static readonly string RAWGROUPLIST_NODE_NAMEENG = "name_eng";
        public static readonly string RAWGROUPLIST_NODE_NAMECHT = "name_cht";
        public static readonly string RAWGROUPLIST_NODE_NAMECHS = "name_chs";
        public static readonly string RAWGROUPLIST_NODE_NAMEJPN = "name_jpn";
        public static readonly string RAWGROUPLIST_NODE_GROUPVERSION = "version";
        public static readonly string RAWGROUPLIST_NODE_VISIBLE = "visible";
        public static readonly string RAWGROUPLIST_NODE_SELECTABLE = "selectable";

        /// <summary>
        /// Shape of the group list XML handled here: a GroupList root with a version attribute,
        /// holding Group elements whose attributes are named by the GROUPLIST_ATTR_GROUP_
        /// constants.
        /// </summary>
        public static readonly string GROUPLIST_NODE_GROUPLIST = "GroupList";
        public static readonly string GROUPLIST_ATTR_VERSION = "version";
        public static readonly string GROUPLIST_NODE_GROUP = "Group";
        public static readonly string GROUPLIST_ATTR_GROUP_GROUPID = "group_id";
        public static readonly string GROUPLIST_ATTR_GROUP_SEQUENCE = "sequence";
        public static readonly string GROUPLIST_ATTR_GROUP_NAMEENG = "name_eng";
        public static readonly string GROUPLIST_ATTR_GROUP_NAMECHT = "name_cht";
        public static readonly string GROUPLIST_ATTR_GROUP_NAMECHS = "name_chs";
        public static readonly string GROUPLIST_ATTR_GROUP_NAMEJPN = "name_jpn";
        public static readonly string GROUPLIST_ATTR_GROUP_VERSION = "version";
        public static readonly string GROUPLIST_ATTR_GROUP_VISIBLE = "visible";
        public static readonly string GROUPLIST_ATTR_GROUP_SELECTABLE = "selectable";

        public static readonly string RAWGROUPFONTLIST_NODE_FONTID = "font_id";
        /// <summary>
        /// Group detail from the web API. GL2_GetGroupDetailFromNetwork reads the root's
        /// groupVersion attribute and takes the inner text of every root child as a font id,
        /// without checking the child element names.
        /// </summary>
        public static readonly string GROUPFONTLIST_NODE_FONTIDLIST = "FontIdList";
        public static readonly string GROUPFONTLIST_ATTR_GROUPVERSION = "groupVersion";
        public static readonly string GROUPFONTLIST_NODE_FONTID = "FontId";

        /// <summary>
        /// Corner cells of the map's header row. They fill columns 0 and 1, so font ids start at
        /// column 2, in line with the group id and version cells of every other row.
        /// </summary>
        public static readonly string GROUPFONTMAP_PARA_ZEROPOINT0 = "Group\u2193";
        public static readonly string GROUPFONTMAP_PARA_ZEROPOINT1 = "Font\u2192";
        /// <summary>
        /// Map cell values: T when the font of that column belongs to the row's group, F otherwise.
        /// </summary>
        public static readonly string GROUPFONTMAP_DATA_TRUE = "T";
        public static readonly string GROUPFONTMAP_DATA_FALSE = "F";

        /// <summary>
        /// Group ids with special handling in GL_RefreshGroupIdListAndGroupFontMap. The all-font
        /// group gets T in every column, the trial group gets T for fonts in a trial or promote
        /// mode, and neither is fetched from the network.
        /// </summary>
        public static readonly string GROUPLIST_DATA_GROUP_ID_TRIALFONT = "0000";
        public static readonly string GROUPLIST_DATA_GROUP_ID_ALLFONT = "1000";
        public static readonly string GROUPLIST_DATA_GROUP_ID_CUSTOM = "6000";
        public static readonly string GROUPLIST_DATA_GROUP_ID_CUSTOM_MAX = "7000";  // 須大於 GROUPLIST_DATA_GROUP_ID_CUSTOM
        /// <summary>
        /// Attribute values for the custom group that GL1_AddCustomGroupIfNotExists creates:
        /// visible but not selectable, version 0, with an empty Japanese name.
        /// </summary>
        public static readonly string GROUPLIST_DATA_NAMEENG_CUSTOM = "Custom";
        public static readonly string GROUPLIST_DATA_NAMECHT_CUSTOM = "自訂";
        public static readonly string GROUPLIST_DATA_NAMECHS_CUSTOM = "自定义";
        public static readonly string GROUPLIST_DATA_NAMEJPN_CUSTOM = "";
        public static readonly string GROUPLIST_DATA_GROUPVERSION_CUSTOM = "0";
        public static readonly string GROUPLIST_DATA_GROUPVISIBLE_CUSTOM = "Y";
        public static readonly string GROUPLIST_DATA_SELECTABLE_CUSTOM = "N";

        public static readonly string GROUPLIST_DATA_VERSION_NEW = "0";
        public static readonly string GROUPLIST_DATA_VISIBLE_NEW = "Y";
        public static readonly string GROUPLIST_DATA_SELECTABLE_NEW = "Y";

        /// <summary>
        /// Group-font table, saved as one tab-separated line per row. Row 0 is [corner0, corner1,
        /// fontId...], and each other row is [groupId, groupVersion, T/F...] with one flag per
        /// header font column. The refresh methods index row 0 directly, so the table needs at
        /// least the header row, which GL_GetGroupFontMapFromFile creates when no file exists.
        /// </summary>
        public static List<List<string>> listlistGroupFontMap = new List<List<string>>();
        /// <summary>
        /// Current group list: loaded from file, replaced by the merged result, and written back by
        /// GL_SaveGroupListToFile.
        /// </summary>
        public static XmlDocument xdGroupListDoc = new XmlDocument();
        /// <summary>
        /// Downloaded group list, filled by GL_GetGroupListFromNetwork and consumed by
        /// GL_MergeGroupList.
        /// </summary>
        public static XmlDocument xdGroupListDocNew = new XmlDocument();

        /// <summary>
        /// <para>Aim    : 取得群組清單</para>
        /// <para>Return : 0: 成功, 其他: 失敗</para>
        /// </summary>
        public static int GL_GetGroupListFromNetwork()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group list from internet: Start");
            // The call stores the response body in AR_Parameter rather than returning it; a
            // negative result means the request failed.
            int result = AR_WebApiConnector.WA_GetGroupList();
            String strGroupList = AR_Parameter.strWebApiResult_GL_GroupList;
            
            if (result >= 0)
            {
                // An empty response becomes an empty root, so the later steps still find
                // ChildNodes[0] and simply see no groups.
                if (String.IsNullOrEmpty(strGroupList))
                {
                    strGroupList = "<GroupList></GroupList>";
                }
                try
                {
                    // A null resolver stops LoadXml from fetching any external DTD or entity the
                    // response refers to.
                    xdGroupListDocNew.XmlResolver = null;
                    xdGroupListDocNew.LoadXml(strGroupList);
                    // A list without a version attribute is stamped with
                    // AR_Parameter.intNewGroupListVersion, the same value GL_MergeGroupList later
                    // stores as the user's group list version.
                    if (xdGroupListDocNew.ChildNodes[0].Attributes[GROUPLIST_ATTR_VERSION] == null)
                    {
                        XmlAttribute xa = xdGroupListDocNew.CreateAttribute(GROUPLIST_ATTR_VERSION);
                        xa.Value = AR_Parameter.intNewGroupListVersion.ToString();
                        xdGroupListDocNew.ChildNodes[0].Attributes.Append(xa);
                    }
                }
                catch
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "GL: Get group list from internet: Failed to load xml");
                    return -2;
                }

                // Sorting before adding the custom group lets GL1_AddCustomGroupIfNotExists take
                // the last element's sequence as the highest.
                GL1_SortGroupListXmlBySequence(xdGroupListDocNew);
                GL1_AddCustomGroupIfNotExists(xdGroupListDocNew);

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group list from internet: Done");

                return 0;
            }
            else
            {
                // A failed connection returns 0 just as success does, and leaves xdGroupListDocNew
                // as it was, so the result alone does not tell the two cases apart.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group list from internet: Failed to connect");
                return 0;
            }
        }

        /// <summary>
        /// <para>Aim    : 從檔案取得群組清單</para>
        /// <para>Return : 0: 成功, 其他: 失敗</para>
        /// </summary>
        public static int GL_GetGroupListFromFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group list from file: Start");
            String strGroupList;

            // 先檢查檔案是否存在
            if (!File.Exists(AR_Path.strGroupListFilePath))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "GL: Get group list from file: Failed to read file. File is not exists");
                return -1;
            }

            // 讀取xml內容
            strGroupList = null;
            try
            {
                strGroupList = File.ReadAllText(AR_Path.strGroupListFilePath, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "GL: Get group list from file: Failed to read file. Exception, " + ex.Message);
                return -1;
            }
            // An empty file is treated like an empty list rather than an error.
            if (String.IsNullOrEmpty(strGroupList))
            {
                strGroupList = "<GroupList></GroupList>";
            }
            // 建立xml
            try
            {
                xdGroupListDoc.LoadXml(strGroupList);
                if (xdGroupListDoc.ChildNodes[0].Attributes[GROUPLIST_ATTR_VERSION] != null)
                {
                    // int.Parse throws on a non-numeric version, which the catch turns into -2,
                    // although xdGroupListDoc has already been loaded by then.
                    AR_UserInfo.intGroupListVersion = int.Parse(xdGroupListDoc.ChildNodes[0].Attributes[GROUPLIST_ATTR_VERSION].Value);                
                }
                else
                {
                    AR_UserInfo.intGroupListVersion = 0;
                }
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "GL: Get group list from file: Failed when building xml. Exception, " + ex.Message);
                return -2;
            }

            // Same normalisation as for a downloaded list, so both documents reach
            // GL_MergeGroupList sorted and with a custom group.
            GL1_SortGroupListXmlBySequence(xdGroupListDoc);
            GL1_AddCustomGroupIfNotExists(xdGroupListDoc);

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group list from file: Done");

            return 0;
        }

        /// <summary>
        /// <para>Aim    : 儲存群組清單至檔案</para>
        /// <para>Return : 0: 成功, 其他: 失敗</para>
        /// </summary>
        public static int GL_SaveGroupListToFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Save group list: Start");
            try 
            {
                // The text written comes from a re-parsed copy, so xdGroupListDoc itself is not
                // modified; a parse failure of the copy lands in the catch and returns -1.
                XmlDocument xd = new XmlDocument();
                xd.LoadXml(xdGroupListDoc.OuterXml);
                String strGroupList = xd.OuterXml;
                // Deleting first means the write creates a new file instead of opening the hidden
                // one left by the previous save. File.Delete does nothing when the file is absent,
                // and Hidden is set again on the new file.
                File.Delete(AR_Path.strGroupListFilePath);
                System.IO.File.WriteAllText(AR_Path.strGroupListFilePath, strGroupList);
                File.SetAttributes(AR_Path.strGroupListFilePath, FileAttributes.Hidden);
            } 
            catch (Exception ex) 
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "GL: Save group list: Exception, " + ex.Message);
                return -1;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Save group list: Done");
            return 0;
        }

        /// <summary>
        /// <para>Aim    : 合併新下載的群組清單</para>
        /// <para>Return : 0: 成功</para>
        /// </summary>
        public static int GL_MergeGroupList()
        {
            // 若舊的清單有資料
            if (xdGroupListDoc.ChildNodes.Count > 0)
            {
                // 取得舊的自訂群組排序
                String strOldCusSeq = String.Empty;
                // Finds the old custom group's sequence, which the user's own groups' sequences
                // are rebased from below; it stays empty when the old list has no custom group.
                for (int i = 0; i < xdGroupListDoc.ChildNodes[0].ChildNodes.Count; i++)
                {
                    string strGroupId = xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_GROUPID].Value;
                    if (strGroupId.Equals(AR_Parameter.intCustomGroupId.ToString()))
                    {
                        strOldCusSeq = xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_SEQUENCE].Value;
                        break;
                    }
                }

                // 取得新的自訂群組排序
                String strNewCusSeq = String.Empty;
                for (int i = 0; i < xdGroupListDocNew.ChildNodes[0].ChildNodes.Count; i++)
                {
                    string strGroupId = xdGroupListDocNew.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_GROUPID].Value;
                    if (strGroupId.Equals(AR_Parameter.intCustomGroupId.ToString()))
                    {
                        strNewCusSeq = xdGroupListDocNew.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_SEQUENCE].Value;
                        break;
                    }
                }

                // Without a custom group in the download there is no new prefix, so the merge
                // stops with -1 and leaves both documents and the version unchanged.
                if (String.IsNullOrEmpty(strNewCusSeq))
                {
                    return -1;
                }

                // 將舊的清單依最舊的自訂群組排序逐一合併
                for (int i = 0; i < xdGroupListDoc.ChildNodes[0].ChildNodes.Count; i++)
                {
                    int intTmpGroupId = -1;
                    String strTmpGroupId = xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_GROUPID].Value;
                    if (int.TryParse(strTmpGroupId, out intTmpGroupId))
                    {
                        // Only old groups whose numeric id is above AR_Parameter.intCustomGroupId
                        // are carried over; all other groups come from the download alone, and
                        // non-numeric ids are dropped.
                        if (intTmpGroupId > AR_Parameter.intCustomGroupId)
                        {
                            // 計算新的排序_按照相同縮放比例
                            String strNewSeq = strNewCusSeq + xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_SEQUENCE].Value.Substring(strOldCusSeq.Length);
                            
                            // 建立新的群組資料
                            XmlElement xe = xdGroupListDocNew.CreateElement(GROUPLIST_NODE_GROUP);
                            // Example of the new sequence: old custom '5', new custom '8', old
                            // group '5,2'. Substring(1) keeps ',2', giving '8,2'. Every attribute
                            // is copied as is, so each carried group needs all nine attributes.
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_GROUPID, xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_GROUPID].Value);
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_SEQUENCE, strNewSeq);
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_NAMEENG, xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_NAMEENG].Value);
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_NAMECHT, xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_NAMECHT].Value);
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_NAMECHS, xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_NAMECHS].Value);
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_NAMEJPN, xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_NAMEJPN].Value);
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_VERSION, xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_VERSION].Value);
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_VISIBLE, xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_VISIBLE].Value);
                            xe.SetAttribute(GROUPLIST_ATTR_GROUP_SELECTABLE, xdGroupListDoc.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_SELECTABLE].Value);
                            // Carried groups are appended at the end and are not re-sorted here.
                            xdGroupListDocNew.ChildNodes[0].AppendChild(xe);
                        }
                    }
                }
            }           
            
            // 更新舊的清單
            xdGroupListDoc.LoadXml(xdGroupListDocNew.OuterXml);
            // The user's version is raised to the downloaded list's version only once the merged
            // list has replaced xdGroupListDoc; writing it to disk is left to
            // GL_SaveGroupListToFile.
            AR_UserInfo.intGroupListVersion = AR_Parameter.intNewGroupListVersion;
            
            return 0;
        }

        /// <summary>
        /// Selection sort of the Group elements under the root, ascending by sequence as ordered by
        /// AR_Math.MA_CompareSequence. Every element needs a sequence attribute. A list with
        /// zero or one element is left as it is.
        /// </summary>
        private static void GL1_SortGroupListXmlBySequence(XmlDocument xd)
        {
            // 逐筆掃描並與後面的筆數比較_For Loop從小到大排序
            int intListInfoCount = xd.ChildNodes[0].ChildNodes.Count;
            for (int i = 0; i < intListInfoCount - 1; i++)
            {
                // 紀錄每輪最小值的位置
                int index = i;

                // 和後面的筆數比較
                for (int j = i + 1; j < intListInfoCount; j++)
                {
                    // 取得字串
                    string str1 = xd.ChildNodes[0].ChildNodes[index].Attributes[GROUPLIST_ATTR_GROUP_SEQUENCE].Value;
                    string str2 = xd.ChildNodes[0].ChildNodes[j].Attributes[GROUPLIST_ATTR_GROUP_SEQUENCE].Value;

                    // Only a strictly greater comparison moves the candidate, so among equal
                    // sequences the earliest one found stays the pick.
                    if (AR_Math.MA_CompareSequence(str1, str2) > 0)
                    {
                        index = j;
                    }
                }

                // 與排序變數交換
                XmlNode xn1 = xd.ChildNodes[0].ChildNodes[i].CloneNode(true);
                // Both nodes are cloned because ReplaceChild with a node already in the tree would
                // first pull it out of its place and shift the indexes. When index equals i, both
                // clones copy the same node and it is rewritten in place; replacing keeps the
                // child count, so index still points at the right child.
                XmlNode xn2 = xd.ChildNodes[0].ChildNodes[index].CloneNode(true);
                xd.ChildNodes[0].ReplaceChild(xn2, xd.ChildNodes[0].ChildNodes[i]);
                xd.ChildNodes[0].ReplaceChild(xn1, xd.ChildNodes[0].ChildNodes[index]);
            }
        }

        /// <summary>
        /// Adds a custom group after the last element when no group has the id
        /// AR_Parameter.intCustomGroupId, giving it the next whole sequence number. The id of the
        /// added element comes from GROUPLIST_DATA_GROUP_ID_CUSTOM.
        /// </summary>
        private static void GL1_AddCustomGroupIfNotExists(XmlDocument xd)
        {
            // 檢查是否已存在自訂群組
            bool booCusGroupIsExists = false;
            for (int i = 0; i < xd.ChildNodes[0].ChildNodes.Count; i++)
            {
                if (xd.ChildNodes[0].ChildNodes[i].Attributes[GROUPLIST_ATTR_GROUP_GROUPID].Value.Equals(AR_Parameter.intCustomGroupId.ToString()))
                {
                    booCusGroupIsExists = true;
                    break;
                }
            }

            // 若不存在自訂群組
            if (!booCusGroupIsExists)
            {
                // 取得最後一筆的sequence
                int intSeqIndex = 0;
                // Example: a last sequence of '12,3' splits to '12', so the custom group gets
                // '13'; an empty list uses '0' and gets '1'. A first part that is not an integer
                // logs an error and adds nothing.
                String strSeq = xd.ChildNodes[0].LastChild != null ? xd.ChildNodes[0].LastChild.Attributes[GROUPLIST_ATTR_GROUP_SEQUENCE].Value : "0";
                if (int.TryParse(strSeq.Split(',')[0], out intSeqIndex))
                {
                    // 建立自訂群組xml資料
                    XmlElement xe = xd.CreateElement(GROUPLIST_NODE_GROUP);
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_GROUPID, GROUPLIST_DATA_GROUP_ID_CUSTOM);
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_SEQUENCE, (intSeqIndex + 1).ToString());
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_NAMEENG, GROUPLIST_DATA_NAMEENG_CUSTOM);
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_NAMECHT, GROUPLIST_DATA_NAMECHT_CUSTOM);
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_NAMECHS, GROUPLIST_DATA_NAMECHS_CUSTOM);
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_NAMEJPN, GROUPLIST_DATA_NAMEJPN_CUSTOM);
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_VERSION, GROUPLIST_DATA_GROUPVERSION_CUSTOM);
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_VISIBLE, GROUPLIST_DATA_GROUPVISIBLE_CUSTOM);
                    xe.SetAttribute(GROUPLIST_ATTR_GROUP_SELECTABLE, GROUPLIST_DATA_SELECTABLE_CUSTOM);
                    xd.ChildNodes[0].AppendChild(xe);
                }
                else
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "Failed to load group data");
                }             
            }
        }

        /// <summary>
        /// <para>Aim    : 從檔案取得GroupFontMap</para>
        /// <para>Return : 0: 成功, 其他: 失敗</para>
        /// </summary>
        public static int GL_GetGroupFontMapFromFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group font map from file: Start");
            String[] strGFMTmp = null;
            int intResult = 0;

            // 若檔案不存在，建立新的內容
            if (!File.Exists(AR_Path.strGroupFontMapFilePath))
            {
                // Clear檔案
                listlistGroupFontMap.Clear();
                
                // Group ID0
                List<String> listGroupID0 = new List<String>();
                // With no file, the table becomes only the header row with its two corner cells:
                // no fonts and no groups.
                listGroupID0.Add(GROUPFONTMAP_PARA_ZEROPOINT0);
                listGroupID0.Add(GROUPFONTMAP_PARA_ZEROPOINT1);
                listlistGroupFontMap.Add(listGroupID0);

                return 0;
            }

            // 讀取檔案
            try
            {
                // A read failure leaves the table as it was, yet the method still logs Done and
                // returns 0.
                strGFMTmp = File.ReadAllLines(AR_Path.strGroupFontMapFilePath, System.Text.Encoding.UTF8);               
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "GL: Get group font map from file: Failed to read file. Exception, " + ex.Message);
                intResult = -1;
            }

            // 讀檔成功
            if (intResult == 0)
            {
                // Clear檔案
                listlistGroupFontMap.Clear();

                // 逐行寫入Parameter
                for (int i = 0; i < strGFMTmp.Length; i++)
                {
                    List<String> strTmpPara = new List<String>();
                    // Each line becomes one row, split on tabs, with no trimming and no check that
                    // its width matches the header.
                    String[] strTab = strGFMTmp[i].Split('\t');
                    for (int j = 0; j < strTab.Length; j++)
                    {
                        strTmpPara.Add(strTab[j]);
                    }
                    listlistGroupFontMap.Add(strTmpPara);
                }
            }

            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group font map from file: Done");

            return 0;
        }

        /// <summary>
        /// <para>Aim    : 儲存群組與成員績關係表至檔案</para>
        /// <para>Return : 0: 成功, 其他: 失敗</para>
        /// </summary>
        public static int GL_SaveGroupFontMapToFile()
        {
            int intResult = 0;
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Save group font map: Start");

            try 
            {
                // 合併字串
                String[] strGFMTmp = new String[listlistGroupFontMap.Count];
                for (int i = 0; i < listlistGroupFontMap.Count; i++)
                {
                    strGFMTmp[i] = listlistGroupFontMap[i][0];
                    // Every row is joined up to the header's width, so each row needs at least as
                    // many cells as row 0. A shorter row throws and the save returns -1; extra
                    // cells are dropped.
                    for (int j = 1; j < listlistGroupFontMap[0].Count; j++)
                    {
                        strGFMTmp[i] = strGFMTmp[i] + "\t" + listlistGroupFontMap[i][j];
                    }
                }

                // 寫入本機
                File.Delete(AR_Path.strGroupFontMapFilePath);
                File.WriteAllLines(AR_Path.strGroupFontMapFilePath, strGFMTmp, System.Text.Encoding.UTF8);           
                File.SetAttributes(AR_Path.strGroupFontMapFilePath, FileAttributes.Hidden);
            } 
            catch (Exception ex) 
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "GL: Save group font map: Exception, " + ex.Message);
                intResult = -1;
            }

            // Done is logged after a failure too; only the returned value shows whether the save
            // worked.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Save group font map: Done");

            return intResult;
        }

        /// <summary>
        /// <para>Aim    : 更新GroupFontMap與FontList</para>
        /// <para>Return : 0: 成功</para>
        /// </summary>
        public static int GL_RefreshGroupDetailAndGroupFontMap()
        {
            // 取得FontList
            List<String> listFID = new List<String>();
            // Font ids come from every FONTLIST_NODE_FONTINFO element anywhere in the font list
            // document, in document order.
            XmlNodeList xnl = AR_FontList.xdFontListDoc.GetElementsByTagName(AR_FontList.FONTLIST_NODE_FONTINFO);
            for (int j = 0; j < xnl.Count; j++)
            {
                listFID.Add(xnl[j].Attributes[AR_FontList.FONTLIST_ATTR_FONTID].Value);
            }

            // 刷新FontList與GroupFontMap重複第一點
            List<bool> listBoolIsExist = new List<bool>();
            // One flag per header column. The two corner columns stay false, but the removal loop
            // starts at 2 and never checks them.
            for (int i = 0; i < listlistGroupFontMap[0].Count; i++)
            {
                listBoolIsExist.Add(false);
            }

            // Example: header [corner, corner, A, B] and font ids [B, C]. B is found and flagged;
            // C is appended with F in every group row; then A's column is removed from every row,
            // leaving [corner, corner, B, C]. Kept columns keep their order, and new ones go to
            // the end.
            for (int i = 0; i < listFID.Count; i++)
            {
                // 掃描是否已有此資料
                int intIsExist = -1;
                // The search starts at column 2 to skip the corner cells. A font id repeated in
                // the list matches its first column instead of adding another.
                for (int j = 2; j < listlistGroupFontMap[0].Count; j++)
                {
                    if (listlistGroupFontMap[0][j].Equals(listFID[i]))
                    {
                        intIsExist = j;
                        break;
                    }
                }
                if (intIsExist != -1)
                {
                    listBoolIsExist[intIsExist] = true;
                }
                else
                {
                    // Adding F to every group row keeps all rows as wide as the header.
                    listlistGroupFontMap[0].Add(listFID[i]);
                    for (int j = 1; j < listlistGroupFontMap.Count; j++)
                    {
                        listlistGroupFontMap[j].Add(GROUPFONTMAP_DATA_FALSE);
                    }
                    listBoolIsExist.Add(true);
                }
            }

            // RemoveAt shifts later columns left, so i-- re-checks the same position;
            // listBoolIsExist is trimmed in step to stay aligned with the columns.
            for (int i = 2; i < listlistGroupFontMap[0].Count; i++)
            {
                if (!listBoolIsExist[i])
                {
                    for (int j = 0; j < listlistGroupFontMap.Count; j++)
                    {
                        listlistGroupFontMap[j].RemoveAt(i);
                    }
                    listBoolIsExist.RemoveAt(i);
                    i--;
                }
            }

            return 0;
        }

        /// <summary>
        /// <para>Aim    : 刷新 GroupIdList、GroupFontMap</para>
        /// <para>Return : 0: 成功</para>
        /// </summary>
        public static int GL_RefreshGroupIdListAndGroupFontMap()
        {
            // 取得GroupList
            List<String> listGID = new List<String>();
            List<String> listGVer = new List<String>();
            // Ids and versions are read from every Group element in document order, so listGID and
            // listGVer share indexes.
            XmlNodeList xnl = xdGroupListDoc.GetElementsByTagName(GROUPLIST_NODE_GROUP);
            for (int j = 0; j < xnl.Count; j++)
            {
                listGID.Add(xnl[j].Attributes[GROUPLIST_ATTR_GROUP_GROUPID].Value);
                listGVer.Add(xnl[j].Attributes[GROUPLIST_ATTR_GROUP_VERSION].Value);
            }

            // 刷新GroupIdList與GroupFontMap重複第一點
            List<bool> listBoolIsExist = new List<bool>();
            List<bool> listBoolNeedUpdate = new List<bool>();
            // Flags run parallel to the table rows. Row 0, the header, is never matched or removed
            // because both loops start at 1.
            for (int i = 0; i < listlistGroupFontMap.Count; i++)
            {
                listBoolIsExist.Add(false);
                listBoolNeedUpdate.Add(false);
            }

            for (int i = 0; i < listGID.Count; i++)
            {
                // 掃描是否已有此資料
                int intIsExist = -1;
                for (int j = 1; j < listlistGroupFontMap.Count; j++)
                {
                    if (listlistGroupFontMap[j][0].Equals(listGID[i]))
                    {
                        intIsExist = j;
                        break;
                    }
                }
                if (intIsExist != -1)
                {
                    listBoolIsExist[intIsExist] = true;

                    int intOldGroupVer, intNewGroupVer;
                    // A group is refreshed when either version is not an integer or the stored one
                    // is lower. Example: stored '3' with listed '4' is refreshed; stored '4' with
                    // listed '4' is not.
                    bool booOldVerIsNum = int.TryParse(listlistGroupFontMap[intIsExist][1], out intOldGroupVer);
                    bool booNewVerIsNum = int.TryParse(listGVer[i], out intNewGroupVer);

                    if (!booOldVerIsNum || !booNewVerIsNum || intOldGroupVer < intNewGroupVer)
                    {
                        listBoolNeedUpdate[intIsExist] = true;
                    }
                    else
                    { 
                        listBoolNeedUpdate[intIsExist] = false;
                    }
                }
                else
                {
                    // A new group row takes the listed version and F for every font column, and it
                    // is always marked for refresh.
                    List<String> listTmpPara = new List<String>();
                    listTmpPara.Add(listGID[i]);
                    listTmpPara.Add(listGVer[i]);
                    for (int j = 2; j < listlistGroupFontMap[0].Count; j++)
                    {
                        listTmpPara.Add(GROUPFONTMAP_DATA_FALSE);
                    }
                    listlistGroupFontMap.Add(listTmpPara);

                    listBoolIsExist.Add(true);
                    listBoolNeedUpdate.Add(true);
                }
            }

            // Rows whose group is no longer listed are removed, and i-- re-checks the index the
            // next row slides into.
            for (int i = 1; i < listlistGroupFontMap.Count; i++)
            {
                if (!listBoolIsExist[i])
                {
                    listlistGroupFontMap.RemoveAt(i);
                    listBoolIsExist.RemoveAt(i);
                    listBoolNeedUpdate.RemoveAt(i);
                    i--;
                }
            }

            // 刷新針對特例群組
            for (int i = 1; i < listlistGroupFontMap.Count; i++)
            {
                // Special groups are recomputed on every call, whatever their version; the
                // all-font group is set to T in every font column.
                if (listlistGroupFontMap[i][0].Equals(GROUPLIST_DATA_GROUP_ID_ALLFONT))
                {
                    for (int j = 2; j < listlistGroupFontMap[0].Count; j++)
                    {
                        listlistGroupFontMap[i][j] = GROUPFONTMAP_DATA_TRUE;
                    }
                }
                else if (listlistGroupFontMap[i][0].Equals(GROUPLIST_DATA_GROUP_ID_TRIALFONT))
                {
                    for (int j = 2; j < listlistGroupFontMap[0].Count; j++)
                    {
                        // Font column j is matched to child j-2 of the font list root, and that
                        // child's FONTLIST_NODE_AUTHMODE text decides the flag. Other modes leave
                        // the cell as it was rather than setting F.
                        String strAuthMode = AR_FontList.xdFontListDoc.ChildNodes[0].ChildNodes[j - 2].SelectSingleNode(AR_FontList.FONTLIST_NODE_AUTHMODE).InnerText;

                        if (strAuthMode.Equals(AR_FontList.FontAuthMode.TRIAL)
                            || strAuthMode.Equals(AR_FontList.FontAuthMode.TRIAL_USING)
                            || strAuthMode.Equals(AR_FontList.FontAuthMode.PROMOTE))
                        {
                            listlistGroupFontMap[i][j] = GROUPFONTMAP_DATA_TRUE;
                        }
                    }
                }
                else if (!listlistGroupFontMap[i][0].StartsWith("0")
                    && !listlistGroupFontMap[i][0].StartsWith("6")      // 自訂
                    && listBoolNeedUpdate[i])
                {
                    // Only marked groups are fetched, and ids starting with '0' or '6' are never
                    // fetched, so their rows keep the flags they already have.
                    GL1_UpdateGroupFontMap(i);
                }
            }

            return 0;
        }

        /// <summary>
        /// Rebuilds one group row from the server's detail. Cell 1 takes the returned version, and
        /// each font column becomes T when its header id is among the returned font ids, else F. An
        /// empty result leaves the row untouched. Example: header fonts [A, B, C] with detail ['3',
        /// 'C', 'A'] give [id, '3', T, F, T]; returned ids that have no column are ignored.
        /// </summary>
        private static void GL1_UpdateGroupFontMap(int intGroupIndexInGFM)
        {
            // 從網路更新群組內容
            String strGroupId = listlistGroupFontMap[intGroupIndexInGFM][0];
            List<String> listTmp = GL2_GetGroupDetailFromNetwork(strGroupId);
            if (listTmp.Count == 0)
            {
                return;
            }

            // 更新GroupFontMap
            listlistGroupFontMap[intGroupIndexInGFM][1] = listTmp[0];
            for (int i = 2; i < listlistGroupFontMap[0].Count; i++)
            {
                int intFontIndex = -1;
                for (int j = 1; j < listTmp.Count; j++)
                {
                    if (listlistGroupFontMap[0][i] == listTmp[j])
                    {
                        // intFontIndex only records that a match was found; its value is not used
                        // as an index.
                        intFontIndex = i;
                        break;
                    }
                }

                listlistGroupFontMap[intGroupIndexInGFM][i] = intFontIndex >= 0 ? GROUPFONTMAP_DATA_TRUE : GROUPFONTMAP_DATA_FALSE;
            }
        }

        /// <summary>
        /// Returns [groupVersion, fontId...] for one group, or an empty list when the request
        /// fails, the response is empty, or it does not parse. A detail with no children still
        /// returns the version alone, which the caller applies as a group with no fonts.
        /// </summary>
        private static List<String> GL2_GetGroupDetailFromNetwork(String strGroupId)
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group content from internet: Start");
            // As with the group list, the response body comes back through AR_Parameter rather
            // than through the return value.
            int intTmp = AR_WebApiConnector.WA_GetGroupDetail(strGroupId);
            String strFontGroupList = AR_Parameter.strWebApiResult_GD_GroupDetail;
            if (intTmp >= 0)
            {
                if (String.IsNullOrEmpty(strFontGroupList))
                {
                    return new List<String>();
                }
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                try
                {
                    xd.LoadXml(strFontGroupList);
                }
                catch
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "GL: Get group content from internet: Failed to load xml");
                    return new List<String>();
                }

                List<String> listReturn = new List<String>();

                // 版本
                listReturn.Add(xd.ChildNodes[0].Attributes[GROUPFONTLIST_ATTR_GROUPVERSION].Value);

                // 字型清單
                int i;
                for (i = 0; i < xd.ChildNodes[0].ChildNodes.Count; i++)
                {
                    listReturn.Add(xd.ChildNodes[0].ChildNodes[i].InnerText);
                }

                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "GL: Get group content from internet: Done");
                return listReturn;
            }
            else
            {
                return new List<String>();
            }
        }
    }
}
