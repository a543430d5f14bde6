/*
 * Holds the control names and pixel layout values for the item panels on page O of the main form.
 * Each layout value has a private read-only default and a public field that starts equal to it.
 * UI_Rescale recomputes every public field from its default for a given DPI scale factor, so
 * layout code should read the public fields after rescaling.
 */
namespace FontManagerClient.App_Code.UI
{
    public class Form_Main_PageO_Layout
    {
        /// <summary>
        /// Control name of each item's panel. Code that builds the controls and code that looks
        /// them up by name must use these same strings.
        /// </summary>
        public static readonly string strName_PageO_Content_Item_Panel = "D_PageO_Content_Item_Panel";

        /// <summary>
        /// Names of the item's title, note and summary labels and of its activate button.
        /// </summary>
        public static readonly string strName_PageO_Content_Item_Title_Label = "D_PageO_Content_Item_Title_Label";
        public static readonly string strName_PageO_Content_Item_Note_Label = "D_PageO_Content_Item_Note_Label";
        public static readonly string strName_PageO_Content_Item_Summary_Label = "D_PageO_Content_Item_Summary_Label";
        public static readonly string strName_PageO_Content_Item_Activate_Button = "D_PageO_Content_Item_Activate_Button";

        /// <summary>
        /// Each detail row of an item has a Name label and a Value label, paired by a shared
        /// prefix.
        /// </summary>
        public static readonly string strName_PageO_Content_Item_ItemGroupName_Name_Label = "D_PageO_Content_Item_ItemGroupName_Name_Label";
        public static readonly string strName_PageO_Content_Item_ItemGroupName_Value_Label = "D_PageO_Content_Item_ItemGroupName_Value_Label";
        public static readonly string strName_PageO_Content_Item_FontList_Name_Label = "D_PageO_Content_Item_FontList_Name_Label";
        public static readonly string strName_PageO_Content_Item_FontList_Value_Label = "D_PageO_Content_Item_FontList_Value_Label";
        public static readonly string strName_PageO_Content_Item_AuthMode_Name_Label = "D_PageO_Content_Item_AuthMode_Name_Label";
        public static readonly string strName_PageO_Content_Item_AuthMode_Value_Label = "D_PageO_Content_Item_AuthMode_Value_Label";
        public static readonly string strName_PageO_Content_Item_AuthDeviceNum_Name_Label = "D_PageO_Content_Item_AuthDeviceNum_Name_Label";
        public static readonly string strName_PageO_Content_Item_AuthDeviceNum_Value_Label = "D_PageO_Content_Item_AuthDeviceNum_Value_Label";
        public static readonly string strName_PageO_Content_Item_UnusedDeviceNum_Name_Label = "D_PageO_Content_Item_UnusedDeviceNum_Name_Label";
        public static readonly string strName_PageO_Content_Item_UnusedDeviceNum_Value_Label = "D_PageO_Content_Item_UnusedDeviceNum_Value_Label";

        /// <summary>
        /// Unscaled sizes in pixels, used as the base for every rescale.
        /// </summary>
        private static readonly int int_PageO_Content_Item_Left_Default = 40;
        private static readonly int int_PageO_Content_Item_Padding_Default = 15;
        private static readonly int int_PageO_Content_Item_LinePadding_Default = 3;
        private static readonly int int_PageO_Content_Item_Height_Default = 110;
        private static readonly int int_PageO_Content_Item_Title_Label_Left_Default = 30;
        private static readonly int int_PageO_Content_Item_Summary_Label_Left_Default = 30;
        private static readonly int int_PageO_Content_Item_Activate_Button_Width_Default = 147;
        private static readonly int int_PageO_Content_Item_Activate_Button_Height_Default = 24;
        private static readonly int int_PageO_Content_Item_Activate_Button_Right_Default = 20;
        private static readonly int int_PageO_Content_Item_Activate_Button_Top_Default = 70;

        /// <summary>
        /// Current sizes read by the layout code. They equal the defaults until UI_Rescale runs.
        /// </summary>
        public static int int_PageO_Content_Item_Left = int_PageO_Content_Item_Left_Default;
        public static int int_PageO_Content_Item_Padding = int_PageO_Content_Item_Padding_Default;
        public static int int_PageO_Content_Item_LinePadding = int_PageO_Content_Item_LinePadding_Default;
        public static int int_PageO_Content_Item_Height = int_PageO_Content_Item_Height_Default;
        public static int int_PageO_Content_Item_Title_Label_Left = int_PageO_Content_Item_Title_Label_Left_Default;
        public static int int_PageO_Content_Item_Summary_Label_Left = int_PageO_Content_Item_Summary_Label_Left_Default;
        public static int int_PageO_Content_Item_Activate_Button_Width = int_PageO_Content_Item_Activate_Button_Width_Default;
        public static int int_PageO_Content_Item_Activate_Button_Height = int_PageO_Content_Item_Activate_Button_Height_Default;
        public static int int_PageO_Content_Item_Activate_Button_Right = int_PageO_Content_Item_Activate_Button_Right_Default;
        public static int int_PageO_Content_Item_Activate_Button_Top = int_PageO_Content_Item_Activate_Button_Top_Default;
        
		/// <summary>
		/// Each value is its default times the scale, truncated toward zero. With a scale of 1.25,
		/// the item height 110 becomes 137, the padding 15 becomes 18 and the button width 147
		/// becomes 183. Because every call starts from the defaults, repeated calls do not
		/// compound.
		/// </summary>
		public static void UI_Rescale(float floatDpiScale)
		{
            int_PageO_Content_Item_Left = (int)(int_PageO_Content_Item_Left_Default * floatDpiScale);
            int_PageO_Content_Item_Padding = (int)(int_PageO_Content_Item_Padding_Default * floatDpiScale);
            int_PageO_Content_Item_LinePadding = (int)(int_PageO_Content_Item_LinePadding_Default * floatDpiScale);
            int_PageO_Content_Item_Height = (int)(int_PageO_Content_Item_Height_Default * floatDpiScale);
            int_PageO_Content_Item_Title_Label_Left = (int)(int_PageO_Content_Item_Title_Label_Left_Default * floatDpiScale);
            int_PageO_Content_Item_Summary_Label_Left = (int)(int_PageO_Content_Item_Summary_Label_Left_Default * floatDpiScale);
            int_PageO_Content_Item_Activate_Button_Width = (int)(int_PageO_Content_Item_Activate_Button_Width_Default * floatDpiScale);
            int_PageO_Content_Item_Activate_Button_Height = (int)(int_PageO_Content_Item_Activate_Button_Height_Default * floatDpiScale);
            int_PageO_Content_Item_Activate_Button_Right = (int)(int_PageO_Content_Item_Activate_Button_Right_Default * floatDpiScale);
            int_PageO_Content_Item_Activate_Button_Top = (int)(int_PageO_Content_Item_Activate_Button_Top_Default * floatDpiScale);
            
		}
    }
}
