using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Web.Script.Serialization;
using System.Xml;
using FontManagerClient.FENVINO_WebClient;

namespace FontManagerClient
{
    /// <summary>
    /// The member's orders (api/orderlist), kept in the user folder as two lines: the version,
    /// then Base64 of the JSON encrypted with the device key. Orders are activated through
    /// api/items/activate.
    /// </summary>
    public class ARAP_OrderList
    {
        public static readonly string ERRORCODE_OK = "OL_0";
        public static readonly string ERRORCODE_FAILED_FileNotFound = "OL_2";
        public static readonly string ERRORCODE_FAILED_ReadFile = "OL_3";
        public static readonly string ERRORCODE_FAILED_WriteFile = "OL_4";
        public static readonly string ERRORCODE_FAILED_NetworkConnection = "OL_5";
        public static readonly string ERRORCODE_FAILED_ParseData = "OL_6";
        public static readonly string ERRORCODE_FAILED_ClearFile = "OL_9";
        public static readonly string ERRORCODE_FAILED_ServerRejected = "OL_10";
        public static readonly string ERRORCODE_FAILED_AlreadyActivated = "OL_13";
        public static readonly string ERRORCODE_FAILED_CanNotActivate = "OL_14";
        public static readonly string ERRORCODE_FAILED_Exception = "OL_15";
        public static readonly string ERRORCODE_FAILED_UnusedNumIsZero = "OL_16";

        // Order attributes in the list the order page's converters read.
        public static readonly string ORDERLIST_NODE_0_OrderList = "OrderList";
        public static readonly string ORDERLIST_NODE_1_OrderItem = "OrderItem";
        public static readonly string ORDERLIST_ATTR_1_IsActivated = "IsActivated";
        public static readonly string ORDERLIST_ATTR_1_CanBeActivated = "CanBeActivated";
        /// <summary>
        /// Also used for CanBeActivated. Server values are uppercased before they are compared, so
        /// "y" and "n" match too.
        /// </summary>
        public static readonly string ORDERLIST_VALUE_IsActivated_Yes = "Y";
        public static readonly string ORDERLIST_VALUE_IsActivated_No = "N";

        /// <summary>
        /// Activated takes precedence over Available when both flags hold.
        /// </summary>
        public enum OrderStatus { Activated, Available, Forbidden }

        public class ARAP_OrderList_RootItem
        {
            public List<ARAP_OrderList_OrderItem> order_list { get; set; }
            /// <summary>
            /// JavaScriptSerializer builds the root through this constructor, so JSON without
            /// order_list still yields an empty list that can be iterated.
            /// </summary>
            public ARAP_OrderList_RootItem()
            {
                order_list = new List<ARAP_OrderList_OrderItem>();
            }
        }

        public class ARAP_OrderList_OrderItem
        {
            /// <summary>
            /// These snake_case names are the JSON keys of both the server reply and the saved
            /// file. Renaming a property changes both formats.
            /// </summary>
            public string order_no { get; set; }
            public string activation_str { get; set; }
            public string package_name_eng { get; set; }
            public string package_name_cht { get; set; }
            public string package_name_chs { get; set; }
            public string package_name_jpn { get; set; }
            public string start_date { get; set; }
            public string end_date { get; set; }
            /// <summary>
            /// Any non-empty value other than "N" counts as activated, and null or empty counts as
            /// not activated. can_be_activated works the other way: only "Y" allows activation.
            /// </summary>
            public string is_activated { get; set; }
            public string can_be_activated { get; set; }
            public string renew_order { get; set; }
            public string renew_version { get; set; }
        }

        public class DisplayOrderItem
        {
            /// <summary>
            /// Position in arOrderList.order_list, which OL_GetActivationStrByOrderIndex takes back
            /// as a string.
            /// </summary>
            public int intIndex { get; set; }
            public string strOrderNo { get; set; }
            public string strPackageName { get; set; }
            public DateTime dtStartDate { get; set; }
            public DateTime dtEndDate { get; set; }
            public string strOrderStatus { get; set; }
            public string strActivationStr { get; set; }
        }

        /// <summary>
        /// Written as the first line of the saved file. OL_Load empties it when the file is
        /// unusable.
        /// </summary>
        public static string strOrderListVersion { get; set; } = string.Empty;
        public static string strOrderListVersionNew { get; set; } = string.Empty;
        public static ARAP_OrderList_RootItem arOrderList { get; set; } = new ARAP_OrderList_RootItem();
        /// <summary>
        /// The orders' status attributes in document form, rebuilt by OL_SendToDisplay.
        /// </summary>
        public static XmlDocument xdOrderList { get; set; } = new XmlDocument();
        /// <summary>
        /// The same instance is cleared and refilled rather than replaced, because it is bound once
        /// as the order page's ItemsSource.
        /// </summary>
        public static ObservableCollection<DisplayOrderItem> dpOrderList = new ObservableCollection<DisplayOrderItem>();

        /// <summary>
        /// Loads the file; a damaged one is moved aside and the list starts empty, so the next
        /// update check fetches it.
        /// </summary>
        public static string OL_Load(string strAppStartTime)
        {
            List<string> strListContent;
            string strErrorCode = ARAP_FileIO.FI_Load(out strListContent, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strOrderListFileName);
            // A file with fewer than two lines is handled like an unreadable one: it is moved
            // aside and the list starts empty.
            if (strErrorCode == ARAP_FileIO.ERRORCODE_OK && strListContent.Count >= 2)
            {
                try
                {
                    // The device key takes part in decryption, so the file reads back only with
                    // the key it was written with.
                    string strJson = System.Text.Encoding.UTF8.GetString(ARAP_Encryptor.EN_DecryptBytes(Convert.FromBase64String(strListContent[1]),
                                                                                                      ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey));
                    // Deserialize returns null for a JSON null, hence the fallback. The raised
                    // MaxJsonLength avoids the serializer's default limit on long lists.
                    arOrderList = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue }.Deserialize<ARAP_OrderList_RootItem>(strJson) ?? new ARAP_OrderList_RootItem();
                    // Set only after the JSON has parsed, so a version is never paired with orders
                    // from a different file.
                    strOrderListVersion = strListContent[0];
                    return ERRORCODE_OK;
                }
                catch (Exception ex)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("OL: Load: Failed. Parse data. Msg={0}\r\n", ex.Message));
                }
            }
            // A missing file also lands here. File.Exists is false, nothing is moved, and the call
            // returns OL_0 with an empty list.
            strErrorCode = OL_ClearDamagedFile(strAppStartTime);
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }
            arOrderList = new ARAP_OrderList_RootItem();
            strOrderListVersion = string.Empty;
            return ERRORCODE_OK;
        }

        public static string OL_ClearDamagedFile(string strAppStartTime)
        {
            try
            {
                string strFilePath = ARAP_Path.strCurrentUserDirPathN + @"\" + ARAP_Path.strOrderListFileName;
                if (File.Exists(strFilePath))
                {
                    // Every damaged file in one run goes to the same BK_ folder. If that folder
                    // already holds the file, File.Move throws and the call returns OL_9.
                    string strBackupDirPath = ARAP_Path.strCurrentUserDirPathN + @"\" + "BK_" + strAppStartTime;
                    Directory.CreateDirectory(strBackupDirPath);
                    File.Move(strFilePath, strBackupDirPath + @"\" + ARAP_Path.strOrderListFileName);
                }
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("OL: Clear file: Failed. Msg={0}\r\n", ex.Message));
                return ERRORCODE_FAILED_ClearFile;
            }
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Fetches the orders and saves them; a server with nothing newer leaves the list as it is.
        /// </summary>
        public static string OL_Update()
        {
            FENVINO_OrderList clOrderList = new FENVINO_OrderList();
            string strErrorCode = clOrderList.FENVINO_SendRequest();
            // ServerNoData means nothing newer, so both the list and the file stay as they are.
            if (strErrorCode == FENVINO_OrderList.ERRORCODE_Failed_ServerNoData)
            {
                return ERRORCODE_OK;
            }
            if (strErrorCode == FENVINO_OrderList.ERRORCODE_Failed_ConnectServer)
            {
                return ERRORCODE_FAILED_NetworkConnection;
            }
            if (strErrorCode != FENVINO_OrderList.ERRORCODE_OK || clOrderList.arResult == null)
            {
                return ERRORCODE_FAILED_ParseData;
            }
            // Memory is updated before saving, so a later OL_6 or OL_4 still leaves the new orders
            // in arOrderList.
            arOrderList = clOrderList.arResult;
            // An empty version keeps the previous one, which is then saved beside the new orders.
            if (!string.IsNullOrEmpty(clOrderList.arResponse.version))
            {
                strOrderListVersion = clOrderList.arResponse.version;
            }

            List<string> strListContent = new List<string>();
            try
            {
                strListContent.Add(strOrderListVersion);
                // A fresh root wraps the list so that the file holds only order_list.
                string strJson = new JavaScriptSerializer { MaxJsonLength = Int32.MaxValue }.Serialize(new ARAP_OrderList_RootItem() { order_list = arOrderList.order_list });
                strListContent.Add(Convert.ToBase64String(ARAP_Encryptor.EN_EncryptBytes(System.Text.Encoding.UTF8.GetBytes(strJson),
                                                                                         ARAP_Parameter.strTeltefenKey, ARAP_DeviceInfo.strDeviceKey)));
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.ERROR, string.Format("OL: Save: Failed. Output data. Msg={0}\r\n", ex.Message));
                return ERRORCODE_FAILED_ParseData;
            }
            if (ARAP_FileIO.FI_Save(strListContent, ARAP_Path.strCurrentUserDirPathN, ARAP_Path.strOrderListFileName) != ARAP_FileIO.ERRORCODE_OK)
            {
                return ERRORCODE_FAILED_WriteFile;
            }
            return ERRORCODE_OK;
        }

        /// <summary>
        /// An order can be activated once, and only when the server allows it.
        /// </summary>
        public static string OL_GetActivationStrByOrderIndex(out string strActivationStr, string strIndex)
        {
            strActivationStr = string.Empty;
            try
            {
                // A non-numeric or out-of-range index throws and is reported as OL_15.
                ARAP_OrderList_OrderItem arOrder = arOrderList.order_list[int.Parse(strIndex)];
                // These are the same tests as in OL_SendToDisplay, and the two must stay in step.
                if (!string.IsNullOrEmpty(arOrder.is_activated) && arOrder.is_activated.ToUpper() != ORDERLIST_VALUE_IsActivated_No)
                {
                    return ERRORCODE_FAILED_AlreadyActivated;
                }
                if (arOrder.can_be_activated == null || arOrder.can_be_activated.ToUpper() != ORDERLIST_VALUE_IsActivated_Yes)
                {
                    return ERRORCODE_FAILED_CanNotActivate;
                }
                // activation_str itself is not checked, so OL_0 can come back with a null or empty
                // string.
                strActivationStr = arOrder.activation_str;
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("OL: Activation string: Failed. Msg={0}\r\n", ex.Message));
                return ERRORCODE_FAILED_Exception;
            }
            return ERRORCODE_OK;
        }

        /// <summary>
        /// Activates the order with this activation string on this device.
        /// </summary>
        public static string OL_ActivateItemGroup(string strActivationStr)
        {
            FENVINO_ActivateItemGroup clActivate = new FENVINO_ActivateItemGroup() { strActivationStr = strActivationStr };
            string strErrorCode = clActivate.FENVINO_SendRequest();
            if (strErrorCode == FENVINO_ActivateItemGroup.ERRORCODE_OK)
            {
                return ERRORCODE_OK;
            }
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("OL: Activate: Failed. Err={0}\r\n", strErrorCode));
            if (strErrorCode == FENVINO_ActivateItemGroup.ERRORCODE_Failed_ConnectServer)
            {
                return ERRORCODE_FAILED_NetworkConnection;
            }
            if (strErrorCode == FENVINO_ActivateItemGroup.ERRORCODE_Failed_UnusedNumIsZero)
            {
                return ERRORCODE_FAILED_UnusedNumIsZero;
            }
            if (strErrorCode == FENVINO_ActivateItemGroup.ERRORCODE_Failed_ServerRejected)
            {
                return ERRORCODE_FAILED_ServerRejected;
            }
            // Any code not mapped above becomes OL_6.
            return ERRORCODE_FAILED_ParseData;
        }

        /// <summary>
        /// Rebuilds the order page's list (package names in the user's language) and the status
        /// document.
        /// </summary>
        public static string OL_SendToDisplay()
        {
            dpOrderList.Clear();
            // A new document replaces the old one, so references held to the previous document
            // keep the old content.
            xdOrderList = new XmlDocument();
            XmlElement xeRoot = xdOrderList.CreateElement(ORDERLIST_NODE_0_OrderList);
            xdOrderList.AppendChild(xeRoot);
            for (int i = 0; i < arOrderList.order_list.Count; i++)
            {
                ARAP_OrderList_OrderItem arOrder = arOrderList.order_list[i];
                bool booActivated = !string.IsNullOrEmpty(arOrder.is_activated) && arOrder.is_activated.ToUpper() != ORDERLIST_VALUE_IsActivated_No;
                bool booAvailable = arOrder.can_be_activated != null && arOrder.can_be_activated.ToUpper() == ORDERLIST_VALUE_IsActivated_Yes;

                XmlElement xeItem = xdOrderList.CreateElement(ORDERLIST_NODE_1_OrderItem);
                xeItem.SetAttribute(ORDERLIST_ATTR_1_IsActivated, booActivated ? ORDERLIST_VALUE_IsActivated_Yes : ORDERLIST_VALUE_IsActivated_No);
                xeItem.SetAttribute(ORDERLIST_ATTR_1_CanBeActivated, booAvailable ? ORDERLIST_VALUE_IsActivated_Yes : ORDERLIST_VALUE_IsActivated_No);
                xeRoot.AppendChild(xeItem);

                // English is the fallback for any other language code. A null name in the chosen
                // language is shown as null and is not replaced by English.
                string strPackageName = arOrder.package_name_eng;
                if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHTW) strPackageName = arOrder.package_name_cht;
                else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_ZHCN) strPackageName = arOrder.package_name_chs;
                else if (ARAP_UserConfig.strLanguageCode == ARAP_Parameter.LANGUAGE_JP) strPackageName = arOrder.package_name_jpn;

                dpOrderList.Add(new DisplayOrderItem()
                {
                    intIndex = i,
                    strOrderNo = arOrder.order_no,
                    strPackageName = strPackageName,
                    dtStartDate = ARAP_Math.MA_StringToDatetime(arOrder.start_date),
                    dtEndDate = ARAP_Math.MA_StringToDatetime(arOrder.end_date),
                    strOrderStatus = (booActivated ? OrderStatus.Activated : booAvailable ? OrderStatus.Available : OrderStatus.Forbidden).ToString(),
                    strActivationStr = arOrder.activation_str
                });
            }
            // ItemsSource is set only once, and later calls refill the same collection. If the
            // main window does not exist yet, the binding is made on a later call.
            if (App.wdMainWindow != null && App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_OrderList.ItemsSource == null)
            {
                App.wdMainWindow.UI_MainWindow_BodyArea_OrderPage_OrderList.ItemsSource = dpOrderList;
            }
            return ERRORCODE_OK;
        }
    }
}
