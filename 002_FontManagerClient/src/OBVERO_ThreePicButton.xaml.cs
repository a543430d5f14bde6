/*
 * A user control that exposes a tooltip text, a string ButtonStatus and three BitmapImage
 * properties as dependency properties. ButtonStatus is changed from outside, for example by the
 * resource dictionary handler that flips it between "0" and "2". The constructor attaches the
 * Loaded and Unloaded handlers. On unload both handlers are removed and the icon reference is
 * cleared, so after the first unload the control gets neither callback again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace FontManagerClient
{
    /// <summary>
    /// Interaction logic for OBVERO_ThreePicButton.xaml
    /// </summary>
    public partial class OBVERO_ThreePicButton : UserControl
    {
        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(OBVERO_ThreePicButton));
        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// A string with no default, so it starts as null. The circular progress button handler
        /// only acts on "0" or "2", so it must be set to one of those before clicks have any
        /// effect.
        /// </summary>
        public static readonly DependencyProperty ButtonStatusProperty = DependencyProperty.Register("ButtonStatus", typeof(string), typeof(OBVERO_ThreePicButton));
        public string ButtonStatus
        {
            get { return (string)GetValue(ButtonStatusProperty); }
            set { SetValue(ButtonStatusProperty, value); }
        }

        /// <summary>
        /// Holds a BitmapImage, not a path, and defaults to null. The same holds for ImagePath1 and
        /// ImagePath2.
        /// </summary>
        public static readonly DependencyProperty ImagePath0Property = DependencyProperty.Register("ImagePath0", typeof(BitmapImage), typeof(OBVERO_ThreePicButton));
        public BitmapImage ImagePath0
        {
            get { return (BitmapImage)GetValue(ImagePath0Property); }
            set { SetValue(ImagePath0Property, value); }
        }

        public static readonly DependencyProperty ImagePath1Property = DependencyProperty.Register("ImagePath1", typeof(BitmapImage), typeof(OBVERO_ThreePicButton));
        public BitmapImage ImagePath1
        {
            get { return (BitmapImage)GetValue(ImagePath1Property); }
            set { SetValue(ImagePath1Property, value); }
        }

        public static readonly DependencyProperty ImagePath2Property = DependencyProperty.Register("ImagePath2", typeof(BitmapImage), typeof(OBVERO_ThreePicButton));
        public BitmapImage ImagePath2
        {
            get { return (BitmapImage)GetValue(ImagePath2Property); }
            set { SetValue(ImagePath2Property, value); }
        }

        //------------------------------------------------------------------
        public OBVERO_ThreePicButton()
        {
            this.InitializeComponent();

            //Set some events.
            this.Loaded += new RoutedEventHandler(OBVERO_ThreePicButton_Loaded);
            this.Unloaded += new RoutedEventHandler(OBVERO_ThreePicButton_Unloaded);
        }
        //------------------------------------------------------------------
        private void OBVERO_ThreePicButton_Unloaded(object sender, RoutedEventArgs e)
        {
            // Nothing attaches these handlers again, so a later reload runs neither Loaded nor
            // Unloaded here.
            this.Loaded -= this.OBVERO_ThreePicButton_Loaded;
            this.Unloaded -= this.OBVERO_ThreePicButton_Unloaded;

            // The control does not set OBVERO_ThreePicButton_Icon again after this, so it stays
            // null.
            this.OBVERO_ThreePicButton_Icon = null;
        }
        //------------------------------------------------------------------
        private void OBVERO_ThreePicButton_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
