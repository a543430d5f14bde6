/*
 * Keeps the Page S name strings and the pixel sizes and offsets used for its layout. Each size has
 * a private readonly base value for 96 dpi and a public static current value that starts out equal
 * to it. UI_Rescale rewrites every current value as its base multiplied by the given scale and
 * truncated to int, always starting from the base, so calls do not compound and a scale of 1.0
 * brings back the defaults. The name strings are never touched by the rescale. Anything that reads
 * the current values gets whatever the most recent UI_Rescale call, or a direct assignment, left
 * there.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ServiceModel.Web;

using FontManagerClient.Properties;

namespace FontManagerClient.App_Code.UI
{
    /// <summary>
    /// UI Layout Constants for Page S
    /// </summary>
    public class Form_Main_PageS_Layout
    {
        // Constants

        // D_PageS_Content1_Panel
        public static readonly string strName_PageS_Content1_Panel = "D_PageS_Content1_Panel";
        // D_PageS_Content1_Title_Panel
        public static readonly string strName_PageS_Content1_Title_Panel = "D_PageS_Content1_Title_Panel";

        // D_PageS_Content2_Panel
        public static readonly string strName_PageS_Content2_Panel = "D_PageS_Content2_Panel";
        // D_PageS_Content2_Title_Panel
        public static readonly string strName_PageS_Content2_Title_Panel = "D_PageS_Content2_Title_Panel";
        // D_PageS_Content2_Keyword_Panel
        public static readonly string strName_PageS_Content2_Keyword_Panel = "D_PageS_Content2_Keyword_Panel";
        // D_PageS_Content2_Keyword_Input_TextBox
        public static readonly string strName_PageS_Content2_Keyword_Input_TextBox = "D_PageS_Content2_Keyword_InputArea_TextBox";
        // D_PageS_Content2_Keyword_SearchButton_Panel
        public static readonly string strName_PageS_Content2_Keyword_SearchButton_Panel = "D_PageS_Content2_kwyword_SearchButton_Panel";
        // D_PageS_Content2_FuzzyButton_Panel
        public static readonly string strName_PageS_Content2_FuzzyButton_Panel = "D_PageS_Content2_FuzzyButton_Panel";
        // D_PageS_Content2_Title2_Panel
        public static readonly string strName_PageS_Content2_Title2_Panel = "D_PageS_Content2_Title2_Panel";
        // D_PageS_Content2_CharCode_Panel
        public static readonly string strName_PageS_Content2_CharCode_Panel = "D_PageS_Content2_CharCode_Panel";
        // D_PageS_Content2_CharCode_InputArea_TextBox
        public static readonly string strName_PageS_Content2_CharCode_InputArea_TextBox = "D_PageS_Content2_CharCode_InputArea_TextBox";
        // D_PageS_Content2_CharCode_HexCode_Label
        public static readonly string strName_PageS_Content2_CharCode_HexCode_Label = "D_PageS_Content2_CharCode_HexCode_Label";

        // D_PageS_Content3_Panel
        public static readonly string strName_PageS_Content3_Panel = "D_PageS_Content3_Panel";
        // D_PageS_Content3_Splitter_Panel
        public static readonly string strName_PageS_Content3_Splitter_Panel = "D_PageS_Content3_SplitterPanel";

        // D_PageS_Content4_Panel
        public static readonly string strName_PageS_Content4_Panel = "D_PageS_Content4_Panel";
        // D_PageS_Content4_Line1_Title_Panel
        public static readonly string strName_PageS_Content4_Line1_Title_Panel = "D_PageS_Content4_Line1_Title_Panel";
        // D_PageS_Content4_Line1_SerifButton_Panel
        public static readonly string strName_PageS_Content4_Line1_SerifButton_Panel = "D_PageS_Content4_Line1_SerifButton_Panel";
        // D_PageS_Content4_Line1_SansSerifButton_Panel
        public static readonly string strName_PageS_Content4_Line1_SansSerifButton_Panel = "D_PageS_Content4_Line1_SansSerifButton_Panel";
        // D_PageS_Content4_Line1_RoundButton_Panel
        public static readonly string strName_PageS_Content4_Line1_RoundButton_Panel = "D_PageS_Content4_Line1_RoundButton_Panel";
        // D_PageS_Content4_Line1_CaligraphyButton_Panel
        public static readonly string strName_PageS_Content4_Line1_CaligraphyButton_Panel = "D_PageS_Content4_Line1_CaligraphyButton_Panel";
        // D_PageS_Content4_Line1_DecorativeButton_Panel
        public static readonly string strName_PageS_Content4_Line1_DecorativeButton_Panel = "D_PageS_Content4_Line1_DecorativeButton_Panel";
        // D_PageS_Content4_Line2_Title_Panel
        public static readonly string strName_PageS_Content4_Line2_Title_Panel = "D_PageS_Content4_Line2_Title_Panel";
        // D_PageS_Content4_Line2_TraditionalChineseButton_Panel
        public static readonly string strName_PageS_Content4_Line2_TraditionalChineseButton_Panel = "D_PageS_Content4_Line2_TraditionalChineseButton_Panel";
        // D_PageS_Content4_Line2_SimplifiedChineseButton_Panel
        public static readonly string strName_PageS_Content4_Line2_SimplifiedChineseButton_Panel = "D_PageS_Content4_Line2_SimplifiedChineseButton_Panel";
        // D_PageS_Content4_Line2_JapaneseButton_Panel
        public static readonly string strName_PageS_Content4_Line2_JapaneseButton_Panel = "D_PageS_Content4_Line2_JapaneseButton_Panel";
        // D_PageS_Content4_Line2_KoreanButton_Panel
        public static readonly string strName_PageS_Content4_Line2_KoreanButton_Panel = "D_PageS_Content4_Line2_KoreanButton_Panel";
        // D_PageS_Content4_Line2_LatinButton_Panel
        public static readonly string strName_PageS_Content4_Line2_LatinButton_Panel = "D_PageS_Content4_Line2_LatinButton_Panel";
        // D_PageS_Content4_Line2_ComplexScriptButton_Panel
        public static readonly string strName_PageS_Content4_Line2_ComplexScriptButton_Panel = "D_PageS_Content4_Line2_ComplexScriptButton_Panel";
        // D_PageS_Content4_Line3_Title_Panel
        public static readonly string strName_PageS_Content4_Line3_Title_Panel = "D_PageS_Content4_Line3_Title_Panel";
        // D_PageS_Content4_Line3_ThinButton_Panel
        public static readonly string strName_PageS_Content4_Line3_ThinButton_Panel = "D_PageS_Content4_Line3_ThinButton_Panel";
        // D_PageS_Content4_Line3_RegularButton_Panel
        public static readonly string strName_PageS_Content4_Line3_RegularButton_Panel = "D_PageS_Content4_Line3_RegularButton_Panel";
        // D_PageS_Content4_Line3_BoldButton_Panel
        public static readonly string strName_PageS_Content4_Line3_BoldButton_Panel = "D_PageS_Content4_Line3_BoldButton_Panel";
        // D_PageS_Content4_Line3_BlackButton_Panel
        public static readonly string strName_PageS_Content4_Line3_BlackButton_Panel = "D_PageS_Content4_Line3_BlackButton_Panel";
        // D_PageS_Content4_Line4_Title_Panel
        public static readonly string strName_PageS_Content4_Line4_Title_Panel = "D_PageS_Content4_Line4_Title_Panel";
        // D_PageS_Content4_Line4_PosterButton_Panel
        public static readonly string strName_PageS_Content4_Line4_PosterButton_Panel = "D_PageS_Content4_Line4_PosterButton_Panel";
        // D_PageS_Content4_Line4_DisplayButton_Panel
        public static readonly string strName_PageS_Content4_Line4_DisplayButton_Panel = "D_PageS_Content4_Line4_DisplayButton_Panel";
        // D_PageS_Content4_Line4_TextButton_Panel
        public static readonly string strName_PageS_Content4_Line4_TextButton_Panel = "D_PageS_Content4_Line4_TextButton_Panel";

        // D_PageS_Content5_Panel
        public static readonly string strName_PageS_Content5_Panel = "D_PageS_Content5_Panel";
        // D_PageS_Content5_Warning_Label
        public static readonly string strName_PageS_Content5_Warning_Label = "D_PageS_Content5_Warning_Label";
        // D_PageS_Content5_GoButton_Panel
        public static readonly string strName_PageS_Content5_GoButton_Panel = "D_PageS_Content5_GoButton_Panel";
        // D_PageS_Content5_ResetButton_Panel
        public static readonly string strName_PageS_Content5_ResetButton_Panel = "D_PageS_Content5_ResetButton_Panel";
        // D_PageS_Content5_HomeButton_Panel
        public static readonly string strName_PageS_Content5_HomeButton_Panel = "D_PageS_Content5_HomeButton_Panel";

        // Default Geometric Value. ( Constant )
        // Default number when Dpi is 96.
        private static readonly int int_PageS_Content1_Panel_Height_Default = 52;
        /// <summary>
        /// The base values are set once during type initialization and only read afterwards.
        /// UI_Rescale computes from them every time, so the current values never carry over
        /// truncation from an earlier scale.
        /// </summary>
        private static readonly int int_PageS_Content1_Title_Panel_Width_Default = 788;

        /// <summary>
        /// An offset rather than a size, but scaled by the same factor: 13 gives 16 at 1.25 (16.25
        /// truncated) and 19 at 1.5 (19.5 truncated).
        /// </summary>
        private static readonly int int_PageS_Content2_Panel_RelativeTop_Default = 13;
        private static readonly int int_PageS_Content2_Panel_Height_Default = 59;
        /// <summary>
        /// At scale 1.0 the five Content2 widths (159, 222, 111, 85, 210) add to 787. Each is
        /// truncated on its own, so at 1.25 they become 198, 277, 138, 106 and 262, adding to 981,
        /// while 787 scaled in one step would give 983.
        /// </summary>
        private static readonly int int_PageS_Content2_Title_Panel_Width_Default = 159;
        private static readonly int int_PageS_Content2_Keyword_Panel_Width_Default = 222;
        /// <summary>
        /// The three input-box offsets scale independently: at 1.5, left 15 becomes 22 (22.5
        /// truncated), right 40 becomes 60 and top 20 becomes 30.
        /// </summary>
        private static readonly int int_PageS_Content2_Keyword_InputArea_TextBox_Left_Default = 15;
        private static readonly int int_PageS_Content2_Keyword_InputArea_TextBox_Right_Default = 40;
        private static readonly int int_PageS_Content2_Keyword_InputArea_TextBox_Top_Default = 20;
        /// <summary>
        /// Width and height share the base 27 and the same expression, so the search button stays
        /// square at every scale: 33 at 1.25 (33.75 truncated) and 40 at 1.5 (40.5 truncated).
        /// </summary>
        private static readonly int int_PageS_Content2_Keyword_SearchButton_Panel_Width_Default = 27;
        private static readonly int int_PageS_Content2_Keyword_SearchButton_Panel_Height_Default = 27;
        /// <summary>
        /// Small offsets lose the largest share to truncation: 5 gives 6 at 1.25 (6.25) and 7 at
        /// 1.5 (7.5).
        /// </summary>
        private static readonly int int_PageS_Content2_Keyword_SearchButton_Panel_RelativeRight_Default = 5;
        private static readonly int int_PageS_Content2_Keyword_SearchButton_Panel_Top_Default = 16;
        private static readonly int int_PageS_Content2_FuzzyButton_Panel_Width_Default = 111;
        private static readonly int int_PageS_Content2_Title2_Panel_Width_Default = 85;
        private static readonly int int_PageS_Content2_CharCode_Panel_Width_Default = 210;
        /// <summary>
        /// At 1.25 the CharCode input box values 6, 180 and 20 become 7 (7.5 truncated), 225 and
        /// 25.
        /// </summary>
        private static readonly int int_PageS_Content2_CharCode_InputArea_TextBox_Left_Default = 6;
        private static readonly int int_PageS_Content2_CharCode_InputArea_TextBox_Right_Default = 180;
        private static readonly int int_PageS_Content2_CharCode_InputArea_TextBox_Top_Default = 20;
        /// <summary>
        /// At 1.5 the HexCode label values 110, 45 and 21 become 165, 67 (67.5 truncated) and 31
        /// (31.5 truncated).
        /// </summary>
        private static readonly int int_PageS_Content2_CharCode_HexCode_Label_Left_Default = 110;
        private static readonly int int_PageS_Content2_CharCode_HexCode_Label_Right_Default = 45;
        private static readonly int int_PageS_Content2_CharCode_HexCode_Label_Top_Default = 21;

        /// <summary>
        /// The Content3 splitter width shares the base 788 with the Content1 title panel width.
        /// Both are rescaled by the same expression, so the two stay equal at any scale, for
        /// example 985 at 1.25.
        /// </summary>
        private static readonly int int_PageS_Content3_Panel_Height_Default = 18;
        private static readonly int int_PageS_Content3_Splitter_Panel_Width_Default = 788;

        /// <summary>
        /// The Content4 title panel height has the same base, 90, as the Content5 panel height, so
        /// these two also stay equal after any rescale, for example 112 at 1.25 (112.5 truncated).
        /// </summary>
        private static readonly int int_PageS_Content4_Title_Panel_Height_Default = 90;
        private static readonly int int_PageS_Content4_Title_Panel_Width_Default = 159;
        /// <summary>
        /// A single width value named for all Content4 buttons; at 1.25 it becomes 83 (83.75
        /// truncated) and at 1.5 it becomes 100 (100.5 truncated).
        /// </summary>
        private static readonly int int_PageS_Content4_AllButton_Width_Default = 67;

        /// <summary>
        /// The Go button left offset and the three button widths, 4 + 45 + 46 + 100, add to 195,
        /// the panel width. After truncation they still match at 1.25 (5 + 56 + 57 + 125 = 243, and
        /// 195 * 1.25 = 243.75 gives 243) and at 1.5 (6 + 67 + 69 + 150 = 292, against 292.5 giving
        /// 292). Nothing here checks the match at other scales.
        /// </summary>
        private static readonly int int_PageS_Content5_Panel_Width_Default = 195;
        private static readonly int int_PageS_Content5_Panel_Height_Default = 90;
        /// <summary>
        /// The button height 54 fits inside the panel height 90; at 1.25 they become 67 (67.5
        /// truncated) and 112.
        /// </summary>
        private static readonly int int_PageS_Content5_AllButton_Height_Default = 54;
        /// <summary>
        /// At 1.5 the warning label width 190 becomes 285, against a panel width of 292.
        /// </summary>
        private static readonly int int_PageS_Content5_Warning_Label_Width_Default = 190;
        private static readonly int int_PageS_Content5_GoButton_Panel_Left_Default = 4;
        private static readonly int int_PageS_Content5_GoButton_Panel_Width_Default = 45;
        private static readonly int int_PageS_Content5_ResetButton_Panel_Width_Default = 46;
        private static readonly int int_PageS_Content5_HomeButton_Panel_Width_Default = 100;

        // Variables
        // Current Actual values
        public static int int_PageS_Content1_Panel_Height = int_PageS_Content1_Panel_Height_Default;
        /// <summary>
        /// C# runs static field initializers in the order they appear, so these copies read the
        /// defaults declared above. Moving them above the defaults would leave them at 0 until
        /// UI_Rescale runs.
        /// </summary>
        public static int int_PageS_Content1_Title_Panel_Width = int_PageS_Content1_Title_Panel_Width_Default;

        /// <summary>
        /// These are public and writable, so code elsewhere may assign them directly; the next
        /// UI_Rescale call replaces any such value with the scaled base.
        /// </summary>
        public static int int_PageS_Content2_Panel_RelativeTop = int_PageS_Content2_Panel_RelativeTop_Default;
        public static int int_PageS_Content2_Panel_Height = int_PageS_Content2_Panel_Height_Default;
        public static int int_PageS_Content2_Title_Panel_Width = int_PageS_Content2_Title_Panel_Width_Default;
        public static int int_PageS_Content2_Keyword_Panel_Width = int_PageS_Content2_Keyword_Panel_Width_Default;
        public static int int_PageS_Content2_Keyword_InputArea_TextBox_Left = int_PageS_Content2_Keyword_InputArea_TextBox_Left_Default;
        public static int int_PageS_Content2_Keyword_InputArea_TextBox_Right = int_PageS_Content2_Keyword_InputArea_TextBox_Right_Default;
        public static int int_PageS_Content2_Keyword_InputArea_TextBox_Top = int_PageS_Content2_Keyword_InputArea_TextBox_Top_Default;
        /// <summary>
        /// Until UI_Rescale is called these hold exactly the 96 dpi values, for example 27 for the
        /// search button width and height.
        /// </summary>
        public static int int_PageS_Content2_Keyword_SearchButton_Panel_Width = int_PageS_Content2_Keyword_SearchButton_Panel_Width_Default;
        public static int int_PageS_Content2_Keyword_SearchButton_Panel_Height = int_PageS_Content2_Keyword_SearchButton_Panel_Height_Default;
        public static int int_PageS_Content2_Keyword_SearchButton_Panel_RelativeRight = int_PageS_Content2_Keyword_SearchButton_Panel_RelativeRight_Default;
        public static int int_PageS_Content2_Keyword_SearchButton_Panel_Top = int_PageS_Content2_Keyword_SearchButton_Panel_Top_Default;
        public static int int_PageS_Content2_FuzzyButton_Panel_Width = int_PageS_Content2_FuzzyButton_Panel_Width_Default;
        public static int int_PageS_Content2_Title2_Panel_Width = int_PageS_Content2_Title2_Panel_Width_Default;
        public static int int_PageS_Content2_CharCode_Panel_Width = int_PageS_Content2_CharCode_Panel_Width_Default;
        public static int int_PageS_Content2_CharCode_InputArea_TextBox_Left = int_PageS_Content2_CharCode_InputArea_TextBox_Left_Default;
        public static int int_PageS_Content2_CharCode_InputArea_TextBox_Right = int_PageS_Content2_CharCode_InputArea_TextBox_Right_Default;
        public static int int_PageS_Content2_CharCode_InputArea_TextBox_Top = int_PageS_Content2_CharCode_InputArea_TextBox_Top_Default;
        public static int int_PageS_Content2_CharCode_HexCode_Label_Left = int_PageS_Content2_CharCode_HexCode_Label_Left_Default;
        public static int int_PageS_Content2_CharCode_HexCode_Label_Right = int_PageS_Content2_CharCode_HexCode_Label_Right_Default;
        public static int int_PageS_Content2_CharCode_HexCode_Label_Top = int_PageS_Content2_CharCode_HexCode_Label_Top_Default;

        /// <summary>
        /// Every current field declared here has a base of the same name ending in _Default, and
        /// UI_Rescale assigns each one. A new size therefore needs both a base and a line in
        /// UI_Rescale to follow the scale.
        /// </summary>
        public static int int_PageS_Content3_Panel_Height = int_PageS_Content3_Panel_Height_Default;
        public static int int_PageS_Content3_Splitter_Panel_Width = int_PageS_Content3_Splitter_Panel_Width_Default;

        public static int int_PageS_Content4_Title_Panel_Height = int_PageS_Content4_Title_Panel_Height_Default;
        public static int int_PageS_Content4_Title_Panel_Width = int_PageS_Content4_Title_Panel_Width_Default;
        public static int int_PageS_Content4_AllButton_Width = int_PageS_Content4_AllButton_Width_Default;

        /// <summary>
        /// The Content5 values also start at their bases, so before any rescale the Go offset plus
        /// the Go, Reset and Home widths already add up to the 195 panel width.
        /// </summary>
        public static int int_PageS_Content5_Panel_Width = int_PageS_Content5_Panel_Width_Default;
        public static int int_PageS_Content5_Panel_Height = int_PageS_Content5_Panel_Height_Default;
        public static int int_PageS_Content5_AllButton_Height = int_PageS_Content5_AllButton_Height_Default;
        public static int int_PageS_Content5_Warning_Label_Width = int_PageS_Content5_Warning_Label_Width_Default;
        public static int int_PageS_Content5_GoButton_Panel_Left = int_PageS_Content5_GoButton_Panel_Left_Default;
        public static int int_PageS_Content5_GoButton_Panel_Width = int_PageS_Content5_GoButton_Panel_Width_Default;
        public static int int_PageS_Content5_ResetButton_Panel_Width = int_PageS_Content5_ResetButton_Panel_Width_Default;
        public static int int_PageS_Content5_HomeButton_Panel_Width = int_PageS_Content5_HomeButton_Panel_Width_Default;

        // UI_Rescale
        public static void UI_Rescale(float floatDpiScale)
        {
            // The (int) cast truncates toward zero rather than rounding: 52 * 1.25 is exactly 65,
            // while at 1.5 the 13 offset gives 19 from 19.5. A scale of 1.0 reproduces every base
            // value, and calling with 1.5 then 1.0 leaves 52 here, not 78.
            int_PageS_Content1_Panel_Height = (int)(int_PageS_Content1_Panel_Height_Default * floatDpiScale);
            int_PageS_Content1_Title_Panel_Width = (int)(int_PageS_Content1_Title_Panel_Width_Default * floatDpiScale);

            // Each line reads only its own base and the argument, so the order of the assignments
            // does not matter and no line depends on another's result.
            int_PageS_Content2_Panel_RelativeTop = (int)(int_PageS_Content2_Panel_RelativeTop_Default * floatDpiScale);
            int_PageS_Content2_Panel_Height = (int)(int_PageS_Content2_Panel_Height_Default * floatDpiScale);
            int_PageS_Content2_Title_Panel_Width = (int)(int_PageS_Content2_Title_Panel_Width_Default * floatDpiScale);
            int_PageS_Content2_Keyword_Panel_Width = (int)(int_PageS_Content2_Keyword_Panel_Width_Default * floatDpiScale);
            int_PageS_Content2_Keyword_InputArea_TextBox_Left = (int)(int_PageS_Content2_Keyword_InputArea_TextBox_Left_Default * floatDpiScale);
            int_PageS_Content2_Keyword_InputArea_TextBox_Right = (int)(int_PageS_Content2_Keyword_InputArea_TextBox_Right_Default * floatDpiScale);
            // Top offsets scale the same way as sizes: 20 becomes 25 at 1.25 and 30 at 1.5.
            int_PageS_Content2_Keyword_InputArea_TextBox_Top = (int)(int_PageS_Content2_Keyword_InputArea_TextBox_Top_Default * floatDpiScale);
            int_PageS_Content2_Keyword_SearchButton_Panel_Width = (int)(int_PageS_Content2_Keyword_SearchButton_Panel_Width_Default * floatDpiScale);
            int_PageS_Content2_Keyword_SearchButton_Panel_Height = (int)(int_PageS_Content2_Keyword_SearchButton_Panel_Height_Default * floatDpiScale);
            int_PageS_Content2_Keyword_SearchButton_Panel_RelativeRight = (int)(int_PageS_Content2_Keyword_SearchButton_Panel_RelativeRight_Default * floatDpiScale);
            int_PageS_Content2_Keyword_SearchButton_Panel_Top = (int)(int_PageS_Content2_Keyword_SearchButton_Panel_Top_Default * floatDpiScale);
            int_PageS_Content2_FuzzyButton_Panel_Width = (int)(int_PageS_Content2_FuzzyButton_Panel_Width_Default * floatDpiScale);
            // The Title2 width 85 becomes 106 at 1.25 (106.25 truncated) and 127 at 1.5 (127.5
            // truncated).
            int_PageS_Content2_Title2_Panel_Width = (int)(int_PageS_Content2_Title2_Panel_Width_Default * floatDpiScale);
            int_PageS_Content2_CharCode_Panel_Width = (int)(int_PageS_Content2_CharCode_Panel_Width_Default * floatDpiScale);
            int_PageS_Content2_CharCode_InputArea_TextBox_Left = (int)(int_PageS_Content2_CharCode_InputArea_TextBox_Left_Default * floatDpiScale);
            int_PageS_Content2_CharCode_InputArea_TextBox_Right = (int)(int_PageS_Content2_CharCode_InputArea_TextBox_Right_Default * floatDpiScale);
            int_PageS_Content2_CharCode_InputArea_TextBox_Top = (int)(int_PageS_Content2_CharCode_InputArea_TextBox_Top_Default * floatDpiScale);
            int_PageS_Content2_CharCode_HexCode_Label_Left = (int)(int_PageS_Content2_CharCode_HexCode_Label_Left_Default * floatDpiScale);
            int_PageS_Content2_CharCode_HexCode_Label_Right = (int)(int_PageS_Content2_CharCode_HexCode_Label_Right_Default * floatDpiScale);
            int_PageS_Content2_CharCode_HexCode_Label_Top = (int)(int_PageS_Content2_CharCode_HexCode_Label_Top_Default * floatDpiScale);

            // Content3 uses the same expression; its height 18 becomes 22 at 1.25 (22.5 truncated)
            // and 27 at 1.5.
            int_PageS_Content3_Panel_Height = (int)(int_PageS_Content3_Panel_Height_Default * floatDpiScale);
            int_PageS_Content3_Splitter_Panel_Width = (int)(int_PageS_Content3_Splitter_Panel_Width_Default * floatDpiScale);

            // The Content4 title panel values 90 and 159 become 135 and 238 (238.5 truncated) at
            // 1.5.
            int_PageS_Content4_Title_Panel_Height = (int)(int_PageS_Content4_Title_Panel_Height_Default * floatDpiScale);
            int_PageS_Content4_Title_Panel_Width = (int)(int_PageS_Content4_Title_Panel_Width_Default * floatDpiScale);
            int_PageS_Content4_AllButton_Width = (int)(int_PageS_Content4_AllButton_Width_Default * floatDpiScale);

            int_PageS_Content5_Panel_Width = (int)(int_PageS_Content5_Panel_Width_Default * floatDpiScale);
            int_PageS_Content5_Panel_Height = (int)(int_PageS_Content5_Panel_Height_Default * floatDpiScale);
            int_PageS_Content5_AllButton_Height = (int)(int_PageS_Content5_AllButton_Height_Default * floatDpiScale);
            int_PageS_Content5_Warning_Label_Width = (int)(int_PageS_Content5_Warning_Label_Width_Default * floatDpiScale);
            // The Go offset 4 becomes 5 at 1.25 and 6 at 1.5. At those two scales the offset plus
            // the three button widths still equal the panel width.
            int_PageS_Content5_GoButton_Panel_Left = (int)(int_PageS_Content5_GoButton_Panel_Left_Default * floatDpiScale);
            int_PageS_Content5_GoButton_Panel_Width = (int)(int_PageS_Content5_GoButton_Panel_Width_Default * floatDpiScale);
            int_PageS_Content5_ResetButton_Panel_Width = (int)(int_PageS_Content5_ResetButton_Panel_Width_Default * floatDpiScale);
            // Nothing here clamps the scale: 0 sets every current value to 0, and a negative scale
            // gives negative sizes, for example -100 for this width at -1.
            int_PageS_Content5_HomeButton_Panel_Width = (int)(int_PageS_Content5_HomeButton_Panel_Width_Default * floatDpiScale);
        }
    }
}
