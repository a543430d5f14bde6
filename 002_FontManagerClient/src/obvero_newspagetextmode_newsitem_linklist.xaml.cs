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
                // Unlike the picture mode list, there is no try here, so a failure to start the
                // browser propagates.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            }

            e.Handled = true;
        }
    }
}
