using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_TwoPicToggleButton.xaml: the two-state sibling of
    /// OBVERO_FourPicToggleButton (one image per state, no night set).
    /// </summary>
    public partial class OBVERO_TwoPicToggleButton : UserControl
    {
        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(OBVERO_TwoPicToggleButton));
        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// Defaults to 0. Clicks cycle it 0, 1, 0; 1 shows ImagePath1, anything else ImagePath0.
        /// </summary>
        public static readonly DependencyProperty CheckedStatusProperty = DependencyProperty.Register("CheckedStatus", typeof(int), typeof(OBVERO_TwoPicToggleButton));
        /// <summary>
        /// Any value other than 1, for example 2 set from code, becomes 1 on the next click.
        /// </summary>
        public int CheckedStatus
        {
            get { return (int)GetValue(CheckedStatusProperty); }
            set { SetValue(CheckedStatusProperty, value); }
        }

        public static readonly DependencyProperty ImagePath0Property = DependencyProperty.Register("ImagePath0", typeof(BitmapImage), typeof(OBVERO_TwoPicToggleButton));
        public BitmapImage ImagePath0
        {
            get { return (BitmapImage)GetValue(ImagePath0Property); }
            set { SetValue(ImagePath0Property, value); }
        }

        public static readonly DependencyProperty ImagePath1Property = DependencyProperty.Register("ImagePath1", typeof(BitmapImage), typeof(OBVERO_TwoPicToggleButton));
        public BitmapImage ImagePath1
        {
            get { return (BitmapImage)GetValue(ImagePath1Property); }
            set { SetValue(ImagePath1Property, value); }
        }

        //------------------------------------------------------------------
        public OBVERO_TwoPicToggleButton()
        {
            this.InitializeComponent();

            // Loaded is never detached, which is what lets it restore the MouseUp and Unloaded
            // handlers on every later load.
            this.Unloaded += new RoutedEventHandler(OBVERO_TwoPicToggleButton_Unloaded);
            this.Loaded += new RoutedEventHandler(OBVERO_TwoPicToggleButton_Loaded);
            this.MouseUp += new MouseButtonEventHandler(OBVERO_TwoPicToggleButton_MouseUp);
        }
        //------------------------------------------------------------------
        private void OBVERO_TwoPicToggleButton_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers that Unloaded detaches are attached again when the control is loaded
            // once more.
            this.MouseUp -= this.OBVERO_TwoPicToggleButton_MouseUp;
            // Removing before adding keeps exactly one subscription even if Loaded fires again
            // without an Unloaded in between, so a single click never toggles twice.
            this.MouseUp += this.OBVERO_TwoPicToggleButton_MouseUp;
            this.Unloaded -= this.OBVERO_TwoPicToggleButton_Unloaded;
            // The Unloaded handler detaches itself, so it must be attached again here to catch the
            // next unload.
            this.Unloaded += this.OBVERO_TwoPicToggleButton_Unloaded;
        }
        //------------------------------------------------------------------
        private void OBVERO_TwoPicToggleButton_Unloaded(object sender, RoutedEventArgs e)
        {
            // While unloaded, the control ignores clicks and keeps its CheckedStatus.
            this.MouseUp -= this.OBVERO_TwoPicToggleButton_MouseUp;
            this.Unloaded -= this.OBVERO_TwoPicToggleButton_Unloaded;
        }
        //------------------------------------------------------------------
        private void OBVERO_TwoPicToggleButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //Change toggle status; the event keeps bubbling to the parents.
            this.CheckedStatus = (this.CheckedStatus == 1) ? 0 : 1;
            // Parents that listen to MouseUp still see the click that toggled the state.
            e.Handled = false;
        }
    }
}
