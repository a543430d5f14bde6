/*
 * Posts one analytics hit, in EV or PV mode as given by args, to the URL in
 * ARAP_ServerInfo.strAnalysisUrl. When that URL is empty, FENVINO_SendRequest sends nothing and
 * reports success. Otherwise it builds a form body from args and App.strRandomCid and posts it
 * through WA_WebApiPostAnalysis. The reply is kept in strResponse and strContentType but is not
 * parsed.
 */
using System;
using static FontManagerClient.ARAP_FlowWebAnalysis;
using static FontManagerClient.ARAP_WebAnalysis;

namespace FontManagerClient.FENVINO_WebClient
{
    public class FENVINO_WebAnalysis
    {
        /// <summary>
        /// Must be set before FENVINO_SendRequest whenever an analysis URL is configured, because
        /// it is read without a null check.
        /// </summary>
        public FlowArgs args { get; set; }

        public static readonly string API_ADDR = "Analysis";

        /// <summary>
        /// CL_0 and CL_1 are the only codes; a missing URL also yields CL_0.
        /// </summary>
        public static readonly string ERRORCODE_OK = "CL_0";
        public static readonly string ERRORCODE_Failed_ConnectServer = "CL_1";
        private static readonly string API_REQUEST_NAME_Version = "v";
        private static readonly string API_REQUEST_NAME_Cid = "cid";
        private static readonly string API_REQUEST_NAME_Tid = "tid";
        private static readonly string API_REQUEST_NAME_Type = "t";
        private static readonly string API_REQUEST_NAME_Action = "ea";
        private static readonly string API_REQUEST_NAME_Value = "ev";
        private static readonly string API_REQUEST_NAME_Label = "el";
        private static readonly string API_REQUEST_NAME_Class = "ec";

        private static readonly string API_REQUEST_NAME_Page = "dp";
        private static readonly string API_REQUEST_NAME_Title = "dt";

        public string strContentType { get; set; }
        public string strResponse { get; set; }

        /// <summary>
        /// An empty or null strAnalysisUrl returns ERRORCODE_OK at once, so callers cannot tell a
        /// skipped hit from a sent one by the code alone.
        /// </summary>
        public string FENVINO_SendRequest()
        {
            string strErrorCode = string.Empty;

            if (String.IsNullOrEmpty(ARAP_ServerInfo.strAnalysisUrl))
            {
                return ERRORCODE_OK;
            }

            strErrorCode = FENVINO1_WebAnalysis_ConnectServer();
            if (strErrorCode != ERRORCODE_OK)
            {
                return strErrorCode;
            }

            return ERRORCODE_OK;
        }

        private string FENVINO1_WebAnalysis_ConnectServer()
        {
            string strPostData = string.Empty;

            // EV mode sends v, cid, tid and t plus the ea, ev, el and ec fields; PV mode sends dp
            // and dt in place of those four. Any other mode leaves the body empty, and the empty
            // body is still posted.
            if (args.emMode == AnalysisMode.EV)
            {
                strPostData =
                API_REQUEST_NAME_Version + "=" + args.strV + "&" +
                API_REQUEST_NAME_Cid + "=" + App.strRandomCid + "&" +
                API_REQUEST_NAME_Tid + "=" + args.strTID + "&" +
                API_REQUEST_NAME_Type + "=" + args.strT + "&" +
                API_REQUEST_NAME_Action + "=" + args.strEA + "&" +
                API_REQUEST_NAME_Value + "=" + args.strEV + "&" +
                API_REQUEST_NAME_Label + "=" + args.strEL + "&" +
                API_REQUEST_NAME_Class + "=" + args.strEC;
            }
            else if (args.emMode == AnalysisMode.PV)
            {
                strPostData =
                API_REQUEST_NAME_Version + "=" + args.strV + "&" +
                API_REQUEST_NAME_Cid + "=" + App.strRandomCid + "&" +
                API_REQUEST_NAME_Tid + "=" + args.strTID + "&" +
                API_REQUEST_NAME_Type + "=" + args.strT + "&" +
                API_REQUEST_NAME_Page + "=" + args.strDP + "&" +
                API_REQUEST_NAME_Title + "=" + args.strDT;
            }

            string strResult = string.Empty;
            string strContentType = string.Empty;
            ARAP_WebApi aWebApi = new ARAP_WebApi();

            // The full URL comes straight from strAnalysisUrl, and API_ADDR is passed only as a
            // separate argument.
            string strErrorCode = aWebApi.WA_WebApiPostAnalysis(out strResult, out strContentType, API_ADDR,
                ARAP_ServerInfo.strAnalysisUrl, strPostData);

            // Only the transport code is checked, so an empty reply still counts as success.
            if ((strErrorCode != ARAP_WebApi.ERRORCODE_OK))
            {
                ARAP_Logger.LG_AddLibLogN(ARAP_Logger.LogLevel.WARNI, 1, string.Format("WEB: Connecting. Err={0}\r\n", strErrorCode));
                return ERRORCODE_Failed_ConnectServer;
            }

            strResponse = strResult;
            this.strContentType = strContentType;

            return ERRORCODE_OK;
        }
    }
}
