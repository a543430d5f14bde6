/*
 * Keeps the control names and the default and current pixel metrics for a page on the main form.
 * It uses the same default-plus-public-copy pattern: UI_Rescale replaces each public value with
 * its default multiplied by the DPI scale and truncated to an integer.
 */
namespace FontManagerClient.App_Code.UI
{
    public class Form_Main_PageOD_Layout
    {
        public static readonly string strName_PageOD_Content_Title_Label = "D_PageOD_Content_Title_Label";
        public static readonly string strName_PageOD_Content_OrderNumber_Label = "D_PageOD_Content_OrderNumber_Label";
        public static readonly string strName_PageOD_Content_AuthInterval_Label = "D_PageOD_Content_AuthInterval_Label";
        public static readonly string strName_PageOD_Content_AuthNum_Label = "D_PageOD_Content_AuthNum_Label";
        public static readonly string strName_PageOD_Content_ItemGroupFont_Label = "D_PageOD_Content_ItemGroupFont_Label";
        public static readonly string strName_PageOD_Content_Message_Label = "D_PageOD_Content_Message_Label";
        public static readonly string strName_PageOD_Ok_Button = "D_PageOD_Ok_Button";

        /// <summary>
        /// Fixed metrics at scale 1.0; UI_Rescale always starts from these, so repeated calls do
        /// not accumulate.
        /// </summary>
        private static readonly int int_PageOD_Content_Panel_Bottom_Default = 50;
        private static readonly int int_PageOD_Content_Title_Label_Left_Default = 20;
        private static readonly int int_PageOD_Content_Title_Label_Top_Default = 20;
        private static readonly int int_PageOD_Content_Message_Label_Right_Default = 10;
        private static readonly int int_PageOD_Content_Message_Label_Left_Default = 50;
        private static readonly int int_PageOD_Content_Message_Label_Top_Default = 60;
        /// <summary>
        /// The OK button defaults to 147 by 24, with right and bottom values of 30 and 15.
        /// </summary>
        private static readonly int int_PageOD_OkButton_Width_Default = 147;
        private static readonly int int_PageOD_OkButton_Height_Default = 24;
        private static readonly int int_PageOD_OkButton_Right_Default = 30;
        private static readonly int int_PageOD_OkButton_Bottom_Default = 15;

        /// <summary>
        /// The public copies begin equal to the defaults, so reads before UI_Rescale get unscaled
        /// sizes; the OK button fields are spelled Ok_Button here but OkButton in the defaults.
        /// </summary>
        public static int int_PageOD_Content_Panel_Bottom = int_PageOD_Content_Panel_Bottom_Default;
        public static int int_PageOD_Content_Title_Label_Left = int_PageOD_Content_Title_Label_Left_Default;
        public static int int_PageOD_Content_Title_Label_Top = int_PageOD_Content_Title_Label_Top_Default;
        public static int int_PageOD_Content_Message_Label_Right = int_PageOD_Content_Message_Label_Right_Default;
        public static int int_PageOD_Content_Message_Label_Left = int_PageOD_Content_Message_Label_Left_Default;
        public static int int_PageOD_Content_Message_Label_Top = int_PageOD_Content_Message_Label_Top_Default;
        public static int int_PageOD_Ok_Button_Width = int_PageOD_OkButton_Width_Default;
        public static int int_PageOD_Ok_Button_Height = int_PageOD_OkButton_Height_Default;
        public static int int_PageOD_Ok_Button_Right = int_PageOD_OkButton_Right_Default;
        public static int int_PageOD_Ok_Button_Bottom = int_PageOD_OkButton_Bottom_Default;


        /// <summary>
        /// Each call rewrites all ten public metrics; the name strings are left as they are.
        /// </summary>
        public static void UI_Rescale(float floatDpiScale)
        {
            // The content panel's bottom value becomes 75 at 1.5 and 62 at 1.25 (62.5 truncated).
            int_PageOD_Content_Panel_Bottom = (int)(int_PageOD_Content_Panel_Bottom_Default * floatDpiScale);
            int_PageOD_Content_Title_Label_Left = (int)(int_PageOD_Content_Title_Label_Left_Default * floatDpiScale);
            int_PageOD_Content_Title_Label_Top = (int)(int_PageOD_Content_Title_Label_Top_Default * floatDpiScale);
            int_PageOD_Content_Message_Label_Right = (int)(int_PageOD_Content_Message_Label_Right_Default * floatDpiScale);
            int_PageOD_Content_Message_Label_Left = (int)(int_PageOD_Content_Message_Label_Left_Default * floatDpiScale);
            int_PageOD_Content_Message_Label_Top = (int)(int_PageOD_Content_Message_Label_Top_Default * floatDpiScale);
            // 147 × 1.25 = 183.75 truncates to 183, while 24 × 1.25 is exactly 30, so at that
            // scale the button is 183 by 30.
            int_PageOD_Ok_Button_Width = (int)(int_PageOD_OkButton_Width_Default * floatDpiScale);
            int_PageOD_Ok_Button_Height = (int)(int_PageOD_OkButton_Height_Default * floatDpiScale);
            int_PageOD_Ok_Button_Right = (int)(int_PageOD_OkButton_Right_Default * floatDpiScale);
            int_PageOD_Ok_Button_Bottom = (int)(int_PageOD_OkButton_Bottom_Default * floatDpiScale);
        }
    }
}
