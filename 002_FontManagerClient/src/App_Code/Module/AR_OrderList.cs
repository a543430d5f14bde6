using System;
using System.IO;
using System.Xml;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.UI;

namespace FontManagerClient.App_Code.Module
{
    /// <summary>
    /// Holds the order list in one static XML document. It is loaded from the web API or the
    /// encrypted file and saved back encrypted. Each method returns 0 on success and a negative
    /// code on failure.
    /// </summary>
    internal class AR_OrderList
    {
        // Nodes of one order in the web API reply (WA1_ArrangeOrderList reads them)
        public static readonly string RAWORDERLIST_NODE_ISACTIVATED = "is_activated";
        public static readonly string RAWORDERLIST_NODE_CANBEACTIVATED = "can_be_activated";
        public static readonly string RAWORDERLIST_NODE_NAME = "name";
        public static readonly string RAWORDERLIST_NODE_ORDERNO = "order_no";
        public static readonly string RAWORDERLIST_NODE_ACTIVATIONSTRING = "activation_str";
        public static readonly string RAWORDERLIST_NODE_STARTDATE = "start_date";
        public static readonly string RAWORDERLIST_NODE_ENDDATE = "end_date";
        public static readonly string RAWORDERLIST_NODE_AUTHMONTH = "auth_month";
        public static readonly string RAWORDERLIST_NODE_AUTHDEVICENUM = "auth_device_num";
        public static readonly string RAWORDERLIST_NODE_UNUSEDDEVICENUM = "unused_device_num";
        public static readonly string RAWORDERLIST_NODE_AUTHMODE = "auth_mode";
        public static readonly string RAWORDERLIST_NODE_FONTIDLIST = "font_id_list";

        // <OrderList>
        //      <ItemGroup isActivated="Y" canBeActivated="N">
        //          <Name></Name>
        //          <OrderNo></OrderNo>
        //          <ActivationStr></ActivationStr>
        //          <StartDate></StartDate>
        //          <EndDate></EndDate>
        //          <AuthMonth></AuthMonth>
        //          <AuthDeviceNum></AuthDeviceNum>
        //          <UnusedDeviceNum></UnusedDeviceNum>
        //          <AuthMode></AuthMode>
        //          <FontIdList>
        //              <FontId></FontId>
        //              ……
        //          </FontIdList>
        //      </ItemGroup>
        //      ……
        // </OrderList>
        public static readonly string ORDERLIST_NODE_ORDERLIST = "OrderList";
        public static readonly string ORDERLIST_NODE_ITEMGROUP = "ItemGroup";
        public static readonly string ORDERLIST_ATTR_ISACTIVATED = "isActivated";
        public static readonly string ORDERLIST_ATTR_CANBEACTIVATED = "canBeActivated";
        public static readonly string ORDERLIST_NODE_NAME = "Name";
        public static readonly string ORDERLIST_NODE_ORDERNO = "OrderNo";
        public static readonly string ORDERLIST_NODE_ACTIVATIONSTR = "ActivationStr";
        public static readonly string ORDERLIST_NODE_STARTDATE = "StartDate";
        public static readonly string ORDERLIST_NODE_ENDDATE = "EndDate";
        public static readonly string ORDERLIST_NODE_AUTHMONTH = "AuthMonth";
        public static readonly string ORDERLIST_NODE_AUTHDEVICENUM = "AuthDeviceNum";
        public static readonly string ORDERLIST_NODE_UNUSEDDEVICENUM = "UnusedDeviceNum";
        public static readonly string ORDERLIST_NODE_AUTHMODE = "AuthMode";
        public static readonly string ORDERLIST_NODE_FONTIDLIST = "FontIdList";
        public static readonly string ORDERLIST_NODE_FONTID = "FontId";

        /// <summary>
        /// Shared by all three methods. OL_SaveOrderListToFile writes whatever the last load left
        /// in this document.
        /// </summary>
        public static XmlDocument xdOrderListDoc = new XmlDocument();
        public static XmlNode xnOrderListRoot = null;

        // 從網路取得訂單清單
        public static int OL_GetOrderListFromNetwork()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "OL: Get order list from internet: Start");
            // Becomes true once the user has been asked for a password. The typed password is
            // stored only if a later call succeeds.
            bool f_reLoginSucceed = false;

            // The first attempt passes no password. Retries pass the one typed into the re-login
            // box.
            int intWebResult = AR_WebApiConnector.WA_GetOrderList(string.Empty);

            //密碼錯誤時，請使用者重新輸入密碼後再試
            while (intWebResult == AR_WebApiConnector.RETURNCODE_FAILED_MEMBER_AUTHENTICATE)
            {
                // Loops while the server rejects the credentials. It exits only on a different
                // result or when the user cancels (-2).
                AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK,
                    string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgLogIn_ErrIdPwWrong"), 0);
                f_reLoginSucceed = true;
                AR_MessageBox.MsgBoxResult mbResult = AR_MessageBox.ActivateMessageBox(AR_MessageBox.MsgBoxMode.MODE_RELOGIN, AR_MessageBox.MsgBoxIcon.ICON_NONE, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_RETRY,
                    AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Title"), AR_Parameter.PM_GetStringFromResource("strMsgReLogIn_Content"), 0);
                if (!mbResult.Equals(AR_MessageBox.MsgBoxResult.RESULT_OK))
                {
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "OL: Get order list from internet: Failed, re-login canceled");
                    return -2;
                }
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "OL: Get order list from internet: re-login");
                intWebResult = AR_WebApiConnector.WA_GetOrderList(AR_MessageBox.strMessageMemberPw);
            }

            // Every other negative web result maps to -1, and a password typed during re-login is
            // not saved.
            if (intWebResult < 0)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "OL: Get order list from internet: Failed(" + intWebResult + ")");
                return -1;
            }

            //更新登入密碼 (成功之後才更新)
            if (f_reLoginSucceed)
            {
                // Saved only after a successful call, so a mistyped password never overwrites the
                // stored one.
                AR_UserInfo.strMemberPw = AR_MessageBox.strMessageMemberPw;
                AR_UserInfo.US_SaveUserInfoToFile();
            }

            string strOrderList = AR_Parameter.strWebApiResult_OL_OrderList;
            // An empty reply becomes an empty OrderList root, giving a valid document with zero
            // ItemGroups instead of a parse error.
            if (string.IsNullOrEmpty(strOrderList))
                strOrderList = "<" + ORDERLIST_NODE_ORDERLIST + "></" + ORDERLIST_NODE_ORDERLIST + ">";

            try
            {
                xdOrderListDoc.LoadXml(strOrderList);
                // The first child node is taken as root, so the text must start with the OrderList
                // element rather than a declaration or comment.
                xnOrderListRoot = xdOrderListDoc.ChildNodes[0];
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "OL: Get order list from internet: Exception, " + ex.Message);
                // -3 keeps a parse failure apart from a web failure (-1) and a cancelled re-login
                // (-2).
                return -3;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "OL: Get order list from internet: Done");
            return 0;
        }

        // 從加密檔案讀取訂單清單
        public static int OL_GetOrderListFromFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "OL: Get order list from file: Start");
            // A missing file returns -1, the same code as a read or decrypt failure.
            if (!File.Exists(AR_Path.strOrderListFilePath))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "OL: Get order list from file: File do not exist.");
                return -1;
            }

            string strOrderList;
            try
            {
                byte[] bytFileContent = File.ReadAllBytes(AR_Path.strOrderListFilePath);
                // Needs both keys. A file written under another device key either throws here (-1)
                // or yields text that fails to parse (-2).
                byte[] bytDecryptedData = AR_Encryptor.EN_DecryptBytes(bytFileContent, AR_Parameter.strTeltefenKey, AR_UserInfo.strDeviceKey);
                strOrderList = System.Text.Encoding.UTF8.GetString(bytDecryptedData);
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "OL: Get order list from file: Failed to read or decrypt file. Exception, " + ex.Message);
                return -1;
            }

            if (string.IsNullOrEmpty(strOrderList))
                strOrderList = "<" + ORDERLIST_NODE_ORDERLIST + "></" + ORDERLIST_NODE_ORDERLIST + ">";

            try
            {
                xdOrderListDoc.LoadXml(strOrderList);
                xnOrderListRoot = xdOrderListDoc.ChildNodes[0];
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "OL: Get order list from file: Failed when building xml. Exception, " + ex.Message);
                // Here -2 means a parse failure, unlike the network method, where -2 means
                // re-login was cancelled.
                return -2;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "OL: Get order list from file: Done");
            return 0;
        }

        // 將訂單清單加密存檔
        public static int OL_SaveOrderListToFile()
        {
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "OL: Save order list: Start");
            try
            {
                byte[] bytRawData = System.Text.Encoding.UTF8.GetBytes(xdOrderListDoc.OuterXml);
                byte[] bytEncryptedData = AR_Encryptor.EN_EncryptBytes(bytRawData, AR_Parameter.strTeltefenKey, AR_UserInfo.strDeviceKey);
                // The old file is deleted first because WriteAllBytes cannot overwrite an existing
                // hidden file. Delete does nothing when the file is missing.
                File.Delete(AR_Path.strOrderListFilePath);
                File.WriteAllBytes(AR_Path.strOrderListFilePath, bytEncryptedData);
                // The file is recreated on every save, so Hidden must be set again each time.
                File.SetAttributes(AR_Path.strOrderListFilePath, FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, AR_Logger.intSpaceLib, "OL: Save order list: Exception, " + ex.Message);
                return -1;
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, AR_Logger.intSpaceLib, "OL: Save order list: Done");
            return 0;
        }
    }
}
