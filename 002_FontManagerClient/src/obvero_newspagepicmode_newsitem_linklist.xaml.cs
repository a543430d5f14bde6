/*
 * Opens a news link from the picture mode link list in the default browser when the hyperlink
 * requests navigation.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace FontManagerClient
{
    public partial class OBVERO_NewsPagePicMode_NewsItem_LinkList : ResourceDictionary
    {
        // Hyperlink click event.
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Open hyperlinks with system default webbrowser.
            try
            {
                // Only absolute http or https URIs are started; anything else is ignored without a
                // log entry.
                if (e.Uri != null && e.Uri.IsAbsoluteUri
                    && (e.Uri.Scheme == Uri.UriSchemeHttp || e.Uri.Scheme == Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
                }
            }
            catch { }

            // Handled stops the hyperlink from navigating any further itself.
            e.Handled = true;
        }
    }
}
