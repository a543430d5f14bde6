using System.Windows;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_MessageYesNoWindow.xaml: a question with a Yes and a No button.
    /// ShowDialog returns true for Yes, false for No or when the window is closed.
    /// </summary>
    public partial class OBVERO_MessageYesNoWindow : Window
    {
        public string strMsg { get; set; }
        public string strYesButtonStr { get; set; }
        public string strNoButtonStr { get; set; }

        public OBVERO_MessageYesNoWindow()
        {
            InitializeComponent();
            Title = ARAP_Parameter.MSGBOX_Title;
        }

        // Window Event: the texts are set through the initializer, after the constructor.
        private void EV_MessageYesNoWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UI_MessageYesNoWindow_MessageTextBlock.Text = strMsg;
            UI_MessageYesNoWindow_YesButton.Content = strYesButtonStr;
            UI_MessageYesNoWindow_NoButton.Content = strNoButtonStr;
            Activate();
        }

        // UI Event
        private void EV_MessageYesNoWindow_YesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void EV_MessageYesNoWindow_NoButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
