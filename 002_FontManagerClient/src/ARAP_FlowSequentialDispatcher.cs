/*
 * Runs queued client flows one at a time. Callers append FlowQueueItem entries to the shared
 * static queue; each entry names a flow and carries loosely typed arguments. FW_ProcessFlowQueue
 * starts the flow at the head only while fnCurrentRunning is Idle. It picks the flow class by name
 * and argument count, casts the arguments into that flow's MT_RunFlow parameters, then removes the
 * head item. FW_GetStatus renders the waiting queue as text. All state is static, so the whole
 * process shares one queue, one running marker and the web font collections kept for later flows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FontManagerClient
{
    class ARAP_FlowSequentialDispatcher
    {
        /// <summary>
        /// Idle also marks that nothing is running. Idle, FontList, GroupList, Font and AppErrClose
        /// have no branch in FW_ProcessFlowQueue, so queuing any of them only logs an unknown-flow
        /// warning.
        /// </summary>
        public enum FlowName
        {
            Idle, AppStart, AppClose, LogIn, LogOut, AppCloseAndUpdate, AppErrClose,
            CheckUpdate, CheckLicense, Activate, 
            OrderList, FontList, GroupList, NewsList, OrderAndNewsList, DataPack, DataAuth,
            Font,
            MemberSyncDiff, MemberSyncSave,
            PortableGroupSubmit, PortableGroupClose, PortableGroupFollow, PortableGroupUnfollow, PortableGroupDiff, PortableGroupCopy, 
            Import, ImportReset
        };
        public class FlowQueueItem
        {
            public FlowName name;
            public object[] arguments;
            /// <summary>
            /// Because arguments is a params array, passing no extra values yields an empty array.
            /// Passing a lone null literal makes arguments itself null, not a one-element array,
            /// and dispatch then fails on arguments.Length or arguments[0], so cast such a value to
            /// object.
            /// </summary>
            public FlowQueueItem(FlowName nameNew, params object[] argumentsNew)
            {
                name = nameNew;
                arguments = argumentsNew;
            }
        }
        /// <summary>
        /// Pending flows in run order; index 0 is the next to start and is removed only by
        /// FW_ProcessFlowQueue, after its flow call returns.
        /// </summary>
        public static List<FlowQueueItem> flowQueue = new List<FlowQueueItem>();
        //info for using multiple windows
        public static MainWindow mwCurrentWindow = null; //to collaborate with current mainwindow's flow completed event
        /// <summary>
        /// The dispatcher starts nothing unless this is Idle; within this class it is reset to Idle
        /// only when an unknown flow is skipped.
        /// </summary>
        public static FlowName fnCurrentRunning = FlowName.Idle;

        //information useful for flow chain
        public static ObservableCollection<ARAP_FlowWebFont> fwfListWebFont = new ObservableCollection<ARAP_FlowWebFont>(); //web font for full repository
        public static ObservableCollection<ARAP_FlowWebFontForFamily> fwfListWebFontForFamily = new ObservableCollection<ARAP_FlowWebFontForFamily>(); //all webfonts in a family, used when viewing family details
        public static DateTime dtWebFontToken = new DateTime(2019 ,1 , 1); //flow token is in seconds. use milisecond as token and compare with this occassionally

        /// <summary>
        /// Lists waiting items with their queue positions. For example, a queue of LogIn then
        /// CheckUpdate gives "Queuing: (0)LogIn (1)CheckUpdate" followed by CRLF, while an empty
        /// queue gives only CRLF.
        /// </summary>
        public static string FW_GetStatus()
        {
            string strInfo = string.Empty;
            if (flowQueue.Count > 0)
            {
                strInfo += "Queuing:";
                for (int i = 0; i < flowQueue.Count; i++)
                {
                    strInfo += " (" + i.ToString() + ")" + flowQueue[i].name.ToString();
                }
            }
            strInfo += "\r\n";
            return strInfo;
        }

        /// <summary>
        /// Does at most one step per call: if items are queued and no flow is running, it starts
        /// the head flow and dequeues it. Otherwise it returns with nothing changed, so it must be
        /// called again to advance the queue.
        /// </summary>
        public static void FW_ProcessFlowQueue()
        {
            if (flowQueue.Count > 0 && fnCurrentRunning == FlowName.Idle)
            {
                FlowName fn = flowQueue[0].name;
                object[] arguments = flowQueue[0].arguments;
                if (fn == FlowName.AppStart)
                {
                    ARAP_FlowAppStart fas = new ARAP_FlowAppStart();
                    fas.MT_RunFlow();
                }
                else if (fn == FlowName.AppClose)
                {
                    ARAP_FlowAppClose fac = new ARAP_FlowAppClose();
                    fac.MT_RunFlow(false);
                }
                else if (fn == FlowName.AppCloseAndUpdate)
                {
                    ARAP_FlowAppClose fac = new ARAP_FlowAppClose();
                    fac.MT_RunFlow(true);
                }
                else if (fn == FlowName.LogIn && arguments.Length == 3)
                {
                    ARAP_FlowLogIn fli = new ARAP_FlowLogIn();
                    fli.MT_RunFlow((string)arguments[0], (string)arguments[1], (string)arguments[2]);
                }
                else if (fn == FlowName.LogOut)
                {
                    ARAP_FlowLogOut flo = new ARAP_FlowLogOut();
                    flo.MT_RunFlow((string)arguments[0]);
                }
                else if (fn == FlowName.CheckUpdate)
                {
                    // Items from the queue never request the order-and-news refresh. Null
                    // arguments fall back to the enum default and false, but both indexes must
                    // exist because the array length is not checked.
                    bool booUpdateOrderAndNewsList = false;
                    ARAP_FlowCheckUpdate.NextDisplayPage nextDisplayPage = arguments[0] != null ? (ARAP_FlowCheckUpdate.NextDisplayPage)arguments[0] : default(ARAP_FlowCheckUpdate.NextDisplayPage);
                    bool booIgnoreErrorMsg = arguments[1] != null ? (bool)arguments[1]: false;
                    ARAP_FlowCheckUpdate fcu = new ARAP_FlowCheckUpdate();
                    fcu.MT_RunFlow(booUpdateOrderAndNewsList, nextDisplayPage, booIgnoreErrorMsg);
                }
                else if (fn == FlowName.CheckLicense)
                {
                    ARAP_FlowCheckLicense fcl = new ARAP_FlowCheckLicense();
                    fcl.MT_RunFlow();
                }
                else if (fn == FlowName.Activate && arguments.Length == 2)
                {
                    // Activate expects exactly two arguments, an order item and a string, cast
                    // directly without null defaults.
                    ARAP_FlowActivateItemGroup fai = new ARAP_FlowActivateItemGroup();
                    fai.MT_RunFlow((ARAP_OrderList.DisplayOrderItem)arguments[0], (string)arguments[1]);
                }
                else if (fn == FlowName.DataPack)
                {
                    // A null first argument means true, so the log is exported unless the caller
                    // passes false explicitly.
                    bool booExportLog = arguments[0] != null ? (bool)arguments[0] : true;
                    ARAP_FlowDataPack fdp = new ARAP_FlowDataPack();
                    fdp.MT_RunFlow(booExportLog);
                }
                else if (fn == FlowName.DataAuth)
                {
                    ARAP_FlowDataAuth fda = new ARAP_FlowDataAuth();
                    fda.MT_RunFlow();
                }
                else if (fn == FlowName.OrderAndNewsList)
                {
                    ARAP_FlowOrderAndNewsList fsi = new ARAP_FlowOrderAndNewsList();
                    fsi.MT_RunFlow();
                }
                else if (fn == FlowName.OrderList)
                {
                    ARAP_FlowOrderList fol = new ARAP_FlowOrderList();
                    fol.MT_RunFlow();
                }
                else if (fn == FlowName.NewsList)
                {
                    ARAP_FlowNewsList fnl = new ARAP_FlowNewsList();
                    fnl.MT_RunFlow();
                }
                else if (fn == FlowName.PortableGroupSubmit && arguments.Length == 3)
                {
                    // Each portable group branch checks the argument count before the
                    // App.booPortableGroup switch. With the switch off, the item still matches its
                    // branch and is removed without running any flow or logging anything.
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        bool booFollowNow = arguments[1] != null ? (bool)arguments[1] : false;
                        // The group name falls back to an empty string when null, but the group
                        // object is cast as is, with no default.
                        ARAP_DataUsage.ARAP_DataUsage_UserGroupItem group = (ARAP_DataUsage.ARAP_DataUsage_UserGroupItem)(arguments[2]);
                        ARAP_FlowPortableGroupSubmit fpgs = new ARAP_FlowPortableGroupSubmit();
                        fpgs.MT_RunFlow(strGroupName, booFollowNow, group);
                    }
                }
                else if (fn == FlowName.PortableGroupClose && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        ARAP_FlowPortableGroupClose fpgc = new ARAP_FlowPortableGroupClose();
                        fpgc.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.PortableGroupFollow && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        ARAP_FlowPortableGroupFollow fpgf = new ARAP_FlowPortableGroupFollow();
                        fpgf.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.PortableGroupUnfollow && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        ARAP_FlowPortableGroupUnfollow fpgu = new ARAP_FlowPortableGroupUnfollow();
                        fpgu.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.PortableGroupCopy && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        ARAP_FlowPortableGroupCopy fpgc = new ARAP_FlowPortableGroupCopy();
                        fpgc.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.PortableGroupDiff && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        ARAP_FlowPortableGroupDiff fpgd = new ARAP_FlowPortableGroupDiff();
                        fpgd.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.MemberSyncDiff)
                {
                    // With App.booMemberSync off, MemberSync items are dequeued silently, just
                    // like portable group items.
                    if (App.booMemberSync)
                    {
                        ARAP_FlowMemberSyncDiff fmsd = new ARAP_FlowMemberSyncDiff();
                        fmsd.MT_RunFlow();
                    }
                }
                else if (fn == FlowName.MemberSyncSave && arguments.Length == 1)
                {
                    if (App.booMemberSync)
                    {
                        // The API mode reaches this flow through an object initializer rather than
                        // an MT_RunFlow parameter, so it is set before the flow runs.
                        ARAP_FlowMemberSyncSave fmss = new ARAP_FlowMemberSyncSave() { strApiMode = (string)arguments[0] };
                        fmss.MT_RunFlow();
                    }
                }
                else if (fn == FlowName.Import)
                {
                    ARAP_FlowImportFromVer3 fif = new ARAP_FlowImportFromVer3();
                    fif.MT_RunFlow();
                }
                else if (fn == FlowName.ImportReset)
                {
                    ARAP_FlowImportFromVer3Reset fif = new ARAP_FlowImportFromVer3Reset();
                    fif.MT_RunFlow();
                }
                else
                {
                    // Unmatched names and items with the wrong argument count land here.
                    // fnCurrentRunning is forced back to Idle so the next call can start the
                    // following item.
                    ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.WARNI, "FlowCenter: Unknown flow " + fn.ToString() + "\r\n");
                    fnCurrentRunning = FlowName.Idle;
                }
                // Dequeue happens after MT_RunFlow returns, so an exception thrown by a flow skips
                // this line and leaves the same item at the head for the next call.
                flowQueue.RemoveAt(0);
            }
        }
    }
}
