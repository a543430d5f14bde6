/*
 * Holds the control names and layout numbers for another page of the main form. Each number is a
 * pair of a private default and a public current field, and UI_Rescale recomputes every current
 * field as its default times the factor. Values read before UI_Rescale runs are the unscaled
 * defaults, and repeated calls do not compound, because each result starts from the default again.
 */
namespace FontManagerClient.App_Code.UI
{
    public class Form_Main_PageND_Layout
    {
        /// <summary>
        /// The name strings are left out of rescaling and keep their values at every factor.
        /// </summary>
        public static readonly string strName_PageND_Content_TitleLabel = "D_PageND_Content_TitleLabel";
        public static readonly string strName_PageND_Content_MessageLinkLabel = "D_PageND_Content_MessageLinkLabel";
        public static readonly string strName_PageND_OkButton = "D_PageND_OkButton";

        private static readonly int int_PageND_Content_Panel_Bottom_Default = 50;
        private static readonly int int_PageND_Content_TitleLabel_Left_Default = 20;
        private static readonly int int_PageND_Content_TitleLabel_Top_Default = 20;
        private static readonly int int_PageND_Content_MessageLinkLabel_Right_Default = 10;
        private static readonly int int_PageND_Content_MessageLinkLabel_Left_Default = 50;
        private static readonly int int_PageND_Content_MessageLinkLabel_Top_Default = 60;
        /// <summary>
        /// Button size defaults. At a factor of 1.5, UI_Rescale gives a width of (int)220.5 = 220
        /// and a height of exactly 36.
        /// </summary>
        private static readonly int int_PageND_OkButton_Width_Default = 147;
        private static readonly int int_PageND_OkButton_Height_Default = 24;
        private static readonly int int_PageND_OkButton_Right_Default = 30;
        private static readonly int int_PageND_OkButton_Bottom_Default = 30;

        /// <summary>
        /// Public current values. A direct assignment to any of them lasts only until the next
        /// UI_Rescale call, which overwrites all ten.
        /// </summary>
        public static int int_PageND_Content_Panel_Bottom = int_PageND_Content_Panel_Bottom_Default;
        public static int int_PageND_Content_TitleLabel_Left = int_PageND_Content_TitleLabel_Left_Default;
        public static int int_PageND_Content_TitleLabel_Top = int_PageND_Content_TitleLabel_Top_Default;
        public static int int_PageND_Content_MessageLinkLabel_Right = int_PageND_Content_MessageLinkLabel_Right_Default;
        public static int int_PageND_Content_MessageLinkLabel_Left = int_PageND_Content_MessageLinkLabel_Left_Default;
        public static int int_PageND_Content_MessageLinkLabel_Top = int_PageND_Content_MessageLinkLabel_Top_Default;
        public static int int_PageND_OkButton_Width = int_PageND_OkButton_Width_Default;
        public static int int_PageND_OkButton_Height = int_PageND_OkButton_Height_Default;
        public static int int_PageND_OkButton_Right = int_PageND_OkButton_Right_Default;
        public static int int_PageND_OkButton_Bottom = int_PageND_OkButton_Bottom_Default;

        /// <summary>
        /// 缩放
        /// </summary>
        public static void UI_Rescale(float floatDpiScale)
        {
            // The int cast truncates each result. At 1.25 the content panel bottom of 50 becomes
            // (int)62.5 = 62, and the title label offsets of 20 become 25.
            int_PageND_Content_Panel_Bottom = (int)(int_PageND_Content_Panel_Bottom_Default * floatDpiScale);
            int_PageND_Content_TitleLabel_Left = (int)(int_PageND_Content_TitleLabel_Left_Default * floatDpiScale);
            int_PageND_Content_TitleLabel_Top = (int)(int_PageND_Content_TitleLabel_Top_Default * floatDpiScale);
            int_PageND_Content_MessageLinkLabel_Right = (int)(int_PageND_Content_MessageLinkLabel_Right_Default * floatDpiScale);
            int_PageND_Content_MessageLinkLabel_Left = (int)(int_PageND_Content_MessageLinkLabel_Left_Default * floatDpiScale);
            int_PageND_Content_MessageLinkLabel_Top = (int)(int_PageND_Content_MessageLinkLabel_Top_Default * floatDpiScale);
            int_PageND_OkButton_Width = (int)(int_PageND_OkButton_Width_Default * floatDpiScale);
            int_PageND_OkButton_Height = (int)(int_PageND_OkButton_Height_Default * floatDpiScale);
            int_PageND_OkButton_Right = (int)(int_PageND_OkButton_Right_Default * floatDpiScale);
            int_PageND_OkButton_Bottom = (int)(int_PageND_OkButton_Bottom_Default * floatDpiScale);
        }
    }
}
