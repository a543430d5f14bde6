using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace FontManagerClient
{
    public partial class OBVERO_NewsPageTextMode_NewsItem_LinkList : ResourceDictionary
    {
        // Hyperlink click event.
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Open hyperlinks with system default webbrowser.
            if (e.Uri != null && e.Uri.IsAbsoluteUri
                && (e.Uri.Scheme == Uri.UriSchemeHttp || e.Uri.Scheme == Uri.UriSchemeHttps))
            {
                // As in the picture mode list, a failure to start the browser is not propagated.
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
                }
                catch (System.ComponentModel.Win32Exception)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }

            e.Handled = true;
        }
    }
}
