/*
 * Part of Form_Main: it fills the About page's version and member fields, reapplies localized
 * resources to a control tree while keeping the layout, and switches which page or menu panel is
 * shown. UI1_HideAllPage sets the page panels' Visible flags first, then reads them back to pick
 * the top bar button images, so the images always follow the final visibility. Other helpers
 * center the form on the primary screen and forward a message box request with an empty link list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FontManagerClient.Properties;
using FontManagerClient.App_Code.Module;

namespace FontManagerClient.App_Code.UI
{
    /// <summary>
    /// 创建 UI 元素
    /// </summary>
    public partial class Form_Main
    {
        /// <summary>
        /// 初始化主体窗口
        /// </summary>
        private void UI1_InitUiParameters()
        {
            // 从参数集合类获取 UI 元素初始化值
            PageA_Content2_AppVer_ValueLabel.Text = AR_Parameter.strAppVersion;
            // Only the value 1 means an update is available; any other value shows the "not
            // available" note.
            if (AR_Parameter.f_HasUpdate == 1)
            {
                PageA_Content2_AppVer_NoteLabel.Text = AR_Parameter.PM_GetStringFromResource("strNewVersionAvailable");
            }
            else
            {
                PageA_Content2_AppVer_NoteLabel.Text = AR_Parameter.PM_GetStringFromResource("strNewVersionNotAvailable");
            }
            // The note is placed after the value label's right edge plus a fixed offset. For
            // example, a Right of 120 and an offset of 8 give a Left of 128.
            PageA_Content2_AppVer_NoteLabel.Left = PageA_Content2_AppVer_ValueLabel.Right + Form_Main_PageA_Layout.int_PageA_Content2_AppVer_Note_Label_RelativeLeft;
            PageA_Content2_MemberEm_ValueLabel.Text = AR_UserInfo.strMemberEm;
        }

        /// <summary>
        /// 递归设置 UI 的语言
        /// </summary>
        private void UI1_SetUiLanguageRecursively(Control c, ToolTip t)
        {
            // These hold each child's location and size from before ApplyResources, so they can be
            // restored afterwards.
            Point p;
            Size s;
            foreach (Control c1 in c.Controls)
            {
                p = c1.Location;
                s = c1.Size;
                // The child's Name is the resource key prefix, and the applied resources may also
                // move or resize the control.
                crmMain.ApplyResources(c1, c1.Name);
                if (c1.HasChildren)
                {
                    // Descendants are handled depth-first, each restoring its own bounds before
                    // this child's bounds are restored.
                    UI1_SetUiLanguageRecursively(c1, t);
                }
                // The tooltip is looked up under the key Name + ".ToolTip".
                // ResourceManager.GetString returns null when that key is missing.
                t.SetToolTip(c1, (string)crmMain.GetString(c1.Name + ".ToolTip"));
                // 还原因为 ApplyResources 变化的控件位置
                c1.Location = p;
                // Restoring the saved bounds keeps localized resources from undoing the runtime
                // layout.
                c1.Size = s;
            }
        }

        /// <summary>
        /// 使主体 UI 随着窗口大小的改变而自动调整
        /// </summary>
        private void UI1_ResizeContent()
        {
            // 调整侧栏
            UI2_ResizeSide();
            // 调整主体
            UI2_ResizeBody();
        }

        /// <summary>
        /// 隐藏所有页面
        /// <para>只会隐藏空间内的页面，不处理控件本身</para>
        /// <para>若参数为 Null 则隐藏所有</para>
        /// </summary>
        /// <param name="pnExclude">需要避免被隐藏的控件</param>
        private void UI1_HideAllPage(Panel pnExclude)
        {
            // With null, all eight pages are hidden and the method returns before the top bar
            // images are updated.
            if (pnExclude == null)
            {
                PageS_Panel.Visible = false;
                PageSS_Panel.Visible = false;
                PageN_Panel.Visible = false;
                PageND_Panel.Visible = false;
                PageA_Panel.Visible = false;
                PageC_Panel.Visible = false;
                PageO_Panel.Visible = false;
                PageOD_Panel.Visible = false;
                return;
            }
            else
            {
                // The excluded panel toggles, so passing the page already shown hides it and
                // passing a hidden page shows it. Every other page is then forced hidden.
                pnExclude.Visible = !pnExclude.Visible;
                // Control does not override Equals, so this is a reference comparison against each
                // known panel.
                PageS_Panel.Visible = pnExclude.Equals(PageS_Panel) ? PageS_Panel.Visible : false;
                PageSS_Panel.Visible = pnExclude.Equals(PageSS_Panel) ? PageSS_Panel.Visible : false;
                PageN_Panel.Visible = pnExclude.Equals(PageN_Panel) ? PageN_Panel.Visible : false;
                PageND_Panel.Visible = pnExclude.Equals(PageND_Panel) ? PageND_Panel.Visible : false;
                PageA_Panel.Visible = pnExclude.Equals(PageA_Panel) ? PageA_Panel.Visible : false;
                PageC_Panel.Visible = pnExclude.Equals(PageC_Panel) ? PageC_Panel.Visible : false;
                PageO_Panel.Visible = pnExclude.Equals(PageO_Panel) ? PageO_Panel.Visible : false;
                PageOD_Panel.Visible = pnExclude.Equals(PageOD_Panel) ? PageOD_Panel.Visible : false;
            }
            // 变化顶栏按钮状态	
            Header_TopBar_PageNButtonPanel.BackgroundImage = PageN_Panel.Visible ? Resources.TopBar_NewsListPage_2 : Resources.TopBar_NewsListPage_0;
            Header_TopBar_PageNButtonPanel_UnreadPanel.BackgroundImage = PageN_Panel.Visible ? Resources.TopBar_NewsListPage_Unread_2 : Resources.TopBar_NewsListPage_Unread_0;
            Header_TopBar_PageAButtonPanel.BackgroundImage = PageA_Panel.Visible ? Resources.TopBar_AboutPage_2 : Resources.TopBar_AboutPage_0;
            Header_TopBar_PageCButtonPanel.BackgroundImage = PageC_Panel.Visible ? Resources.TopBar_ConfigPage_2 : Resources.TopBar_ConfigPage_0;
            Header_TopBar_PageOButtonPanel.BackgroundImage = PageO_Panel.Visible ? Resources.TopBar_OrderListPage_2 : Resources.TopBar_OrderListPage_0;
        }

        /// <summary>
        /// 隐藏所有菜单
        /// <para>若参数为 Null 则表示所有菜单都会被隐藏</para>
        /// </summary>
        /// <param name="pnExclude">需要避免被隐藏的样式菜单</param>
        private void UI1_CloseAllMenu(Panel pnExclude)
        {
            // With null, all three menus are hidden. Otherwise, every menu except pnExclude is
            // hidden, and pnExclude keeps its current state.
            if (pnExclude == null)
            {
                Side_ContentD_Panel.Visible = false;
                Side_Menu_Panel.Visible = false;
                PageF_ContentD_Panel.Visible = false;
            }
            else
            {
                if (!pnExclude.Equals(Side_ContentD_Panel))
                {
                    Side_ContentD_Panel.Visible = false;
                }
                if (!pnExclude.Equals(Side_Menu_Panel))
                {
                    Side_Menu_Panel.Visible = false;
                }
                if (!pnExclude.Equals(PageF_ContentD_Panel))
                {
                    PageF_ContentD_Panel.Visible = false;
                }
            }
            // Pending window messages are pumped so the hidden menus repaint before the caller
            // continues.
            Application.DoEvents();
        }

        /// <summary>
        /// 使窗口居中显示
        /// </summary>
        private void UI1_SetFormToScreenCenter()
        {
            // This uses the full primary screen bounds and integer division. For example, a width
            // of 1920 and a form width of 800 give Left = 560.
            this.Left = (int)((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2);
            this.Top = (int)((Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
        }

        private void UI1_ShowMessage(AR_MessageBox.MsgBoxMode enumMode, AR_MessageBox.MsgBoxIcon enumIcon, AR_MessageBox.MsgBoxButtonSet enumButtonSet, string strTitle, string strContent, bool f_RequestFromUiThread)
        {
            // This overload passes a new empty link list and hands the thread flag through
            // unchanged.
            UI1_ShowMessage(enumMode, enumIcon, enumButtonSet, strTitle, strContent, new System.Collections.Generic.List<LinkLabel.Link>(), f_RequestFromUiThread);
        }
    }
}
