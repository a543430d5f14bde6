namespace FontManagerClient.App_Code.UI
{
    /// <summary>
    /// Holds control names and pixel sizes for the MsgBoxPC overlay (the band shown while the
    /// program closes); each public size starts at its 96-DPI default and is overwritten by
    /// UI_Rescale.
    /// </summary>
    public class Form_Main_MsgBoxPC_Layout
    {
        public static readonly string strName_MsgBoxPC_Mask_Panel = "D_MsgBoxPC_Mask_Panel";
        public static readonly string strName_MsgBoxPC_Panel = "D_MsgBoxPC_Panel";
        public static readonly string strName_MsgBoxPC_Icon_Panel = "D_MsgBoxPC_Icon_Panel";
        public static readonly string strName_MsgBoxPC_Title_Label = "D_MsgBoxPC_Title_Label";

        private static readonly int int_MsgBoxPC_Panel_Height_Default = 200;
        public static int int_MsgBoxPC_Panel_Height = int_MsgBoxPC_Panel_Height_Default;

        /// <summary>
        /// The icon sits above the band's centre line and the title below it; the biases are the
        /// offsets from the centred position.
        /// </summary>
        private static readonly int int_MsgBoxPC_Icon_Panel_Width_Default = 64;
        private static readonly int int_MsgBoxPC_Icon_Panel_Height_Default = 64;
        private static readonly int int_MsgBoxPC_Icon_Panel_VerticalAlignBias_Default = -30;
        public static int int_MsgBoxPC_Icon_Panel_Width = int_MsgBoxPC_Icon_Panel_Width_Default;
        public static int int_MsgBoxPC_Icon_Panel_Height = int_MsgBoxPC_Icon_Panel_Height_Default;
        public static int int_MsgBoxPC_Icon_Panel_VerticalAlignBias = int_MsgBoxPC_Icon_Panel_VerticalAlignBias_Default;

        private static readonly int int_MsgBoxPC_Title_Label_VerticalAlignBias_Default = 40;
        public static int int_MsgBoxPC_Title_Label_VerticalAlignBias = int_MsgBoxPC_Title_Label_VerticalAlignBias_Default;

        /// <summary>
        /// Recomputes every size from its readonly default, so calling it again does not compound.
        /// </summary>
        public static void UI_Rescale(float floatDpiScale)
        {
            int_MsgBoxPC_Panel_Height = (int)(int_MsgBoxPC_Panel_Height_Default * floatDpiScale);
            int_MsgBoxPC_Icon_Panel_Width = (int)(int_MsgBoxPC_Icon_Panel_Width_Default * floatDpiScale);
            int_MsgBoxPC_Icon_Panel_Height = (int)(int_MsgBoxPC_Icon_Panel_Height_Default * floatDpiScale);
            int_MsgBoxPC_Icon_Panel_VerticalAlignBias = (int)(int_MsgBoxPC_Icon_Panel_VerticalAlignBias_Default * floatDpiScale);
            int_MsgBoxPC_Title_Label_VerticalAlignBias = (int)(int_MsgBoxPC_Title_Label_VerticalAlignBias_Default * floatDpiScale);
        }
    }
}
