/*
 * Holds the fixed control names and the pixel sizes and offsets for a message-box style panel on
 * the main form. Each metric has a private readonly default and a public static copy that starts
 * equal to it. UI_Rescale overwrites every public copy with its default times a DPI scale factor.
 * Code that reads the public copies before UI_Rescale runs gets the unscaled defaults, and the
 * class itself places no controls.
 */
namespace FontManagerClient.App_Code.UI
{
    public class Form_Main_MsgBoxST_Layout
    {
        /// <summary>
        /// These name strings are readonly and are never touched by UI_Rescale.
        /// </summary>
        public static readonly string strName_MsgBoxST_Mask_Panel = "D_MsgBoxST_Mask_Panel";
        public static readonly string strName_MsgBoxST_Panel = "D_MsgBoxST_Panel";
        public static readonly string strName_MsgBoxST_Title_Label = "D_MsgBoxST_Title_Label";
        public static readonly string strName_MsgBoxST_Content_Panel = "D_MsgBoxST_Content_Panel";
        public static readonly string strName_MsgBoxST_Ok_Button = "D_MsgBoxST_Ok_Button";
        public static readonly string strName_MsgBoxST_Cancel_Button = "D_MsgBoxST_Cancel_Button";
        public static readonly string strName_MsgBoxST_Content_Description_Label = "D_MsgBoxST_Content_Description_Label";
        public static readonly string strName_MsgBoxST_Content_TestItem_TableLayoutPanel = "D_MsgBoxST_Content_TestItem_TableLayoutPanel";
        public static readonly string strName_MsgBoxST_Content_TestItem_Name_Label = "D_MsgBoxST_Content_TestItem_Name_Label";
        public static readonly string strName_MsgBoxST_Content_TestItem_Value_Label = "D_MsgBoxST_Content_TestItem_Value_Label";
        public static readonly string strName_MsgBoxST_Content_ErrorMsg_Label = "D_MsgBoxST_Content_ErrorMsg_Label";

        /// <summary>
        /// Defaults are the sizes at scale 1.0 and never change; only the public copies change,
        /// which keeps repeated rescaling from compounding.
        /// </summary>
        private static readonly int int_MsgBoxST_Panel_Width_Default = 400;
        private static readonly int int_MsgBoxST_Panel_Height_Default = 300;
        /// <summary>
        /// Public and writable: a value assigned here from outside is replaced the next time
        /// UI_Rescale runs.
        /// </summary>
        public static int int_MsgBoxST_Panel_Width = int_MsgBoxST_Panel_Width_Default;
        public static int int_MsgBoxST_Panel_Height = int_MsgBoxST_Panel_Height_Default;

        private static readonly int int_MsgBoxST_Title_Label_Left_Default = 20;
        private static readonly int int_MsgBoxST_Title_Label_Top_Default = 20;
        public static int int_MsgBoxST_Title_Label_Left = int_MsgBoxST_Title_Label_Left_Default;
        public static int int_MsgBoxST_Title_Label_Top = int_MsgBoxST_Title_Label_Top_Default;

        private static readonly int int_MsgBoxST_Ok_Button_AnchorRight_Default = 20;
        private static readonly int int_MsgBoxST_Ok_Button_AnchorBottom_Default = 20;
        private static readonly int int_MsgBoxST_Ok_Button_Width_Default = 80;
        private static readonly int int_MsgBoxST_Ok_Button_Height_Default = 24;
        /// <summary>
        /// The OK button's position is given only as right and bottom distances, both 20 at scale
        /// 1.0, plus its size.
        /// </summary>
        public static int int_MsgBoxST_Ok_Button_AnchorRight = int_MsgBoxST_Ok_Button_AnchorRight_Default;
        public static int int_MsgBoxST_Ok_Button_AnchorBottom = int_MsgBoxST_Ok_Button_AnchorBottom_Default;
        public static int int_MsgBoxST_Ok_Button_Width = int_MsgBoxST_Ok_Button_Width_Default;
        public static int int_MsgBoxST_Ok_Button_Height = int_MsgBoxST_Ok_Button_Height_Default;

        /// <summary>
        /// The Cancel button's horizontal offset is named relative rather than anchored, and it has
        /// two widths, State1 at 80 and State2 at 160; the code that reads them chooses which one
        /// applies.
        /// </summary>
        private static readonly int int_MsgBoxST_Cancel_Button_RelativelyRight_Default = 20;
        private static readonly int int_MsgBoxST_Cancel_Button_AnchorBottom_Default = 20;
        private static readonly int int_MsgBoxST_Cancel_Button_Width_State1_Default = 80;
        private static readonly int int_MsgBoxST_Cancel_Button_Width_State2_Default = 160;
        private static readonly int int_MsgBoxST_Cancel_Button_Height_Default = 24;
        public static int int_MsgBoxST_Cancel_Button_RelativelyRight = int_MsgBoxST_Cancel_Button_RelativelyRight_Default;
        public static int int_MsgBoxST_Cancel_Button_AnchorBottom = int_MsgBoxST_Cancel_Button_AnchorBottom_Default;
        public static int int_MsgBoxST_Cancel_Button_Width_State1 = int_MsgBoxST_Cancel_Button_Width_State1_Default;
        public static int int_MsgBoxST_Cancel_Button_Width_State2 = int_MsgBoxST_Cancel_Button_Width_State2_Default;
        public static int int_MsgBoxST_Cancel_Button_Height = int_MsgBoxST_Cancel_Button_Height_Default;



        /// <summary>
        /// The content panel has a fixed left edge, a right anchor offset, and top and bottom
        /// offsets named as relative; this class only stores the numbers.
        /// </summary>
        private static readonly int int_MsgBoxST_Content_Panel_Left_Default = 50;
        private static readonly int int_MsgBoxST_Content_Panel_RelativelyTop_Default = 20;
        private static readonly int int_MsgBoxST_Content_Panel_AnchorRight_Default = 40;
        private static readonly int int_MsgBoxST_Content_Panel_RelativelyBottom_Default = 10;
        public static int int_MsgBoxST_Content_Panel_Left = int_MsgBoxST_Content_Panel_Left_Default;
        public static int int_MsgBoxST_Content_Panel_RelativelyTop = int_MsgBoxST_Content_Panel_RelativelyTop_Default;
        public static int int_MsgBoxST_Content_Panel_AnchorRight = int_MsgBoxST_Content_Panel_AnchorRight_Default;
        public static int int_MsgBoxST_Content_Panel_RelativelyBottom = int_MsgBoxST_Content_Panel_RelativelyBottom_Default;


        /// <summary>
        /// These defaults and the table's Left default are zero, and zero times any scale stays
        /// zero.
        /// </summary>
        private static readonly int int_MsgBoxST_Content_Description_Label_Left_Default = 0;
        private static readonly int int_MsgBoxST_Content_Description_Label_Top_Default = 0;
        public static int int_MsgBoxST_Content_Description_Label_Left = int_MsgBoxST_Content_Description_Label_Left_Default;
        public static int int_MsgBoxST_Content_Description_Label_Top = int_MsgBoxST_Content_Description_Label_Top_Default;



        private static readonly int int_MsgBoxST_Content_Item_TableLayoutPanel_Left_Default = 0;
        private static readonly int int_MsgBoxST_Content_Item_TableLayoutPanel_RelativelyTop_Default = 20;
        /// <summary>
        /// Row height and second-column width scale like the other metrics: at 1.25 they become 37
        /// (37.5 truncated) and 125.
        /// </summary>
        private static readonly int int_MsgBoxST_Content_Item_TableLayoutPanel_RowHeight_Default = 30;
        private static readonly int int_MsgBoxST_Content_Item_TableLayoutPanel_Column2Width_Default = 100;
        public static int int_MsgBoxST_Content_Item_TableLayoutPanel_Left = int_MsgBoxST_Content_Item_TableLayoutPanel_Left_Default;
        public static int int_MsgBoxST_Content_Item_TableLayoutPanel_RelativelyTop = int_MsgBoxST_Content_Item_TableLayoutPanel_RelativelyTop_Default;
        public static int int_MsgBoxST_Content_Item_TableLayoutPanel_RowHeight = int_MsgBoxST_Content_Item_TableLayoutPanel_RowHeight_Default;
        public static int int_MsgBoxST_Content_Item_TableLayoutPanel_Column2Width = int_MsgBoxST_Content_Item_TableLayoutPanel_Column2Width_Default;




        /// <summary>
        /// Recomputes every public metric from its default rather than from its current value, so
        /// calling it twice with 1.5 gives the same result as calling it once, and calling it with
        /// 1.0 restores the defaults. The int cast truncates toward zero, so fractional pixels are
        /// dropped rather than rounded. The factor is not checked, and a scale of 0 sets every
        /// metric to 0.
        /// </summary>
        public static void UI_Rescale(float floatDpiScale)
        {
            // At scale 1.5 the panel becomes 600 by 450; at 1.25 it becomes 500 by 375.
            int_MsgBoxST_Panel_Width = (int)(int_MsgBoxST_Panel_Width_Default * floatDpiScale);
            int_MsgBoxST_Panel_Height = (int)(int_MsgBoxST_Panel_Height_Default * floatDpiScale);

            int_MsgBoxST_Title_Label_Left = (int)(int_MsgBoxST_Title_Label_Left_Default * floatDpiScale);
            int_MsgBoxST_Title_Label_Top = (int)(int_MsgBoxST_Title_Label_Top_Default * floatDpiScale);

            int_MsgBoxST_Ok_Button_AnchorRight = (int)(int_MsgBoxST_Ok_Button_AnchorRight_Default * floatDpiScale);
            int_MsgBoxST_Ok_Button_AnchorBottom = (int)(int_MsgBoxST_Ok_Button_AnchorBottom_Default * floatDpiScale);
            // The OK button is 80 by 24 at 1.0 and 100 by 30 at 1.25.
            int_MsgBoxST_Ok_Button_Width = (int)(int_MsgBoxST_Ok_Button_Width_Default * floatDpiScale);
            int_MsgBoxST_Ok_Button_Height = (int)(int_MsgBoxST_Ok_Button_Height_Default * floatDpiScale);

            int_MsgBoxST_Cancel_Button_RelativelyRight = (int)(int_MsgBoxST_Cancel_Button_RelativelyRight_Default * floatDpiScale);
            int_MsgBoxST_Cancel_Button_AnchorBottom = (int)(int_MsgBoxST_Cancel_Button_AnchorBottom_Default * floatDpiScale);
            int_MsgBoxST_Cancel_Button_Width_State1 = (int)(int_MsgBoxST_Cancel_Button_Width_State1_Default * floatDpiScale);
            int_MsgBoxST_Cancel_Button_Width_State2 = (int)(int_MsgBoxST_Cancel_Button_Width_State2_Default * floatDpiScale);
            int_MsgBoxST_Cancel_Button_Height = (int)(int_MsgBoxST_Cancel_Button_Height_Default * floatDpiScale);

            int_MsgBoxST_Content_Panel_Left = (int)(int_MsgBoxST_Content_Panel_Left_Default * floatDpiScale);
            int_MsgBoxST_Content_Panel_RelativelyTop = (int)(int_MsgBoxST_Content_Panel_RelativelyTop_Default * floatDpiScale);
            int_MsgBoxST_Content_Panel_AnchorRight = (int)(int_MsgBoxST_Content_Panel_AnchorRight_Default * floatDpiScale);
            int_MsgBoxST_Content_Panel_RelativelyBottom = (int)(int_MsgBoxST_Content_Panel_RelativelyBottom_Default * floatDpiScale);

            int_MsgBoxST_Content_Description_Label_Left = (int)(int_MsgBoxST_Content_Description_Label_Left_Default * floatDpiScale);
            int_MsgBoxST_Content_Description_Label_Top = (int)(int_MsgBoxST_Content_Description_Label_Top_Default * floatDpiScale);

            int_MsgBoxST_Content_Item_TableLayoutPanel_Left = (int)(int_MsgBoxST_Content_Item_TableLayoutPanel_Left_Default * floatDpiScale);
            int_MsgBoxST_Content_Item_TableLayoutPanel_RelativelyTop = (int)(int_MsgBoxST_Content_Item_TableLayoutPanel_RelativelyTop_Default * floatDpiScale);
            int_MsgBoxST_Content_Item_TableLayoutPanel_RowHeight = (int)(int_MsgBoxST_Content_Item_TableLayoutPanel_RowHeight_Default * floatDpiScale);
            int_MsgBoxST_Content_Item_TableLayoutPanel_Column2Width = (int)(int_MsgBoxST_Content_Item_TableLayoutPanel_Column2Width_Default * floatDpiScale);
        }
    }
}
