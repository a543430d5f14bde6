/*
 * A diagnostic window whose three lists show the shared work lists of the two flow dispatchers.
 * The static intWindowNum counts instances: the constructor increments it and Closed decrements
 * it. While closing, the window hides itself and detaches all three lists before it is gone.
 */
using System.ComponentModel;
using System.Windows;

namespace FontManagerClient {
    public partial class OBVERO_DebugWindow : Window {
        public static int intWindowNum;

        #region OBVERO_NumberedWindow

        public OBVERO_DebugWindow() {
            intWindowNum++;

            InitializeComponent();

            this.UI_DebugWindow_WorkingListWFF.ItemsSource = ARAP_FlowSequentialDispatcher.fwfListWebFontForFamily;
            this.UI_DebugWindow_WorkingListWF.ItemsSource = ARAP_FlowSequentialDispatcher.fwfListWebFont;
            this.UI_DebugWindow_WorkingListFD.ItemsSource = ARAP_FlowDownloadFontDispatcher.dqiListDownloadJobQueue;
        }

        #endregion

        #region Behaviors

        /// <summary>
        /// Clearing ItemsSource unbinds the lists from the shared static collections, which stay in
        /// use after the window closes.
        /// </summary>
        private void EV_DebugWindow_Closing(object sender, CancelEventArgs e) {
            this.Hide();
            this.UI_DebugWindow_WorkingListWFF.ItemsSource = null;
            this.UI_DebugWindow_WorkingListWF.ItemsSource = null;
            this.UI_DebugWindow_WorkingListFD.ItemsSource = null;
        }

        private void EV_DebugWindow_Closed(object sender, System.EventArgs e) {
            OBVERO_DebugWindow.intWindowNum--;
        }

        #endregion
    }
}
