/*
 * Builds the WinForms controls for the font-list page: one row per font in the content panel, a
 * message row when there are no fonts to show, the numbered pager in the footer, and group entries
 * in the side list. A font row is filled from the XML node that AR_AsyncWork.AW_GetFontListNode
 * returns for the font's file name. Its look depends on the selection state and the loading
 * status, and its children are wired to the page's event handlers so that clicks reach the row.
 * Layout numbers come from Form_Main_PageF_Layout, and paging numbers come from AR_Pagination,
 * which the pager reads as they stand when it is drawn.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;

// UI definition
namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form
    {
        /// <summary>
        /// Adds one font row to PageF_Content_Panel. intFontIndexInDFL fixes the row's vertical
        /// slot and the suffix of every child control name. strData is the font file name without
        /// extension, used both as the XML lookup key and as the preview image name. f_Selected is
        /// compared with the AR_FontList selection constants, and enumLoadingStatus picks the
        /// signal image.
        /// </summary>
        private void UI1_PageF_Content_Item_Draw(int intFontIndexInDFL, string strData, int f_Selected, AR_FontList.LoadingStatus enumLoadingStatus)
        {
            string strFontFileNameWOExt, strFontCssName, strFontFileExt;
            string strAuthMode, strExpiredTime;

            // constuct current font item prevlist
            strFontFileNameWOExt = strData;
            // Every text starts empty, so a missing XML element or a failure below leaves that
            // part of the row blank.
            strFontCssName = strFontFileExt= strExpiredTime = string.Empty;
            System.Xml.XmlNode xmlNowNode = null;
            try
            {
                strAuthMode = string.Empty;
                // Each field repeats the lookup and reads from the first child of the returned
                // node; an absent element just leaves the default. If the lookup gives no node, or
                // a node without children, the chained access throws, the catch logs it, and every
                // field not yet read stays empty.
                xmlNowNode = AR_AsyncWork.AW_GetFontListNode(strFontFileNameWOExt).ChildNodes[0].SelectSingleNode(AR_FontList.FONTLIST_NODE_AUTHMODE);
                if (xmlNowNode != null) { strAuthMode = xmlNowNode.InnerText; }

                xmlNowNode = AR_AsyncWork.AW_GetFontListNode(strFontFileNameWOExt).ChildNodes[0].SelectSingleNode(AR_FontList.FONTLIST_NODE_FONTNAME);
                if (xmlNowNode != null) { strFontCssName = xmlNowNode.InnerText; }

                xmlNowNode = AR_AsyncWork.AW_GetFontListNode(strFontFileNameWOExt).ChildNodes[0].SelectSingleNode(AR_FontList.FONTLIST_NODE_FILECONTENT);
                if (xmlNowNode != null) { strFontFileExt = xmlNowNode.InnerText; }

                xmlNowNode = AR_AsyncWork.AW_GetFontListNode(strFontFileNameWOExt).ChildNodes[0].SelectSingleNode(AR_FontList.FONTLIST_NODE_EXPIREDTIME);
                if (xmlNowNode != null)
                {
                    strExpiredTime = xmlNowNode.InnerText;
                    // The auth mode picks the detail text. TRIAL_USING is tested first, so a trial
                    // in use always shows the countdown, whatever its stamp.
                    if (AR_FontList.FontAuthMode.TRIAL_USING.Equals(strAuthMode))
                    {
                        int yyyy, MM, dd, hh, mm, ss;

                        // The stamp is read as fixed digit positions: 0-3 year, 4-5 month, 6-7
                        // day, 8-9 hour, 10-11 minute, 12-13 second. A stamp shorter than 14
                        // characters, or one with non-digits, throws into the catch, and the
                        // detail label then shows the raw stamp stored just above.
                        yyyy = int.Parse(strExpiredTime.Substring(0, 4));
                        MM = int.Parse(strExpiredTime.Substring(4, 2));
                        dd = int.Parse(strExpiredTime.Substring(6, 2));
                        hh = int.Parse(strExpiredTime.Substring(8, 2));
                        mm = int.Parse(strExpiredTime.Substring(10, 2));
                        ss = int.Parse(strExpiredTime.Substring(12, 2));

                        DateTime dtExpired = new DateTime(yyyy, MM, dd, hh, mm, ss);
                        // Now is converted to UTC, so the stored stamp is compared as a UTC time.
                        DateTime dtNow = DateTime.Now.ToUniversalTime();

                        TimeSpan tsLeft = dtExpired.Subtract(dtNow);
                        // The minute component of the remaining span is passed to the resource
                        // text. With 1 hour 5 minutes left this passes 5, and once the stamp has
                        // passed the value is zero or negative.
                        strExpiredTime = AR_Parameter.PM_GetStringFromResource("strMsgFontAuthMode_TrialUsing", tsLeft.Minutes.ToString());
                    }
                    else if (AR_FontList.FontAuthMode.TRIAL.Equals(strAuthMode) ||
                        strExpiredTime.Equals("20140101000000"))
                    {
                        // Reached for TRIAL mode, and also for any mode other than TRIAL_USING
                        // whose stamp equals the fixed literal tested above.
                        strExpiredTime = AR_Parameter.PM_GetStringFromResource("strMsgFontAuthMode_Trial");
                    }
                    else if (AR_FontList.FontAuthMode.NONE.Equals(strAuthMode))
                    {
                        strExpiredTime = AR_Parameter.PM_GetStringFromResource("strMsgFontAuthMode_None");
                    }
                    else
                    {
                        // The remaining modes show the resource prefix followed by the first eight
                        // digits as year-month-day, so a stamp YYYYMMDDhhmmss is shown as
                        // YYYY-MM-DD. The stamp needs at least eight characters, or this throws
                        // into the catch.
                        strExpiredTime = AR_Parameter.PM_GetStringFromResource("strFliExpiredTime") + xmlNowNode.InnerText.Substring(0, 4) + "-" + xmlNowNode.InnerText.Substring(4, 2) + "-" + xmlNowNode.InnerText.Substring(6, 2);
                    }
                }
            }
            catch (Exception ex)
            {
                // Drawing carries on after a failure, so the row still appears with whatever text
                // was read.
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.ERROR, 0, "add fontlist item: failed to get font informaion, exception, " + ex.Message);
            }

            #region WinForm object

            // New rows copy the width of the first control already in the panel and fall back to
            // the panel width when it is empty, so all rows share one width.
            int intWidth = PageF_Content_Panel.Width;
            if (PageF_Content_Panel.Controls.Count > 0)
            {
                intWidth = PageF_Content_Panel.Controls[0].Width;
            }

            System.Windows.Forms.Panel PageF_Content_Item_Panel;
            System.Windows.Forms.Panel PageF_Content_Item_Signal_Panel;
            System.Windows.Forms.Label PageF_Content_Item_FontName_Label;
            System.Windows.Forms.Label PageF_Content_Item_FontDetail_Label;
            System.Windows.Forms.Panel PageF_Content_Item_DetailExpandButton_Panel;
            System.Windows.Forms.Panel PageF_Content_Item_FontPreviewBox_Panel;
            System.Windows.Forms.Panel PageF_Content_Item_FontPreviewBox_PreviewPic_Panel;

            PageF_Content_Item_Panel = new System.Windows.Forms.Panel();
            PageF_Content_Item_Panel.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel + intFontIndexInDFL.ToString();
            PageF_Content_Item_Panel.Height = Form_Main_PageF_Layout.int_PageF_Content_Item_Panel_Height;
            PageF_Content_Item_Panel.Width = intWidth;
            // Rows are stacked by index: with a row height of 60, index 3 is placed at y 180. The
            // index also suffixes every child name, so names stay distinct per index.
            PageF_Content_Item_Panel.Location = new Point(0, Form_Main_PageF_Layout.int_PageF_Content_Item_Panel_Height * intFontIndexInDFL);
            PageF_Content_Item_Panel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            // Disabled rows get no MouseUp here or on their children, so they can't be selected.
            // They also get no detail label and no expand button below.
            if (f_Selected != AR_FontList.FONTLIST_DATA_ISSELECTED_DISABLED)
            {
                PageF_Content_Item_Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Content_Item_MouseUp);
            }

            if (f_Selected == AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED)
            {
                PageF_Content_Item_Panel.BackColor = AR_Parameter.colorBlue;
            }
            else
            {
                PageF_Content_Item_Panel.BackColor = AR_Parameter.colorWhite;
            }
            PageF_Content_Item_Panel.Paint += new System.Windows.Forms.PaintEventHandler(this.EV_PageF_Content_Item_Paint);

            PageF_Content_Item_Signal_Panel = new System.Windows.Forms.Panel();
            PageF_Content_Item_Signal_Panel.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_Signal_Panel + intFontIndexInDFL.ToString();
            PageF_Content_Item_Signal_Panel.Width = Form_Main_PageF_Layout.int_PageF_Content_Item_Signal_Panel_Width;
            PageF_Content_Item_Signal_Panel.Height = Form_Main_PageF_Layout.int_PageF_Content_Item_Signal_Panel_Height;
            PageF_Content_Item_Signal_Panel.Left = Form_Main_PageF_Layout.int_PageF_Content_Item_Signal_Panel_Left;
            PageF_Content_Item_Signal_Panel.Top = Form_Main_PageF_Layout.int_PageF_Content_Item_Signal_Panel_Top;
            if (f_Selected != AR_FontList.FONTLIST_DATA_ISSELECTED_DISABLED)
            {
                PageF_Content_Item_Signal_Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Content_Item_Child_MouseUp);
            }
            else
            {
                MainForm_ToolTip.SetToolTip(PageF_Content_Item_Signal_Panel, AR_Parameter.PM_GetStringFromResource("strFliSignalUnAuthTip"));
            }
            if (f_Selected == AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED)
            {
                // Signal colour follows the loading status. LOADED and UNLOAD_FAILED show blue,
                // UNLOADED and LOAD_FAILED show light grey, and any other status shows green. The
                // _1 images are used on a selected row and the _0 images on an unselected one.
                if (enumLoadingStatus.Equals(AR_FontList.LoadingStatus.LOADED) ||
                    enumLoadingStatus.Equals(AR_FontList.LoadingStatus.UNLOAD_FAILED))
                {
                    PageF_Content_Item_Signal_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.Signal_Blue_1;
                }
                else if (enumLoadingStatus.Equals(AR_FontList.LoadingStatus.UNLOADED) ||
                    enumLoadingStatus.Equals(AR_FontList.LoadingStatus.LOAD_FAILED))
                {
                    PageF_Content_Item_Signal_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.Signal_LightGrey_1;
                }
                else
                {
                    PageF_Content_Item_Signal_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.Signal_Green_1;
                }
            }
            else if (f_Selected == AR_FontList.FONTLIST_DATA_ISSELECTED_DISABLED)
            {
                // Disabled rows always show the red signal, whatever the loading status.
                PageF_Content_Item_Signal_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.Signal_Red_0;
            }
            else
            {
                if (enumLoadingStatus.Equals(AR_FontList.LoadingStatus.LOADED) ||
                    enumLoadingStatus.Equals(AR_FontList.LoadingStatus.UNLOAD_FAILED))
                {
                    PageF_Content_Item_Signal_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.Signal_Blue_0;
                }
                else if (enumLoadingStatus.Equals(AR_FontList.LoadingStatus.UNLOADED) ||
                    enumLoadingStatus.Equals(AR_FontList.LoadingStatus.LOAD_FAILED))
                {
                    PageF_Content_Item_Signal_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.Signal_LightGrey_0;
                }
                else
                {
                    PageF_Content_Item_Signal_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.Signal_Green_0;
                }
            }
            PageF_Content_Item_Signal_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            PageF_Content_Item_Panel.Controls.Add(PageF_Content_Item_Signal_Panel);

            PageF_Content_Item_FontName_Label = new System.Windows.Forms.Label();
            PageF_Content_Item_FontName_Label.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontName_Label + intFontIndexInDFL.ToString();
            PageF_Content_Item_FontName_Label.AutoSize = true;
            PageF_Content_Item_FontName_Label.Left = Form_Main_PageF_Layout.int_PageF_Content_Item_FontName_Label_Left;
            PageF_Content_Item_FontName_Label.Top = Form_Main_PageF_Layout.int_PageF_Content_Item_FontName_Label_Top;
            // The visible name is the FONTNAME element's text, not the file name, and it is empty
            // when that element was missing.
            PageF_Content_Item_FontName_Label.Text = strFontCssName;
            PageF_Content_Item_FontName_Label.UseCompatibleTextRendering = true;
            PageF_Content_Item_FontName_Label.Font = AR_Parameter.ftPageF_Content_FontName;
            if (f_Selected == AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED)
            {
                PageF_Content_Item_FontName_Label.ForeColor = AR_Parameter.colorWhite;
            }
            else
            {
                PageF_Content_Item_FontName_Label.ForeColor = AR_Parameter.colorBlack;
            }
            if (f_Selected != AR_FontList.FONTLIST_DATA_ISSELECTED_DISABLED)
            {
                // Children placed directly inside the row use the Child handler, which selects the
                // row through the sender's Parent.
                PageF_Content_Item_FontName_Label.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Content_Item_Child_MouseUp);
            }
            PageF_Content_Item_Panel.Controls.Add(PageF_Content_Item_FontName_Label);

            if (f_Selected != AR_FontList.FONTLIST_DATA_ISSELECTED_DISABLED)
            {
                PageF_Content_Item_FontDetail_Label = new System.Windows.Forms.Label();
                // The detail label is created hidden and holds the auth text built above.
                PageF_Content_Item_FontDetail_Label.Visible = false;
                PageF_Content_Item_FontDetail_Label.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontDetail_Label + intFontIndexInDFL.ToString();
                PageF_Content_Item_FontDetail_Label.AutoSize = true;
                // Its Left is taken from the name label's Right. That value depends on the label
                // having been sized from its Text and Font above, so the name label must be
                // configured first.
                PageF_Content_Item_FontDetail_Label.Left = PageF_Content_Item_FontName_Label.Right + Form_Main_PageF_Layout.int_PageF_Content_Item_FontDetail_Label_RelativeLeft;
                PageF_Content_Item_FontDetail_Label.Top = Form_Main_PageF_Layout.int_PageF_Content_Item_FontDetail_Label_Top;
                PageF_Content_Item_FontDetail_Label.Text = strExpiredTime;
                PageF_Content_Item_FontDetail_Label.UseCompatibleTextRendering = true;
                PageF_Content_Item_FontDetail_Label.Font = AR_Parameter.ftPageF_Content_FontDetail;
                if (f_Selected == AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED)
                {
                    PageF_Content_Item_FontDetail_Label.ForeColor = AR_Parameter.colorWhite;
                }
                else
                {
                    PageF_Content_Item_FontDetail_Label.ForeColor = AR_Parameter.colorBlack;
                }
                PageF_Content_Item_FontDetail_Label.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Content_Item_Child_MouseUp);
                PageF_Content_Item_Panel.Controls.Add(PageF_Content_Item_FontDetail_Label);
            }

            if (f_Selected != AR_FontList.FONTLIST_DATA_ISSELECTED_DISABLED)
            {
                PageF_Content_Item_DetailExpandButton_Panel = new System.Windows.Forms.Panel();
                PageF_Content_Item_DetailExpandButton_Panel.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_DetailExpandButton_Panel + intFontIndexInDFL.ToString();
                PageF_Content_Item_DetailExpandButton_Panel.Width = Form_Main_PageF_Layout.int_PageF_Content_Item_DetailExpandButton_Panel_Width;
                PageF_Content_Item_DetailExpandButton_Panel.Height = Form_Main_PageF_Layout.int_PageF_Content_Item_DetailExpandButton_Panel_Height;
                // The expand button is also placed from the name label's Right, with its own
                // offset, so both controls follow the length of the font name.
                PageF_Content_Item_DetailExpandButton_Panel.Left = PageF_Content_Item_FontName_Label.Right + Form_Main_PageF_Layout.int_PageF_Content_Item_DetailExpandButton_Panel_RelativeLeft;
                PageF_Content_Item_DetailExpandButton_Panel.Top = Form_Main_PageF_Layout.int_PageF_Content_Item_DetailExpandButton_Panel_Top;
                PageF_Content_Item_DetailExpandButton_Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Content_Item_DetailButtonPanel_MouseUp);
                if (f_Selected == AR_FontList.FONTLIST_DATA_ISSELECTED_SELECTED)
                {
                    // The plus image has a _1 variant for selected rows and a _0 variant
                    // otherwise, matching the signal naming.
                    PageF_Content_Item_DetailExpandButton_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.FontListDetail_Plus_1;
                }
                else
                {
                    PageF_Content_Item_DetailExpandButton_Panel.BackgroundImage = global::FontManagerClient.Properties.Resources.FontListDetail_Plus_0;
                }
                PageF_Content_Item_DetailExpandButton_Panel.BackgroundImageLayout = ImageLayout.Stretch;
                PageF_Content_Item_DetailExpandButton_Panel.Cursor = Cursors.Hand;
                PageF_Content_Item_Panel.Controls.Add(PageF_Content_Item_DetailExpandButton_Panel);
            }

            PageF_Content_Item_FontPreviewBox_Panel = new System.Windows.Forms.Panel();
            PageF_Content_Item_FontPreviewBox_Panel.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontPreviewBox_Panel + intFontIndexInDFL.ToString();
            // The preview box spans the row minus the left and right margins: a 500-pixel row with
            // margins of 20 and 20 gives 460. Anchoring left and right keeps those margins as the
            // row resizes.
            PageF_Content_Item_FontPreviewBox_Panel.Width = PageF_Content_Item_Panel.Width - Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_Panel_Left - Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_Panel_Right;
            PageF_Content_Item_FontPreviewBox_Panel.Height = Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_Panel_Height;
            PageF_Content_Item_FontPreviewBox_Panel.Left = Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_Panel_Left;
            PageF_Content_Item_FontPreviewBox_Panel.Top = Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_Panel_Top;
            PageF_Content_Item_FontPreviewBox_Panel.Anchor = ((AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));

            PageF_Content_Item_FontPreviewBox_PreviewPic_Panel = new System.Windows.Forms.Panel();
            PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel + intFontIndexInDFL.ToString();
            // The picture starts at the regular width and is narrowed to the unavailable width
            // only when the preview can't be loaded.
            PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.Width = Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_RegularModeWidth;
            PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.Height = Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Height;
            PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.Left = Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Left;
            PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.Top = Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Top;
            PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            try
            {
                // Value 1 picks the opposite-colour preview folder and any other value picks the
                // regular folder. Both paths are the folder, a backslash, the file name and .png.
                if (f_Selected == 1) // opposite color
                {
                    // The preview is read through a file stream, which stays open for as long as the Image exists.
                    PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackgroundImage = Image.FromStream(System.IO.File.OpenRead((AR_Path.strFontPreviewOppositePathN + @"\" + strFontFileNameWOExt + ".png")));
                }
                else // regular color
                {
                    PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackgroundImage = Image.FromStream(System.IO.File.OpenRead((AR_Path.strFontPreviewPathN + @"\" + strFontFileNameWOExt + ".png")));
                }
            }
            catch
            {
                // Any failure, such as a missing file or an unreadable image, falls back to the
                // built-in unavailable picture and logs a warning with the file name.
                PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.BackgroundImage = FontManagerClient.Properties.Resources.previewUnavailble;
                PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.Width = Form_Main_PageF_Layout.int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_UnavailableModeWidth;
                AR_Logger.LG_AddLog(AR_Logger.LogLevel.WARNI, 0, "add fontlist item: preview image not found. " + strFontFileNameWOExt);
            }
            if (f_Selected != AR_FontList.FONTLIST_DATA_ISSELECTED_DISABLED)
            {
                // The picture is two levels below the row, so it uses the ChildChild handler,
                // which climbs two Parents.
                PageF_Content_Item_FontPreviewBox_PreviewPic_Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Content_Item_ChildChild_MouseUp);
            }

            PageF_Content_Item_FontPreviewBox_Panel.Controls.Add(PageF_Content_Item_FontPreviewBox_PreviewPic_Panel);
            PageF_Content_Item_Panel.Controls.Add(PageF_Content_Item_FontPreviewBox_Panel);

            // The row is added to the content panel only after all its children are built.
            PageF_Content_Panel.Controls.Add(PageF_Content_Item_Panel);

            #endregion Winform object
        }

        /// <summary>
        /// Shows a single message row at the top of the content panel instead of font rows. The row
        /// name has no index suffix. The message becomes a LinkLabel when it contains the link
        /// splitter and a plain Label otherwise.
        /// </summary>
        private void UI1_PageF_Content_Empty_Draw(string strData)
        {
            #region Winform object

            System.Windows.Forms.Panel PageF_Content_Item_Panel;

            PageF_Content_Item_Panel = new System.Windows.Forms.Panel();
            PageF_Content_Item_Panel.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_Panel;
            PageF_Content_Item_Panel.Location = new System.Drawing.Point(0, 0);
            PageF_Content_Item_Panel.Height = Form_Main_PageF_Layout.int_PageF_Content_Item_Panel_Height;
            PageF_Content_Item_Panel.Width = PageF_Content_Panel.Width;
            PageF_Content_Item_Panel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));

            if (strData.Contains(AR_Parameter.strFilteredFontListMessageLinkSplitter))
            {

                int intMessageOpenIndex = -1, intMessageOpenLength = -1;

                // Split keeps at most three parts, so only the first two splitters count and any
                // later ones stay in the third part. For text A, splitter, B, splitter, C, the
                // label shows ABC and the link covers B: an A of 10 characters and a B of 6 give a
                // link area starting at 10 with length 6.
                string[] strSplitter = strData.Split(new string[] { AR_Parameter.strFilteredFontListMessageLinkSplitter }, 3, StringSplitOptions.None);
                // With a single splitter only two parts come back, so the text keeps its splitter
                // and no link area is set.
                if (strSplitter.Length == 3)
                {
                    intMessageOpenIndex = strSplitter[0].Length;
                    intMessageOpenLength = strSplitter[1].Length;

                    strData = strSplitter[0] + strSplitter[1] + strSplitter[2];
                }

                System.Windows.Forms.LinkLabel PageF_Content_Item_FontName_MessageLinkLabel;
                PageF_Content_Item_FontName_MessageLinkLabel = new System.Windows.Forms.LinkLabel();
                PageF_Content_Item_FontName_MessageLinkLabel.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontName_Label;
                PageF_Content_Item_FontName_MessageLinkLabel.Left = Form_Main_PageF_Layout.int_PageF_Content_Item_FontName_Label_Left;
                PageF_Content_Item_FontName_MessageLinkLabel.Top = Form_Main_PageF_Layout.int_PageF_Content_Item_FontName_Label_Top;
                PageF_Content_Item_FontName_MessageLinkLabel.AutoSize = true;
                PageF_Content_Item_FontName_MessageLinkLabel.Text = strData;
                PageF_Content_Item_FontName_MessageLinkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
                // An index of 0, from an empty first part or from no three-way split, leaves
                // LinkLabel's default link area, which covers the whole text.
                if (intMessageOpenIndex > 0)
                {
                    PageF_Content_Item_FontName_MessageLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(intMessageOpenIndex, intMessageOpenLength);
                }
                PageF_Content_Item_FontName_MessageLinkLabel.UseCompatibleTextRendering = true;
                PageF_Content_Item_FontName_MessageLinkLabel.Font = AR_Parameter.ftPageF_Header;
                PageF_Content_Item_FontName_MessageLinkLabel.ForeColor = AR_Parameter.colorBlack;
                // Its handler opens the order list page only when
                // AR_Parameter.f_ActivateOrderListPage is set.
                PageF_Content_Item_FontName_MessageLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EV_PageF_Content_Item_MessageLinkLabel_LinkClicked);
                PageF_Content_Item_Panel.Controls.Add(PageF_Content_Item_FontName_MessageLinkLabel);
            }
            else
            {
                System.Windows.Forms.Label PageF_Content_Item_FontName_Label;
                PageF_Content_Item_FontName_Label = new System.Windows.Forms.Label();
                PageF_Content_Item_FontName_Label.Name = Form_Main_PageF_Layout.strName_PageF_Content_Item_FontName_Label;
                PageF_Content_Item_FontName_Label.Left = Form_Main_PageF_Layout.int_PageF_Content_Item_FontName_Label_Left;
                PageF_Content_Item_FontName_Label.Top = Form_Main_PageF_Layout.int_PageF_Content_Item_FontName_Label_Top;
                PageF_Content_Item_FontName_Label.AutoSize = true;
                PageF_Content_Item_FontName_Label.Text = strData;
                PageF_Content_Item_FontName_Label.UseCompatibleTextRendering = true;
                PageF_Content_Item_FontName_Label.Font = AR_Parameter.ftPageF_Header;
                PageF_Content_Item_Panel.Controls.Add(PageF_Content_Item_FontName_Label);
            }

            PageF_Content_Panel.Controls.Add(PageF_Content_Item_Panel);

            #endregion Winform object
        }

        /// <summary>
        /// Rebuilds the footer pager: the previous and next labels, the numbered labels between
        /// them, and the enclosing panel, right-aligned in the footer. It reads AR_Pagination's
        /// current page, total pages and number range, so those must be current before this runs.
        /// </summary>
        private void UI1_PageF_Footer_PageBar_Draw()
        {
            // Old page labels are removed so the numbers are rebuilt from scratch each time.
            PageF_Footer_PageBar_Content.Controls.Clear();

            // The previous label is hidden on page 1 and the next label on the last page, so a
            // click on either can't step outside 1..intTotalPages.
            PageF_Footer_PageBar_LastPageButtonLabel.Visible = AR_Pagination.intCurrentPage == 1 ? false : true;
            PageF_Footer_PageBar_LastPageButtonLabel.Font = AR_Parameter.ftPageF_Footer;
            PageF_Footer_PageBar_LastPageButtonLabel.ForeColor = AR_Parameter.colorBlack;
            PageF_Footer_PageBar_NextPageButtonLabel.Visible = AR_Pagination.intCurrentPage == AR_Pagination.intTotalPages ? false : true;
            PageF_Footer_PageBar_NextPageButtonLabel.Font = AR_Parameter.ftPageF_Footer;
            PageF_Footer_PageBar_NextPageButtonLabel.ForeColor = AR_Parameter.colorBlack;

            UI2_PageF_Footer_PageBar_Content_Item_Draw();

            // The pager stays hidden while it is laid out, and it is shown again only when there
            // is more than one page.
            PageF_Footer_PageBar_Panel.Visible = false;

            PageF_Footer_PageBar_LastPageButtonLabel.Left = 0;
            // Labels are laid out left to right: previous at 0, the numbers after it, and next
            // after the numbers. Hidden labels keep their Width, so the total width is the same
            // whether or not previous or next is shown.
            PageF_Footer_PageBar_Content.Left = PageF_Footer_PageBar_LastPageButtonLabel.Left + PageF_Footer_PageBar_LastPageButtonLabel.Width;
            PageF_Footer_PageBar_NextPageButtonLabel.Left = PageF_Footer_PageBar_Content.Left + PageF_Footer_PageBar_Content.Width;
            PageF_Footer_PageBar_Panel.Width = PageF_Footer_PageBar_LastPageButtonLabel.Width + PageF_Footer_PageBar_Content.Width + PageF_Footer_PageBar_NextPageButtonLabel.Width;
            // The pager is right-aligned with a fixed margin: a footer of 600, a pager of 96 and a
            // margin of 10 give Left 494.
            PageF_Footer_PageBar_Panel.Left = PageF_Footer_Panel.Width - PageF_Footer_PageBar_Panel.Width - Form_Main_PageF_Layout.int_PageF_Footer_PageBar_Panel_AnchorRight;

            if (AR_Pagination.intTotalPages > 1)
            {
                PageF_Footer_PageBar_Panel.Visible = true; // important
            }
        }

        /// <summary>
        /// Adds one label per page, from intPageNumMin to intPageNumMax inclusive, to
        /// PageF_Footer_PageBar_Content, growing its Width as each label is added. The return value
        /// is always 0.
        /// </summary>
        private int UI2_PageF_Footer_PageBar_Content_Item_Draw()
        {
            // Width serves as the running right edge of the labels, so it starts at zero.
            PageF_Footer_PageBar_Content.Width = 0;
            for (int i = AR_Pagination.intPageNumMin; i <= AR_Pagination.intPageNumMax; i++)
            {
                System.Windows.Forms.Label _tmp_PageF_Footer_PageBar_PageNumLabel = new System.Windows.Forms.Label();
                _tmp_PageF_Footer_PageBar_PageNumLabel.Name = Form_Main_PageF_Layout.strName_PageF_Footer_PageBar_PageNum_Item_Label + i;
                _tmp_PageF_Footer_PageBar_PageNumLabel.Location = new Point(0, 0);
                _tmp_PageF_Footer_PageBar_PageNumLabel.AutoSize = true;
                _tmp_PageF_Footer_PageBar_PageNumLabel.Text = i.ToString();
                _tmp_PageF_Footer_PageBar_PageNumLabel.UseCompatibleTextRendering = true;
                _tmp_PageF_Footer_PageBar_PageNumLabel.Font = AR_Parameter.ftPageF_Footer;

                // The current page is compared as text, which matches exactly when the numbers are
                // equal. It is drawn black and gets no handlers, so it isn't clickable; other
                // pages are drawn light grey and get hover and click handlers.
                if (i.ToString().Equals(AR_Pagination.intCurrentPage.ToString())) // active page
                {
                    _tmp_PageF_Footer_PageBar_PageNumLabel.ForeColor = AR_Parameter.colorBlack;
                }
                else // other pages
                {
                    _tmp_PageF_Footer_PageBar_PageNumLabel.ForeColor = AR_Parameter.colorLightGrey;
                    _tmp_PageF_Footer_PageBar_PageNumLabel.MouseEnter += new System.EventHandler(this.EV_PageF_Footer_PageBar_Content_Item_PageNumLabel_MouseEnter);
                    _tmp_PageF_Footer_PageBar_PageNumLabel.MouseLeave += new System.EventHandler(this.EV_PageF_Footer_PageBar_Content_Item_PageNumLabel_MouseLeave);
                    _tmp_PageF_Footer_PageBar_PageNumLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_Footer_PageBar_Content_Item_PageNumLabel_MouseClick);
                } // end if // active or other

                // Each label starts at the current width and then extends it: labels 12, 12 and 14
                // wide land at 0, 12 and 24, leaving a width of 38.
                int intPageNumLabelLeft = PageF_Footer_PageBar_Content.Width;

                _tmp_PageF_Footer_PageBar_PageNumLabel.Left = intPageNumLabelLeft;
                PageF_Footer_PageBar_Content.Controls.Add(_tmp_PageF_Footer_PageBar_PageNumLabel);
                PageF_Footer_PageBar_Content.Width = intPageNumLabelLeft + _tmp_PageF_Footer_PageBar_PageNumLabel.Width;
            } // end for each page number

            return 0;
        }

        /// <summary>
        /// Appends one group entry, named by strGroupId and showing strGroupName, to the side list
        /// PageF_ContentD1_Panel. It then resizes and repositions the surrounding panels and
        /// returns the new entry.
        /// </summary>
        private System.Windows.Forms.Panel UI1_PageF_ContentD1_Item_Draw(string strGroupName, string strGroupId)
        {
            System.Windows.Forms.Panel PageF_ContentD1_Item_Panel;
            PageF_ContentD1_Item_Panel = new System.Windows.Forms.Panel();
            PageF_ContentD1_Item_Panel.Name = Form_Main_PageF_Layout.strName_PageF_ContentD1_Item_Panel + strGroupId;
            PageF_ContentD1_Item_Panel.Height = intSide_Content1_Item_Panel_Height;
            PageF_ContentD1_Item_Panel.Left = 0;
            // Entries are stacked by the current child count: with an item height of 30 and two
            // entries already present, the new one starts at 60.
            PageF_ContentD1_Item_Panel.Top = intSide_Content1_Item_Panel_Height * PageF_ContentD1_Panel.Controls.Count;
            // The panel and its label both get enter, leave and up handlers, so hover and clicks
            // work whether the pointer is over the text or the background.
            PageF_ContentD1_Item_Panel.MouseEnter += new System.EventHandler(this.EV_PageF_ContentD1_Item_MouseEnter);
            PageF_ContentD1_Item_Panel.MouseLeave += new System.EventHandler(this.EV_PageF_ContentD1_Item_MouseLeave);
            PageF_ContentD1_Item_Panel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_ContentD1_Item_MouseUp);

            System.Windows.Forms.Label PageF_ContentD1_Item_Name_Label;
            PageF_ContentD1_Item_Name_Label = new System.Windows.Forms.Label();
            PageF_ContentD1_Item_Name_Label.Name = Form_Main_PageF_Layout.strName_PageF_ContentD1_Item_Name_Label + strGroupId;
            PageF_ContentD1_Item_Name_Label.Text = strGroupName;
            PageF_ContentD1_Item_Name_Label.UseCompatibleTextRendering = true;
            PageF_ContentD1_Item_Name_Label.Font = AR_Parameter.ftSide_Level_1;
            PageF_ContentD1_Item_Name_Label.TextAlign = ContentAlignment.MiddleLeft;
            PageF_ContentD1_Item_Name_Label.Height = intSide_Content1_Item_NameLabal_Height;
            PageF_ContentD1_Item_Name_Label.AutoSize = true;
            PageF_ContentD1_Item_Name_Label.Left = Form_Main_PageF_Layout.int_PageF_ContentD1_Item_Name_Label_Left;
            // The label is centred vertically using the height in effect at this line: an item of
            // 30 and a label of 18 give Top 6.
            PageF_ContentD1_Item_Name_Label.Top = (PageF_ContentD1_Item_Panel.Height - PageF_ContentD1_Item_Name_Label.Height) / 2;
            PageF_ContentD1_Item_Name_Label.MouseEnter += new System.EventHandler(this.EV_PageF_ContentD1_Item_Child_MouseEnter);
            PageF_ContentD1_Item_Name_Label.MouseLeave += new System.EventHandler(this.EV_PageF_ContentD1_Item_Child_MouseLeave);
            PageF_ContentD1_Item_Name_Label.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EV_PageF_ContentD1_Item_Child_MouseUp);

            PageF_ContentD1_Item_Panel.Controls.Add(PageF_ContentD1_Item_Name_Label);
            PageF_ContentD1_Item_Panel.Width = Form_Main_PageF_Layout.int_PageF_ContentD1_Item_Name_Label_Width;

            PageF_ContentD1_Panel.Controls.Add(PageF_ContentD1_Item_Panel);

            // The side list grows to the new entry's bottom, the second list is moved under it,
            // and the outer panel is resized to hold both.
            PageF_ContentD1_Panel.Height = PageF_ContentD1_Item_Panel.Bottom;
            PageF_ContentD2_Panel.Top = PageF_ContentD1_Panel.Height;
            PageF_ContentD_Panel.Height = PageF_ContentD1_Panel.Height + PageF_ContentD2_Panel.Height;
            // The outer panel's Top is its target bottom minus its height, where the target is the
            // sum of the border, header, footer-panel and join-group-button offsets. Added height
            // therefore extends the panel upward from that line.
            PageF_ContentD_Panel.Top = intBorderNa_Height + Header_Panel.Height + PageF_Footer_Panel.Top + PageF_Footer_JoinGroupButton.Top - PageF_ContentD_Panel.Height; // y

            return PageF_ContentD1_Item_Panel;
        }
    }
}
