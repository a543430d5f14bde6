/*
 * Handles clicks on the settings page (PageC) and builds the order list page (PageO). Settings
 * handlers mostly forward to AR_AsyncWork. The Show Full Fonts toggle also recolours its button
 * and then calls UI_SetPageFRefreshToFirst. UI_PageO_Draw rebuilds the order panel from
 * AR_OrderList.xdOrderListDoc, adding one row per order whose start and end dates enclose the
 * current time. Each row's panel and activate button are named with a shared prefix plus the
 * order's XML index, and the click handlers strip that prefix to get the index back. The activate
 * handler reads the shared AR_Parameter.Lock_BgThreadRunning flag, sets it, and stores the chosen
 * index in AR_AsyncWork.intSelectedOrderIndex before starting the worker.
 */
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : System.Windows.Forms.Form, IMessageFilter
    {
        /// <summary>
        /// Inverts the stored flag through UI_PageC_SetShowFullFonts, then reads
        /// AR_UserConfig.booShowFullFonts again to colour the button, so the colours show whatever
        /// value is stored after the call: a blue background with white text means on, white with
        /// black text means off.
        /// </summary>
        private void EV_PageC_Content_ShowFullFonts_ValueButton_Click(object sender, EventArgs e)
        {
            // A bare line break is logged first so that each event's start and stop markers stand
            // apart in the log.
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "\r\n");
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Start: Setting Clicked: Show Full Fonts---------------");
            UI_PageC_SetShowFullFonts(!AR_UserConfig.booShowFullFonts);
            PageC_Content_ShowFullFonts_ValueButton.BackColor = AR_UserConfig.booShowFullFonts ? AR_Parameter.colorBlue : AR_Parameter.colorWhite;
            PageC_Content_ShowFullFonts_ValueButton.ForeColor = AR_UserConfig.booShowFullFonts ? AR_Parameter.colorWhite : AR_Parameter.colorBlack;
            // Moves keyboard focus from the button to its container.
            PageC_Content_ShowFullFonts_ValueButton.Parent.Focus();
            // Called only after the flag has changed and the button has been recoloured, so it
            // sees the new setting.
            UI_SetPageFRefreshToFirst();
            AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "---------------Event Stop---------------");
        }

        /// <summary>
        /// Application.DoEvents pumps pending window messages right after the self-test box is
        /// opened, so it can be processed and painted before this handler returns.
        /// </summary>
        private void EV_PageC_Content_SelfTest_ValueButton_Click(object sender, EventArgs e)
        {
            UI_MsgBoxST_Open();
            Application.DoEvents();
        }

        /// <summary>
        /// This wrapper and the seven below it each make one call to the matching AR_AsyncWork
        /// method. Where that method returns an int, the wrapper passes it back unchanged. None of
        /// them add checks of their own.
        /// </summary>
        private int UI_PageC_SetStartUp(bool f_StartOnStartUp)
        {
            return AR_AsyncWork.AW_SetStartUp(f_StartOnStartUp);
        }

        private int UI_PageC_CleanCache(bool f_manual)
        {
            return AR_AsyncWork.AW_CleanCache(f_manual);
        }

        private void UI_PageC_SetAutoCleanCache(bool f_AutoCleanCache)
        {
            AR_AsyncWork.AW_SetAutoCleanCache(f_AutoCleanCache);
        }

        private void UI_PageC_SetExpirationNotify(bool f_ExpirationNotify)
        {
            AR_AsyncWork.AW_SetExpirationNotify(f_ExpirationNotify);
        }

        private int UI_PageC_SaveUserConfig()
        {
            return AR_AsyncWork.AW_SaveUserConfig();
        }

        private void UI_PageC_SetSystemProxy(bool booUseSystemProxy)
        {
            AR_AsyncWork.AW_SetSystemProxy(booUseSystemProxy);
        }

        private void UI_PageC_SetUpdateNotify(bool f_UpdateNotify)
        {
            AR_AsyncWork.AW_SetUpdateNotify(f_UpdateNotify);
        }

        private void UI_PageC_SetShowFullFonts(bool f_ShowFullFonts)
        {
            AR_AsyncWork.AW_SetShowFullFonts(f_ShowFullFonts);
        }

        /// <summary>
        /// Rebuilds the order list from scratch on each call. The XML index i and the display slot
        /// intDisplayedOrderNum are tracked separately. For example, with orders 0, 1 and 2 where
        /// order 1 is expired, order 2 is drawn in slot 1 but its controls carry the suffix 2.
        /// </summary>
        private void UI_PageO_Draw()
        {
            PageO_Content_Panel.Controls.Clear();
            // Takes the first child of the document as the list root. Each child of that root is
            // one order.
            int intNumOfItems = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes.Count;
            int intDisplayedOrderNum = 0;
            for (int i = 0; i < intNumOfItems; i++)
            {
                string strStartDate = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_STARTDATE).InnerText;
                string strEndDate = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[i].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ENDDATE).InnerText;

                // Filter group items by dates set.
                DateTime dtStartDate = AR_Math.MA_ConvertStringToDateTime(strStartDate);
                DateTime dtEndDate = AR_Math.MA_ConvertStringToDateTime(strEndDate);

                // Both comparisons are strict, so an order is hidden at exactly its start or end
                // instant. A date equal to AR_Parameter.dtDefault hides the order as well. For
                // example, start yesterday and end tomorrow shows the order, while an end equal to
                // dtDefault hides it whatever the start is.
                if (DateTime.Now > dtStartDate && !dtStartDate.Equals(AR_Parameter.dtDefault) && DateTime.Now < dtEndDate && !dtEndDate.Equals(AR_Parameter.dtDefault))
                {
                    // The slot counter advances only for shown orders, which keeps the drawn rows
                    // contiguous with no gaps for filtered ones.
                    UI1_PageO_Content_Item_Draw(i, intDisplayedOrderNum);
                    intDisplayedOrderNum++;
                }
            }

            // When no order passes the date filter, a single hint row replaces the list.
            if (intDisplayedOrderNum == 0)
            {
                UI1_PageO_Content_Empty_Draw();
            }
            // Refresh forces the panel to repaint at once with the new child controls.
            PageO_Content_Panel.Refresh();
        }

        /// <summary>
        /// Builds one order row from the order at intIndex. It always contains a title and a
        /// summary. A note label is added only when the order is activated, and an activate button
        /// only when it can be activated. The return value is always 0.
        /// </summary>
        private int UI1_PageO_Content_Item_Draw(int intIndex, int intDisplayedOrderNum)
        {
            string strTitle = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_NAME).InnerText;
            string strEndDate = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_ENDDATE).InnerText;
            // The attribute is upper-cased before comparing with "Y", so "y" and "Y" both count as
            // true and any other value as false. The ?1:0 and !=0 steps together equal the plain
            // comparison.
            bool booIsActivated = ((AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].Attributes[AR_OrderList.ORDERLIST_ATTR_ISACTIVATED].Value.ToUpper() == "Y" ? 1 : 0) != 0);
            bool booCanBeActivated = ((AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].Attributes[AR_OrderList.ORDERLIST_ATTR_CANBEACTIVATED].Value.ToUpper() == "Y" ? 1 : 0) != 0);
            // The font count shown in the summary is the number of child nodes under the order's
            // font id list node.
            int intActualCount = AR_OrderList.xdOrderListDoc.ChildNodes[0].ChildNodes[intIndex].SelectSingleNode(AR_OrderList.ORDERLIST_NODE_FONTIDLIST).ChildNodes.Count;

            //Panel : ContentItemPanel
            Panel pnItem = new Panel();
            // The suffix is the XML index, not the display slot, so UI_PageO_Content_Item_MouseUp
            // can recover which order was clicked.
            pnItem.Name = Form_Main_PageO_Layout.strName_PageO_Content_Item_Panel + intIndex.ToString();
            pnItem.Height = Form_Main_PageO_Layout.int_PageO_Content_Item_Height;
            pnItem.Width = this.PageO_Content_Panel.Width - Form_Main_PageO_Layout.int_PageO_Content_Item_Left;
            // Rows stack by display slot, so y is the item height times the slot: with a height of
            // 60, slot 2 sits at y = 120.
            pnItem.Location = new Point(Form_Main_PageO_Layout.int_PageO_Content_Item_Left, (Form_Main_PageO_Layout.int_PageO_Content_Item_Height * intDisplayedOrderNum));
            // Anchoring left and right lets the row stretch with the content panel's width.
            pnItem.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            pnItem.MouseEnter += new EventHandler(this.EV_PageO_Content_Item_MouseEnter);
            pnItem.MouseLeave += new EventHandler(this.EV_PageO_Content_Item_MouseLeave);
            pnItem.MouseUp += new MouseEventHandler(this.EV_PageO_Content_Item_MouseUp);
            MainForm_ToolTip.SetToolTip(pnItem, AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_ToolTip"));

            //Label: ContentItemTitle
            Label lbTitle = new Label();
            lbTitle.Name = Form_Main_PageO_Layout.strName_PageO_Content_Item_Title_Label + intIndex.ToString();
            lbTitle.Text = strTitle;
            lbTitle.UseCompatibleTextRendering = true;
            lbTitle.Font = AR_Parameter.ftPageO_Content_Item_TitleLabel;
            lbTitle.AutoSize = true;
            lbTitle.TextAlign = ContentAlignment.MiddleLeft;
            lbTitle.Location = new Point(Form_Main_PageO_Layout.int_PageO_Content_Item_Title_Label_Left, Form_Main_PageO_Layout.int_PageO_Content_Item_Padding);
            lbTitle.MouseEnter += new EventHandler(this.EV_PageO_Content_Item_Child_MouseEnter);
            lbTitle.MouseLeave += new EventHandler(this.EV_PageO_Content_Item_Child_MouseLeave);
            lbTitle.MouseUp += new MouseEventHandler(this.EV_PageO_Content_Item_Child_MouseUp);
            MainForm_ToolTip.SetToolTip(lbTitle, AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_ToolTip"));
            pnItem.Controls.Add(lbTitle);

            //Label: ContentItemNoteLable
            if (booIsActivated)
            {
                Label lbNote = new Label();
                lbNote.Name = Form_Main_PageO_Layout.strName_PageO_Content_Item_Note_Label + intIndex.ToString();
                lbNote.Text = AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_NoteLabel");
                lbNote.UseCompatibleTextRendering = true;
                lbNote.Font = AR_Parameter.ftPageO_Content_Item_NoteLabel;
                lbNote.ForeColor = AR_Parameter.colorRed;
                lbNote.AutoSize = true;
                lbNote.TextAlign = ContentAlignment.MiddleLeft;
                // The note sits directly right of the title at the same top. This relies on the
                // title's size after its text, font and AutoSize have been set above.
                lbNote.Location = new Point((lbTitle.Right), (lbTitle.Top));
                lbNote.MouseEnter += new EventHandler(this.EV_PageO_Content_Item_Child_MouseEnter);
                lbNote.MouseLeave += new EventHandler(this.EV_PageO_Content_Item_Child_MouseLeave);
                lbNote.MouseUp += new MouseEventHandler(this.EV_PageO_Content_Item_Child_MouseUp);
                MainForm_ToolTip.SetToolTip(lbNote, AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_ToolTip"));
                pnItem.Controls.Add(lbNote);
            }

            //Label lbSummary
            Label lbSummary = new Label();
            lbSummary.Name = Form_Main_PageO_Layout.strName_PageO_Content_Item_Summary_Label + intIndex.ToString();
            // The resource text is filled with the font count and with intDisplayedOrderNum, which
            // is the zero-based display slot, not the XML index.
            lbSummary.Text = AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_SummaryLabel", intActualCount.ToString(), intDisplayedOrderNum.ToString());
            lbSummary.UseCompatibleTextRendering = true;
            lbSummary.Font = AR_Parameter.ftPageO_Content_Item_SummaryLabel;
            lbSummary.AutoSize = true;
            lbSummary.TextAlign = ContentAlignment.MiddleLeft;
            // Placed just below the title, using the title's Bottom as computed at this point.
            lbSummary.Location = new Point(Form_Main_PageO_Layout.int_PageO_Content_Item_Summary_Label_Left, (lbTitle.Bottom));
            lbSummary.MouseEnter += new EventHandler(this.EV_PageO_Content_Item_Child_MouseEnter);
            lbSummary.MouseLeave += new EventHandler(this.EV_PageO_Content_Item_Child_MouseLeave);
            lbSummary.MouseUp += new MouseEventHandler(this.EV_PageO_Content_Item_Child_MouseUp);
            MainForm_ToolTip.SetToolTip(lbSummary, AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_ToolTip"));
            pnItem.Controls.Add(lbSummary);

            //Button: ContentItemActiveButton
            if (booCanBeActivated)
            {
                Button btnActivate = new Button();
                // The button carries the same XML-index suffix, which
                // UI_PageO_Content_Item_ActivateButton_MouseUp parses back out of its own prefix.
                btnActivate.Name = Form_Main_PageO_Layout.strName_PageO_Content_Item_Activate_Button + intIndex.ToString();
                btnActivate.Text = AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_ActivateButton");
                btnActivate.UseCompatibleTextRendering = true;
                btnActivate.Font = AR_Parameter.ftPageO_Button;
                btnActivate.FlatStyle = FlatStyle.Flat;
                btnActivate.ForeColor = AR_Parameter.colorWhite;
                btnActivate.BackColor = AR_Parameter.colorBlue;
                btnActivate.Width = Form_Main_PageO_Layout.int_PageO_Content_Item_Activate_Button_Width;
                btnActivate.Height = Form_Main_PageO_Layout.int_PageO_Content_Item_Activate_Button_Height;
                // The x position is the row width minus the button width and the right margin.
                // With the bottom-right anchor, the button keeps that distance from the right edge
                // when the row is resized.
                btnActivate.Location = new Point((pnItem.Width - Form_Main_PageO_Layout.int_PageO_Content_Item_Activate_Button_Width - Form_Main_PageO_Layout.int_PageO_Content_Item_Activate_Button_Right), Form_Main_PageO_Layout.int_PageO_Content_Item_Activate_Button_Top);
                btnActivate.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
                btnActivate.MouseUp += new MouseEventHandler(this.EV_PageO_Content_Item_ActivateButton_MouseUp);
                MainForm_ToolTip.SetToolTip(btnActivate, AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_ActivateButton_ToolTip"));
                pnItem.Controls.Add(btnActivate);
            }

            PageO_Content_Panel.Controls.Add(pnItem);
            return 0;
        }

        /// <summary>
        /// The hint row uses the bare panel name with no index and gets no mouse handlers, so
        /// clicking it opens nothing.
        /// </summary>
        private void UI1_PageO_Content_Empty_Draw()
        {
            //Create ItemPanel
            Panel pnItem = new Panel();
            pnItem.Name = Form_Main_PageO_Layout.strName_PageO_Content_Item_Panel;
            pnItem.Width = this.PageO_Content_Panel.Width - Form_Main_PageO_Layout.int_PageO_Content_Item_Left;
            pnItem.Location = new Point(Form_Main_PageO_Layout.int_PageO_Content_Item_Left, 0);
            pnItem.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

            //Create Item Hint
            Label lbItem = new Label();
            lbItem.Name = Form_Main_PageO_Layout.strName_PageO_Content_Item_Summary_Label;
            lbItem.Text = AR_Parameter.PM_GetStringFromResource("PageO_Content_Item_EmptyLabel");
            lbItem.UseCompatibleTextRendering = true;
            lbItem.Font = AR_Parameter.ftPageO_Content_Item_SummaryLabel;
            // The label is given the full row width rather than AutoSize, so the hint text can use
            // the row's width.
            lbItem.Width = pnItem.Width;
            lbItem.TextAlign = ContentAlignment.MiddleLeft;
            lbItem.Location = new Point(Form_Main_PageO_Layout.int_PageO_Content_Item_Summary_Label_Left, Form_Main_PageO_Layout.int_PageO_Content_Item_Padding);
            pnItem.Controls.Add(lbItem);
            // The row height is set only after the label is placed, giving equal padding above and
            // below it. For example, a padding of 10 and a label height of 23 give a bottom of 33
            // and a row height of 43.
            pnItem.Height = lbItem.Bottom + Form_Main_PageO_Layout.int_PageO_Content_Item_Padding;

            PageO_Content_Panel.Controls.Add(pnItem);
        }

        private void EV_PageO_RefreshButtonPanel_MouseEnter(object sender, EventArgs e)
        {
            UI_PageO_RefreshButtonPanel_MouseEnter();
        }

        private void EV_PageO_RefreshButtonPanel_MouseLeave(object sender, EventArgs e)
        {
            UI_PageO_RefreshButtonPanel_MouseLeave();
        }

        private void EV_PageO_RefreshButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            UI_PageO_RefreshButtonPanel_MouseUp();
        }

        /// <summary>
        /// The row handlers receive the item panel itself as sender. The _Child_ variants below
        /// receive a label and use its Parent, so hovering or clicking anywhere on a row acts on
        /// the whole row. The Parent cast assumes each label was added directly to its item panel,
        /// as UI1_PageO_Content_Item_Draw does.
        /// </summary>
        private void EV_PageO_Content_Item_MouseEnter(object sender, System.EventArgs e)
        {
            Control c = (Control)sender;
            UI_PageO_Content_Item_MouseEnter((Panel)c);
        }

        private void EV_PageO_Content_Item_Child_MouseEnter(object sender, System.EventArgs e)
        {
            Control c = (Control)sender;
            UI_PageO_Content_Item_MouseEnter((Panel)c.Parent);
        }

        private void EV_PageO_Content_Item_MouseLeave(object sender, System.EventArgs e)
        {
            Control c = (Control)sender;
            UI_PageO_Content_Item_MouseLeave((Panel)c);
        }

        private void EV_PageO_Content_Item_Child_MouseLeave(object sender, System.EventArgs e)
        {
            Control c = (Control)sender;
            UI_PageO_Content_Item_MouseLeave((Panel)c.Parent);
        }

        private void EV_PageO_Content_Item_MouseUp(object sender, MouseEventArgs e)
        {
            Control c = (Control)sender;
            UI_PageO_Content_Item_MouseUp((Panel)c);
        }

        private void EV_PageO_Content_Item_Child_MouseUp(object sender, MouseEventArgs e)
        {
            Control c = (Control)sender;
            UI_PageO_Content_Item_MouseUp((Panel)c.Parent);
        }

        private void EV_PageO_Content_Item_ActivateButton_MouseUp(object sender, MouseEventArgs e)
        {
            Control c = (Control)sender;
            UI_PageO_Content_Item_ActivateButton_MouseUp((Button)c);
        }

        /// <summary>
        /// Hover swaps the refresh panel's background to the _1 image, and leaving restores the _0
        /// image.
        /// </summary>
        private void UI_PageO_RefreshButtonPanel_MouseEnter()
        {
            PageO_RefreshButtonPanel.BackgroundImage = Resources.FontListRefresh_1;
        }

        private void UI_PageO_RefreshButtonPanel_MouseLeave()
        {
            PageO_RefreshButtonPanel.BackgroundImage = Resources.FontListRefresh_0;
        }

        /// <summary>
        /// Releasing the mouse over the refresh panel runs a full UI_Refresh.
        /// </summary>
        private void UI_PageO_RefreshButtonPanel_MouseUp()
        {
            UI_Refresh();
        }

        private void UI_PageO_Content_Item_MouseEnter(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorLightGrey; ;
        }

        private void UI_PageO_Content_Item_MouseLeave(Panel pn)
        {
            pn.BackColor = AR_Parameter.colorWhite;
        }

        /// <summary>
        /// Shows the wait cursor while the detail page is prepared and restores the default cursor
        /// afterwards.
        /// </summary>
        private void UI_PageO_Content_Item_MouseUp(Panel pn)
        {
            this.Cursor = Cursors.WaitCursor;
            // Removes the fixed panel-name prefix, leaving the XML index suffix that
            // UI1_PageO_Content_Item_Draw appended.
            string strIndex = pn.Name.Substring(Form_Main_PageO_Layout.strName_PageO_Content_Item_Panel.Length);
            int intIndex = -1;
            int.TryParse(strIndex, out intIndex);
            if (intIndex != -1)
            {
                UI_PageOD_Open(intIndex);
                // The detail panel is shown only after UI_PageOD_Open has been called with the
                // index.
                PageOD_Panel.Visible = true;
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// AR_Parameter.Lock_BgThreadRunning acts as a single-worker guard. When it is already set,
        /// no work starts and a busy warning appears instead.
        /// </summary>
        private void UI_PageO_Content_Item_ActivateButton_MouseUp(Button btn)
        {
            if (!AR_Parameter.Lock_BgThreadRunning)
            {
                // The flag is set before the index is parsed and the worker is started, so a
                // second click arriving meanwhile finds it set and gets the busy warning.
                AR_Parameter.Lock_BgThreadRunning = true;
                string strIndex = btn.Name.Substring(Form_Main_PageO_Layout.strName_PageO_Content_Item_Activate_Button.Length);
                // The index is parsed straight into the shared AR_AsyncWork.intSelectedOrderIndex,
                // so it is stored there before doWork is called with WK_ActivateItemGroup.
                bool booResult = int.TryParse(strIndex, out AR_AsyncWork.intSelectedOrderIndex);
                if (booResult)
                {
                    AR_Logger.LG_AddLog("\r\n");
                    AR_Logger.LG_AddLog(AR_Logger.LogLevel.INFOR, 0, "Main: Call worker ActivateItemGroup");
                    doWork(AR_AsyncWork.WK_ActivateItemGroup);
                }
                else
                {
                    // Shown when the button name's suffix is not a valid integer, in which case no
                    // worker is started.
                    UI1_ShowMessage(
                        AR_MessageBox.MsgBoxMode.MODE_MESSAGE,
                        AR_MessageBox.MsgBoxIcon.ICON_WARNING,
                        AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK,
                        string.Empty,
                        AR_Parameter.PM_GetStringFromResource("strMsgActivateItemGroup_ErrData"),
                        true
                    );
                }
            }
            else
            {
                UI1_ShowMessage(
                    AR_MessageBox.MsgBoxMode.MODE_MESSAGE,
                    AR_MessageBox.MsgBoxIcon.ICON_WARNING,
                    AR_MessageBox.MsgBoxButtonSet.BUTTONSET_OK,
                    string.Empty,
                    AR_Parameter.PM_GetStringFromResource("strMsgGeneral_ErrWorkerRunning"),
                    true
                );
            }
        }
    }
}
