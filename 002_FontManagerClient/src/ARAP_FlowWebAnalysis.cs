/*
 * Sends a single web analysis request on a background worker so that the calling thread is not
 * blocked. The constructor stores a FlowArgs, and MT_RunFlow builds a new worker on every call and
 * starts it. DoWork sets the app culture and hands the args to FENVINO_SendRequest, and completion
 * only writes a log line; no result or error code is kept.
 */
using System.ComponentModel;
using System.Threading;

namespace FontManagerClient
{
    public class ARAP_FlowWebAnalysis
    {
        //ERROR CODE=============================================================
        public static readonly string ERRORCODE_OK = "FLOW_WebAnalysis_0";

        //大容器：用來抓Flow的裡面容器
        private BackgroundWorker bgwWorker;

        //Flow的傳入值
        private FlowArgs flowArgs { get; set; }

        //Flow的傳入值設定
        public class FlowArgs
        {
            /// <summary>
            /// Selects the analysis mode; the string fields are handed to the web client unchanged.
            /// </summary>
            public ARAP_WebAnalysis.AnalysisMode emMode { get; set; }

            public string strV { get; set; }

            public string strTID { get; set; }

            public string strT { get; set; }

            public string strEA { get; set; }

            public string strEV { get; set; }

            public string strEL { get; set; }

            public string strEC { get; set; }

            public string strDP { get; set; }

            public string strDT { get; set; }
        }

        public ARAP_FlowWebAnalysis(FlowArgs flowArgs0)
        {
            flowArgs = flowArgs0;
        }

        //Step1. MT_RunFlow
        public void MT_RunFlow()
        {
            ARAP_Logger.LG_AddAnalysisLog(ARAP_Logger.LogLevel.INFOR, "FlowGA: Start\r\n");

            // Because a fresh worker is built on each call, repeated MT_RunFlow calls on one
            // instance each start their own request instead of throwing on a busy worker.
            bgwWorker = new BackgroundWorker();
            bgwWorker.WorkerReportsProgress = false;
            bgwWorker.WorkerSupportsCancellation = false;
            bgwWorker.DoWork += new DoWorkEventHandler(BGW_Worker_DoWork);
            bgwWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EV_BgwWorker_RunWorkerCompleted);

            ARAP_Logger.LG_AddAnalysisLog(ARAP_Logger.LogLevel.INFOR, "FlowGA: Launching BGW\r\n");
            // DoWork reads the flowArgs field rather than e.Argument, and both refer to the same
            // object.
            bgwWorker.RunWorkerAsync(flowArgs);
        }

        //Step2. BGW_Worker_DoWork
        private void BGW_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.CurrentUICulture = ARAP_Parameter.ciAppCulture;
            Thread.CurrentThread.CurrentCulture = ARAP_Parameter.ciAppCulture;

            ARAP_Logger.LG_AddAnalysisLogN(ARAP_Logger.LogLevel.INFOR, 1, "GA: " + flowArgs.strT + ", Sending\r\n");

            new FENVINO_WebClient.FENVINO_WebAnalysis()
            {
                args = flowArgs
            }
            .FENVINO_SendRequest();

            ARAP_Logger.LG_AddAnalysisLogN(ARAP_Logger.LogLevel.INFOR, 1, "GA: " + flowArgs.strT + ", Done\r\n");
        }

        //Step3. EV_BgwWorker_RunWorkerCompleted
        private void EV_BgwWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ARAP_Logger.LG_AddAnalysisLog(ARAP_Logger.LogLevel.INFOR, "FlowGA: Done\r\n");
        }
    }
}
