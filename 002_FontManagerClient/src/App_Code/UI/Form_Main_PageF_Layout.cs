/*
 * Holds the layout numbers and control names for one page of the main form as static state, and
 * rescales those numbers by a display scale factor. Each layout number has a private readonly
 * default and a public writable field that starts equal to it. UI_Rescale overwrites every public
 * field with its default times the factor, truncated to int. Because each result is computed from
 * the default and not from the field's current value, a second call replaces the earlier scaling
 * instead of compounding it. Code that reads the public fields before the first UI_Rescale call
 * gets the unscaled defaults, so the call has to come first for scaled sizes to apply.
 */
namespace FontManagerClient.App_Code.UI
{
    public class Form_Main_PageF_Layout
    {
        /// <summary>
        /// Public control name strings. UI_Rescale never touches them, so they are the same at
        /// every scale factor. Being static readonly, other classes can read them but cannot
        /// reassign them after type initialization.
        /// </summary>
        public static readonly string strName_PageF_Footer_PageBar_PageNum_Item_Label = "D_PageF_Footer_PageBar_PageNum_Item_PageLabel";
        public static readonly string strName_PageF_ContentD1_Item_Panel = "D_PageF_ContentD1_Item_Panel";
        public static readonly string strName_PageF_ContentD1_Item_Name_Label = "D_PageF_ContentD1_Item_NameLabel";
        public static readonly string strName_PageF_Content_Item_Panel = "D_PageF_Content_Item_Panel";
        public static readonly string strName_PageF_Content_Item_Signal_Panel = "D_PageF_Content_Item_SignalPanel";
        public static readonly string strName_PageF_Content_Item_FontName_Label = "D_PageF_Content_Item_FontNameLabel";
        public static readonly string strName_PageF_Content_Item_FontDetail_Label = "D_PageF_Content_Item_DetailLabel";
        public static readonly string strName_PageF_Content_Item_DetailExpandButton_Panel = "D_PageF_Content_Item_DetailButtonPanel";
        public static readonly string strName_PageF_Content_Item_FontPreviewBox_Panel = "D_PageF_Content_Item_FontPreviewBox_Panel";
        public static readonly string strName_PageF_Content_Item_FontPreviewBox_PreviewPic_Panel = "D_PageF_Content_Item_FontPreviewBox_FontPreviewPanel";

        /// <summary>
        /// Unscaled defaults, private and readonly so they never change. UI_Rescale always
        /// multiplies these and never the public fields, which is what keeps repeated rescaling
        /// from drifting.
        /// </summary>
        private static readonly int int_PageF_Footer_PageBar_Panel_AnchorRight_Default = 10;

        private static readonly int int_PageF_ContentD1_Item_Name_Label_Left_Default = 10;
        private static readonly int int_PageF_ContentD1_Item_Name_Label_Width_Default = 200;

        /// <summary>
        /// Item panel height default. With a factor of 1.25, UI_Rescale gives (int)(122 * 1.25) =
        /// (int)152.5 = 152, because the cast drops the fraction rather than rounding it.
        /// </summary>
        private static readonly int int_PageF_Content_Item_Panel_Height_Default = 122;
        private static readonly int int_PageF_Content_Item_Signal_Panel_Width_Default = 20;
        private static readonly int int_PageF_Content_Item_Signal_Panel_Height_Default = 20;
        private static readonly int int_PageF_Content_Item_Signal_Panel_Left_Default = 20;
        private static readonly int int_PageF_Content_Item_Signal_Panel_Top_Default = 20;
        private static readonly int int_PageF_Content_Item_FontName_Label_Left_Default = 40;
        private static readonly int int_PageF_Content_Item_FontName_Label_Top_Default = 20;
        /// <summary>
        /// Defaults named RelativeLeft are scaled exactly like the absolute Left values. The
        /// scaling step does nothing to combine them with any other position.
        /// </summary>
        private static readonly int int_PageF_Content_Item_FontDetail_Label_RelativeLeft_Default = 10;
        private static readonly int int_PageF_Content_Item_FontDetail_Label_Top_Default = 20;
        private static readonly int int_PageF_Content_Item_DetailExpandButton_Panel_Width_Default = 20;
        private static readonly int int_PageF_Content_Item_DetailExpandButton_Panel_Height_Default = 20;
        private static readonly int int_PageF_Content_Item_DetailExpandButton_Panel_RelativeLeft_Default = 10;
        private static readonly int int_PageF_Content_Item_DetailExpandButton_Panel_Top_Default = 20;

        /// <summary>
        /// The preview mask is described by Left, Right, Top and Height rather than by a width.
        /// UI_Rescale scales each of the four on its own.
        /// </summary>
        private static readonly int int_PageF_Content_Item_PreviewMask_Panel_Left_Default = 40;
        private static readonly int int_PageF_Content_Item_PreviewMask_Panel_Right_Default = 10;
        private static readonly int int_PageF_Content_Item_PreviewMask_Panel_Top_Default = 50;
        private static readonly int int_PageF_Content_Item_PreviewMask_Panel_Height_Default = 70;
        /// <summary>
        /// Two alternative widths for the preview picture panel, one for each mode named in the
        /// field. At a factor of 1.5 they become 1500 and 900, which keeps their ratio exactly.
        /// With factors that leave fractions, truncation can shift either result down by one.
        /// </summary>
        private static readonly int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_RegularModeWidth_Default = 1000;
        private static readonly int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_UnavailableModeWidth_Default = 600;
        private static readonly int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Height_Default = 70;
        /// <summary>
        /// These zero defaults stay zero at every scale factor, because 0 times any factor is 0.
        /// </summary>
        private static readonly int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Left_Default = 0;
        private static readonly int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Top_Default = 0;

        /// <summary>
        /// 缩放设定值
        /// </summary>
        public static int int_PageF_Footer_PageBar_Panel_AnchorRight = int_PageF_Footer_PageBar_Panel_AnchorRight_Default;

        /// <summary>
        /// Current values, read by layout code. They are public and writable, but any assignment
        /// from outside lasts only until the next UI_Rescale call, which overwrites every one of
        /// them.
        /// </summary>
        public static int int_PageF_ContentD1_Item_Name_Label_Left = int_PageF_ContentD1_Item_Name_Label_Left_Default;
        public static int int_PageF_ContentD1_Item_Name_Label_Width = int_PageF_ContentD1_Item_Name_Label_Width_Default;

        public static int int_PageF_Content_Item_Panel_Height = int_PageF_Content_Item_Panel_Height_Default;
        public static int int_PageF_Content_Item_Signal_Panel_Width = int_PageF_Content_Item_Signal_Panel_Width_Default;
        public static int int_PageF_Content_Item_Signal_Panel_Height = int_PageF_Content_Item_Signal_Panel_Height_Default;
        public static int int_PageF_Content_Item_Signal_Panel_Left = int_PageF_Content_Item_Signal_Panel_Left_Default;
        public static int int_PageF_Content_Item_Signal_Panel_Top = int_PageF_Content_Item_Signal_Panel_Top_Default;
        public static int int_PageF_Content_Item_FontName_Label_Left = int_PageF_Content_Item_FontName_Label_Left_Default;
        public static int int_PageF_Content_Item_FontName_Label_Top = int_PageF_Content_Item_FontName_Label_Top_Default;
        public static int int_PageF_Content_Item_FontDetail_Label_RelativeLeft = int_PageF_Content_Item_FontDetail_Label_RelativeLeft_Default;
        public static int int_PageF_Content_Item_FontDetail_Label_Top = int_PageF_Content_Item_FontDetail_Label_Top_Default;
        public static int int_PageF_Content_Item_DetailExpandButton_Panel_Width = int_PageF_Content_Item_DetailExpandButton_Panel_Width_Default;
        public static int int_PageF_Content_Item_DetailExpandButton_Panel_Height = int_PageF_Content_Item_DetailExpandButton_Panel_Height_Default;
        public static int int_PageF_Content_Item_DetailExpandButton_Panel_RelativeLeft = int_PageF_Content_Item_DetailExpandButton_Panel_RelativeLeft_Default;
        public static int int_PageF_Content_Item_DetailExpandButton_Panel_Top = int_PageF_Content_Item_DetailExpandButton_Panel_Top_Default;

        public static int int_PageF_Content_Item_PreviewMask_Panel_Left = int_PageF_Content_Item_PreviewMask_Panel_Left_Default;
        public static int int_PageF_Content_Item_PreviewMask_Panel_Right = int_PageF_Content_Item_PreviewMask_Panel_Right_Default;
        public static int int_PageF_Content_Item_PreviewMask_Panel_Top = int_PageF_Content_Item_PreviewMask_Panel_Top_Default;
        public static int int_PageF_Content_Item_PreviewMask_Panel_Height = int_PageF_Content_Item_PreviewMask_Panel_Height_Default;
        public static int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_RegularModeWidth = int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_RegularModeWidth_Default;
        public static int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_UnavailableModeWidth = int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_UnavailableModeWidth_Default;
        public static int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Height = int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Height_Default;
        public static int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Left = int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Left_Default;
        public static int int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Top = int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Top_Default;

        /// <summary>
        /// 缩放。
        /// </summary>
        public static void UI_Rescale(float floatDpiScale)
        {
            // Every line here follows the same pattern: the default times the factor, then an int
            // cast that truncates toward zero. A factor of 1.0 restores the defaults exactly and a
            // factor of 0 sets everything to 0. The argument is not checked, so a negative factor
            // gives negative values, for example (int)(10 * -1.25) = -12.
            int_PageF_Footer_PageBar_Panel_AnchorRight = (int)(int_PageF_Footer_PageBar_Panel_AnchorRight_Default * floatDpiScale);

            int_PageF_ContentD1_Item_Name_Label_Left = (int)(int_PageF_ContentD1_Item_Name_Label_Left_Default * floatDpiScale);
            int_PageF_ContentD1_Item_Name_Label_Width = (int)(int_PageF_ContentD1_Item_Name_Label_Width_Default * floatDpiScale);

            // Item-level sizes and offsets are each scaled independently from their own default,
            // so truncation losses do not add up across them. At 1.25 the signal panel becomes 25
            // wide at left 25, and the font name label left becomes 50.
            int_PageF_Content_Item_Panel_Height = (int)(int_PageF_Content_Item_Panel_Height_Default * floatDpiScale);
            int_PageF_Content_Item_Signal_Panel_Width = (int)(int_PageF_Content_Item_Signal_Panel_Width_Default * floatDpiScale);
            int_PageF_Content_Item_Signal_Panel_Height = (int)(int_PageF_Content_Item_Signal_Panel_Height_Default * floatDpiScale);
            int_PageF_Content_Item_Signal_Panel_Left = (int)(int_PageF_Content_Item_Signal_Panel_Left_Default * floatDpiScale);
            int_PageF_Content_Item_Signal_Panel_Top = (int)(int_PageF_Content_Item_Signal_Panel_Top_Default * floatDpiScale);
            int_PageF_Content_Item_FontName_Label_Left = (int)(int_PageF_Content_Item_FontName_Label_Left_Default * floatDpiScale);
            int_PageF_Content_Item_FontName_Label_Top = (int)(int_PageF_Content_Item_FontName_Label_Top_Default * floatDpiScale);
            int_PageF_Content_Item_FontDetail_Label_RelativeLeft = (int)(int_PageF_Content_Item_FontDetail_Label_RelativeLeft_Default * floatDpiScale);
            int_PageF_Content_Item_FontDetail_Label_Top = (int)(int_PageF_Content_Item_FontDetail_Label_Top_Default * floatDpiScale);
            int_PageF_Content_Item_DetailExpandButton_Panel_Width = (int)(int_PageF_Content_Item_DetailExpandButton_Panel_Width_Default * floatDpiScale);
            int_PageF_Content_Item_DetailExpandButton_Panel_Height = (int)(int_PageF_Content_Item_DetailExpandButton_Panel_Height_Default * floatDpiScale);
            int_PageF_Content_Item_DetailExpandButton_Panel_RelativeLeft = (int)(int_PageF_Content_Item_DetailExpandButton_Panel_RelativeLeft_Default * floatDpiScale);
            int_PageF_Content_Item_DetailExpandButton_Panel_Top = (int)(int_PageF_Content_Item_DetailExpandButton_Panel_Top_Default * floatDpiScale);

            // The preview mask values are assigned in the order Right, Height, Left, Top rather
            // than in declaration order. The order has no effect, because no line reads a field
            // that another line writes.
            int_PageF_Content_Item_PreviewMask_Panel_Right = (int)(int_PageF_Content_Item_PreviewMask_Panel_Right_Default * floatDpiScale);
            int_PageF_Content_Item_PreviewMask_Panel_Height = (int)(int_PageF_Content_Item_PreviewMask_Panel_Height_Default * floatDpiScale);
            int_PageF_Content_Item_PreviewMask_Panel_Left = (int)(int_PageF_Content_Item_PreviewMask_Panel_Left_Default * floatDpiScale);
            int_PageF_Content_Item_PreviewMask_Panel_Top = (int)(int_PageF_Content_Item_PreviewMask_Panel_Top_Default * floatDpiScale);
            // At 1.75 the regular and unavailable widths become 1750 and 1050. The 70 height gives
            // 122.5 at that factor and is cut to 122.
            int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_RegularModeWidth = (int)(int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_RegularModeWidth_Default * floatDpiScale);
            int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_UnavailableModeWidth = (int)(int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_UnavailableModeWidth_Default * floatDpiScale);
            int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Height = (int)(int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Height_Default * floatDpiScale);
            int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Left = (int)(int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Left_Default * floatDpiScale);
            // With defaults of 0, the Left and Top assignments yield 0 for every factor.
            int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Top = (int)(int_PageF_Content_Item_PreviewMask_PreviewPic_Panel_Top_Default * floatDpiScale);
        }
    }
}
