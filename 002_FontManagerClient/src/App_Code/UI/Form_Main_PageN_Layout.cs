/*
 * Keeps the pixel offsets and sizes for item rows and their date, title and summary labels.
 * Private defaults are paired with public working copies that start equal to them. UI_Rescale
 * resets each working copy to its default times a DPI scale factor. Other code reads the public
 * fields, so UI_Rescale has to run before items are laid out for the scaled sizes to apply.
 */
#region Namespace
using System.Windows.Forms;
using FontManagerClient.App_Code.Lib;
using System.Runtime.CompilerServices;

using FontManagerClient.App_Code.Module;
using FontManagerClient.App_Code.Engine;
#endregion

namespace FontManagerClient.App_Code.UI
{
    public class Form_Main_PageN_Layout
    {
        #region Public variable
        /// <summary>
        /// Control-name strings, public and untouched by rescaling.
        /// </summary>
        public static readonly string strName_PageN_Content_Item_Panel = "D_PageN_Content_Item_Panel";
        public static readonly string strName_PageN_Content_Item_DateLabel = "D_PageN_Content_Item_DateLabel";
        public static readonly string strName_PageN_Content_Item_TitleLabel = "D_PageN_Content_Item_TitleLabel";
        public static readonly string strName_PageN_Content_Item_NoteLabel = "D_PageN_Content_Item_NoteLabel";
        public static readonly string strName_PageN_Content_Item_SummaryLabel = "D_PageN_Content_Item_SummaryLabel";
        #endregion

        #region Private: Default variable
        /// <summary>
        /// Unscaled base values; UI_Rescale reads them but never changes them.
        /// </summary>
        private static readonly int int_PageN_Content_Item_Left_Default = 40;
        private static readonly int int_PageN_Content_Item_Padding_Default = 15;
        private static readonly int int_PageN_Content_Item_LinePadding_Default = 3;
        private static readonly int int_PageN_Content_Item_Height_Default = 110;

        private static readonly int int_PageN_Content_Item_DateLabel_Left_Default = 30;
        private static readonly int int_PageN_Content_Item_TitleLabel_Left_Default = 30;
        private static readonly int int_PageN_Content_Item_SummaryLabel_Left_Default = 30;
        #endregion

        #region Public variable
        /// <summary>
        /// Start at the unscaled defaults, so a scale of 1 is in effect until UI_Rescale is called.
        /// </summary>
        public static int int_PageN_Content_Item_Left = int_PageN_Content_Item_Left_Default;
        public static int int_PageN_Content_Item_Padding = int_PageN_Content_Item_Padding_Default;
        public static int int_PageN_Content_Item_LinePadding = int_PageN_Content_Item_LinePadding_Default;
        public static int int_PageN_Content_Item_Height = int_PageN_Content_Item_Height_Default;

        public static int int_PageN_Content_Item_DateLabel_Left = int_PageN_Content_Item_DateLabel_Left_Default;
        public static int int_PageN_Content_Item_TitleLabel_Left = int_PageN_Content_Item_TitleLabel_Left_Default;
        public static int int_PageN_Content_Item_SummaryLabel_Left = int_PageN_Content_Item_SummaryLabel_Left_Default;
        #endregion

        #region Public function: Auto-Sizing
        /// <summary>
        /// Each value is recomputed from its default rather than its current value, so repeated
        /// calls do not compound, and the int cast truncates toward zero. With 1.25: left 40
        /// becomes 50, padding 15 becomes 18 (18.75), line padding 3 stays 3 (3.75), height 110
        /// becomes 137 (137.5), and each label left of 30 becomes 37 (37.5).
        /// </summary>
        public static void UI_Rescale(
            float floatDpiScale)
        {
            int_PageN_Content_Item_Left =
                (int)(int_PageN_Content_Item_Left_Default * floatDpiScale);
            int_PageN_Content_Item_Padding =
                (int)(int_PageN_Content_Item_Padding_Default * floatDpiScale);
            int_PageN_Content_Item_LinePadding =
                (int)(int_PageN_Content_Item_LinePadding_Default * floatDpiScale);
            int_PageN_Content_Item_Height =
                (int)(int_PageN_Content_Item_Height_Default * floatDpiScale);

            int_PageN_Content_Item_DateLabel_Left =
                (int)(int_PageN_Content_Item_DateLabel_Left_Default * floatDpiScale);
            int_PageN_Content_Item_TitleLabel_Left =
                (int)(int_PageN_Content_Item_TitleLabel_Left_Default * floatDpiScale);
            int_PageN_Content_Item_SummaryLabel_Left =
                (int)(int_PageN_Content_Item_SummaryLabel_Left_Default * floatDpiScale);
        }
        #endregion
    }
}
