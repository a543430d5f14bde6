/*
 * A WPF control that draws a circular progress indicator by turning an integer percentage into
 * path markup and a percent label. Setting intPercentage triggers a change callback, which calls
 * SetProgressValue. That method writes strProgressPath and strProgressName, both registered to
 * affect rendering, for the control's default style to use. Arcs are drawn on a circle of radius
 * 11 centred at (15,15), starting from the top point (15,4).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FontManagerClient
{
    /// <summary>
    /// Draws nothing in code; the static constructor points DefaultStyleKey at this type, so its
    /// look comes from the default style found for the type.
    /// </summary>
    public class OBVERO_CircularProgressBar : Control
    {
        #region "DependencyProperty"
        // DependencyProperty - Progress bar percentage
        public static readonly DependencyProperty intPercentageProperty = 
            DependencyProperty.Register("intPercentage", typeof(int), typeof(OBVERO_CircularProgressBar),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender, CB_OnIntPercentagePropertyChanged));

        public int intPercentage
        {
            get { return (int)GetValue(intPercentageProperty); }
            set { SetValue(intPercentageProperty, value); }
        }

        // DependencyProperty - Progress bar path (string)
        public static readonly DependencyProperty strProgressPathProperty =
            DependencyProperty.Register("strProgressPath", typeof(string), typeof(OBVERO_CircularProgressBar), 
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        public string strProgressPath
        {
            get { return (string)GetValue(strProgressPathProperty); }
            set { SetValue(strProgressPathProperty, value); }
        }

        // DependencyProperty - Progress bar name (string)
        public static readonly DependencyProperty strProgressNameProperty =
            DependencyProperty.Register("strProgressName", typeof(string), typeof(OBVERO_CircularProgressBar), 
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        public string strProgressName
        {
            get { return (string)GetValue(strProgressNameProperty); }
            set { SetValue(strProgressNameProperty, value); }
        }

        /// <summary>
        /// Runs after each change of intPercentage, so the path and the label follow that property.
        /// Calling SetProgressValue directly updates them without changing intPercentage.
        /// </summary>
        private static void CB_OnIntPercentagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OBVERO_CircularProgressBar pThis = (OBVERO_CircularProgressBar)d;
            int intPercentage0 = (int)e.NewValue;
            pThis.SetProgressValue(intPercentage0);
        }
        #endregion

        static OBVERO_CircularProgressBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OBVERO_CircularProgressBar), new FrameworkPropertyMetadata(typeof(OBVERO_CircularProgressBar)));
        }

        public void SetProgressValue(int intProgressPercentage)
        {
            // A negative value shows a fixed three-quarter arc from the top point to the left
            // point, with no label. Any value above 99 shows a closed full circle made of two
            // arcs, with the label 100%.
            if (intProgressPercentage < 0)
            {
                strProgressPath = "M 15,4 A 11,11 0 1 1 4,15";
                strProgressName = string.Empty;
                return;
            }
            else if (intProgressPercentage > 99)
            {
                strProgressPath = "M 15,4 A 11,11 0 0 0 4,15 A 11,11 0 1 0 15,4 Z";
                strProgressName = "100%";
                return;
            }

            // Converts the percentage to an angle in radians, measured clockwise from the top. For
            // example, 25 gives π/2 and 50 gives π.
            double a = (double)intProgressPercentage / 100 * Math.PI * 2;

            double r = 11;
            double gap = 4;

            Point pt1 = new Point(r + gap, gap);
            Size sz1 = new Size(r, r);
            double angle = 0;
            // An arc covering more than half the circle needs the large-arc flag; without it, the
            // shorter arc between the same two end points would be drawn instead.
            bool largeArc = (intProgressPercentage > 50);

            Point pt2 = new Point(r + gap, r + gap);
            // End point on the circle, using sine for x and minus cosine for y so the arc goes
            // clockwise from the top. At 25 the point is (26,15), and at 50 it is (15,26).
            Point pt3 = new Point(pt2.X + r * Math.Sin(a), pt2.Y - r * Math.Cos(a));            
            // At 0 the end point would equal the start point, and an arc whose ends are the same
            // draws nothing. So the end is moved 0.001 to the left of the start, and with largeArc
            // false only a very small arc is drawn.
            if (intProgressPercentage == 0 || intProgressPercentage == 100)
            {
                pt3 = new Point(pt1.X - 0.001, pt1.Y);
            }

            // Create ArcSegment
            ArcSegment aSeg = new ArcSegment(pt3, sz1, angle, largeArc, SweepDirection.Clockwise, isStroked: true);

            // Create PathSegmentCollection
            PathSegmentCollection psc = new PathSegmentCollection() { aSeg };

            // Create PathFigure            
            PathFigure pfigure = new PathFigure()
            {                
                StartPoint = pt1,
                Segments = psc 
            };

            // Create PathFigureCollection
            PathFigureCollection pfc = new PathFigureCollection() { pfigure };

            // Create Path Geometry
            PathGeometry Geo = new PathGeometry() { Figures = pfc };

            // Set XAML path data
            strProgressPath = Geo.ToString();

            // Set XAML progress value
            strProgressName = intPercentage.ToString() + "%";
        }
    }
}
