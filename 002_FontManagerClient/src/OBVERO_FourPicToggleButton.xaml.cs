/*
 * A user control that flips its CheckedStatus between 0 and 1 on each mouse release. It exposes
 * that status, a tooltip text, four BitmapImage properties and a night-mode flag as dependency
 * properties. The constructor attaches the MouseUp and Unloaded handlers. Unloaded detaches them
 * and clears the icon reference, and Loaded attaches them again with remove-then-add, so each
 * handler stays subscribed once across repeated load and unload cycles.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_FourPicToggleButton.xaml
    /// </summary>
    public partial class OBVERO_FourPicToggleButton : UserControl
    {
        /// <summary>
        /// Registered without metadata, so it is null until something sets it.
        /// </summary>
        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(OBVERO_FourPicToggleButton));
        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so it starts at 0. The mouse-up handler keeps it in 0..1
        /// once it is clicked.
        /// </summary>
        public static readonly DependencyProperty CheckedStatusProperty = DependencyProperty.Register("CheckedStatus", typeof(int), typeof(OBVERO_FourPicToggleButton));
        public int CheckedStatus
        {
            get { return (int)GetValue(CheckedStatusProperty); }
            set { SetValue(CheckedStatusProperty, value); }
        }

        /// <summary>
        /// Holds a BitmapImage, not a path string, and defaults to null. The same holds for the
        /// other three image properties below.
        /// </summary>
        public static readonly DependencyProperty ImagePathD0Property = DependencyProperty.Register("ImagePathD0", typeof(BitmapImage), typeof(OBVERO_FourPicToggleButton));
        public BitmapImage ImagePathD0
        {
            get { return (BitmapImage)GetValue(ImagePathD0Property); }
            set { SetValue(ImagePathD0Property, value); }
        }

        public static readonly DependencyProperty ImagePathD1Property = DependencyProperty.Register("ImagePathD1", typeof(BitmapImage), typeof(OBVERO_FourPicToggleButton));
        public BitmapImage ImagePathD1
        {
            get { return (BitmapImage)GetValue(ImagePathD1Property); }
            set { SetValue(ImagePathD1Property, value); }
        }

        public static readonly DependencyProperty ImagePathN0Property = DependencyProperty.Register("ImagePathN0", typeof(BitmapImage), typeof(OBVERO_FourPicToggleButton));
        public BitmapImage ImagePathN0
        {
            get { return (BitmapImage)GetValue(ImagePathN0Property); }
            set { SetValue(ImagePathN0Property, value); }
        }

        public static readonly DependencyProperty ImagePathN1Property = DependencyProperty.Register("ImagePathN1", typeof(BitmapImage), typeof(OBVERO_FourPicToggleButton));
        public BitmapImage ImagePathN1
        {
            get { return (BitmapImage)GetValue(ImagePathN1Property); }
            set { SetValue(ImagePathN1Property, value); }
        }

        /// <summary>
        /// Registered without metadata, so it defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsNightModeProperty = DependencyProperty.Register("IsNightMode", typeof(bool), typeof(OBVERO_FourPicToggleButton));
        public bool IsNightMode
        {
            get { return (bool)GetValue(IsNightModeProperty); }
            set { SetValue(IsNightModeProperty, value); }
        }

        //------------------------------------------------------------------
        public OBVERO_FourPicToggleButton()
        {
            this.InitializeComponent();

            // Detached in the Unloaded handler and attached again by the Loaded handler.
            this.Unloaded += new RoutedEventHandler(OBVERO_FourPicToggleButton_Unloaded);

            this.Loaded += new RoutedEventHandler(OBVERO_FourPicToggleButton_Loaded);

            this.MouseUp += new MouseButtonEventHandler(OBVERO_FourPicToggleButton_MouseUp);
        }
        //------------------------------------------------------------------
        private void OBVERO_FourPicToggleButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription. On the first load the
            // constructor has already attached MouseUp, so a plain += would run the handler twice
            // per click. One click would then go 0→1, then 1→2→0, and the status would appear
            // never to change.
            this.MouseUp -= this.OBVERO_FourPicToggleButton_MouseUp;
            this.MouseUp += this.OBVERO_FourPicToggleButton_MouseUp;
            // Same remove-then-add pattern, so that Unloaded fires its handler once.
            this.Unloaded -= this.OBVERO_FourPicToggleButton_Unloaded;
            this.Unloaded += this.OBVERO_FourPicToggleButton_Unloaded;
        }
        //------------------------------------------------------------------
        private void OBVERO_FourPicToggleButton_Unloaded(object sender, RoutedEventArgs e)
        {
            // These are attached again when the control is loaded once more.
            this.MouseUp -= this.OBVERO_FourPicToggleButton_MouseUp;

            this.Unloaded -= this.OBVERO_FourPicToggleButton_Unloaded;

            // Loaded does not assign ToggleButton_Icon again, so it stays null after the first
            // unload.
            this.ToggleButton_Icon = null;
        }
        //------------------------------------------------------------------
        private void OBVERO_FourPicToggleButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //Change toggle status
            this.CheckedStatus++;

            // Leaves the routed MouseUp unhandled, so parent elements still receive the release.
            e.Handled = false;

            // The increment can briefly set the property to 2 before it wraps to 0, so change
            // listeners see 2 and then 0. Any value above 1 resets to 0: an external 5 becomes 6
            // and then 0. A negative value such as -3 only climbs by one per click.
            if (this.CheckedStatus > 1)
            {
                this.CheckedStatus = 0;
            }
        }
    }
}
