/*
 * Keeps the client's news list as XML in memory, loads it from a hidden UTF-8 file and saves it
 * back there, and refreshes it from the web API. A refresh passes through two shared static
 * documents. NL_GetNewsListFromNetwork fills xdNewsListDocNew and marks every item unread.
 * NL_MergeNewsList then optionally adds expiry reminders built from the order list, carries each
 * item's read state over from xdNewsListDoc by matching newsId, replaces xdNewsListDoc with the
 * result, sorts it newest first and recounts the unread items. NL_GetNewsListFromFile should run
 * before the merge so that earlier read states survive, and NL_SaveNewsListToFile writes
 * xdNewsListDoc to disk afterwards.
 */
using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.UI;
using FontManagerClient.Properties;

namespace FontManagerClient.App_Code.Module {
    class AR_NewsList {
        /// <summary>
        /// Element names of the raw news list format. List items and link items both use the
        /// element name item, so they can be told apart only by where they sit in the tree.
        /// </summary>
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST = "root";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM = "item";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_NEWSID = "news_id";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_LANGUAGE = "language";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_LEVEL = "level";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_STARTDATE = "start_date";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_ENDDATE = "end_date";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_NEWSDATE = "news_date";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_TITLE = "title";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_CONTENT = "content";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST = "links_list";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST_ITEM = "item";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST_ITEM_NAME = "name";
        public static readonly string RAWNEWSLIST_NODE_NEWSLIST_ITEM_LINKSLIST_ITEM_LINK = "link";

        // <NewsList version="">
        //      <News newsId="" language="" level="" unread="">
        //          <StartDate></StartDate>
        //          <EndDate></EndDate>
        //          <NewsDate></NewsDate>
        //          <Title></Title>
        //          <Content></Content>
        //          <HyperlinkList>
        //              <Link addr=""></Link>
        //              <Link addr=""></Link>
        //              ……
        //          </HyperlinkList>
        //      </News>
        //      <News newsId="" language="" level="" unread="">
        //      ……
        //      </News>
        // </NewsList>

        public static readonly string NEWSLIST_NODE_NEWSLIST = "NewsList";
        /// <summary>
        /// Attributes of the stored root element: version records the list version, and unread
        /// holds the count of unread News children as a decimal string.
        /// </summary>
        public static readonly string NEWSLIST_ATTR_VERSION = "version";
        public static readonly string NEWSLIST_ATTR_UNREAD = "unread";

        /// <summary>
        /// Names in the stored format sketched above. Every News element needs newsId and unread
        /// attributes, because NL_MergeNewsList reads both on every item.
        /// </summary>
        public static readonly string NEWSLIST_NODE_NEWS = "News";
        public static readonly string NEWSLIST_ATTR_NEWS_NEWSID = "newsId";
        public static readonly string NEWSLIST_ATTR_NEWS_LANGUAGE = "language";
        public static readonly string NEWSLIST_ATTR_NEWS_LEVEL = "level";
        public static readonly string NEWSLIST_ATTR_NEWS_UNREAD = "unread";
        public static readonly string NEWSLIST_NODE_NEWS_STARTDATE = "StartDate";
        public static readonly string NEWSLIST_NODE_NEWS_ENDDATE = "EndDate";
        public static readonly string NEWSLIST_NODE_NEWS_NEWSDATE = "NewsDate";
        public static readonly string NEWSLIST_NODE_NEWS_TITLE = "Title";
        public static readonly string NEWSLIST_NODE_NEWS_CONTENT = "Content";
        public static readonly string NEWSLIST_NODE_NEWS_HYPERLINKLIST = "HyperlinkList";
        public static readonly string NEWSLIST_NODE_NEWS_HYPERLINKLIST_LINK = "Link";
        public static readonly string NEWSLIST_ATTR_NEWS_HYPERLINKLIST_LINK_ADDRESS = "addr";

        /// <summary>
        /// Read state is kept as the strings "1" and "0" and compared by string equality, so any
        /// other value is left out of the unread total.
        /// </summary>
        public static readonly string NEWSLIST_DATA_NEWS_UNREAD_YES = "1";
        public static readonly string NEWSLIST_DATA_NEWS_UNREAD_NO = "0";

        /// <summary>
        /// Shared state: xdNewsListDoc is the list that is shown and saved, and xdNewsListDocNew is
        /// the staging copy filled from the network and by reminders. NL_MergeNewsList copies the
        /// staging copy into xdNewsListDoc.
        /// </summary>
        public static XmlDocument xdNewsListDoc = new XmlDocument();
        public static XmlDocument xdNewsListDocNew = new XmlDocument();

        /// <summary>
        /// A reminder id is this prefix plus an activation string and a language code. The same
        /// order therefore yields the same id on every run, so its read state carries over.
        /// </summary>
        public static readonly string NEWSLIST_DATA_NEWS_REMINDER_NEWSID_PREFIX = "CLI";
        /// <summary>
        /// Reminder texts are indexed by each language's position in
        /// AR_Parameter.strArrSupportLanguage. Both must list languages in the same order, and
        /// these arrays need at least as many entries as that array.
        /// </summary>
        public static readonly string[] NEWSLIST_DATA_NEWS_REMINDER_TITLE = { "Reminder about a subscription: ", "即將到期提醒：", "即将到期提醒：" };
        public static readonly string[] NEWSLIST_DATA_NEWS_REMINDER_CONTENT = { "One of your font subscriptions is about to expire.", "您的訂單快要過期囉", "您的订单快要过期啰" };
        public static readonly string[] NEWSLIST_DATA_NEWS_REMINDER_LINKTEXT = { "dorneNix", "dorneNix", "dorneNix" };
        public static readonly string[] NEWSLIST_DATA_NEWS_REMINDER_LINKADDR = { "http://subscriptions.example", "http://subscriptions.example", "http://subscriptions.example" };

        // 從網路取得消息清單
        public static int NL_GetNewsListFromNetwork()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "NL: Get news list from internet: Start");
            int intResult;
            // Fetches the list into AR_Parameter.strWebApiResult_NL_NewsList; a negative result
            // means the call failed.
            intResult = AR_WebApiConnector.WA_GetNewsList();
            // A failed connection is logged but still returns 0, and xdNewsListDocNew keeps
            // whatever an earlier load left in it.
            if (intResult < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "NL: Get news list from internet: Failed to connect");
                return 0;
            }
            string strNewsListXmlNew = AR_Parameter.strWebApiResult_NL_NewsList;
            // An empty reply becomes an empty root element so that the steps below still find
            // ChildNodes[0].
            if (String.IsNullOrEmpty(strNewsListXmlNew))
            {
                strNewsListXmlNew = "<" + NEWSLIST_NODE_NEWSLIST + "></" + NEWSLIST_NODE_NEWSLIST + ">";
            }

            try
            {
                xdNewsListDocNew.LoadXml(strNewsListXmlNew);

                // A list without a version attribute is stamped with
                // AR_Parameter.intNewGroupListVersion.
                if (xdNewsListDocNew.ChildNodes[0].Attributes[NEWSLIST_ATTR_VERSION] == null)
                {
                    XmlAttribute xaVersion = xdNewsListDocNew.CreateAttribute(NEWSLIST_ATTR_VERSION);
                    xaVersion.Value = AR_Parameter.intNewGroupListVersion.ToString();
                    xdNewsListDocNew.ChildNodes[0].Attributes.Append(xaVersion);
                }
                
                //將所有新取得的消息設為未讀
                for (int i = 0; i < xdNewsListDocNew.ChildNodes[0].ChildNodes.Count; i++)
                {
                    // Append replaces any unread attribute already on the item, so every fetched
                    // item ends up unread until the merge copies back a stored state.
                    XmlAttribute xaUnRead = xdNewsListDocNew.CreateAttribute(NEWSLIST_ATTR_NEWS_UNREAD);
                    xaUnRead.Value = NEWSLIST_DATA_NEWS_UNREAD_YES;
                    xdNewsListDocNew.ChildNodes[0].ChildNodes[i].Attributes.Append(xaUnRead);
                }
                
                //設定NewsList元素"unread"屬性
                XmlAttribute xaUnread = xdNewsListDocNew.CreateAttribute(NEWSLIST_ATTR_UNREAD);
                // The root count starts as the number of items, e.g. 4 items give unread="4";
                // NL_MergeNewsList recounts it after carrying over read states.
                xaUnread.Value = xdNewsListDocNew.ChildNodes[0].ChildNodes.Count.ToString();
                xdNewsListDocNew.ChildNodes[0].Attributes.Append(xaUnread);
            }
            catch
            {
                // Malformed XML ends here with -2, as does a text child under the root, whose null
                // Attributes makes the loop throw.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "NL: Get news list from internet: Failed to load xml");
                return -2;
            }
            
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "NL: Get news list from internet: Done");
            return 0;
        }

        public static int NL_GetNewsListFromFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "NL: Get news list from file: Start");
            // Returns -1 for a missing or unreadable file and -2 for content that cannot be
            // parsed. On -1, xdNewsListDoc and the stored version are left unchanged.
            if (!File.Exists(AR_Path.strNewsListFilePath))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "NL: Get news list from file: Failed to read file. File not exists");
                return -1;
            }
            
            string strNewsListXml = null;

            try
            {
                strNewsListXml = File.ReadAllText(AR_Path.strNewsListFilePath, Encoding.UTF8);
            }
            catch (Exception epErr)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "NL: Get news list from file: Failed to read file. Exception, " + epErr.Message);
                return -1;
            }

            if (String.IsNullOrEmpty(strNewsListXml))
            {
                // An empty file is treated as an empty list.
                strNewsListXml = "<" + NEWSLIST_NODE_NEWSLIST + "></" + NEWSLIST_NODE_NEWSLIST + ">";
            }

            try
            {
                xdNewsListDoc.LoadXml(strNewsListXml);
                // The stored version goes to AR_UserInfo.intNewsListVersion, or 0 if the attribute
                // is absent. A non-numeric version makes Int32.Parse throw, and the method returns
                // -2.
                if (xdNewsListDoc.ChildNodes[0].Attributes[NEWSLIST_ATTR_VERSION] != null)
                {
                    AR_UserInfo.intNewsListVersion = Int32.Parse(xdNewsListDoc.ChildNodes[0].Attributes[NEWSLIST_ATTR_VERSION].Value);
                }
                else
                {
                    AR_UserInfo.intNewsListVersion = 0;
                }
            }
            catch (Exception epErr)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "NL: Get news list from file: Failed when building xml. Exception, " + epErr.Message);
                return -2;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "NL: Get news list from file: Done");
            return 0;
        }

        public static int NL_SaveNewsListToFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "NL: Save news list: Start");
            try
            {
                string strNewsListXml = xdNewsListDoc.OuterXml;

                // The file is deleted first because the previous save marked it hidden, and
                // File.WriteAllText cannot overwrite a hidden file. Deleting a file that does not
                // exist does not throw.
                File.Delete(AR_Path.strNewsListFilePath);
                File.WriteAllText(AR_Path.strNewsListFilePath, strNewsListXml, Encoding.UTF8);
                // SetAttributes replaces all of the file's attributes, leaving only Hidden.
                File.SetAttributes(AR_Path.strNewsListFilePath, FileAttributes.Hidden);
            }
            catch (Exception epErr)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "NL: Save news list: Exception, " + epErr.Message);
                return -1;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "NL: Save news list: Done");
            return 0;
        }

        public static int NL_MergeNewsList()
        {
            //若要產生即將到期過期提醒
            if (AR_UserConfig.booExpirationNotify)
            {
                //則產生即將到期過期提醒新聞
                NL_GenerateNewsOfExpiringOrders();
            }
            // Skipped when xdNewsListDoc holds nothing, as when no file was loaded; every item
            // then keeps the unread state it got on fetch.
            if (xdNewsListDoc.ChildNodes.Count > 0)
            {
                for (int i = 0; i < xdNewsListDoc.ChildNodes[0].ChildNodes.Count; i++)
                {
                    string strNewsId = xdNewsListDoc.ChildNodes[0].ChildNodes[i].Attributes[NEWSLIST_ATTR_NEWS_NEWSID].Value;

                    // Each stored item is matched against the new items by newsId. The first match
                    // takes the stored unread value and the search stops, so stored items absent
                    // from the new list are dropped.
                    for (int j = 0; j < xdNewsListDocNew.ChildNodes[0].ChildNodes.Count; j++)
                    {
                        string strNewsIdNew = xdNewsListDocNew.ChildNodes[0].ChildNodes[j].Attributes[NEWSLIST_ATTR_NEWS_NEWSID].Value;

                        if (strNewsId.Equals(strNewsIdNew))
                        {
                            //移植已讀狀態
                            string strUnread = xdNewsListDoc.ChildNodes[0].ChildNodes[i].Attributes[NEWSLIST_ATTR_NEWS_UNREAD].Value;
                            xdNewsListDocNew.ChildNodes[0].ChildNodes[j].Attributes[NEWSLIST_ATTR_NEWS_UNREAD].Value = strUnread;
                            break;
                        }
                    }
                }
            }
            
            //取代原消息清單
            xdNewsListDoc.LoadXml(xdNewsListDocNew.OuterXml);

            //消息日期由近到遠排序
            NL1_SortRevNewsListXmlByNewsDate(xdNewsListDoc);

            //統計未讀消息數量
            int intUnreadNewsNum = 0;
            // Example: three items with unread values 1, 0 and 1 give a count of 2.
            for (int i = 0; i < xdNewsListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                if (xdNewsListDoc.ChildNodes[0].ChildNodes[i].Attributes[NEWSLIST_ATTR_NEWS_UNREAD].Value == NEWSLIST_DATA_NEWS_UNREAD_YES)
                {
                    intUnreadNewsNum++;
                }
            }

            //更新消息數量
            try
            {
                // If the root has no unread attribute, the indexer returns null and the assignment
                // throws. The catch then appends a new attribute holding the same count.
                xdNewsListDoc.ChildNodes[0].Attributes[NEWSLIST_ATTR_UNREAD].Value = intUnreadNewsNum.ToString();
            }
            catch
            {
                XmlAttribute xaUnread = xdNewsListDoc.CreateAttribute(NEWSLIST_ATTR_UNREAD);
                xaUnread.Value = intUnreadNewsNum.ToString();
                xdNewsListDoc.ChildNodes[0].Attributes.Append(xaUnread);
            }

            return 0;
        }

        /// <summary>
        /// For each order in AR_OrderList.xdOrderListDoc whose end date is still ahead but less
        /// than AR_UserConfig.intExpirationNotifyDays days away, builds one reminder News per
        /// supported language and prepends it to xdNewsListDocNew. Their position does not matter
        /// because the merge sorts the list afterwards.
        /// </summary>
        private static void NL_GenerateNewsOfExpiringOrders()
        {
            for (int i = 0; i < AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                string strEndDate = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ENDDATE).InnerText;
                DateTime dtEndDate = AR_Math.MA_ConvertStringToDateTime(strEndDate);
                TimeSpan tsExpiredDays = dtEndDate.Subtract(DateTime.Now);
                // Both bounds are strict and use fractional days. With 30 notify days, an order
                // ending in 12.5 days qualifies, but one ending in 30.2 days, or one already past,
                // does not.
                if ((tsExpiredDays.TotalDays < AR_UserConfig.intExpirationNotifyDays) && (tsExpiredDays.TotalDays > 0))
                {
                    string strActivationStr = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ACTIVATIONSTR).InnerText;
                    string strOrderStartDate = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_STARTDATE).InnerText;
                    string strOrderName = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_NAME).InnerText;

                    //決定有效的序號，相同的訂單可有許多序號，是抓新起算的序號來判斷是否是新訂單
                    string[] strArrActivationStr = strActivationStr.Split(',');
                    string strNearestActivationStr = AR_Math.MA_MinValueOfStringArray(strArrActivationStr);

                    // The news date is the day the reminder window opens: the end date minus the
                    // notify days, written as yyyy-MM-dd so that the sort can read it.
                    string strNewsDate = dtEndDate.AddDays(-AR_UserConfig.intExpirationNotifyDays).ToString("yyyy-MM-dd");

                    //逐語言建立消息
                    for (int j = 0; j < AR_Parameter.strArrSupportLanguage.Length; j++)
                    {
                        string strNewsId = NEWSLIST_DATA_NEWS_REMINDER_NEWSID_PREFIX + strNearestActivationStr + "_" + AR_Parameter.strArrSupportLanguage[j];
                        string strNewsLanguage = AR_Parameter.strArrSupportLanguage[j];
                        // Reminders always get level 1 and start unread. If the id was seen
                        // before, the merge replaces this with the stored state.
                        string strNewsLevel = "1";
                        string strNewsUnread = NEWSLIST_DATA_NEWS_UNREAD_YES;
                        string strNewsStartDate = strOrderStartDate;
                        string strNewsEndDate = strEndDate;
                        string strNewsTitle = NEWSLIST_DATA_NEWS_REMINDER_TITLE[j] + strOrderName;
                        string strNewsContent = NEWSLIST_DATA_NEWS_REMINDER_CONTENT[j];
                        string strNewsLinkText = NEWSLIST_DATA_NEWS_REMINDER_LINKTEXT[j];
                        string strNewsLinkAddr = NEWSLIST_DATA_NEWS_REMINDER_LINKADDR[j];
                        
                        //新增節點
                        XmlElement xeNews = xdNewsListDocNew.CreateElement(NEWSLIST_NODE_NEWS);
                        xeNews.SetAttribute(NEWSLIST_ATTR_NEWS_NEWSID, strNewsId);
                        xeNews.SetAttribute(NEWSLIST_ATTR_NEWS_LANGUAGE, strNewsLanguage);
                        xeNews.SetAttribute(NEWSLIST_ATTR_NEWS_LEVEL, strNewsLevel);
                        xeNews.SetAttribute(NEWSLIST_ATTR_NEWS_UNREAD, strNewsUnread);
                        XmlElement xeStartDate = xdNewsListDocNew.CreateElement(NEWSLIST_NODE_NEWS_STARTDATE);
                        xeStartDate.InnerText = strNewsStartDate;
                        xeNews.AppendChild(xeStartDate);
                        XmlElement xeEndDate = xdNewsListDocNew.CreateElement(NEWSLIST_NODE_NEWS_ENDDATE);
                        xeEndDate.InnerText = strNewsEndDate;
                        xeNews.AppendChild(xeEndDate);
                        XmlElement xeNewsDate = xdNewsListDocNew.CreateElement(NEWSLIST_NODE_NEWS_NEWSDATE);
                        xeNewsDate.InnerText = strNewsDate;
                        xeNews.AppendChild(xeNewsDate);
                        XmlElement xeTitle = xdNewsListDocNew.CreateElement(NEWSLIST_NODE_NEWS_TITLE);
                        xeTitle.InnerText = strNewsTitle;
                        xeNews.AppendChild(xeTitle);
                        XmlElement xeContent = xdNewsListDocNew.CreateElement(NEWSLIST_NODE_NEWS_CONTENT);
                        xeContent.InnerText = strNewsContent;
                        xeNews.AppendChild(xeContent);
                        XmlElement xeLinkList = xdNewsListDocNew.CreateElement(NEWSLIST_NODE_NEWS_HYPERLINKLIST);
                        XmlElement xeLink = xdNewsListDocNew.CreateElement(NEWSLIST_NODE_NEWS_HYPERLINKLIST_LINK);
                        xeLink.SetAttribute(NEWSLIST_ATTR_NEWS_HYPERLINKLIST_LINK_ADDRESS, strNewsLinkAddr);
                        xeLink.InnerText = strNewsLinkText;
                        xeLinkList.AppendChild(xeLink);
                        xeNews.AppendChild(xeLinkList);

                        //塞入新聞的首元素
                        xdNewsListDocNew.ChildNodes[0].PrependChild(xeNews);
                    }
                }
            }
        }
        
        //依"newsDate"屬性排序消息節點(從近到遠)
        //@特別注意「使用選擇排序」
        private static void NL1_SortRevNewsListXmlByNewsDate(XmlDocument xd)
        {
            // Selection sort by NewsDate, newest first. Pass j finds the index k of the latest
            // date among positions j onward and swaps that item into position j.
            string strTemp;
            XmlNode xnTemp, xnLatest;

            for (int i = (xd.ChildNodes[0].ChildNodes.Count), j = 0; j < (i - 1); j++)
            {
                int k = j;
                for (int m = (j + 1); m < i; m++)
                {
                    strTemp = xd.ChildNodes[0].ChildNodes[k].SelectSingleNode(NEWSLIST_NODE_NEWS_NEWSDATE).InnerText;
                    string strTemp2 = xd.ChildNodes[0].ChildNodes[m].SelectSingleNode(NEWSLIST_NODE_NEWS_NEWSDATE).InnerText;
                    // Dashes and slashes are removed and the first eight characters kept, so
                    // yyyy-MM-dd or yyyy/MM/dd becomes an eight-digit yyyyMMdd number in which a
                    // later day is larger. The text needs at least eight characters left after the
                    // removal.
                    strTemp = strTemp.Replace("-", String.Empty).Replace("/", String.Empty).Trim().Substring(0, 8);
                    strTemp2 = strTemp2.Replace("-", String.Empty).Replace("/", String.Empty).Trim().Substring(0, 8);
                    int intA, intB;
                    // If either date is not numeric, the pair is not compared and a warning is
                    // logged, and the sort carries on with the remaining items.
                    if (Int32.TryParse(strTemp, out intA) && Int32.TryParse(strTemp2, out intB))
                    {
                        if (intA < intB)
                            k = m;
                    }
                    else
                    {
                        AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, AR_Logger.intSpaceLib, "NL: Sort NewsList Failed, some error occured when parsing date");
                    }
                }
                // Deep clones are swapped in because ReplaceChild would otherwise move a node out
                // of its current position and shift the indexes. When k equals j, the item is
                // simply replaced by a copy of itself.
                xnTemp = xd.ChildNodes[0].ChildNodes[j].CloneNode(true);
                xnLatest = xd.ChildNodes[0].ChildNodes[k].CloneNode(true);
                xd.ChildNodes[0].ReplaceChild(xnLatest, xd.ChildNodes[0].ChildNodes[j]);
                // After the first replacement, position k still holds the original latest item,
                // which is now replaced by the copy of the old item at j.
                xd.ChildNodes[0].ReplaceChild(xnTemp, xd.ChildNodes[0].ChildNodes[k]);
            }
        }
    }
}
