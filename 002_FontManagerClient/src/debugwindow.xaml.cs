/*
 * Shows a debug window whose list view is bound to the shared ARAP_Flow.flowQueue collection when
 * the window is built.
 */
using System.Windows;
using System.Windows.Controls;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for DebugWindow.xaml
    /// </summary>
    public partial class DebugWindow : Window
    {
        #region Constructor.

        public DebugWindow()
        {
            InitializeComponent();

            this.DebugWindow_FlowListView.ItemsSource = ARAP_Flow.flowQueue;
        }

        #endregion
    }
}
