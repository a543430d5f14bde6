/*
 * Holds the spacing and size values used to lay out the page's version note and its property name
 * and value rows. Each value has a private readonly base in unscaled pixels and a public static
 * copy that starts equal to it. UI_Rescale overwrites every public copy with its base multiplied
 * by a DPI scale. Because each call starts again from the base, repeated calls do not compound,
 * and anything that reads the public copies before the first call gets the unscaled bases.
 */
namespace FontManagerClient.App_Code.UI;

public class Form_Main_PageA_Layout
{
    public static readonly string strName_PageA_Content3_Item_Name_Label = "D_PageA_Content3_Item_Name_Label";           // 固有符号，前面都需要带上这个前缀

    public static readonly string strName_PageA_Content3_Item_Value_Label = "D_PageA_Content3_Item_Value_Label";          // 固有符号，前面都需要带上这个前缀


    private static readonly int int_PageA_Content2_AppVer_Note_Label_RelativeLeft_Default = 5;                      // 恒定值，写标注的标签栏顶端离最左侧版本号的绝对数字高度


    private static readonly int int_PageA_Content3_Top_Default = 5;                                                 // 恒定值，写四个属性值栏目的顶端离整个版本号标签栏的绝对数字长度

    private static readonly int int_PageA_Content3_Bottom_Default = 2;                                              // 恒定值，写四个属性值栏目的底端离整个版本号标签栏的绝对数字长度（这样的存在是考虑到每个属性值栏目的 AutoSize 可能时开的，有些情况属性值可能会有换行增高，这个间距就剩不下了，因而单独拿出来做这个填充）

    private static readonly int int_PageA_Content3_EmptyRowStep_Default = 20;                                       // 恒定值，写每个属性值发生错误时而客户端隐藏一行的专门构建的行宽长度

    private static readonly int int_PageA_Content3_RowStep_Default = 25;                                            // 恒定值，写一个属性值栏目的高度编号所预见的行宽长度


    private static readonly int int_PageA_Content3_Name_Label_Width_Default = 108;                                  // 恒定值，写属性名称的标签栏宽度长度

    private static readonly int int_PageA_Content3_Name_Label_Left_Default = 2;                                     // 恒定值，写属性名称的标签栏到整个属性值栏目的最左侧的间距长度

    /// <summary>
    /// With the name label starting at 2 and 108 wide, it ends at 110, which leaves a 30 pixel gap
    /// before the value label at 140.
    /// </summary>
    private static readonly int int_PageA_Content3_Value_Label_Left_Default = 140;                                  // 恒定值，写属性值的标签栏到整个属性值栏目的最左侧的间距长度


    /// <summary>
    /// These copies are public, static and writable, so every caller shares one set of values and
    /// the last write wins, whether it comes from UI_Rescale or elsewhere.
    /// </summary>
    public static int int_PageA_Content2_AppVer_Note_Label_RelativeLeft = int_PageA_Content2_AppVer_Note_Label_RelativeLeft_Default;// 这是上面相应恒定值的基础上再乘以 Dpi Factor 存储的结果值，用于按比例伸缩（Higher dpi/lower resolution，Lower dpi/higher resolution）


    public static int int_PageA_Content3_Top = int_PageA_Content3_Top_Default;                                      // 这是上面相应恒定值的基础上再乘以 Dpi Factor 存储的结果值，用于按比例伸缩（Higher dpi/lower resolution，Lower dpi/higher resolution）

    public static int int_PageA_Content3_Bottom = int_PageA_Content3_Bottom_Default;                                // 这是上面相应恒定值的基础上再乘以 Dpi Factor 存储的结果值，用于按比例伸缩（Higher dpi/lower resolution，Lower dpi/higher resolution）

    public static int int_PageA_Content3_EmptyRowStep = int_PageA_Content3_EmptyRowStep_Default;                    // 这是上面相应恒定值的基础上再乘以 Dpi Factor 存储的结果值，用于按比例伸缩（Higher dpi/lower resolution，Lower dpi/higher resolution）

    public static int int_PageA_Content3_RowStep = int_PageA_Content3_RowStep_Default;                              // 这是上面相应恒定值的基础上再乘以 Dpi Factor 存储的结果值，用于按比例伸缩（Higher dpi/lower resolution，Lower dpi/higher resolution）


    public static int int_PageA_Content3_Name_Label_Width = int_PageA_Content3_Name_Label_Width_Default;            // 这是上面相应恒定值的基础上再乘以 Dpi Factor 存储的结果值，用于按比例伸缩（Higher dpi/lower resolution，Lower dpi/higher resolution）

    public static int int_PageA_Content3_Name_Label_Left = int_PageA_Content3_Name_Label_Left_Default;              // 这是上面相应恒定值的基础上再乘以 Dpi Factor 存储的结果值，用于按比例伸缩（Higher dpi/lower resolution，Lower dpi/higher resolution）

    public static int int_PageA_Content3_Value_Label_Left = int_PageA_Content3_Value_Label_Left_Default;            // 这是上面相应恒定值的基础上再乘以 Dpi Factor 存储的结果值，用于按比例伸缩（Higher dpi/lower resolution，Lower dpi/higher resolution）


    /// <summary>
    /// Each value becomes (int)(base × scale), and the cast truncates toward zero. For example, at
    /// 1.25, RowStep 25 becomes 31.25 and then 31, Top 5 becomes 6, and Bottom 2 becomes 2.5 and
    /// then 2. The scale is not checked, so a scale of 0 sets every value to 0.
    /// </summary>
    public static void UI_Rescale(float floatDpiScale)
    {
        int_PageA_Content2_AppVer_Note_Label_RelativeLeft = (int)(int_PageA_Content2_AppVer_Note_Label_RelativeLeft_Default * floatDpiScale);

        int_PageA_Content3_Top = (int)(int_PageA_Content3_Top_Default * floatDpiScale);

        int_PageA_Content3_Bottom = (int)(int_PageA_Content3_Bottom_Default * floatDpiScale);

        int_PageA_Content3_EmptyRowStep = (int)(int_PageA_Content3_EmptyRowStep_Default * floatDpiScale);

        int_PageA_Content3_RowStep = (int)(int_PageA_Content3_RowStep_Default * floatDpiScale);

        // Truncation can move the gap between the labels by a pixel: at 1.25 the name label ends
        // at 2 + 135 = 137 and the value label starts at 175, so the gap is 38 rather than 37.5.
        int_PageA_Content3_Name_Label_Width = (int)(int_PageA_Content3_Name_Label_Width_Default * floatDpiScale);

        int_PageA_Content3_Name_Label_Left = (int)(int_PageA_Content3_Name_Label_Left_Default * floatDpiScale);

        int_PageA_Content3_Value_Label_Left = (int)(int_PageA_Content3_Value_Label_Left_Default * floatDpiScale);
    }
}
