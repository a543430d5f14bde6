/*
 * Handles clicks on hyperlinks in the news content entries of this resource dictionary. It
 * launches only absolute http or https URLs. Unlike the sibling handler, it logs a fixed start
 * message without the URL and writes the same warning for a rejected scheme and for an exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Diagnostics;

namespace FontManagerClient
{
    /// <summary>
    /// OBVERO_NewsPage_NewsListT_NewsItem_NewsContentList.xaml 的交互逻辑
    /// </summary>
    public partial class OBVERO_NewsPage_NewsListT_NewsItem_NewsContentList : System.Windows.ResourceDictionary
    {
        /************************************************
         * 函数名: EV_NewsListT_NewsItem_NewsContentList_NewsContentItem_Hyperlink_RequestNavigate
         * 功能: NewsPage内NewsList(公司动态)的NewsItem的NewsContentList中的Href超链接的响应函数
         *            UI                   方法:EV   MRA区      一级区域:NP                二级区域:NT_NewsList   三级区域:NT_NewsList_NewsItem      四级区域:NT_NewsList_NewsItem_NewsContentList  元素类型:Hyperlink
         * 输入参数:
         *             sender: 事件源对象
         *                     该参数由系统赋值
         *                     调用时可无视
         *            e: 	RequestNavigateEventArgs句柄
         *               调用时可无视
         * 返回值:
         *              无
         * ************************************************/
        private void EV_NewsListT_NewsItem_NewsContentList_NewsContentItem_Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click hyperlink: Start\r\n");
            try
            {
                // IsAbsoluteUri is checked before Scheme is read, so a relative URI lands in the
                // warning branch and does not throw.
                if (e.Uri.IsAbsoluteUri && (e.Uri.Scheme == Uri.UriSchemeHttp || e.Uri.Scheme == Uri.UriSchemeHttps))
                {
                    // The absolute URL is passed to Process.Start, which opens it outside the
                    // application.
                    Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                }
                else
                {
                    ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.WARNI, 0, "EV: Unable to launch hyperlink\r\n");
                }
            }
            catch
            {
                // The catch has no exception variable, so the log does not show why the launch
                // failed.
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.WARNI, 0, "EV: Unable to launch hyperlink\r\n");
            }
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click hyperlink: Done\r\n");
            // The event is marked handled whether or not the launch succeeded, so the click is not
            // routed any further.
            e.Handled = true;
        }
    }
}
