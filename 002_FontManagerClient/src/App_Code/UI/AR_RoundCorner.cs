using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FontManagerClient.App_Code.UI
{
    /// <summary>
    /// Gives a borderless form rounded corners by setting its region.
    /// </summary>
    class AR_RoundCorner
    {
        public static readonly int intCornerRadius = 10;

        // Called again on every resize, because the region is built from the current size.
        public static void RC_SetRoundCornerForm(Form form)
        {
            int intDiameter = intCornerRadius * 2;
            int intWidth = form.Width;
            int intHeight = form.Height;
            GraphicsPath gp = new GraphicsPath();
            gp.AddArc(0, 0, intDiameter, intDiameter, 180, 90);
            gp.AddArc(intWidth - intDiameter, 0, intDiameter, intDiameter, 270, 90);
            gp.AddArc(intWidth - intDiameter, intHeight - intDiameter, intDiameter, intDiameter, 0, 90);
            gp.AddArc(0, intHeight - intDiameter, intDiameter, intDiameter, 90, 90);
            gp.CloseFigure();

            Region rgnOld = form.Region;
            form.Region = new Region(gp);
            if (rgnOld != null)
                rgnOld.Dispose();
            gp.Dispose();
        }
    }
}
