/*
 * Handles a left-button release on an OBVERO_ThreePicButton by flipping its ButtonStatus between
 * "0" and "2".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_CircularProgressBarButton.xaml
    /// </summary>
    public partial class OBVERO_CircularProgressBarButton : ResourceDictionary
    {
        //------------------------------------------------------------------
        private void OBVERO_CircularProgressBarButton_Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender must be an OBVERO_ThreePicButton, or the cast throws.
            OBVERO_ThreePicButton arButton = ((OBVERO_ThreePicButton)(sender));
            string strText = (string)arButton.Tag;

            // Only "0" and "2" change. A status of "1", null or anything else falls through both
            // branches and stays as it is. Example: "0" becomes "2" on one release and "0" again
            // on the next.
            if(arButton.ButtonStatus=="0")
            {
                arButton.ButtonStatus = "2";
            }
            else if (arButton.ButtonStatus == "2")
            {
                arButton.ButtonStatus = "0";
            }
        }
    }
}
