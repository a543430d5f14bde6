/*
 * Runs a single-slot dispatcher for the app's high-level flows. Callers append FlowQueueItem
 * entries to the shared static flowQueue. Each call to FW_ProcessFlowQueue logs the current status
 * and the queued names. Then, only while fnCurrentRunning is Idle, it takes the head item, builds
 * the flow object that matches its FlowName, runs it against mwCurrentWindow and removes the item.
 * At most one item is dispatched per call, so the queue drains only as often as the method is
 * called again. The method reads fnCurrentRunning but never changes it, so whatever a flow does to
 * that field decides when the next item may start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel; //ObservableCollection
using System.Linq;//list;
using System.Windows;//MessageBoxResult



namespace FontManagerClient
{
    class ARAP_Flow
    {
        #region Public and Private Types
        /// <summary>
        /// Selects which flow a queue item starts. The dispatcher has a branch for every value
        /// except Idle and Font; those two fall through to the unknown-flow warning.
        /// </summary>
        public enum FlowName
        {
            Idle,
            AppStart,
            AppClose,
            LogIn,
            LogOut,
            AppCloseAndUpdate,
            CheckUpdate,
            CheckLicense,
            Activate,
            OrderList,
            FontList,
            GroupList,
            NewsList,
            Font,
        }

        /// <summary>
        /// Pairs a flow with positional arguments. Only LogIn and Activate index into the array, so
        /// other flows may carry null.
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
        #endregion

        #region Public and Private Variables
        /// <summary>
        /// Processed first-in first-out from index 0; each RemoveAt(0) shifts the remaining items
        /// down by one.
        /// </summary>
        public static List<FlowQueueItem> flowQueue = new List<FlowQueueItem>();
        /// <summary>
        /// Passed as the window argument to every flow. It starts null, so it needs assigning
        /// before the first dispatch for any flow that uses the window.
        /// </summary>
        public static MainWindow mwCurrentWindow = null;
        /// <summary>
        /// Dispatch gate: the head item starts only while this is Idle.
        /// </summary>
        public static FlowName fnCurrentRunning = FlowName.Idle;

        //FlowWebFont
        public static ObservableCollection<ARAP_FlowWebFont> fwfListWebFont = new ObservableCollection<ARAP_FlowWebFont>();
        public static ObservableCollection<ARAP_FlowWebFontForFamily> fwfListWebFontForFamily = new ObservableCollection<ARAP_FlowWebFontForFamily>();
        public static DateTime dtWebFontToken = new DateTime(2019, 1, 1, 0, 0, 0);
        #endregion

        #region  Public Methods

        public static void FW_ProcessFlowQueue()
        {
            // Status and queue contents are logged on every call, before the Idle check, so
            // waiting items appear in the log even when nothing is dispatched.
            ARAP_Logger.LG_AddFlowLog(ARAP_Logger.LogLevel.INFOR, 1, "FlowStatus: " + fnCurrentRunning.ToString());

            //list items ready to run soon
            if (flowQueue.Count > 0)
            {
                ARAP_Logger.LG_AddLog("\tQueuing:");
                
            }
            for(int i=0; i<flowQueue.Count; i++)
            {
                ARAP_Logger.LG_AddLog(" ("+i.ToString()+")"+flowQueue[i].name.ToString());
            }
            ARAP_Logger.LG_AddLog("\r\n"); 

            //pop
            if (flowQueue.Count > 0 && fnCurrentRunning == FlowName.Idle)
            {
                //get properties
                FlowName strAction = flowQueue[0].name;
                // Arguments are read for every item before branching; flows that take none simply
                // ignore the array.
                object[] arrArgument = flowQueue[0].arguments;

                //mapping performing function
                if (strAction == FlowName.AppStart)
                {
                    ARAP_FlowAppStart FlowObject = new ARAP_FlowAppStart();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow
                    );   
                }
                else if (strAction == FlowName.AppClose)
                {
                    ARAP_FlowAppClose FlowObject = new ARAP_FlowAppClose();
                    // AppClose and AppCloseAndUpdate share one flow class and differ only in the
                    // boolean passed here (false) and below (true).
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow,
                        false
                    );  
                }
                else if (strAction == FlowName.AppCloseAndUpdate)
                {
                    ARAP_FlowAppClose FlowObject = new ARAP_FlowAppClose();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow,
                        true
                    );                         
                }
                else if (strAction == FlowName.LogIn)
                {
                    // LogIn needs at least three string entries. A shorter array throws
                    // IndexOutOfRangeException and a non-string entry throws InvalidCastException;
                    // either way the exception leaves before RemoveAt(0), so the item stays at the
                    // head.
                    String strEC = (String)arrArgument[0];
                    String strEP = (String)arrArgument[1];
                    String strLP = (String)arrArgument[2];
                    ARAP_FlowLogIn FlowObject = new ARAP_FlowLogIn();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow,
                        strEC,
                        strEP,
                        strLP
                    );
                }
                else if (strAction == FlowName.LogOut)
                {
                    ARAP_FlowLogOut FlowObject = new ARAP_FlowLogOut();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow
                    );
                }
                else if (strAction == FlowName.CheckUpdate)
                {
                    ARAP_FlowCheckUpdate FlowObject = new ARAP_FlowCheckUpdate();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow,
                        false
                    );
                }
                else if (strAction == FlowName.CheckLicense)
                {
                    ARAP_FlowCheckLicense FlowObject = new ARAP_FlowCheckLicense();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow
                    );
                }
                else if (strAction == FlowName.Activate)
                {
                    // Activate reads only the first entry, with the same length and cast rules as
                    // LogIn.
                    String strAI = (String)arrArgument[0];
                    ARAP_FlowActivateItemGroup FlowObject = new ARAP_FlowActivateItemGroup();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow,
                        strAI
                    );
                }
                else if (strAction == FlowName.FontList)
                {
                    ARAP_FlowFontList FlowObject = new ARAP_FlowFontList();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow
                    );
                }
                else if (strAction == FlowName.OrderList)
                {
                    ARAP_FlowOrderList FlowObject = new ARAP_FlowOrderList();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow
                    );
                }
                else if (strAction == FlowName.GroupList)
                {
                    ARAP_FlowGroupList FlowObject = new ARAP_FlowGroupList();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow
                    );
                }
                else if (strAction == FlowName.NewsList)
                {
                    ARAP_FlowNewsList FlowObject = new ARAP_FlowNewsList();
                    FlowObject.MT_RunFlow(
                        ARAP_Flow.mwCurrentWindow
                    );
                }                
                else
                {
                    // Names without a branch are only logged; the item is still removed below, so
                    // it is dropped rather than retried.
                    ARAP_Logger.LG_AddFlowLog(
                            ARAP_Logger.LogLevel.WARNI, 
                            1,
                            "Unknown flow\r\n"
                            );
                }      
                          
                //clear prcoessed one
                flowQueue.RemoveAt(0);
            }
        }
        #endregion
     }

    
}
