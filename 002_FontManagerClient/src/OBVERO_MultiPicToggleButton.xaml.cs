/*
 * A WPF user control that exposes five dependency properties for its XAML to bind to: a parameter
 * string, an image, a status string and two counters. The code-behind registers these properties.
 * On the first unload it detaches its handler and clears the field that refers to the named icon
 * element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_MultiPicToggleButton.xaml
    /// </summary>
    public partial class OBVERO_MultiPicToggleButton : UserControl
    {
        /// <summary>
        /// The wrappers only call GetValue and SetValue. Bindings and styles set the dependency
        /// property directly and skip them, so logic placed here would not run.
        /// </summary>
        public string EventParameter
        {
            get { return (string)GetValue(EventParameterProperty); }
            set { SetValue(EventParameterProperty, value); }
        }

        /// <summary>
        /// These are registered without PropertyMetadata, so they default to null for the string
        /// and BitmapImage properties and 0 for the two int counts.
        /// </summary>
        public static readonly DependencyProperty EventParameterProperty =
            DependencyProperty.Register("EventParameter", typeof(string), typeof(OBVERO_MultiPicToggleButton));

        public BitmapImage ImageSource
        {
            get { return (BitmapImage)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(BitmapImage), typeof(OBVERO_MultiPicToggleButton));

        public string ButtonStatus
        {
            get { return (string)GetValue(ButtonStatusProperty); }
            set { SetValue(ButtonStatusProperty, value); }
        }

        public static readonly DependencyProperty ButtonStatusProperty =
            DependencyProperty.Register("ButtonStatus", typeof(string), typeof(OBVERO_MultiPicToggleButton));

        public int CurrentCount
        {
            get { return (int)GetValue(CurrentCountProperty); }
            set { SetValue(CurrentCountProperty, value); }
        }

        public static readonly DependencyProperty CurrentCountProperty =
            DependencyProperty.Register("CurrentCount", typeof(int), typeof(OBVERO_MultiPicToggleButton));

        public int FullCount
        {
            get { return (int)GetValue(FullCountProperty); }
            set { SetValue(FullCountProperty, value); }
        }

        public static readonly DependencyProperty FullCountProperty =
            DependencyProperty.Register("FullCount", typeof(int), typeof(OBVERO_MultiPicToggleButton));

        public OBVERO_MultiPicToggleButton()
        {
            InitializeComponent();

            // Subscribed only here, once per instance.
            this.Unloaded += OBVERO_MultiPicToggleButton_Unloaded;
        }

        /// <summary>
        /// The handler unsubscribes itself, so if the same instance is loaded again, later unloads
        /// do not run it. After this, code that reads the icon field gets null.
        /// </summary>
        private void OBVERO_MultiPicToggleButton_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= OBVERO_MultiPicToggleButton_Unloaded;
            this.OBVERO_MultiPicToggleButton_Icon = null;
        }
    }
}
