/*
 * Opens a news item's picture link in the default web browser. The link is taken from the Image's
 * Tag and accepted only as an absolute http or https URI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FontManagerClient {
    public partial class OBVERO_NewsPagePicMode_NewsItem : ResourceDictionary {
        private void OBVERO_NewsPagePicMode_NewsItem_PicImage_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e) {
            Image targetImage = (Image)sender;
            ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "User: Click news title link.\r\n");

            try {
                // Open hyperlinks with system default webbrowser.
                String strLink = targetImage.Tag.ToString();
                // A null Tag throws on ToString; that exception lands in the catch below and is
                // logged as an invalid link.
                if (String.IsNullOrEmpty(strLink) == false)
                {
                    Uri uriLink;
                    // Relative links and any scheme other than http or https are rejected and
                    // logged instead of started.
                    if (Uri.TryCreate(strLink, UriKind.Absolute, out uriLink)
                        && (uriLink.Scheme == Uri.UriSchemeHttp || uriLink.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uriLink.AbsoluteUri));
                    }
                    else
                    {
                        ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "EV: link invalid.\r\n");
                    }
                }
            }
            catch {
                // Catches any exception, including one from starting the browser, so a click never
                // fails the UI.
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "EV: link invalid.\r\n");
            }

            // Marks the click as handled in every case, valid link or not.
            e.Handled = true;
        }
    }
}
