using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Lib;
using FontManagerClient.App_Code.Module;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        /// <summary>
        /// 搜尋：關閉搜尋頁面，並以工作線程篩選字型清單(完成後由 WorkerStopped 重繪字型頁面)。
        /// f_IsAdvancedSearch 時一併套用字碼與搜尋頁面選取的條件。
        /// </summary>
        private void UI_PageS_Search(string strKeyword, bool f_IsAdvancedSearch)
        {
            // Only one background worker runs at a time. A second search while one runs shows a
            // warning and is dropped, and the earlier keyword and flag stay in place.
            if (AR_Parameter.Lock_BgThreadRunning)
            {
                UI1_ShowMessage(AR_MessageBox.MsgBoxMode.MODE_MESSAGE, AR_MessageBox.MsgBoxIcon.ICON_WARNING, AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK,
                    string.Empty, AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrWorkerRunning"), true);
                return;
            }
            // Set before the worker starts, so a repeat call is refused even before the thread is
            // running.
            AR_Parameter.Lock_BgThreadRunning = true;

            AR_Logger.LG_AddLog("\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker to search, advanced = " + f_IsAdvancedSearch.ToString());
            // WK_Search is a ThreadStart with no arguments. The keyword and mode reach it only
            // through AR_Parameter, so they must be stored before doWork.
            AR_Parameter.strSearchKeyword = strKeyword;
            AR_Parameter.f_IsAdvancedSearch = f_IsAdvancedSearch;
            // Pages close before the worker starts. The font page is redrawn only after the worker
            // stops.
            UI_CloseAllPage();
            doWork(new ThreadStart(AR_AsyncWork.WK_Search));
        }

        // 搜尋頁面按鈕圖片：intType 0 為一般，2 為滑過或選取
        private Image UI_PageS_AlterButtonImage(string strControlName, int intType)
        {
            return AR_UiImageLoader.IL_SetSearchOptionImage(strControlName, intType);
        }

        /// <summary>
        /// 切換搜尋選項(依控制項名稱找到版面中的 Option)的選取狀態，回傳新的狀態。
        /// </summary>
        private bool UI_PageS_Content4_AlterSetting(string strControlName)
        {
            // Walks every group and its options. The first option whose control name matches is
            // toggled, so a duplicate name later in the layout is never reached.
            for (int i = 0; i < AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                for (int j = 0; j < AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].ChildNodes.Count; j++)
                {
                    System.Xml.XmlAttributeCollection xac = AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].ChildNodes[j].Attributes;
                    if (xac[AR_Search.SEARCHLAYOUT_ATTR_OPTION_CONTROLNAME].Value == strControlName)
                    {
                        // Any value other than YES counts as not selected, so such an option
                        // becomes YES.
                        bool f_Selected = xac[AR_Search.SEARCHLAYOUT_ATTR_OPTION_SELECTED].Value != AR_Search.SEARCHLAYOUT_DATA_OPTION_SELECTED_YES;
                        xac[AR_Search.SEARCHLAYOUT_ATTR_OPTION_SELECTED].Value = f_Selected ? AR_Search.SEARCHLAYOUT_DATA_OPTION_SELECTED_YES : AR_Search.SEARCHLAYOUT_DATA_OPTION_SELECTED_NO;
                        return f_Selected;
                    }
                }
            }
            // On no match nothing changes and false is returned, the same result as an option
            // turned off.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "UI: PageS option not found: " + strControlName);
            return false;
        }

        // 切換模糊搜尋(簡易搜尋頁面的勾選框一併同步)
        private void UI_PageS_Content2_AlterFuzzySetting()
        {
            AR_Search.f_fuzzy = !AR_Search.f_fuzzy;
            // The flag is flipped first and the checkbox copies it, so both end with the same
            // value.
            this.PageSS_FuzzySearchCheckBox.Checked = AR_Search.f_fuzzy;
        }

        // 點選字碼區塊時，將輸入焦點移到字碼輸入框
        private void UI_PageS_Content2_CharCode_Panel_MouseUp(Panel pn)
        {
            // Only direct children of the clicked panel are searched.
            Control[] controls = pn.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_CharCode_InputArea_TextBox, false);
            if (controls.Length > 0)
            {
                controls[0].Focus();
            }
        }

        // 清除搜尋條件：重建搜尋頁面(所有選項未選、輸入框清空)，關鍵字框顯示提示文字
        private void UI1_PageS_ResetConditions()
        {
            // The redraw rebuilds the keyword box, so the hint must be written after it.
            UI_PageS_Draw();
            AR_Parameter.strSearchCodePoint = string.Empty;
            // Searches all levels, unlike the direct-child search used for the code box.
            Control[] controls = this.PageS_Content_Panel.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_Input_TextBox, true);
            if (controls.Length > 0)
            {
                controls[0].Text = AR_Parameter.PM_GetStringFromResource("PageS_Content2_Keyword_InputTextBox_Hint");
                // The hint is real text in the box, and only its colour marks it as a hint.
                controls[0].ForeColor = AR_Parameter.colorTextBoxHint;
            }
        }

        /// <summary>
        /// EV - 開始搜尋：與關鍵字搜尋按鈕相同
        /// </summary>
        private void EV_PageS_Content5_GoButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Passes the same sender and event, so the keyword handler sees the Go panel as its
            // sender.
            EV_PageS_Content2_Keyword_SearchButtonPanel_MouseUp(sender, e);
        }

        private void EV_PageS_Content5_ResetButtonPanel_MouseEnter(object sender, EventArgs e)
        {
            Panel sd = (Panel)sender;
            sd.BackgroundImage = this.UI_PageS_AlterButtonImage(sd.Name, 2);
        }

        private void EV_PageS_Content5_ResetButtonPanel_MouseLeave(object sender, EventArgs e)
        {
            Panel sd = (Panel)sender;
            sd.BackgroundImage = this.UI_PageS_AlterButtonImage(sd.Name, 0);
        }

        /// <summary>
        /// EV - 重設條件：留在搜尋頁面
        /// </summary>
        private void EV_PageS_Content5_ResetButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            UI1_PageS_ResetConditions();
        }

        private void EV_PageS_Content5_HomeButtonPanel_MouseEnter(object sender, EventArgs e)
        {
            Panel sd = (Panel)sender;
            sd.BackgroundImage = this.UI_PageS_AlterButtonImage(sd.Name, 2);
        }

        private void EV_PageS_Content5_HomeButtonPanel_MouseLeave(object sender, EventArgs e)
        {
            Panel sd = (Panel)sender;
            sd.BackgroundImage = this.UI_PageS_AlterButtonImage(sd.Name, 0);
        }

        /// <summary>
        /// EV - 清除條件並離開搜尋頁面，回到字型清單
        /// </summary>
        private void EV_PageS_Content5_HomeButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Conditions are reset before closing, so the next visit opens with no option
            // selected.
            UI1_PageS_ResetConditions();
            UI_CloseAllPage();
        }
    }
}
