/*
 * Handles clicks on hyperlinks inside the news content entries of this resource dictionary. It
 * logs the clicked URL and opens it only if it is an absolute http or https address. Any other
 * scheme, or an exception, is logged as a warning. The event is then marked handled.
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
    /// OBVERO_NewsPage_NewsListP_NewsItem_NewsContentList.xaml 的交互逻辑
    /// </summary>
    public partial class OBVERO_NewsPage_NewsListP_NewsItem_NewsContentList : System.Windows.ResourceDictionary
    {
        /************************************************
         * 函数名: EV_NewsListP_NewsItem_NewsContentList_NewsContentItem_Hyperlink_RequestNavigate
         * 功能: NewsPage内NewsList(公司公告)的NewsItem的NewsContentList中的Href超链接的响应函数
         *            UI                   方法:EV   MRA区      一级区域:NP                二级区域:NP_NewsList   三级区域:NP_NewsList_NewsItem      四级区域:NP_NewsList_NewsItem_NewsContentList  元素类型:Hyperlink
         * 输入参数:
         *             sender: 事件源对象
         *                     该参数由系统赋值
         *                     调用时可无视
         *            e: 	RequestNavigateEventArgs句柄
         *               调用时可无视
         * 返回值:
         *              无
         * ************************************************/
        private void EV_NewsListP_NewsItem_NewsContentList_NewsContentItem_Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            String erep_HrefString_str = String.Empty;
            try
            {
                // AbsoluteUri is read before the IsAbsoluteUri check, so a relative URI throws
                // here and is reported through the catch block, not through the unsupported-scheme
                // branch.
                erep_HrefString_str = e.Uri.AbsoluteUri;
                ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, String.Format("UserEvent: Click hyperlink: URL={0}\r\n", erep_HrefString_str));
                // Only web links are launched; schemes such as file or mailto are refused.
                if (e.Uri.IsAbsoluteUri && (e.Uri.Scheme == Uri.UriSchemeHttp || e.Uri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                }
                else
                {
                    ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.WARNI, 1, "EV: Unable to launch hyperlink. Unsupported URL scheme\r\n");
                }
            }
            catch (Exception ex)
            {
                // The exception message is added to the warning so the reason for the failure
                // shows up in the log.
                ARAP_Logger.LG_AddEventLogN(ARAP_Logger.LogLevel.WARNI, 1, String.Format("EV: Unable to launch hyperlink. {0}\r\n", ex.Message));
            }
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Click hyperlink: Done\r\n");
            // Setting Handled on every path stops the routed RequestNavigate event from travelling
            // further once this handler has dealt with the click.
            e.Handled = true;
        }
    }
}
