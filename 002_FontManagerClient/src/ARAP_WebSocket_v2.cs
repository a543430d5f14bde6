/*
 * Keeps one client WebSocket session with the server, introduces the member and device once
 * connected, and turns pushed server messages into calls on the main window. WS_Async_Connect
 * builds a fresh ClientWebSocket, sends a self-introduction signed with a SHA-256 checksum of a
 * UTC timestamp plus a key, then stays in WS_Async_ReceiveMsgLoop until the session ends.
 * Receiving has two layers: WS2_Async_ReceiveData gathers frames into text and a status string,
 * and WS1_Async_ReceiveMsg deserializes that JSON and dispatches by action. Failures lead to
 * WS_Async_Reconnect, which calls WS_Async_Connect again with timed delays. The socket, the token
 * source and the online and reconnecting flags are shared by all these methods of one instance.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using System.Net.WebSockets;
using System.Threading;

namespace FontManagerClient
{
    /// <summary>
    /// Owns the socket and both status flags; the calls on App.wdMainWindow run from whatever
    /// context resumes the awaits.
    /// </summary>
    public class ARAP_WebSocket_v2
    {
        //--const--

        public class ClientSelfIntroMsg
        {
            /// <summary>
            /// UTC timestamp text, also the first part of the string hashed into checksum.
            /// </summary>
            public string date;
            /// <summary>
            /// SHA-256 of date followed by strWebSocketKey, computed in
            /// WS1_Async_SendMsg_SelfIntro.
            /// </summary>
            public string checksum;
            
            public string member_id;
            public string member_em;
            public string device_id;
            public string device_name;
            public string device_nickname;
            public string device_os;
            public string client_ver;

            /// <summary>
            /// Set from the outer class's static action name when each instance is built, and
            /// cannot be reassigned afterward.
            /// </summary>
            public readonly string action = WS_ACTION_ClientSelfIntro;
        }

        /// <summary>
        /// Appended to the timestamp before hashing, so it never travels in the message itself.
        /// </summary>
        private static readonly string strWebSocketKey = "<WEBSOCKET_KEY>";

        /// <summary>
        /// Compared as text against error_code; server pushes are acted on only when error_code
        /// equals it.
        /// </summary>
        public static readonly string WS_RESPONSE_VALUE_ErrorCode_Ok = "0";

        /// <summary>
        /// Action names come in request and result pairs; the receive dispatcher only matches the
        /// result names and the Ws-prefixed push names.
        /// </summary>
        public static readonly string WS_ACTION_ClientSelfIntro = "ClientSelfIntro";
        public static readonly string WS_ACTION_ClientSelfIntroResult = "ClientSelfIntroResult";

        public static readonly string WS_ACTION_ClientKick = "ClientKick";
        public static readonly string WS_ACTION_ClientKickResult = "ClientKickResult";

        public static readonly string WS_ACTION_ClientMemberSync = "ClientMemberSync";
        public static readonly string WS_ACTION_ClientMemberSyncResult = "ClientMemberSyncResult";

        public static readonly string WS_ACTION_ClientHeartbeat = "ClientHeartbeat";
        public static readonly string WS_ACTION_ClientHeartbeatResult = "ClientHeartbeatResult";
        
        public static readonly string WS_ACTION_WsLogOut = "WsLogOut";
        public static readonly string WS_ACTION_WsPokeCU = "WsPokeCU";
        public static readonly string WS_ACTION_WsPokeMS = "WsPokeMS";

        public static readonly string WS_ACTION_WsPokePG = "WsPokePG";
        public static readonly string WS_ACTION_WsPokeFD = "WsPokeFD";

        public static readonly string WS_ACTION_WsMessage = "WsMessage";
        public static readonly string WS_ACTION_WsCommand = "WsCommand";

        /// <summary>
        /// Status strings set by WS2_Async_ReceiveData or WS1_Async_ReceiveMsg; the receive loop
        /// reacts only to ServerClose and Disconnected and keeps reading on every other status
        /// while the socket stays open.
        /// </summary>
        public static readonly string WS_RECEIVESTATUS_Ok = "Ok";
        public static readonly string WS_RECEIVESTATUS_ConnectionAbort = "Abort";
        public static readonly string WS_RECEIVESTATUS_Disconnected = "Disconnected";
        public static readonly string WS_RECEIVESTATUS_ServerClose = "Close";
        public static readonly string WS_RECEIVESTATUS_UnknownMsg = "Unknown";
        public static readonly string WS_RECEIVESTATUS_ReceivingError = "ReceivingError";
        public static readonly string WS_RECEIVESTATUS_Error = "Error";

        /// <summary>
        /// Replaced on every connect attempt and set to null after a server close, so each method
        /// checks it before use.
        /// </summary>
        private ClientWebSocket ws;
        /// <summary>
        /// One token shared by connect, send, receive and close calls, so cancelling it would stop
        /// all of them together.
        /// </summary>
        private CancellationTokenSource ctsToken;
        /// <summary>
        /// DateTime.MinValue means no failure is being timed; the reconnect loop sets it on the
        /// first failed round and a successful connect clears it.
        /// </summary>
        private DateTime dtFirstFailure;
        /// <summary>
        /// Becomes true only when the server answers ClientSelfIntroResult, not when the socket
        /// merely opens.
        /// </summary>
        public bool booIsOnline;
        /// <summary>
        /// Guards against a second reconnect loop; a successful ConnectAsync clears it, which lets
        /// the receive loop start a new reconnect later.
        /// </summary>
        public bool booIsReconnecting;

        /// <summary>
        /// A socket already exists after construction, so the first connect takes the not-online
        /// branch, not the null branch.
        /// </summary>
        public ARAP_WebSocket_v2()
        {
            ws = new ClientWebSocket();
            ctsToken = new CancellationTokenSource();
            dtFirstFailure = DateTime.MinValue;
            booIsOnline = false;
            booIsReconnecting = false;

        }

        /// <summary>
        /// Does not return until the receive loop ends, so callers await the whole session, not
        /// just the handshake.
        /// </summary>
        public async Task WS_Async_Connect()
        {
            try
            {
                //1. Condition ready

                if ( !App.wdMainWindow.booWindowReady || !ARAP_Parameter.booLoggedIn )
                {
                    return;
                }

                // Reconnects when there is no socket, when the server has not yet confirmed the
                // introduction, or when an online socket is no longer open; an online, open socket
                // is left alone.
                bool booConnectItAgain = false;

                if (ws == null) //first time
                {
                    booConnectItAgain = true;
                }
                else if (!booIsOnline)
                {
                    booConnectItAgain = true;
                }
                else if ( ws.State != WebSocketState.Open )
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WS: Connect: Reset\r\n");

                    // Only this branch disposes the old socket, because only here is the session
                    // known to have been online.
                    ws.Dispose();
                    ws = null;

                    booConnectItAgain = true;
                }

                if ( !booConnectItAgain )
                {
                    return;
                }

                // A ClientWebSocket can be connected only once, so every attempt uses a new
                // instance.
                ws = new ClientWebSocket();

                // This is a process-wide setting, so it also applies to other requests made
                // through ServicePointManager.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                var serverUri = new Uri(ARAP_ServerInfo.strWebSocketDomain);

                // Uses the system proxy when one is returned, so connections follow the machine's
                // proxy settings.
                if ( System.Net.WebRequest.GetSystemWebProxy() != null)
                {
                    ws.Options.Proxy = System.Net.WebRequest.GetSystemWebProxy();
                }
                // The cast drops fractions of a second: a heartbeat span of 30.9 seconds gives a
                // keep-alive of 30 seconds.
                ws.Options.KeepAliveInterval = TimeSpan.FromSeconds((int)ARAP_Timer.tsWebSocket_Heartbeat.TotalSeconds);

                //2.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WS: Connect: Start\r\n");
                // A failure here jumps to the catch before the reconnect flag is cleared, so a
                // reconnect call from that catch returns at once and the outer loop keeps control.
                await ws.ConnectAsync(serverUri, ctsToken.Token);
                // Cleared right after the socket opens and before the introduction, so a later
                // drop can start a fresh reconnect loop.
                booIsReconnecting = false;
                dtFirstFailure = DateTime.MinValue;

                // Any negative result closes the session; the receive loop below then normally
                // sees a non-open socket and exits at once.
                if ( await WS1_Async_SendMsg_SelfIntro() < 0 )
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Connect: Failed.\r\n");
                    await WS_Async_Disconnect();
                }

                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WS: Connect: Done\r\n");

                // Messages are read here until the socket closes, fails or hands off to a
                // reconnect.
                await WS_Async_ReceiveMsgLoop();
            }
            catch ( Exception ex )
            {
                // Any exception marks the client offline and starts a reconnect, which does
                // nothing if a reconnect loop is already running.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Connect: Err={ex.Message}\r\n");

                App.wdMainWindow.UI_DispatcherOffline();
                booIsOnline = false;
                await WS_Async_Reconnect();
            }
        }

        /// <summary>
        /// Sends a normal close and waits for the close handshake; it keeps the socket object and
        /// booIsOnline, leaving the next connect to reset them.
        /// </summary>
        public async Task WS_Async_Disconnect()
        {
            try
            {
                // Same precondition as connecting, so a logged-out client does not send a close
                // here.
                if (!App.wdMainWindow.booWindowReady || !ARAP_Parameter.booLoggedIn)
                {
                    return;
                }

                if (ws != null)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WS: Disconnect: Start\r\n");

                    App.wdMainWindow.UI_DispatcherOffline();

                    // Errors here, such as a socket that is already closed, are only logged by the
                    // catch below.
                    await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "Connection closed by client", ctsToken.Token);

                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "WS: Disconnect: Done\r\n");
                }
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Disconnect: Err={ex.Message}\r\n");
            }
        }

        /// <summary>
        /// Retries until a connect leaves an open socket or the user is no longer logged in; calls
        /// made while a loop is running return at once.
        /// </summary>
        public async Task WS_Async_Reconnect()
        {
            if (booIsReconnecting)
            {
                return;
            }

            booIsReconnecting = true;

            // Each pass makes one full connect attempt, then waits before the next.
            while (true)
            {
                try
                {
                    //1. Check requirement

                    if (!App.wdMainWindow.booWindowReady || !ARAP_Parameter.booLoggedIn)
                    {
                        // Leaves the loop for good once the user is logged out or the window is
                        // gone, and lets the next log-in start a new reconnect loop.
                        booIsReconnecting = false;
                        break;
                    }

                    //2.

                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Reconnect: Start\r\n");

                    // Returns only after that session's receive loop ends, so the state test below
                    // sees the socket as the session left it.
                    await WS_Async_Connect();

                    // An open socket ends the retries; after a server close ws is null, so the
                    // loop goes on retrying.
                    if (ws != null && ws.State == WebSocketState.Open)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Reconnect: Done\r\n");
                        break;
                    }

                    // Starts the failure clock on the first failed pass only, so later passes
                    // measure from that moment.
                    if (dtFirstFailure == DateTime.MinValue)
                    {
                        dtFirstFailure = DateTime.Now;
                    }

                    // Elapsed time since the first failure picks the delay, for example 20 seconds
                    // elapsed against a 60 second threshold uses the first interval, and 75
                    // seconds uses the second.
                    TimeSpan ts1 = DateTime.Now.Subtract(dtFirstFailure);

                    if (ts1.TotalMilliseconds < ARAP_Timer.tsWebSocket_ReconnectThreshold.TotalMilliseconds)
                    {
                        await Task.Delay((int)ARAP_Timer.tsWebSocket_ReconnectInterval1.TotalMilliseconds);
                    }
                    else
                    {
                        await Task.Delay((int)ARAP_Timer.tsWebSocket_ReconnectInterval2.TotalMilliseconds);
                    }
                }
                catch (Exception ex)
                {
                    // After an exception the loop retries at once, with no delay for that pass.
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Reconnect: Err={ex.Message}\r\n");
                }
            }
        }

        /// <summary>
        /// Reads and dispatches one message per pass while the socket is open and the token is not
        /// cancelled; a server close ends the session, and a lost connection or an exception hands
        /// over to a reconnect.
        /// </summary>
        private async Task WS_Async_ReceiveMsgLoop()
        {
            try
            {

                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.VERBO, $"WS: ReceiveLoop: init\r\n");

                while (ws != null && ws.State == WebSocketState.Open
                    && !ctsToken.IsCancellationRequested)
                {

                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: ReceiveLoop: Ready\r\n");

                    // WS1_Async_ReceiveMsg has already acted on the content, so only the status is
                    // checked here.
                    WsReceivedMsg wsReceiveMsg = await WS1_Async_ReceiveMsg();

                    // Ends without reconnecting; the socket is disposed and set to null, so a
                    // surrounding reconnect loop sees no open socket and keeps retrying.
                    if (wsReceiveMsg.strReceiveStatus == ARAP_WebSocket_v2.WS_RECEIVESTATUS_ServerClose)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.VERBO, $"WS: ReceiveLoop: Connection closing. Disconnecting\r\n");

                        App.wdMainWindow.UI_DispatcherOffline();
                        booIsOnline = false;

                        ws.Dispose();
                        ws = null;

                        return;
                    }
                    else if (wsReceiveMsg.strReceiveStatus == ARAP_WebSocket_v2.WS_RECEIVESTATUS_Disconnected)
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.VERBO, $"WS: ReceiveLoop: Connection lost. Reconnecting\r\n");

                        App.wdMainWindow.UI_DispatcherOffline();
                        booIsOnline = false;

                        // Waits for the new connection, whose own receive loop runs inside this
                        // call.
                        await WS_Async_Reconnect();

                        return;
                    }
                }
            }
            catch ( Exception ex )
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: ReceiveLoop: Err={ex.Message}. Reconnecting\r\n");

                await WS_Async_Reconnect();
            }
        }

        /// <summary>
        /// Returns 0 when the introduction is sent, -2 when the socket is not open, -3 when sending
        /// fails, and -1 on any other exception.
        /// </summary>
        private async Task<int> WS1_Async_SendMsg_SelfIntro()
        {
            try
            {
                //1.

                if (ws == null || ws.State != WebSocketState.Open)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Send Msg: SelfIntro, WebSocket is not opened\r\n");

                    return -2;
                }

                //2.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Send Msg: SelfIntro\r\n");

                //2.1
                string strDate = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
                // The timestamp runs from year to milliseconds in 17 digits, so each introduction
                // hashes a different string.
                string strChecksum = ARAP_CurrentDevice.DV_RunSHA256(strDate + strWebSocketKey);

                //2.2
                ClientSelfIntroMsg sitClientSelfIntroMsg = new ClientSelfIntroMsg();

                sitClientSelfIntroMsg.date = strDate;
                sitClientSelfIntroMsg.checksum = strChecksum;

                sitClientSelfIntroMsg.member_id = ARAP_UserInfo.strMemberId; 
                sitClientSelfIntroMsg.member_em = ARAP_UserInfo.strMemberEm; 
                sitClientSelfIntroMsg.device_id = ARAP_CurrentDevice.strDeviceId;
                sitClientSelfIntroMsg.device_name = ARAP_CurrentDevice.strDeviceName;
                // The nickname field carries the same device name as device_name.
                sitClientSelfIntroMsg.device_nickname = ARAP_CurrentDevice.strDeviceName;
                sitClientSelfIntroMsg.device_os = ARAP_CurrentDevice.strDeviceOs;
                sitClientSelfIntroMsg.client_ver = ARAP_VersionInfo.strAppFileVersion;

                var jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Raises the serializer's limit so its default maximum length does not apply to
                // this message.
                jss.MaxJsonLength = Int32.MaxValue;
                string strClientSelfIntroMsg = jss.Serialize(sitClientSelfIntroMsg);

                //2.3
                if (await WS2_Async_SendData(strClientSelfIntroMsg) < 0)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Send Msg: SelfIntro, Failed\r\n");
                    return -3;
                }

                //3.
                return 0;
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Send Msg: SelfIntro, Err={ex.Message}\r\n");

                return -1;
            }
        }

        /// <summary>
        /// Result of one receive: a status string and the message text, which stays empty unless
        /// the status is Ok.
        /// </summary>
        public class WsReceivedMsg
        {
            public string strReceiveStatus;
            public string strServerMsg;
        }

        /// <summary>
        /// Field names match the JSON keys the serializer maps from the server message.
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
        /// Passes non-Ok statuses through untouched; for text it deserializes the JSON, calls the
        /// matching main-window handler, and returns the received data so the loop goes on.
        /// </summary>
        private async Task<WsReceivedMsg> WS1_Async_ReceiveMsg()
        {
            try
            {
                WsReceivedMsg wsReceivedData = await WS2_Async_ReceiveData();

                if (wsReceivedData.strReceiveStatus != ARAP_WebSocket_v2.WS_RECEIVESTATUS_Ok)
                {
                    return wsReceivedData;
                }

                // Invalid JSON throws here and is reported as the Error status by the catch below.
                WsServerMsg wsServerMsg = new System.Web.Script.Serialization.JavaScriptSerializer()
                    { MaxJsonLength = int.MaxValue }
                    .Deserialize<WsServerMsg>(wsReceivedData.strServerMsg);

                // Push actions are handled only with error code "0"; a push with any other code
                // falls through to the not-recognized warning.
                if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_WsLogOut
                    && wsServerMsg.error_code == ARAP_WebSocket_v2.WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: LogOut\r\n");

                    App.wdMainWindow.UI_DispatcherLogOut( wsServerMsg.result );
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_WsPokeCU
                    && wsServerMsg.error_code == ARAP_WebSocket_v2.WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: PokeCU\r\n");

                    App.wdMainWindow.UI_DispatcherPokeCheckUpdate();
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_WsPokeMS
                    && wsServerMsg.error_code == ARAP_WebSocket_v2.WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: PokeMS\r\n");

                    App.wdMainWindow.UI_DispatcherPokeMemberSync();
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_WsPokePG
                    && wsServerMsg.error_code == ARAP_WebSocket_v2.WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: PokePG\r\n");

                    App.wdMainWindow.UI_DispatcherPokePortableGroup();
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_WsPokeFD
                    && wsServerMsg.error_code == ARAP_WebSocket_v2.WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: PokeFD\r\n");

                    App.wdMainWindow.UI_DispatcherPokeFontData();
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_WsCommand
                    && wsServerMsg.error_code == ARAP_WebSocket_v2.WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: {wsServerMsg.result}\r\n");

                    App.wdMainWindow.UI_DispatcherCommand(wsServerMsg.result);
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_WsMessage
                    && wsServerMsg.error_code == ARAP_WebSocket_v2.WS_RESPONSE_VALUE_ErrorCode_Ok)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: {wsServerMsg.result}\r\n");

                    App.wdMainWindow.UI_DispatcherMessage(wsServerMsg.result);
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_ClientSelfIntroResult)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: {wsServerMsg.action}, ConnectionId = {wsServerMsg.connection_id}, Result = {wsServerMsg.result}\r\n");

                    booIsOnline = true;
                    App.wdMainWindow.UI_DispatcherOnline();
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_ClientHeartbeatResult)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: {wsServerMsg.action}, result = {wsServerMsg.result}\r\n");
                }
                else if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_ClientKickResult)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: {wsServerMsg.action}, result = {wsServerMsg.result}\r\n");
                }
                else  if (wsServerMsg.action == ARAP_WebSocket_v2.WS_ACTION_ClientMemberSyncResult)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive Msg: {wsServerMsg.action}, result = {wsServerMsg.result}\r\n");
                }
                else
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Receive Msg: Not recognized. Msg={wsReceivedData.strServerMsg}\r\n");
                }

                // Returns the raw data with status Ok, so the loop keeps reading after any handled
                // or unknown action.
                return wsReceivedData;
            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Receive Msg: Err={ex.Message}\r\n");

                // The Error status is not one the receive loop acts on, so reading continues while
                // the socket is open.
                return new WsReceivedMsg() { strReceiveStatus = ARAP_WebSocket_v2.WS_RECEIVESTATUS_Error, strServerMsg = string.Empty };
            }
        }

        /// <summary>
        /// Sends the whole string as one text frame with end-of-message set; returns 0 on success
        /// and -1 on any failure, including a null socket.
        /// </summary>
        public async Task<int> WS2_Async_SendData(string strMsg)
        {
            try
            {
                var bytes = Encoding.UTF8.GetBytes(strMsg);

                await ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, ctsToken.Token);

                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.VERBO, $"WS: Send data. Length={bytes.Length}\r\n");

                return 0;

            }
            catch ( Exception ex )
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Send data. Err={ex.Message}\r\n");
                return -1;
            }
        }

        public async Task<WsReceivedMsg> WS2_Async_ReceiveData()
        {
            try
            {
                // Each call receives into a new 4096-byte buffer; a text message longer than that,
                // or sent in several frames, is gathered until its end before it is decoded.
                byte[] byteArrBuffer = new byte[4096];
                // Waits for the next frame; a dropped connection usually surfaces as the
                // WebSocketException caught below.
                WebSocketReceiveResult receiveResult = await ws.ReceiveAsync(new ArraySegment<byte>(byteArrBuffer), ctsToken.Token);

                // Checked after the wait, since the socket can be aborted while the receive is
                // pending.
                if ( ws == null || ws.State == WebSocketState.Aborted )
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.VERBO, $"WS: Receive data. Connection aborted\r\n");

                    return new WsReceivedMsg() { strReceiveStatus = ARAP_WebSocket_v2.WS_RECEIVESTATUS_ConnectionAbort, strServerMsg = string.Empty};
                }
                else if (receiveResult.MessageType == WebSocketMessageType.Text)
                {
                    // Bytes are joined first and decoded once, so a UTF-8 character split across
                    // frames still decodes correctly.
                    System.IO.MemoryStream msMessage = new System.IO.MemoryStream();
                    msMessage.Write(byteArrBuffer, 0, receiveResult.Count);
                    while (!receiveResult.EndOfMessage)
                    {
                        receiveResult = await ws.ReceiveAsync(new ArraySegment<byte>(byteArrBuffer), ctsToken.Token);
                        msMessage.Write(byteArrBuffer, 0, receiveResult.Count);
                    }
                    string strMsg = Encoding.UTF8.GetString(msMessage.ToArray());

                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.VERBO, $"WS: Receive data. Text={strMsg}\r\n");

                    return new WsReceivedMsg() { strReceiveStatus = ARAP_WebSocket_v2.WS_RECEIVESTATUS_Ok, strServerMsg = strMsg };
                }
                else if (receiveResult.MessageType == WebSocketMessageType.Close)
                {
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, $"WS: Receive data. ConnectionClose Msg\r\n");

                    return new WsReceivedMsg() { strReceiveStatus = ARAP_WebSocket_v2.WS_RECEIVESTATUS_ServerClose, strServerMsg = string.Empty};
                }
                else
                {
                    // Frames of any other type, such as binary, are logged and reported as
                    // Unknown.
                    ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Receive data. Unknown Msg, skip\r\n");
                }

                return new WsReceivedMsg() { strReceiveStatus = ARAP_WebSocket_v2.WS_RECEIVESTATUS_UnknownMsg, strServerMsg = string.Empty };

            }
            catch (WebSocketException)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Receive data. Disconnected\r\n");

                return new WsReceivedMsg() { strReceiveStatus = ARAP_WebSocket_v2.WS_RECEIVESTATUS_Disconnected, strServerMsg = string.Empty };

            }
            catch (Exception ex)
            {
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, $"WS: Receive data. Err={ex.Message}\r\n");

                return new WsReceivedMsg() { strReceiveStatus = ARAP_WebSocket_v2.WS_RECEIVESTATUS_ReceivingError, strServerMsg = string.Empty };
            }
        }
    }
}
