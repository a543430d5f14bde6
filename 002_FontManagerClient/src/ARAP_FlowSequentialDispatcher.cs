using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FontManagerClient
{
    /// <summary>
    /// Runs queued flows one at a time. Callers add items to flowQueue, and this class starts only
    /// the head item, and only while fnCurrentRunning is Idle.
    /// </summary>
    class SYNODEX_FlowSequentialDispatcher
    {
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
        /// <summary>
        /// One pending request. The number and types of the arguments must match what its branch in
        /// FW_ProcessFlowQueue casts them to.
        /// </summary>
        public class FlowQueueItem
        {
            public FlowName name;
            public object[] arguments;
            public FlowQueueItem(FlowName nameNew, object[] argumentsNew)
            {
                name = nameNew;
                arguments = argumentsNew;
            }
        }
        /// <summary>
        /// Index 0 is always the next flow to start. The item stays at the head while its flow is
        /// being launched and is removed only after MT_RunFlow returns.
        /// </summary>
        public static List<FlowQueueItem> flowQueue = new List<FlowQueueItem>();
        //info for using multiple windows
        public static MainWindow mwCurrentWindow = null; //to collaborate with current mainwindow's flow completed event
        public static FlowName fnCurrentRunning = FlowName.Idle;

        //information useful for flow chain
        public static ObservableCollection<SYNODEX_FlowWebFont> fwfListWebFont = new ObservableCollection<SYNODEX_FlowWebFont>(); //web font for full repository
        public static ObservableCollection<SYNODEX_FlowWebFontForFamily> fwfListWebFontForFamily = new ObservableCollection<SYNODEX_FlowWebFontForFamily>(); //all webfonts in a family, used when viewing family details
        public static DateTime dtWebFontToken = new DateTime(2019 ,1 , 1); //flow token is in seconds. use milisecond as token and compare with this occassionally

        /// <summary>
        /// Lists the queued flow names in order. For example, a queue holding LogIn then
        /// CheckUpdate gives "Queuing: (0)LogIn (1)CheckUpdate\r\n". An empty queue gives just
        /// "\r\n".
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
        /// Does nothing while a flow is running or the queue is empty. Otherwise it starts at most
        /// one flow per call, so it has to be called again to move on to the next item.
        /// </summary>
        public static void FW_ProcessFlowQueue()
        {
            // This method never sets fnCurrentRunning away from Idle itself. Only the fallback
            // branch writes it, resetting it to Idle.
            if (flowQueue.Count > 0 && fnCurrentRunning == FlowName.Idle)
            {
                FlowName fn = flowQueue[0].name;
                object[] arguments = flowQueue[0].arguments;
                if (fn == FlowName.AppStart)
                {
                    SYNODEX_FlowAppStart fas = new SYNODEX_FlowAppStart();
                    fas.MT_RunFlow();
                }
                else if (fn == FlowName.AppClose)
                {
                    SYNODEX_FlowAppClose fac = new SYNODEX_FlowAppClose();
                    fac.MT_RunFlow(false);
                }
                else if (fn == FlowName.AppCloseAndUpdate)
                {
                    SYNODEX_FlowAppClose fac = new SYNODEX_FlowAppClose();
                    fac.MT_RunFlow(true);
                }
                else if (fn == FlowName.LogIn && arguments.Length == 3)
                {
                    SYNODEX_FlowLogIn fli = new SYNODEX_FlowLogIn();
                    fli.MT_RunFlow((string)arguments[0], (string)arguments[1], (string)arguments[2]);
                }
                else if (fn == FlowName.LogOut)
                {
                    SYNODEX_FlowLogOut flo = new SYNODEX_FlowLogOut();
                    // There is no length check here, so a LogOut item must carry at least one
                    // argument.
                    flo.MT_RunFlow((string)arguments[0]);
                }
                else if (fn == FlowName.CheckUpdate)
                {
                    // Always false from the queue, so CheckUpdate never asks for the order and
                    // news lists to be refreshed.
                    bool booUpdateOrderAndNewsList = false;
                    // A null first argument selects the default enum value. Items for this branch
                    // need at least two elements, because arguments[1] is read next without a
                    // length check.
                    SYNODEX_FlowCheckUpdate.NextDisplayPage nextDisplayPage = arguments[0] != null ? (SYNODEX_FlowCheckUpdate.NextDisplayPage)arguments[0] : default(SYNODEX_FlowCheckUpdate.NextDisplayPage);
                    bool booIgnoreErrorMsg = arguments[1] != null ? (bool)arguments[1]: false;
                    SYNODEX_FlowCheckUpdate fcu = new SYNODEX_FlowCheckUpdate();
                    fcu.MT_RunFlow(booUpdateOrderAndNewsList, nextDisplayPage, booIgnoreErrorMsg);
                }
                else if (fn == FlowName.CheckLicense)
                {
                    SYNODEX_FlowCheckLicense fcl = new SYNODEX_FlowCheckLicense();
                    fcl.MT_RunFlow();
                }
                else if (fn == FlowName.Activate && arguments.Length == 2)
                {
                    SYNODEX_FlowActivateItemGroup fai = new SYNODEX_FlowActivateItemGroup();
                    fai.MT_RunFlow((SYNODEX_OrderList.DisplayOrderItem)arguments[0], (string)arguments[1]);
                }
                else if (fn == FlowName.DataPack)
                {
                    // A null argument means the log is exported. Any non-null value must be a
                    // bool.
                    bool booExportLog = arguments[0] != null ? (bool)arguments[0] : true;
                    SYNODEX_FlowDataPack fdp = new SYNODEX_FlowDataPack();
                    fdp.MT_RunFlow(booExportLog);
                }
                else if (fn == FlowName.DataAuth)
                {
                    SYNODEX_FlowDataAuth fda = new SYNODEX_FlowDataAuth();
                    fda.MT_RunFlow();
                }
                else if (fn == FlowName.OrderAndNewsList)
                {
                    SYNODEX_FlowOrderAndNewsList fsi = new SYNODEX_FlowOrderAndNewsList();
                    fsi.MT_RunFlow();
                }
                else if (fn == FlowName.OrderList)
                {
                    SYNODEX_FlowOrderList fol = new SYNODEX_FlowOrderList();
                    fol.MT_RunFlow();
                }
                else if (fn == FlowName.NewsList)
                {
                    SYNODEX_FlowNewsList fnl = new SYNODEX_FlowNewsList();
                    fnl.MT_RunFlow();
                }
                else if (fn == FlowName.PortableGroupSubmit && arguments.Length == 3)
                {
                    if (App.booPortableGroup)
                    {
                        // A null group name becomes an empty string. The group in arguments[2] is
                        // passed through as it is, including null.
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        bool booFollowNow = arguments[1] != null ? (bool)arguments[1] : false;
                        SYNODEX_DataUsage.SYNODEX_DataUsage_UserGroupItem group = (SYNODEX_DataUsage.SYNODEX_DataUsage_UserGroupItem)(arguments[2]);
                        SYNODEX_FlowPortableGroupSubmit fpgs = new SYNODEX_FlowPortableGroupSubmit();
                        fpgs.MT_RunFlow(strGroupName, booFollowNow, group);
                    }
                }
                else if (fn == FlowName.PortableGroupClose && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        SYNODEX_FlowPortableGroupClose fpgc = new SYNODEX_FlowPortableGroupClose();
                        fpgc.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.PortableGroupFollow && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        SYNODEX_FlowPortableGroupFollow fpgf = new SYNODEX_FlowPortableGroupFollow();
                        fpgf.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.PortableGroupUnfollow && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        SYNODEX_FlowPortableGroupUnfollow fpgu = new SYNODEX_FlowPortableGroupUnfollow();
                        fpgu.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.PortableGroupCopy && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        SYNODEX_FlowPortableGroupCopy fpgc = new SYNODEX_FlowPortableGroupCopy();
                        fpgc.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.PortableGroupDiff && arguments.Length == 1)
                {
                    if (App.booPortableGroup)
                    {
                        string strGroupName = arguments[0] != null ? (string)arguments[0] : string.Empty;
                        SYNODEX_FlowPortableGroupDiff fpgd = new SYNODEX_FlowPortableGroupDiff();
                        fpgd.MT_RunFlow(strGroupName);
                    }
                }
                else if (fn == FlowName.MemberSyncDiff)
                {
                    if (App.booMemberSync)
                    {
                        SYNODEX_FlowMemberSyncDiff fmsd = new SYNODEX_FlowMemberSyncDiff();
                        fmsd.MT_RunFlow();
                    }
                }
                else if (fn == FlowName.MemberSyncSave && arguments.Length == 1)
                {
                    if (App.booMemberSync)
                    {
                        // strApiMode is set before the flow runs. A non-string argument fails on
                        // this cast.
                        SYNODEX_FlowMemberSyncSave fmss = new SYNODEX_FlowMemberSyncSave() { strApiMode = (string)arguments[0] };
                        fmss.MT_RunFlow();
                    }
                }
                else if (fn == FlowName.Import)
                {
                    SYNODEX_FlowImportFromVer3 fif = new SYNODEX_FlowImportFromVer3();
                    fif.MT_RunFlow();
                }
                else if (fn == FlowName.ImportReset)
                {
                    SYNODEX_FlowImportFromVer3Reset fif = new SYNODEX_FlowImportFromVer3Reset();
                    fif.MT_RunFlow();
                }
                else
                {
                    SYNODEX_Logger.LG_AddFlowLog(SYNODEX_Logger.LogLevel.WARNI, "FlowCenter: Unknown flow " + fn.ToString() + "\r\n");
                    // Resets the state so the next call can move on to the following item.
                    fnCurrentRunning = FlowName.Idle;
                }
                // Runs only after the chosen flow has returned. If MT_RunFlow or a cast above
                // throws, this line is skipped and the same item stays at the head for the next
                // call.
                flowQueue.RemoveAt(0);
            }
        }
    }
}
