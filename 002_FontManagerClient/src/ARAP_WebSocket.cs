/*
 * Keeps one WebSocket connection to the server, sends JSON action messages on it and passes
 * incoming actions to the main window. WS_ConfirmOpen builds and connects a client when needed,
 * and the open handler sends the self-intro. The server's ClientSelfIntroResult reply sets
 * booIsOnline and shows the online UI, and the close handler clears that flag. Each send method
 * first checks that the socket is alive. The messages with a date also carry a SHA-256 checksum of
 * the timestamp plus a fixed key, and every message is serialized with JavaScriptSerializer.
 * Exceptions in the public methods are logged rather than thrown, and each method returns an
 * error-code string.
 */
using WebSocketSharp;
using System.Management;
using System.Security.Authentication;
using System.Web.Script.Serialization;

namespace FontManagerClient
{
    public class ARAP_WebSocket
    {
        /// <summary>
        /// Return codes of the public methods; only WS_ConfirmOpen can return ERRORCODE_Connecting,
        /// after it has built a new client and Connect did not throw.
        /// </summary>
        public static readonly string ERRORCODE_OK         = "WS_0";
        public static readonly string ERRORCODE_Connecting  = "WS_1";

        /// <summary>
        /// The LogOut, Poke, Message and Command branches in EV_WsClient_OnMessage need error_code
        /// to equal this; the Result branches ignore error_code.
        /// </summary>
        public static readonly string WS_RESPONSE_VALUE_ErrorCode_Ok  = "0";
        /// <summary>
        /// In the shown code, the Client* names go out in the message classes below and come back
        /// with a Result suffix, while the Ws* names are only matched on incoming frames.
        /// </summary>
        public static readonly string WS_ACTION_ClientSelfIntro       = "ClientSelfIntro";
        public static readonly string WS_ACTION_ClientSelfIntroResult = "ClientSelfIntroResult";
        public static readonly string WS_ACTION_ClientKick            = "ClientKick";
        public static readonly string WS_ACTION_ClientKickResult      = "ClientKickResult";
        public static readonly string WS_ACTION_ClientMemberSync        = "ClientMemberSync";
        public static readonly string WS_ACTION_ClientMemberSyncResult  = "ClientMemberSyncResult";
        public static readonly string WS_ACTION_ClientHeartbeat       = "ClientHeartbeat";
        public static readonly string WS_ACTION_ClientHeartbeatResult = "ClientHeartbeatResult";
        public static readonly string WS_ACTION_WsLogOut              = "WsLogOut";
        public static readonly string WS_ACTION_WsPokeCU              = "WsPokeCU";
        public static readonly string WS_ACTION_WsPokeMS              = "WsPokeMS";
        public static readonly string WS_ACTION_WsPokePG              = "WsPokePG";
        public static readonly string WS_ACTION_WsPokeFD              = "WsPokeFD";
        public static readonly string WS_ACTION_WsMessage             = "WsMessage";
        public static readonly string WS_ACTION_WsCommand             = "WsCommand";

        /// <summary>
        /// Only the SHA-256 of a timestamp followed by this value is sent; the value itself never
        /// goes into a message.
        /// </summary>
        private static readonly string strWebSocketKey = "<WEBSOCKET_KEY>";

        public WebSocketSharp.WebSocket wsClient;

        /// <summary>
        /// Set true only when the self-intro reply arrives, and false by the close handler;
        /// WS_ConfirmOpen treats false as a reason to rebuild the connection.
        /// </summary>
        public bool booIsOnline;

        /// <summary>
        /// Serialized with JavaScriptSerializer, so the public field names become the JSON keys;
        /// renaming a field changes what the server receives.
        /// </summary>
        public class ClientSelfIntroMsg
        {
            public readonly string  action = WS_ACTION_ClientSelfIntro;
            public string           date;
            public string           checksum;
            public string           member_id;
            public string           member_em;
            public string           device_id;
            public string           device_name;
            public string           device_nickname;
            public string           device_os;
            public string           client_ver;
        }

        /// <summary>
        /// Uses the same date and checksum scheme as the intro, with a smaller set of identity
        /// fields.
        /// </summary>
        public class ClientKickMsg
        {
            public readonly string  action = WS_ACTION_ClientKick;
            public string           date;
            public string           checksum;
            public string           member_id;
            public string           device_id;
            public string           device_name;
            public string           online_max;
        }

        public class ClientMemberSyncMsg
        {
            public readonly string  action = WS_ACTION_ClientMemberSync;
            public string           date;
            public string           checksum;
            public string           member_id;
            public string           device_id;
        }

        /// <summary>
        /// Carries only the action name, with no date or checksum.
        /// </summary>
        public class ClientHeartbeatMsg
        {
            public readonly string  action = WS_ACTION_ClientHeartbeat;
        }


        /// <summary>
        /// Every incoming frame is read into this shape; JavaScriptSerializer fills each field from
        /// the JSON key of the same name and leaves it null when that key is absent.
        /// </summary>
        public class WsServerMsg
        {
            public string connection_id;
            public string action;
            public string error_code;
            public string error_msg;
            public string result;
        }


        /// <summary>
        /// Because of the guard, a socket that opens before the window is ready or before login
        /// sends no intro, and booIsOnline stays false.
        /// </summary>
        private void EV_WsClient_OnOpen(object sender, System.EventArgs e)
        {
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: WS Connection open: Start\r\n");
            if(App.wdMainWindow.booWindowReady && ARAP_Parameter.booLoggedIn) // Prevents NullReferenceException during App exit
            {
                WS_SendSelfIntroMsg();
            }
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, "EV: WS Connection open: Done\r\n");
        }

        /// <summary>
        /// When the guard fails, booIsOnline keeps its last value and the UI is not told.
        /// </summary>
        private void EV_WsClient_OnClose(object sender, WebSocketSharp.CloseEventArgs e)
        {
            ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.INFOR, 1, string.Format("EV: WS Connection close. {0} ({1})\r\n", e.Reason, e.Code.ToString()));
            if (App.wdMainWindow.booWindowReady && ARAP_Parameter.booLoggedIn) // Prevents NullReferenceException during App exit
            {
                booIsOnline = false;

                App.wdMainWindow.UI_DispatcherOffline();
            }
        }

        /// <summary>
        /// Only writes to the console; the error is not logged and the connection state is left as
        /// it is.
        /// </summary>
        private void EV_WsClient_OnError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            System.Console.WriteLine("WS Error: " + e.Message);
        }

        /// <summary>
        /// Matches each text frame against the branches in order and acts on the first match;
        /// anything that throws, including malformed JSON, is caught and logged as a parsing error.
        /// </summary>
        private void EV_WsClient_OnMessage(object sender, WebSocketSharp.MessageEventArgs e)
        {
            try
            {
                JavaScriptSerializer jsSlzr = new JavaScriptSerializer();
                WsServerMsg wsmsg = jsSlzr.Deserialize<WsServerMsg>(e.Data);

                // Example: {"action":"WsMessage","error_code":"0","result":"hi"} reaches
                // UI_DispatcherMessage with "hi", while the same frame with "error_code":"1" falls
                // through to the not-recognized log.
                if (wsmsg.action == WS_ACTION_WsLogOut && wsmsg.error_code == WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "WS: Received command: LogOut\r\n");
                    App.wdMainWindow.UI_DispatcherLogOut(wsmsg.result);
                }
                else if (wsmsg.action == WS_ACTION_WsPokeCU && wsmsg.error_code == WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Received command: Poke CU\r\n", wsmsg.result));
                    App.wdMainWindow.UI_DispatcherPokeCheckUpdate();
                }
                else if (wsmsg.action == WS_ACTION_WsPokeMS && wsmsg.error_code == WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Received command: Poke MS\r\n", wsmsg.result));
                    App.wdMainWindow.UI_DispatcherPokeMemberSync();
                }
                else if (wsmsg.action == WS_ACTION_WsPokePG && wsmsg.error_code == WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Received command: Poke PG\r\n", wsmsg.result));
                    App.wdMainWindow.UI_DispatcherPokePortableGroup();
                }
                else if(wsmsg.action == WS_ACTION_WsPokeFD && wsmsg.error_code == WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Received command: Poke FD\r\n", wsmsg.result));
                    App.wdMainWindow.UI_DispatcherPokeFontData();
                }
                else if(wsmsg.action == WS_ACTION_WsMessage && wsmsg.error_code == WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Received message: {0}\r\n", wsmsg.result));
                    App.wdMainWindow.UI_DispatcherMessage(wsmsg.result);
                }
                else if (wsmsg.action == WS_ACTION_WsCommand && wsmsg.error_code == WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Received command: {0}\r\n", wsmsg.result));
                    App.wdMainWindow.UI_DispatcherCommand(wsmsg.result);
                }
                else if (wsmsg.action == WS_ACTION_ClientSelfIntroResult)
                {
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Received response: {0}, ConnectionId = {1}, Result = {2}\r\n", wsmsg.action, wsmsg.connection_id, wsmsg.result));
                    booIsOnline = true;
                    App.wdMainWindow.UI_DispatcherOnline();
                }
                else if (wsmsg.action == WS_ACTION_ClientHeartbeatResult || wsmsg.action == WS_ACTION_ClientKickResult || wsmsg.action == WS_ACTION_ClientMemberSyncResult)
                {
                    // Only write logs here
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Received response: {0}, result = {1}\r\n", wsmsg.action, wsmsg.result));
                }
                else
                {
                    // Logs the whole raw frame, so unknown actions can be seen in the event log.
                    ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.ERROR, string.Format("WS: Received message: Not recognized. {0}\r\n", e.Data));
                }
            }
            catch
            {
                // No exception variable is captured, so the log line does not say what failed.
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.ERROR, "WS: Received message: Parsing error\r\n");
            }
        }


        /// <summary>
        /// Replaces the connection only when there is none, the intro has not been acknowledged, or
        /// the socket is not alive. An unacknowledged client has its handlers detached and is closed
        /// before it is replaced.
        /// </summary>
        public string WS_ConfirmOpen()
        {
            // ERRORCODE_OK is returned both when nothing needs replacing and when building the new
            // client throws, so that code alone does not tell a caller whether a connection
            // exists.
            try
            {
                bool booConfirmation = false;
                if (wsClient == null)
                {
                    booConfirmation = true;
                }
                else if (booIsOnline == false)
                {
                    // Detaching before Close keeps the discarded client's events out of this
                    // object; otherwise its close event would clear booIsOnline and show offline
                    // UI while the new connection starts.
                    wsClient.OnOpen -= EV_WsClient_OnOpen;
                    wsClient.OnClose -= EV_WsClient_OnClose;
                    wsClient.OnMessage -= EV_WsClient_OnMessage;
                    wsClient.OnError -= EV_WsClient_OnError;
                    wsClient.Close();
                    booConfirmation = true;
                }
                else if (wsClient.IsAlive == false)
                {
                    wsClient.Close();
                    booConfirmation = true;
                }

                if (booConfirmation == true)
                {
                    // The handlers are attached and TLS 1.2 is set before Connect so that the open
                    // event and the handshake use them.
                    wsClient = new WebSocket(ARAP_ServerInfo.strWebSocketDomain);
                    wsClient.OnOpen += EV_WsClient_OnOpen;
                    wsClient.OnClose += EV_WsClient_OnClose;
                    wsClient.OnMessage += EV_WsClient_OnMessage;
                    wsClient.OnError += EV_WsClient_OnError;
                    wsClient.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls12;
                    wsClient.Connect();

                    // This only means Connect returned; the client counts as online later, when
                    // the intro reply arrives.
                    return ERRORCODE_Connecting;
                }
            }
            catch (System.Exception ex)
            {
                // Connection failures are logged at INFOR level, not ERROR.
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Unable to connect to WebSocket. Err={0}\r\n", ex.Message));
            }

            return ERRORCODE_OK;
        }


        /// <summary>
        /// Sends the intro that the server answers with ClientSelfIntroResult, the reply that sets
        /// booIsOnline. Every path returns ERRORCODE_OK, and a closed or missing socket is only
        /// logged as a warning.
        /// </summary>
        public string WS_SendSelfIntroMsg()
        {
            try
            {
                // IsAlive is checked before the message is built, so a closed socket gives the
                // warning instead of a send attempt.
                if (ARAP_Parameter.arWebSocketClient.wsClient.IsAlive == true)
                {
                    // Seventeen digits in UTC: year, month, day, hour, minute, second and
                    // millisecond. DV_RunSHA256 hashes these digits followed by strWebSocketKey,
                    // so the checksum changes with every timestamp.
                    string strUTCDate = System.DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
                    string strCheckSum = ARAP_CurrentDevice.DV_RunSHA256(strUTCDate + strWebSocketKey);

                    // The identity values are read from static state at send time, so the intro
                    // carries whatever user and device info is held when the socket opens.
                    ClientSelfIntroMsg clSelfIntroMsg = new ClientSelfIntroMsg
                    {
                        date = strUTCDate,
                        checksum = strCheckSum,
                        member_id = ARAP_UserInfo.strMemberId,
                        member_em = ARAP_UserInfo.strMemberEm,
                        device_id = ARAP_CurrentDevice.strDeviceId,
                        device_name = ARAP_CurrentDevice.strDeviceName,
                        device_nickname = ARAP_CurrentDevice.strDeviceName,
                        device_os = ARAP_CurrentDevice.strDeviceOs,
                        client_ver = ARAP_VersionInfo.strAppFileVersion
                    };

                    JavaScriptSerializer jsSlzr = new JavaScriptSerializer();
                    string strJsonString = jsSlzr.Serialize(clSelfIntroMsg);
                    // An exception from Send ends in the catch below and is logged with the same
                    // "not opened" wording.
                    wsClient.Send(strJsonString);
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Sending data: {0}\r\n", strJsonString));
                }
                else
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "WS: WebSocket is not opened\r\n");
                }
            }
            catch (System.Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WS: WebSocket is not opened. Err={0}\r\n", e.Message));
            }
            return ERRORCODE_OK;
        }


        /// <summary>
        /// Uses the same guard, timestamp and checksum as the intro; the server's ClientKickResult
        /// reply is only logged.
        /// </summary>
        public string WS_SendClientKickMsg()
        {
            try
            {
                if (ARAP_Parameter.arWebSocketClient.wsClient.IsAlive == true)
                {
                    string strUTCDate = System.DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
                    string strCheckSum = ARAP_CurrentDevice.DV_RunSHA256(strUTCDate + strWebSocketKey);

                    ClientKickMsg clKickMsg = new ClientKickMsg
                    {
                        date = strUTCDate,
                        checksum = strCheckSum,
                        member_id = ARAP_UserInfo.strMemberId,
                        device_id = ARAP_CurrentDevice.strDeviceId,
                        device_name = ARAP_CurrentDevice.strDeviceName
                    };

                    JavaScriptSerializer jsSlzr = new JavaScriptSerializer();
                    string strJsonString = jsSlzr.Serialize(clKickMsg);
                    wsClient.Send(strJsonString);
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Sending data: {0}\r\n", strJsonString));
                }
                else
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "WS: WebSocket is not opened\r\n");
                }
            }
            catch (System.Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WS: WebSocket is not opened. Err={0}\r\n", e.Message));
            }
            return ERRORCODE_OK;
        }


        /// <summary>
        /// Uses the same guard and checksum scheme; the ClientMemberSyncResult reply is only logged
        /// and changes no state.
        /// </summary>
        public string WS_SendClientMemberSyncMsg()
        {
            try
            {
                if (ARAP_Parameter.arWebSocketClient.wsClient.IsAlive == true)
                {
                    string strUTCDate = System.DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
                    string strCheckSum = ARAP_CurrentDevice.DV_RunSHA256(strUTCDate + strWebSocketKey);

                    ClientMemberSyncMsg clMemberSyncMsg = new ClientMemberSyncMsg
                    {
                        date = strUTCDate,
                        checksum = strCheckSum,
                        member_id = ARAP_UserInfo.strMemberId,
                        device_id = ARAP_CurrentDevice.strDeviceId
                    };

                    JavaScriptSerializer jsSlzr = new JavaScriptSerializer();
                    string strJsonString = jsSlzr.Serialize(clMemberSyncMsg);
                    wsClient.Send(strJsonString);
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Sending data: {0}\r\n", strJsonString));
                }
                else
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "WS: WebSocket is not opened\r\n");
                }
            }
            catch (System.Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WS: WebSocket is not opened. Err={0}\r\n", e.Message));
            }
            return ERRORCODE_OK;
        }


        /// <summary>
        /// The heartbeat has no checksum, and its reply is only logged without touching
        /// booIsOnline.
        /// </summary>
        public string WS_SendClientHeartbeatMsg()
        {
            try
            {
                if (ARAP_Parameter.arWebSocketClient.wsClient.IsAlive == true)
                {
                    // Serializes to a JSON object holding only the action field.
                    ClientHeartbeatMsg clHeartbeatMsg = new ClientHeartbeatMsg();
                    JavaScriptSerializer jsSlzr = new JavaScriptSerializer();
                    string strJsonString = jsSlzr.Serialize(clHeartbeatMsg);
                    wsClient.Send(strJsonString);
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, string.Format("WS: Sending data: {0}\r\n", strJsonString));
                }
                else
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "WS: WebSocket is not opened\r\n");
                }
            }
            catch (System.Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WS: WebSocket is not opened. Err={0}\r\n", e.Message));
            }
            return ERRORCODE_OK;
        }


        /// <summary>
        /// The handlers stay attached, so the close handler can still run and mark the client
        /// offline. wsClient is kept, and a later WS_ConfirmOpen finds it not null and replaces it
        /// through one of its rebuild branches.
        /// </summary>
        public string WS_Close()
        {
            try
            {
                if (wsClient != null)
                {
                    wsClient.Close();
                }
            }
            catch (System.Exception e)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, string.Format("WS: WebSocket close failed. Err={0}\r\n", e.Message));
            }

            return ERRORCODE_OK;
        }
    }
}
