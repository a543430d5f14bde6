/*
 * Builds content blocks 2 to 5 of the search page inside PageS_Content_Panel and handles the
 * events their controls raise. Each draw method takes a Y coordinate and returns its main panel's
 * Bottom, so the caller can stack blocks by passing each result to the next block; block 5 instead
 * treats that Y as its bottom edge. Controls are named from Form_Main_PageS_Layout, and the
 * handlers later find them again with Controls.Find by those names, so the draw methods must run
 * before any handler fires. Handler results go to shared state: the fuzzy flag in AR_Search, the
 * code point in AR_Parameter.strSearchCodePoint, or calls to UI_PageS_Search.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        /// <summary>
        /// 選單內容 - 區塊2
        /// </summary>
        /// <param name="intPositionY">畫出區塊的起始Y座標</param>
        /// <returns>畫出區塊的結束Y座標</returns>
        private int UI1_PageS_Content2_Draw(int intPositionY)
        {
            #region Panel
            // The block spans the full width of the content panel and is anchored left and right
            // so it stretches with it; its top sits RelativeTop below the given Y, and that offset
            // is included in the Bottom this method returns.
            Panel MainPanel = new Panel();
            MainPanel.Name = Form_Main_PageS_Layout.strName_PageS_Content2_Panel;
            MainPanel.Width = this.PageS_Content_Panel.Width;
            MainPanel.Height = Form_Main_PageS_Layout.int_PageS_Content2_Panel_Height;
            MainPanel.Location = new Point(0, intPositionY + Form_Main_PageS_Layout.int_PageS_Content2_Panel_RelativeTop);
            MainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.PageS_Content_Panel.Controls.Add(MainPanel);
            #endregion

            #region Panel - 關鍵字標頭
            // First cell of the row, at the panel's left edge; every later cell in this row is
            // placed at the previous cell's Right, so changing one width shifts all cells after
            // it.
            Panel PageS_Content2_Title_Panel = new Panel();
            PageS_Content2_Title_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content2_Title_Panel;
            PageS_Content2_Title_Panel.BackgroundImage = App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content2_Title_Panel.Name, 0);
            PageS_Content2_Title_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            PageS_Content2_Title_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content2_Title_Panel_Width;
            PageS_Content2_Title_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content2_Panel_Height;
            PageS_Content2_Title_Panel.Location = new Point(0, 0);
            MainForm_ToolTip.SetToolTip(PageS_Content2_Title_Panel, AR_Parameter.PM_GetStringFromResource("PageS_Content2_TitlePanel_Hint"));
            MainPanel.Controls.Add(PageS_Content2_Title_Panel);
            #endregion

            #region Panel - 關鍵字輸入區
            // The keyword cell starts where the title cell ends and uses the shared row height, so
            // all cells in the row line up.
            Panel Keyword_Panel = new Panel();
            Keyword_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_Panel;
            Keyword_Panel.BackgroundImage = Properties.Resources.PageS_Content2_Keyword;
            Keyword_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            Keyword_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content2_Keyword_Panel_Width;
            Keyword_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content2_Panel_Height;
            Keyword_Panel.Location = new Point(PageS_Content2_Title_Panel.Right, 0);
            MainPanel.Controls.Add(Keyword_Panel);

            // Width is the cell width minus the left and right insets, for example 300 - 10 - 40 =
            // 260. The box starts empty; the hint placeholder only appears after the first Leave
            // with empty text.
            TextBox Keyword_InputArea_TextBox = new TextBox();
            Keyword_InputArea_TextBox.Name = Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_Input_TextBox;
            Keyword_InputArea_TextBox.Width = Keyword_Panel.Width - Form_Main_PageS_Layout.int_PageS_Content2_Keyword_InputArea_TextBox_Left - Form_Main_PageS_Layout.int_PageS_Content2_Keyword_InputArea_TextBox_Right;
            Keyword_InputArea_TextBox.MaxLength = 255;
            Keyword_InputArea_TextBox.Location = new Point(Form_Main_PageS_Layout.int_PageS_Content2_Keyword_InputArea_TextBox_Left, Form_Main_PageS_Layout.int_PageS_Content2_Keyword_InputArea_TextBox_Top);
            Keyword_InputArea_TextBox.Font = new Font(Font.FontFamily, 12.0f, FontStyle.Regular);
            Keyword_InputArea_TextBox.BorderStyle = BorderStyle.None;
            Keyword_InputArea_TextBox.Multiline = false;
            // Enter and Leave swap the resource hint text in and out as a placeholder; KeyPress
            // handles Escape and Enter.
            Keyword_InputArea_TextBox.Enter += EV_PageS_Content2_Keyword_InputTextBox_Enter;
            Keyword_InputArea_TextBox.Leave += EV_PageS_Content2_Keyword_InputTextBox_Leave;
            Keyword_InputArea_TextBox.KeyPress += EV_PageS_Content2_Keyword_InputTextBox_KeyPress;
            MainForm_ToolTip.SetToolTip(Keyword_InputArea_TextBox, AR_Parameter.PM_GetStringFromResource("PageS_Content2_Keyword_InputTextBox_Hint"));
            Keyword_Panel.Controls.Add(Keyword_InputArea_TextBox);

            // The search button sits inside the keyword cell, right-aligned: X = cell width -
            // button width - RelativeRight, for example 300 - 24 - 8 = 268. Zoom keeps the image's
            // aspect ratio inside that box.
            Panel Keyword_SearchButton_Panel = new Panel();
            Keyword_SearchButton_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_SearchButton_Panel;
            Keyword_SearchButton_Panel.BackgroundImage = App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(Keyword_SearchButton_Panel.Name, 0);
            Keyword_SearchButton_Panel.BackgroundImageLayout = ImageLayout.Zoom;
            Keyword_SearchButton_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content2_Keyword_SearchButton_Panel_Width;
            Keyword_SearchButton_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content2_Keyword_SearchButton_Panel_Height;
            Keyword_SearchButton_Panel.Location = new Point(Keyword_Panel.Width - Form_Main_PageS_Layout.int_PageS_Content2_Keyword_SearchButton_Panel_Width - Form_Main_PageS_Layout.int_PageS_Content2_Keyword_SearchButton_Panel_RelativeRight,
                                                            Form_Main_PageS_Layout.int_PageS_Content2_Keyword_SearchButton_Panel_Top);
            // Hover swaps between image index 2 and 0; the release starts a search with the
            // keyword text.
            Keyword_SearchButton_Panel.MouseEnter += EV_PageS_Content2_Keyword_SearchButtonPanel_MouseEnter;
            Keyword_SearchButton_Panel.MouseLeave += EV_PageS_Content2_Keyword_SearchButtonPanel_MouseLeave;
            Keyword_SearchButton_Panel.MouseUp += EV_PageS_Content2_Keyword_SearchButtonPanel_MouseUp;
            MainForm_ToolTip.SetToolTip(Keyword_SearchButton_Panel, AR_Parameter.PM_GetStringFromResource("PageS_Content2_Keyword_SearchButtonPanel_Hint"));
            Keyword_Panel.Controls.Add(Keyword_SearchButton_Panel);
            #endregion

            #region Panel - 模糊搜尋選項
            // The starting image comes from the current AR_Search.f_fuzzy value, so a redrawn page
            // shows the existing setting; index 2 when on and 0 when off, the same pairing the
            // MouseUp handler uses after a toggle.
            Panel PageS_Content2_FuzzyButton_Panel = new Panel();
            PageS_Content2_FuzzyButton_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content2_FuzzyButton_Panel;
            PageS_Content2_FuzzyButton_Panel.BackgroundImage = App_Code.Module.AR_Search.f_fuzzy ? App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content2_FuzzyButton_Panel.Name, 2) : App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content2_FuzzyButton_Panel.Name, 0);
            PageS_Content2_FuzzyButton_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            PageS_Content2_FuzzyButton_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content2_FuzzyButton_Panel_Width;
            PageS_Content2_FuzzyButton_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content2_Panel_Height;
            PageS_Content2_FuzzyButton_Panel.Location = new Point(Keyword_Panel.Right, 0);
            PageS_Content2_FuzzyButton_Panel.MouseUp += EV_PageS_Content2_FuzzyButtonPanel_MouseUp;
            MainForm_ToolTip.SetToolTip(PageS_Content2_FuzzyButton_Panel, AR_Parameter.PM_GetStringFromResource("PageS_Content2_FuzzyButtonPanel_Hint"));
            MainPanel.Controls.Add(PageS_Content2_FuzzyButton_Panel);
            #endregion

            #region Panel - 編號標頭
            // Second title cell, placed right after the fuzzy button.
            Panel PageS_Content2_Title2_Panel = new Panel();
            PageS_Content2_Title2_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content2_Title2_Panel;
            PageS_Content2_Title2_Panel.BackgroundImage = App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content2_Title2_Panel.Name, 0);
            PageS_Content2_Title2_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            PageS_Content2_Title2_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content2_Title2_Panel_Width;
            PageS_Content2_Title2_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content2_Panel_Height;
            PageS_Content2_Title2_Panel.Location = new Point(PageS_Content2_FuzzyButton_Panel.Right, 0);
            MainForm_ToolTip.SetToolTip(PageS_Content2_Title2_Panel, AR_Parameter.PM_GetStringFromResource("PageS_Content2_Title2Panel_Hint"));
            MainPanel.Controls.Add(PageS_Content2_Title2_Panel);
            #endregion

            #region Panel - 字碼輸入區
            // The code cell shows an I-beam cursor, and a release on it goes to
            // UI_PageS_Content2_CharCode_Panel_MouseUp with this panel as the argument.
            Panel CharCode_Panel = new Panel();
            CharCode_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content2_CharCode_Panel;
            CharCode_Panel.BackgroundImage = Properties.Resources.PageS_Content2_CharCode;
            CharCode_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            CharCode_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content2_CharCode_Panel_Width;
            CharCode_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content2_Panel_Height;
            CharCode_Panel.Location = new Point(PageS_Content2_Title2_Panel.Right, 0);
            CharCode_Panel.Cursor = Cursors.IBeam;
            CharCode_Panel.MouseUp += EV_PageS_Content2_CharCode_Panel_MouseUp;
            MainForm_ToolTip.SetToolTip(CharCode_Panel, AR_Parameter.PM_GetStringFromResource("PageS_Content2_CharCode_Panel_Hint"));
            MainPanel.Controls.Add(CharCode_Panel);

            // MaxLength 2 allows two UTF-16 code units, the length of a single character written
            // as a surrogate pair; the TextChanged handler may shorten a two-unit entry to one.
            TextBox CharCode_InputArea_TextBox = new TextBox();
            CharCode_InputArea_TextBox.Name = Form_Main_PageS_Layout.strName_PageS_Content2_CharCode_InputArea_TextBox;
            CharCode_InputArea_TextBox.Width = CharCode_Panel.Width - Form_Main_PageS_Layout.int_PageS_Content2_CharCode_InputArea_TextBox_Left - Form_Main_PageS_Layout.int_PageS_Content2_CharCode_InputArea_TextBox_Right;
            CharCode_InputArea_TextBox.MaxLength = 2;
            CharCode_InputArea_TextBox.Location = new Point(Form_Main_PageS_Layout.int_PageS_Content2_CharCode_InputArea_TextBox_Left, Form_Main_PageS_Layout.int_PageS_Content2_CharCode_InputArea_TextBox_Top);
            CharCode_InputArea_TextBox.Font = new Font(Font.FontFamily, 12.0f, FontStyle.Regular);
            CharCode_InputArea_TextBox.BorderStyle = BorderStyle.None;
            CharCode_InputArea_TextBox.Multiline = false;
            CharCode_InputArea_TextBox.Enter += EV_PageS_Content2_CharCode_InputTextBox_Enter;
            CharCode_InputArea_TextBox.Leave += EV_PageS_Content2_CharCode_InputTextBox_Leave;
            // TextChanged converts the entry into the text of the hex label below and into
            // AR_Parameter.strSearchCodePoint.
            CharCode_InputArea_TextBox.TextChanged += EV_PageS_Content2_CharCode_InputTextBox_TextChanged;
            MainForm_ToolTip.SetToolTip(CharCode_InputArea_TextBox, AR_Parameter.PM_GetStringFromResource("PageS_Content2_CharCode_InputTextBox_Hint"));
            CharCode_Panel.Controls.Add(CharCode_InputArea_TextBox);

            // Starts empty and is filled only by the TextChanged handler; with AutoSize on, the
            // label sizes itself to its text instead of keeping the width set here.
            Label CharCode_HexCode_Label = new Label();
            CharCode_HexCode_Label.Name = Form_Main_PageS_Layout.strName_PageS_Content2_CharCode_HexCode_Label;
            CharCode_HexCode_Label.Width = CharCode_Panel.Width - Form_Main_PageS_Layout.int_PageS_Content2_CharCode_HexCode_Label_Left - Form_Main_PageS_Layout.int_PageS_Content2_CharCode_HexCode_Label_Right;
            CharCode_HexCode_Label.Location = new Point(Form_Main_PageS_Layout.int_PageS_Content2_CharCode_HexCode_Label_Left, Form_Main_PageS_Layout.int_PageS_Content2_CharCode_HexCode_Label_Top);
            CharCode_HexCode_Label.Text = string.Empty;
            CharCode_HexCode_Label.Font = AR_Parameter.ftPageS_Content;
            CharCode_HexCode_Label.AutoSize = true;
            CharCode_HexCode_Label.Cursor = Cursors.IBeam;
            // The label is added to CharCode_Panel, so its handler can pass its Parent and reach
            // the same routine as a click on the panel.
            CharCode_HexCode_Label.MouseUp += EV_PageS_Content2_CharCode_CodeLabel_MouseUp;
            MainForm_ToolTip.SetToolTip(CharCode_HexCode_Label, AR_Parameter.PM_GetStringFromResource("PageS_Content2_CharCode_CodeLabel_Hint"));
            CharCode_Panel.Controls.Add(CharCode_HexCode_Label);
            #endregion

            // Equals intPositionY + RelativeTop + block height, which is where the next block
            // should start.
            return MainPanel.Bottom;
        }

        /// <summary>
        /// 選單內容 - 區塊3
        /// </summary>
        /// <param name="intPositionY">畫出區塊的起始Y座標</param>
        /// <returns>畫出區塊的結束Y座標</returns>
        private int UI1_PageS_Content3_Draw(int intPositionY)
        {
            #region Panel
            // Unlike block 2, this block has no top offset and starts exactly at the given Y.
            Panel MainPanel = new Panel();
            MainPanel.Name = Form_Main_PageS_Layout.strName_PageS_Content3_Panel;
            MainPanel.Width = this.PageS_Content_Panel.Width;
            MainPanel.Height = Form_Main_PageS_Layout.int_PageS_Content3_Panel_Height;
            MainPanel.Location = new Point(0, intPositionY);
            MainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.PageS_Content_Panel.Controls.Add(MainPanel);
            #endregion

            #region Panel - 分割區
            // Only a stretched divider image, with no events or tooltip.
            Panel PageS_Content3_Splitter_Panel = new Panel();
            PageS_Content3_Splitter_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content3_Splitter_Panel;
            PageS_Content3_Splitter_Panel.BackgroundImage = Properties.Resources.PageS_Content3_SplitterPanel;
            PageS_Content3_Splitter_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            PageS_Content3_Splitter_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content3_Splitter_Panel_Width;
            PageS_Content3_Splitter_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content3_Panel_Height;
            PageS_Content3_Splitter_Panel.Location = new Point(0, 0);
            MainPanel.Controls.Add(PageS_Content3_Splitter_Panel);
            #endregion

            // Next free Y below the divider.
            return MainPanel.Bottom;
        }

        /// <summary>
        /// 選單內容 - 區塊4
        /// </summary>
        /// <param name="intPositionY">畫出區塊的起始Y座標</param>
        /// <returns>畫出區塊的結束Y座標</returns>
        private int UI1_PageS_Content4_Draw(int intPositionY)
        {
            #region Panel
            Panel MainPanel = new Panel();
            MainPanel.Name = Form_Main_PageS_Layout.strName_PageS_Content4_Panel;
            MainPanel.Width = this.PageS_Content_Panel.Width;
            // One row per child of the layout document's first node, for example 4 groups × 30 =
            // 120 pixels. The search layout document must already be loaded and have a first node
            // when this runs.
            MainPanel.Height = Form_Main_PageS_Layout.int_PageS_Content4_Title_Panel_Height * App_Code.Module.AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes.Count;
            MainPanel.Location = new Point(0, intPositionY);
            MainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.PageS_Content_Panel.Controls.Add(MainPanel);
            #endregion

            // Each child of the first node becomes a row: a title cell at the left, followed by
            // that node's options.
            for (int i = 0; i < App_Code.Module.AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes.Count; i++)
            {
                #region Panel - 標題
                Panel PageS_Content4_Title_Panel = new Panel();
                // The title's name comes from the control-name attribute, and the same name
                // selects its image.
                PageS_Content4_Title_Panel.Name = App_Code.Module.AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].Attributes[App_Code.Module.AR_Search.SEARCHLAYOUT_ATTR_CONTROLNAME].Value;
                // Titles and options start with image index 0 whatever the current settings are,
                // unlike the fuzzy button, which reads its flag.
                PageS_Content4_Title_Panel.BackgroundImage = App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content4_Title_Panel.Name, 0);
                PageS_Content4_Title_Panel.BackgroundImageLayout = ImageLayout.Stretch;
                PageS_Content4_Title_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content4_Title_Panel_Width;
                PageS_Content4_Title_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content4_Title_Panel_Height;
                // Row i starts at row height × i, for example row 2 with height 30 starts at Y =
                // 60.
                PageS_Content4_Title_Panel.Location = new Point(0, Form_Main_PageS_Layout.int_PageS_Content4_Title_Panel_Height * i);
                MainPanel.Controls.Add(PageS_Content4_Title_Panel);
                #endregion

                // Each grandchild node is one option button, laid out to the right of the title.
                for (int j = 0; j < App_Code.Module.AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].ChildNodes.Count; j++)
                {
                    #region Panel - 搜尋條件
                    Panel PageS_Content4_ButtonPanel = new Panel();
                    // The option-control-name attribute supplies the name that the MouseUp handler
                    // passes to UI_PageS_Content4_AlterSetting and to the image lookup.
                    PageS_Content4_ButtonPanel.Name = App_Code.Module.AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].ChildNodes[j].Attributes[App_Code.Module.AR_Search.SEARCHLAYOUT_ATTR_OPTION_CONTROLNAME].Value;
                    PageS_Content4_ButtonPanel.BackgroundImage = App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content4_ButtonPanel.Name, 0);
                    PageS_Content4_ButtonPanel.BackgroundImageLayout = ImageLayout.Stretch;
                    PageS_Content4_ButtonPanel.Width = Form_Main_PageS_Layout.int_PageS_Content4_AllButton_Width;
                    PageS_Content4_ButtonPanel.Height = Form_Main_PageS_Layout.int_PageS_Content4_Title_Panel_Height;
                    // X = title width + button width × j, for example 80 + 60 × 2 = 200 for the
                    // third option.
                    PageS_Content4_ButtonPanel.Location = new Point(Form_Main_PageS_Layout.int_PageS_Content4_Title_Panel_Width + (Form_Main_PageS_Layout.int_PageS_Content4_AllButton_Width * j), Form_Main_PageS_Layout.int_PageS_Content4_Title_Panel_Height * i);
                    PageS_Content4_ButtonPanel.MouseUp += EV_PageS_Content4_OptionButtonPanel_MouseUp;
                    MainPanel.Controls.Add(PageS_Content4_ButtonPanel);
                    // Tooltip text comes directly from the option-tip attribute, not from the
                    // resource strings the other blocks use.
                    MainForm_ToolTip.SetToolTip(PageS_Content4_ButtonPanel, App_Code.Module.AR_Search.xdSearchLayoutDoc.ChildNodes[0].ChildNodes[i].ChildNodes[j].Attributes[App_Code.Module.AR_Search.SEARCHLAYOUT_ATTR_OPTION_TIP].Value);
                    #endregion
                }
            }
            // Bottom of the last row, that is, start Y + row height × row count.
            return MainPanel.Bottom;
        }

        /// <summary>
        /// 選單內容 - 區塊5
        /// </summary>
        /// <param name="intPositionY">畫出區塊的起始Y座標</param>
        /// <returns>畫出區塊的結束Y座標</returns>
        private int UI1_PageS_Content5_Draw(int intPositionY)
        {
            #region Panel
            // A fixed-size box aligned to the container's right edge: X = container width - box
            // width. Y = intPositionY - box height, so the given Y is the box's bottom edge and
            // the box overlaps the space above it.
            Panel MainPanel = new Panel();
            MainPanel.Name = Form_Main_PageS_Layout.strName_PageS_Content5_Panel;
            MainPanel.Width = Form_Main_PageS_Layout.int_PageS_Content5_Panel_Width;
            MainPanel.Height = Form_Main_PageS_Layout.int_PageS_Content5_Panel_Height;
            MainPanel.Location = new Point(this.PageS_Content_Panel.Width - Form_Main_PageS_Layout.int_PageS_Content5_Panel_Width, intPositionY - Form_Main_PageS_Layout.int_PageS_Content5_Panel_Height);
            // Anchored only top and right, so it stays at the right edge when the container
            // widens, without stretching.
            MainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.PageS_Content_Panel.Controls.Add(MainPanel);
            // Moved to the front because it overlaps earlier blocks and must draw and receive
            // clicks above them.
            MainPanel.BringToFront();
            #endregion

            #region Label - 檢查搜尋條件
            // Red status text, initially empty; the code-point box's Enter, Leave and TextChanged
            // handlers set or clear it.
            Label PageS_Content5_Warning_Label = new Label();
            PageS_Content5_Warning_Label.Name = Form_Main_PageS_Layout.strName_PageS_Content5_Warning_Label;
            PageS_Content5_Warning_Label.Width = Form_Main_PageS_Layout.int_PageS_Content5_Warning_Label_Width;
            PageS_Content5_Warning_Label.Location = new Point(0, 0);
            PageS_Content5_Warning_Label.Text = string.Empty;
            PageS_Content5_Warning_Label.Font = AR_Parameter.ftPageS_Content;
            PageS_Content5_Warning_Label.AutoSize = true;
            PageS_Content5_Warning_Label.ForeColor = AR_Parameter.colorRed;
            MainPanel.Controls.Add(PageS_Content5_Warning_Label);
            #endregion

            #region Panel - 開始搜尋
            // Buttons sit on the box's bottom edge: Y = box height - button height, for example 60
            // - 24 = 36. Reset and Home follow in sequence at each previous button's Right.
            Panel PageS_Content5_GoButton_Panel = new Panel();
            PageS_Content5_GoButton_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content5_GoButton_Panel;
            PageS_Content5_GoButton_Panel.BackgroundImage = App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content5_GoButton_Panel.Name, 0);
            PageS_Content5_GoButton_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            PageS_Content5_GoButton_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content5_GoButton_Panel_Width;
            PageS_Content5_GoButton_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content5_AllButton_Height;
            // Only the Go button has an explicit left offset; the other two buttons are placed
            // relative to it.
            PageS_Content5_GoButton_Panel.Location = new Point(Form_Main_PageS_Layout.int_PageS_Content5_GoButton_Panel_Left,
                                                               Form_Main_PageS_Layout.int_PageS_Content5_Panel_Height - Form_Main_PageS_Layout.int_PageS_Content5_AllButton_Height);
            PageS_Content5_GoButton_Panel.MouseEnter += EV_PageS_Content5_GoButtonPanel_MouseEnter;
            PageS_Content5_GoButton_Panel.MouseLeave += EV_PageS_Content5_GoButtonPanel_MouseLeave;
            PageS_Content5_GoButton_Panel.MouseUp += EV_PageS_Content5_GoButtonPanel_MouseUp;
            MainForm_ToolTip.SetToolTip(PageS_Content5_GoButton_Panel, AR_Parameter.PM_GetStringFromResource("PageS_Content5_GoButtonPanel_Hint"));
            MainPanel.Controls.Add(PageS_Content5_GoButton_Panel);
            #endregion

            #region Panel - 重設條件
            // Same hover and release pattern as the Go button, placed directly after it.
            Panel PageS_Content5_ResetButton_Panel = new Panel();
            PageS_Content5_ResetButton_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content5_ResetButton_Panel;
            PageS_Content5_ResetButton_Panel.BackgroundImage = App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content5_ResetButton_Panel.Name, 0);
            PageS_Content5_ResetButton_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            PageS_Content5_ResetButton_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content5_ResetButton_Panel_Width;
            PageS_Content5_ResetButton_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content5_AllButton_Height;
            PageS_Content5_ResetButton_Panel.Location = new Point(PageS_Content5_GoButton_Panel.Right, Form_Main_PageS_Layout.int_PageS_Content5_Panel_Height - Form_Main_PageS_Layout.int_PageS_Content5_AllButton_Height);
            PageS_Content5_ResetButton_Panel.MouseEnter += EV_PageS_Content5_ResetButtonPanel_MouseEnter;
            PageS_Content5_ResetButton_Panel.MouseLeave += EV_PageS_Content5_ResetButtonPanel_MouseLeave;
            PageS_Content5_ResetButton_Panel.MouseUp += EV_PageS_Content5_ResetButtonPanel_MouseUp;
            MainForm_ToolTip.SetToolTip(PageS_Content5_ResetButton_Panel, AR_Parameter.PM_GetStringFromResource("PageS_Content5_ResetButtonPanel_Hint"));
            MainPanel.Controls.Add(PageS_Content5_ResetButton_Panel);
            #endregion

            #region Panel - 清除條件
            // Last button in the row, placed after the reset button.
            Panel PageS_Content5_HomeButton_Panel = new Panel();
            PageS_Content5_HomeButton_Panel.Name = Form_Main_PageS_Layout.strName_PageS_Content5_HomeButton_Panel;
            PageS_Content5_HomeButton_Panel.BackgroundImage = App_Code.Lib.AR_UiImageLoader.IL_SetSearchOptionImage(PageS_Content5_HomeButton_Panel.Name, 0);
            PageS_Content5_HomeButton_Panel.BackgroundImageLayout = ImageLayout.Stretch;
            PageS_Content5_HomeButton_Panel.Width = Form_Main_PageS_Layout.int_PageS_Content5_HomeButton_Panel_Width;
            PageS_Content5_HomeButton_Panel.Height = Form_Main_PageS_Layout.int_PageS_Content5_AllButton_Height;
            PageS_Content5_HomeButton_Panel.Location = new Point(PageS_Content5_ResetButton_Panel.Right, Form_Main_PageS_Layout.int_PageS_Content5_Panel_Height - Form_Main_PageS_Layout.int_PageS_Content5_AllButton_Height);
            PageS_Content5_HomeButton_Panel.MouseEnter += EV_PageS_Content5_HomeButtonPanel_MouseEnter;
            PageS_Content5_HomeButton_Panel.MouseLeave += EV_PageS_Content5_HomeButtonPanel_MouseLeave;
            PageS_Content5_HomeButton_Panel.MouseUp += EV_PageS_Content5_HomeButtonPanel_MouseUp;
            MainForm_ToolTip.SetToolTip(PageS_Content5_HomeButton_Panel, AR_Parameter.PM_GetStringFromResource("PageS_Content5_HomeButtonPanel_Hint"));
            MainPanel.Controls.Add(PageS_Content5_HomeButton_Panel);
            #endregion

            // Because the box was placed above the given Y, this returns intPositionY again and
            // does not move the layout downward.
            return MainPanel.Bottom;
        }

        /// <summary>
        /// EV - 輸入框開始
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">事件參數</param>
        private void EV_PageS_Content2_Keyword_InputTextBox_Enter(object sender, EventArgs e)
        {
            // The placeholder is only removed when the text equals the resource hint exactly, so
            // real user text stays when focus returns. Text that the user typed and that matches
            // the hint is also treated as the placeholder.
            TextBox sd = (TextBox)sender;
            string t = AR_Parameter.PM_GetStringFromResource("PageS_Content2_Keyword_InputTextBox_Hint");
            if (sd.Text == t)
            {
                sd.Text = string.Empty;
                sd.ForeColor = AR_Parameter.colorBlack;
            }
        }

        /// <summary>
        /// EV - 輸入框離去
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">事件參數</param>
        private void EV_PageS_Content2_Keyword_InputTextBox_Leave(object sender, EventArgs e)
        {
            // Empty text, or text already equal to the hint, is replaced by the hint in the hint
            // color; any other text is kept unchanged.
            TextBox sd = (TextBox)sender;
            string t = AR_Parameter.PM_GetStringFromResource("PageS_Content2_Keyword_InputTextBox_Hint");
            if (sd.Text == string.Empty || sd.Text == t)
            {
                sd.Text = t;
                sd.ForeColor = AR_Parameter.colorTextBoxHint;
            }
        }

        /// <summary>
        /// EV - 輸入框鍵盤輸入
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">鍵盤輸入事件</param>
        private void EV_PageS_Content2_Keyword_InputTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress fires before the pressed character is added, so this is the text as it was
            // before this key.
            string type = PageS_Content_Panel.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_Input_TextBox, true)[0].Text;

            char type2 = e.KeyChar;
            // Escape closes every page, whether or not the box holds text.
            if (type2.Equals('\u001B'))
            {
                this.UI_CloseAllPage();
            }
            else if (e.KeyChar.Equals('\r') && !string.IsNullOrEmpty(type))
            {
                // Enter with non-empty text moves focus away from the box before searching; this
                // raises the box's Leave, which leaves non-empty text unchanged.
                this.Header_Panel.Focus();
                this.UI_PageS_Search(type, true);
            }
        }

        /// <summary>
        /// EV - 搜尋按鈕狀態
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content2_Keyword_SearchButtonPanel_MouseEnter(object sender, EventArgs e)
        {
            // Hover shows image index 2 for this button's name.
            Panel sd = (Panel)sender;
            sd.BackgroundImage = this.UI_PageS_AlterButtonImage(sd.Name, 2);
        }


        /// <summary>
        /// EV - 搜尋按鈕狀態
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content2_Keyword_SearchButtonPanel_MouseLeave(object sender, EventArgs e)
        {
            // Restores image index 0 when the pointer leaves.
            Panel sd = (Panel)sender;
            sd.BackgroundImage = this.UI_PageS_AlterButtonImage(sd.Name, 0);
        }


        /// <summary>
        /// EV - 搜尋按鈕滑鼠輸入
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content2_Keyword_SearchButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // The button can be clicked while the box still shows the placeholder, so hint text is
            // treated as an empty query.
            try
            {
                string k = AR_Parameter.PM_GetStringFromResource("PageS_Content2_Keyword_InputTextBox_Hint");
                // Searches the whole form, not just the content panel; if the box is not found,
                // indexing the empty result throws and the catch below takes over.
                string t = this.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_Keyword_Input_TextBox, true)[0].Text;
                if (t == k)
                {
                    this.UI_PageS_Search(String.Empty, true);
                }
                else
                {
                    this.UI_PageS_Search(t, true);
                }
            }
            catch
            {
                // Even when the box is missing, the failure is logged and a search with an empty
                // keyword still runs.
                App_Code.Engine.AR_Logger.LG_AddLog(App_Code.Engine.AR_Logger.LogLevel.ERROR, 0, "EV: PageS_Content2_Keyword_InputTextBox is not found.");
                this.UI_PageS_Search(string.Empty, true);
            }
        }

        /// <summary>
        /// EV - 模糊搜尋按鈕滑鼠輸入
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content2_FuzzyButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // The setting is toggled first, and the flag is read afterward, so the image shows the
            // new state: 2 when fuzzy search is on and 0 when it is off.
            this.UI_PageS_Content2_AlterFuzzySetting();
            Panel s = (Panel)sender;
            s.BackgroundImage = App_Code.Module.AR_Search.f_fuzzy ? this.UI_PageS_AlterButtonImage(s.Name, 2) : this.UI_PageS_AlterButtonImage(s.Name, 0);
        }

        /// <summary>
        /// CTRL - 字碼選項區塊滑鼠輸入
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content2_CharCode_Panel_MouseUp(object sender, MouseEventArgs e)
        {
            // The sender is the code panel itself, so it is passed on directly.
            Control s = (Control)sender;
            this.UI_PageS_Content2_CharCode_Panel_MouseUp((Panel)s);
        }

        /// <summary>
        /// CTRL - 字碼選項區塊滑鼠輸入
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content2_CharCode_CodeLabel_MouseUp(object sender, MouseEventArgs e)
        {
            // The sender is the hex label, whose parent is the code panel, so both clicks reach
            // the same routine with the same panel.
            Control s = (Control)sender;
            this.UI_PageS_Content2_CharCode_Panel_MouseUp((Panel)s.Parent);
        }

        /// <summary>
        /// EV - 輸入框開始
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">事件參數</param>
        private void EV_PageS_Content2_CharCode_InputTextBox_Enter(object sender, EventArgs e)
        {
            // When the code box gets focus, block 5's warning label shows the code-point message.
            // If block 5 has not been drawn, the failed lookup is only logged as a warning.
            try
            {
                Label b = (Label)PageS_Content_Panel.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content5_Warning_Label, true)[0];
                b.Text = AR_Parameter.PM_GetStringFromResource("PageS_Content5_WarningLabel_CodePoint");
            }
            catch
            {
                App_Code.Engine.AR_Logger.LG_AddLog(App_Code.Engine.AR_Logger.LogLevel.WARNI, 0, "EV: PageS_Content5_WarningLabel not found.");
            }
        }

        /// <summary>
        /// EV - 輸入框結束
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">事件參數</param>
        private void EV_PageS_Content2_CharCode_InputTextBox_Leave(object sender, EventArgs e)
        {
            // The warning is reset only when the box is left empty; a non-empty entry keeps the
            // code-point message.
            try
            {
                Control s = (Control)sender;
                if (string.IsNullOrEmpty(s.Text))
                {
                    Label b = (Label)PageS_Content_Panel.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content5_Warning_Label, true)[0];
                    // The old-layout warning is shown when AR_Parameter.intNewSearchLayoutVersion
                    // is greater than AR_Search.SEARCHLAYOUT_DATA_SEARCHUIVERSION; otherwise the
                    // label is cleared.
                    b.Text = AR_Parameter.intNewSearchLayoutVersion > App_Code.Module.AR_Search.SEARCHLAYOUT_DATA_SEARCHUIVERSION ? AR_Parameter.PM_GetStringFromResource("PageS_Content5_WarningLabel_OldSearchLayout") : string.Empty;
                }
            }
            catch
            {
                App_Code.Engine.AR_Logger.LG_AddLog(App_Code.Engine.AR_Logger.LogLevel.WARNI, 0, "EV: PageS_Content5_WarningLabel not found.");
            }
        }

        /// <summary>
        /// EV - 輸入框文字改變
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">事件參數</param>
        private void EV_PageS_Content2_CharCode_InputTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox s = (TextBox)sender;

            // The hex label is cleared first, so an empty entry leaves it empty and the stored
            // code point empty as well.
            Label b = (Label)this.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content2_CharCode_HexCode_Label, true)[0];
            b.Text = string.Empty;

            if (string.IsNullOrEmpty(s.Text))
            {
                // Empty input restores the same warning choice as the Leave handler.
                Label w = (Label)PageS_Content_Panel.Controls.Find(Form_Main_PageS_Layout.strName_PageS_Content5_Warning_Label, true)[0];
                w.Text = AR_Parameter.intNewSearchLayoutVersion > App_Code.Module.AR_Search.SEARCHLAYOUT_DATA_SEARCHUIVERSION ? AR_Parameter.PM_GetStringFromResource("PageS_Content5_WarningLabel_OldSearchLayout") : string.Empty;
            }
            else
            {
                // The typed text is converted by AR_Math into the string shown in the hex label.
                string str = App_Code.Engine.AR_Math.MA_TransSingleCharStringToUnicodePointString(s.Text);
                b.Text = str;
                // A two-unit entry whose converted string is four characters or fewer is cut to
                // its first character. Setting Text raises TextChanged again, so a nested call
                // converts the single character and refreshes the label.
                if (s.Text.Length > 1 && str.Length <= 4) { s.Text = s.Text.Substring(0, 1); }
            }
            // After a cut, the nested call has already rewritten the label, so this stores the
            // refreshed text; an empty entry stores an empty string.
            AR_Parameter.strSearchCodePoint = b.Text;
        }

        /// <summary>
        /// EV - 功能 - 按鈕滑鼠輸入
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content4_OptionButtonPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // UI_PageS_Content4_AlterSetting toggles the option named by the panel and returns its
            // new state, which selects the image.
            Panel s = (Panel)sender;

            if (!this.UI_PageS_Content4_AlterSetting(s.Name))
            {
                // False means the option is now off, so the normal image at index 0 is shown.
                s.BackgroundImage = this.UI_PageS_AlterButtonImage(s.Name, 0);
            }
            else
            {
                // True means the option is now on, so index 2 is shown, the same index the hover
                // handlers use.
                s.BackgroundImage = this.UI_PageS_AlterButtonImage(s.Name, 2);
            }
        }

        /// <summary>
        /// EV - 搜尋按鈕狀態
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content5_GoButtonPanel_MouseEnter(object sender, EventArgs e)
        {
            // Hover on the Go button shows image index 2.
            Panel sd = (Panel)sender;
            sd.BackgroundImage = this.UI_PageS_AlterButtonImage(sd.Name, 2);
        }


        /// <summary>
        /// EV - 搜尋按鈕狀態
        /// </summary>
        /// <param name="sender">事件發送者</param>
        /// <param name="e">滑鼠輸入事件</param>
        private void EV_PageS_Content5_GoButtonPanel_MouseLeave(object sender, EventArgs e)
        {
            // Restores image index 0 when the pointer leaves the Go button.
            Panel sd = (Panel)sender;
            sd.BackgroundImage = this.UI_PageS_AlterButtonImage(sd.Name, 0);
        }
    }
}
