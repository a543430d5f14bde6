/*
 * Starts the application on the startup thread. It sets the UI language and font, reads
 * command-line switches into AR_Parameter flags, then runs AR_Parameter.PM_Init and stops if that
 * fails. It then loads or creates the server config, sets up network paths, and loads or creates
 * the user config. Finally it runs the main form, and Application.Run blocks until that form
 * closes.
 */
#region Namespace
using System;
using System.Windows.Forms;
using System.ServiceModel;
using System.IO;
using System.Runtime.CompilerServices;

using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.UI;
using FontManagerClient.App_Code.Lib;
#endregion

namespace FontManagerClient
{
    static class Program
    {
        #region Main work: Initial at program
        /// <summary>主要進入點。</summary>
        [STAThread]
        static void Main(string[] argv)
        {
            #region Initial code
            #region Initial UI: Language
            // The language is first taken from the system; the user config loaded later may change
            // it, as the log message in that branch reports.
            AR_Parameter.PM_SetUiLanguageBySystem();
            #endregion

            #region Initial UI: Font
            // The embedded font resource is registered before PM_InitUiFont(0) runs.
            AR_Parameter.PM_RegisterUiFont(FontManagerClient.Properties.Resources.arudjingxiheig30md_1);
            AR_Parameter.PM_InitUiFont(0);
            #endregion

            #region Initial Windows: Check running status
            // 支援視覺化主題
            Application.EnableVisualStyles();

            // 不允許向下的字型模糊
            Application.SetCompatibleTextRenderingDefault(false);
            #endregion

            #region Initial AR_Parameter
            int int_Parameter_Loop;
            string string_Parameter_Work;
            // Each argument is compared exactly and case-sensitively against the three switches;
            // they can be combined in any order and unknown arguments are ignored. For example,
            // "-min -updateSuccess" sets both f_StartUpInBackground and f_ShowUpdateInfo.
            if (argv.Length != 0)
            {
                for (int_Parameter_Loop = 0; int_Parameter_Loop < argv.Length; int_Parameter_Loop++)
                {
                    string_Parameter_Work = argv[int_Parameter_Loop].ToString();

                    if ("-min".Equals(string_Parameter_Work))
                    {
                        AR_Parameter.f_StartUpInBackground = true;
                    }

                    if ("-updateSuccess".Equals(string_Parameter_Work))
                    {
                        AR_Parameter.f_ShowUpdateInfo = true;
                    }

                    if ("-stopUpdateNotify".Equals(string_Parameter_Work))
                    {
                        AR_Parameter.f_StopUpdateNotify = true;
                    }
                }
            }

            // PM_Init runs after the switch flags are set; a negative result ends Main before any
            // config file is read or any window opens.
            int int_Return_Work = AR_Parameter.PM_Init();
            if (int_Return_Work < 0)
            {
                return;
            }
            #endregion

            #region Internal variable
            // Shown after PM_Init and before the main form exists, as a standalone modal box using
            // the resource string and the application name.
            if (AR_Parameter.f_ShowUpdateInfo)
            {
                MessageBox.Show(
                AR_Parameter.PM_GetStringFromResource("strMsgUpdate_OkUpdateSuccess"),
                AR_Parameter.strAppName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
            }
            #endregion
            #endregion

            #region Load config file
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Program: Load server config: Start");
            // A missing server config is built from defaults and saved at once, so the next start
            // takes the load branch.
            if (!File.Exists(AR_Path.strServerConfigFilePath))
            {
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Program: Load server config: Generating");
                AR_AsyncWork.AW_InitServerConfig();
                AR_AsyncWork.AW_SaveServerConfig();
            }
            else
            {
                AR_AsyncWork.AW_LoadServerConfig();
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Program: Load server config: Done");

            // 初始化網路位置相關變數
            AR_Path.PA_InitNetworkPath();

            // 載入使用者設定
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Program: Load user config: Start");
            // Same create-or-load pattern as the server config; both branches log the system and
            // application cultures, differing only in the source they name.
            if (!File.Exists(AR_Path.strUserConfigFilePath))
            {
                AR_AsyncWork.AW_InitUserConfig();
                AR_AsyncWork.AW_SaveUserConfig();
                AR_Logger.LG_AddLog(
                    AR_Logger.LogLevel.INFOR,
                    1,
                    "Set language: System language=" + AR_Parameter.ciSysCulture.Name +
                    ". Set Application Language=" + AR_Parameter.ciAppCulture.Name + " by system");
            }
            else
            {
                AR_AsyncWork.AW_LoadUserConfig();
                AR_Logger.LG_AddLog(
                    AR_Logger.LogLevel.INFOR,
                    1,
                    "Set language: System language=" + AR_Parameter.ciSysCulture.Name +
                    ". Set Application Language=" + AR_Parameter.ciAppCulture.Name + " by user config");
            }
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Program: Load user config: Done");
            #endregion

            #region Run program
            // Runs the message loop on the main form; Main returns once that form closes.
            Application.Run(new Form_Main());
            #endregion
        }
        #endregion
    }
}
