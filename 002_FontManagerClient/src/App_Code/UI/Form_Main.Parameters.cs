/*
 * Holds sizes and offsets named for the main form, its side panel and several message-box groups,
 * as public static fields. Each field is copied from a matching default in AR_Parameter, except
 * strUiMessageLogIn, which comes from AR_ServerConfig. Because the fields are static, there is one
 * value per process, shared by every Form_Main instance and writable by any code. The ints are
 * copied by value, so assigning a new size here leaves the AR_Parameter default unchanged. Nothing
 * in this part checks ranges or keeps related values, such as minimums and current sizes,
 * consistent with each other.
 */
using FontManagerClient.App_Code.Engine;
using FontManagerClient.App_Code.Module;
using FontManagerClient.Properties;
using System.Drawing.Text;
using System.Management;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.Windows.Forms;
using Shell32;

namespace FontManagerClient.App_Code.UI
{
    public partial class Form_Main : Form, IMessageFilter
    {
        #region Parameters - Main

        //parameters of ui
        public static int intForm_Width = AR_Parameter.intForm_Width_Default;
        /// <summary>
        /// Static initializers run in textual order, but none of them reads another Form_Main
        /// field, so reordering these declarations does not change any value.
        /// </summary>
        public static int intForm_Height = AR_Parameter.intForm_Height_Default;

        /// <summary>
        /// The minimum pair is independent of intForm_Width and intForm_Height; no initializer here
        /// raises the current size to at least the minimum.
        /// </summary>
        public static int intForm_WidthMin = AR_Parameter.intForm_WidthMin_Default;
        public static int intForm_HeightMin = AR_Parameter.intForm_HeightMin_Default;

        public static int intCornor_Width = AR_Parameter.intCornor_Width_Default;
        public static int intCornor_Height = AR_Parameter.intCornor_Height_Default;
        /// <summary>
        /// The radius has its own default; nothing here derives it from intCornor_Width or
        /// intCornor_Height.
        /// </summary>
        public static int intCornor_Radius = AR_Parameter.intCornor_Radius_Default;

        public static int intBorderWa_Width = AR_Parameter.intBorderWa_Width_Default;
        public static int intBorderEa_Width = AR_Parameter.intBorderEa_Width_Default;
        public static int intBorderNa_Height = AR_Parameter.intBorderNa_Height_Default;
        public static int intBorderSa_Height = AR_Parameter.intBorderSa_Height_Default;
        public static int intBorderSb_Height = AR_Parameter.intBorderSb_Height_Default;

        /// <summary>
        /// Like every field here, a value written at run time replaces the default for the rest of
        /// the process, until it is written again.
        /// </summary>
        public static int intHeader_Height = AR_Parameter.intHeader_Height_Default;

        public static int intProgressBar_Height = AR_Parameter.intProgressBar_Height_Default;
        public static int intProgress_AnchorRight = AR_Parameter.intProgress_AnchorRight_Default;

        /// <summary>
        /// intSide_Width starts at its own default, and no initializer clamps it between
        /// intSide_WidthMin and intSide_WidthMax, so any agreement among the three comes only from
        /// the AR_Parameter defaults.
        /// </summary>
        public static int intSide_Width = AR_Parameter.intSide_Width_Default;
        public static int intSide_WidthMin = AR_Parameter.intSide_WidthMin_Default;
        public static int intSide_WidthMax = AR_Parameter.intSide_WidthMax_Default;

        public static int intSplitter_Width = AR_Parameter.intSplitter_Width_Default;

        public static int intSide_Content_Panel_Top = AR_Parameter.intSide_Content_Panel_Top_Default;
        public static int intSide_Content_Panel_Left = AR_Parameter.intSide_Content_Panel_Left_Default;

        /// <summary>
        /// The Content1 item values are plain ints with no link between them; changing the label
        /// height default, for example, does not change the item panel height.
        /// </summary>
        public static int intSide_Content1_Item_Panel_Height = AR_Parameter.intSide_Content1_Item_Panel_Height_Default;
        public static int intSide_Content1_Item_Panel_RelativeTop = AR_Parameter.intSide_Content1_Item_Panel_RelativeTop_Default;
        public static int intSide_Content1_Item_NameLabal_Left = AR_Parameter.intSide_Content1_Item_NameLabal_Left_Default;
        public static int intSide_Content1_Item_NameLabal_Height = AR_Parameter.intSide_Content1_Item_NameLabal_Height_Default;
        public static int intSide_Content1_Item_NameLabal_LevelSpacing = AR_Parameter.intSide_Content1_Item_NameLabal_LevelSpacing_Default;

        public static int intSide_SelectedIconPanel_Width = AR_Parameter.intSide_SelectedIconPanel_Width_Default;
        public static int intSide_SelectedIconPanel_Height = AR_Parameter.intSide_SelectedIconPanel_Height_Default;
        public static int intSide_SelectedIconPanel_Left = AR_Parameter.intSide_SelectedIconPanel_Left_Default;

        /// <summary>
        /// The drop-down icon values and the add-group button values are copied separately, so
        /// changing one control's default leaves the other control's fields unchanged.
        /// </summary>
        public static int intSide_Content1_ControlItem_DropDownIconPanel_Width = AR_Parameter.intSide_Content1_ControlItem_DropDownIconPanel_Width_Default;
        public static int intSide_Content1_ControlItem_DropDownIconPanel_Height = AR_Parameter.intSide_Content1_ControlItem_DropDownIconPanel_Height_Default;
        public static int intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight = AR_Parameter.intSide_Content1_ControlItem_DropDownIconPanel_AnchorRight_Default;
        public static int intSide_Content1_ControlItem_AddGroupButtonPanel_Width = AR_Parameter.intSide_Content1_ControlItem_AddGroupButtonPanel_Width_Default;
        public static int intSide_Content1_ControlItem_AddGroupButtonPanel_Height = AR_Parameter.intSide_Content1_ControlItem_AddGroupButtonPanel_Height_Default;
        public static int intSide_Content1_ControlItem_AddGroupButtonPanel_RelativeRight = AR_Parameter.intSide_Content1_ControlItem_AddGroupButtonPanel_RelativeRight_Default;

        public static int intSide_Content2_ClassifyBox_Item_AnchorRight = AR_Parameter.intSide_Content2_ClassifyBox_Item_AnchorRight_Default;
        public static int intSide_Content2_ClassifyBox_ScrollBarWidth = AR_Parameter.intSide_Content2_ClassifyBox_ScrollBarWidth_Default;
        public static int intSide_Content2_ClassifyBox_EditingItem_OkButton_Width = AR_Parameter.intSide_Content2_ClassifyBox_EditingItem_OkButton_Width_Default;

        public static int intSide_ContentD_Item_NameLabel_Left = AR_Parameter.intSide_ContentD_Item_NameLabel_Left_Default;
        public static int intSide_ContentD_Item_NameLabel_Right = AR_Parameter.intSide_ContentD_Item_NameLabel_Right_Default;

        /// <summary>
        /// Unlike its neighbours, this field starts from AR_ServerConfig rather than AR_Parameter.
        /// Because strings are immutable, assigning new text replaces only this reference and
        /// leaves strUiMessageLogInEng as it was.
        /// </summary>
        public static string strUiMessageLogIn = AR_ServerConfig.strUiMessageLogInEng;

        /// <summary>
        /// Opens the MsgBoxLi group, the only group with name and value position pairs and
        /// UseSystemProxy offsets; its fields are copied in the same way as the rest.
        /// </summary>
        public static int intMsgBoxLi_Width = AR_Parameter.intMsgBoxLi_Width_Default;
        public static int intMsgBoxLi_Height = AR_Parameter.intMsgBoxLi_Height_Default;
        public static int intMsgBoxLi_TitleLeft = AR_Parameter.intMsgBoxLi_TitleLeft_Default;
        public static int intMsgBoxLi_TitleTop = AR_Parameter.intMsgBoxLi_TitleTop_Default;
        public static int intMsgBoxLi_ContentBoxHeight = AR_Parameter.intMsgBoxLi_ContentBoxHeight_Default;
        public static int intMsgBoxLi_ContentBoxLeft = AR_Parameter.intMsgBoxLi_ContentBoxLeft_Default;
        public static int intMsgBoxLi_ContentBoxTop = AR_Parameter.intMsgBoxLi_ContentBoxTop_Default;
        public static int intMsgBoxLi_MemberEmNameLeft = AR_Parameter.intMsgBoxLi_MemberEmNameLeft_Default;
        public static int intMsgBoxLi_MemberEmNameTop = AR_Parameter.intMsgBoxLi_MemberEmNameTop_Default;
        public static int intMsgBoxLi_MemberEmValueLeft = AR_Parameter.intMsgBoxLi_MemberEmValueLeft_Default;
        public static int intMsgBoxLi_MemberEmValueTop = AR_Parameter.intMsgBoxLi_MemberEmValueTop_Default;
        public static int intMsgBoxLi_MemberPwNameLeft = AR_Parameter.intMsgBoxLi_MemberPwNameLeft_Default;
        public static int intMsgBoxLi_MemberPwNameTop = AR_Parameter.intMsgBoxLi_MemberPwNameTop_Default;
        public static int intMsgBoxLi_MemberPwValueLeft = AR_Parameter.intMsgBoxLi_MemberPwValueLeft_Default;
        public static int intMsgBoxLi_MemberPwValueTop = AR_Parameter.intMsgBoxLi_MemberPwValueTop_Default;
        public static int intMsgBoxLi_ForgetPwLinkLeft = AR_Parameter.intMsgBoxLi_ForgetPwLinkLeft_Default;
        public static int intMsgBoxLi_ForgetPwLinkTop = AR_Parameter.intMsgBoxLi_ForgetPwLinkTop_Default;
        public static int intMsgBoxLi_UseSystemProxyRelativeLeft = AR_Parameter.intMsgBoxLi_UseSystemProxyRelativeLeft_Default;
        public static int intMsgBoxLi_UseSystemProxyTop = AR_Parameter.intMsgBoxLi_UseSystemProxyTop_Default;
        public static int intMsgBoxLi_OkButtonHeight = AR_Parameter.intMsgBoxLi_OkButtonHeight_Default;
        public static int intMsgBoxLi_OkButtonLeft = AR_Parameter.intMsgBoxLi_OkButtonLeft_Default;
        public static int intMsgBoxLi_OkButtonBottom = AR_Parameter.intMsgBoxLi_OkButtonBottom_Default;

        /// <summary>
        /// The MsgBoxMs group has a fixed width and height plus OK and cancel button sizes, while
        /// MsgBoxMb below has a padding value and no width or height field.
        /// </summary>
        public static int intMsgBoxMs_Width = AR_Parameter.intMsgBoxMs_Width_Default;
        public static int intMsgBoxMs_Height = AR_Parameter.intMsgBoxMs_Height_Default;
        public static int intMsgBoxMs_IconWidth = AR_Parameter.intMsgBoxMs_IconWidth_Default;
        public static int intMsgBoxMs_IconHeight = AR_Parameter.intMsgBoxMs_IconHeight_Default;
        public static int intMsgBoxMs_IconLeft = AR_Parameter.intMsgBoxMs_IconLeft_Default;
        public static int intMsgBoxMs_IconTop = AR_Parameter.intMsgBoxMs_IconTop_Default;
        public static int intMsgBoxMs_ContentBoxHeight = AR_Parameter.intMsgBoxMs_ContentBoxHeight_Default;
        public static int intMsgBoxMs_ContentBoxLeft = AR_Parameter.intMsgBoxMs_ContentBoxLeft_Default;
        public static int intMsgBoxMs_ContentBoxRight = AR_Parameter.intMsgBoxMs_ContentBoxRight_Default;
        public static int intMsgBoxMs_ContentBoxTop = AR_Parameter.intMsgBoxMs_ContentBoxTop_Default;
        public static int intMsgBoxMs_OkButtonWidth = AR_Parameter.intMsgBoxMs_OkButtonWidth_Default;
        public static int intMsgBoxMs_OkButtonHeight = AR_Parameter.intMsgBoxMs_OkButtonHeight_Default;
        public static int intMsgBoxMs_OkButtonRight = AR_Parameter.intMsgBoxMs_OkButtonRight_Default;
        public static int intMsgBoxMs_OkButtonBottom = AR_Parameter.intMsgBoxMs_OkButtonBottom_Default;
        public static int intMsgBoxMs_CancelButtonWidth = AR_Parameter.intMsgBoxMs_CancelButtonWidth_Default;
        public static int intMsgBoxMs_CancelButtonHeight = AR_Parameter.intMsgBoxMs_CancelButtonHeight_Default;
        public static int intMsgBoxMs_CancelButtonRelativeRight = AR_Parameter.intMsgBoxMs_CancelButtonRelativeRight_Default;
        public static int intMsgBoxMs_CancelButtonBottom = AR_Parameter.intMsgBoxMs_CancelButtonBottom_Default;

        /// <summary>
        /// Content-box values in this group include a bottom offset, which the MsgBoxMs group does
        /// not have.
        /// </summary>
        public static int intMsgBoxMb_Padding  = AR_Parameter.intMsgBoxMb_Padding_Default;
        public static int intMsgBoxMb_IconWidth = AR_Parameter.intMsgBoxMb_IconWidth_Default;
        public static int intMsgBoxMb_IconHeight = AR_Parameter.intMsgBoxMb_IconHeight_Default;
        public static int intMsgBoxMb_IconLeft = AR_Parameter.intMsgBoxMb_IconLeft_Default;
        public static int intMsgBoxMb_IconTop = AR_Parameter.intMsgBoxMb_IconTop_Default;
        public static int intMsgBoxMb_ContentBoxLeft = AR_Parameter.intMsgBoxMb_ContentBoxLeft_Default;
        public static int intMsgBoxMb_ContentBoxRight = AR_Parameter.intMsgBoxMb_ContentBoxRight_Default;
        public static int intMsgBoxMb_ContentBoxTop = AR_Parameter.intMsgBoxMb_ContentBoxTop_Default;
        public static int intMsgBoxMb_ContentBoxBottom = AR_Parameter.intMsgBoxMb_ContentBoxBottom_Default;
        public static int intMsgBoxMb_OkButtonWidth = AR_Parameter.intMsgBoxMb_OkButtonWidth_Default;
        public static int intMsgBoxMb_OkButtonHeight = AR_Parameter.intMsgBoxMb_OkButtonHeight_Default;

        /// <summary>
        /// These button fields continue the MsgBoxMb group; the blank line above does not start a
        /// new group.
        /// </summary>
        public static int intMsgBoxMb_OkButtonRight = AR_Parameter.intMsgBoxMb_OkButtonRight_Default;
        public static int intMsgBoxMb_OkButtonBottom = AR_Parameter.intMsgBoxMb_OkButtonBottom_Default;
        public static int intMsgBoxMb_CancelButtonWidth = AR_Parameter.intMsgBoxMb_CancelButtonWidth_Default;
        public static int intMsgBoxMb_CancelButtonHeight = AR_Parameter.intMsgBoxMb_CancelButtonHeight_Default;
        public static int intMsgBoxMb_CancelButtonRelativeRight = AR_Parameter.intMsgBoxMb_CancelButtonRelativeRight_Default;
        public static int intMsgBoxMb_CancelButtonBottom = AR_Parameter.intMsgBoxMb_CancelButtonBottom_Default;

        /// <summary>
        /// MsgBoxNe has a title position and OK button fields but no cancel button fields.
        /// </summary>
        public static int intMsgBoxNe_Padding = AR_Parameter.intMsgBoxNe_Padding_Default;
        public static int intMsgBoxNe_TitleLeft = AR_Parameter.intMsgBoxNe_TitleLeft_Default;
        public static int intMsgBoxNe_TitleTop = AR_Parameter.intMsgBoxNe_TitleTop_Default;
        public static int intMsgBoxNe_ContentBoxLeft = AR_Parameter.intMsgBoxNe_ContentBoxLeft_Default;
        public static int intMsgBoxNe_ContentBoxRight = AR_Parameter.intMsgBoxNe_ContentBoxRight_Default;
        public static int intMsgBoxNe_ContentBoxTop = AR_Parameter.intMsgBoxNe_ContentBoxTop_Default;
        public static int intMsgBoxNe_ContentBoxBottom = AR_Parameter.intMsgBoxNe_ContentBoxBottom_Default;
        public static int intMsgBoxNe_OkButtonWidth = AR_Parameter.intMsgBoxNe_OkButtonWidth_Default;
        public static int intMsgBoxNe_OkButtonHeight = AR_Parameter.intMsgBoxNe_OkButtonHeight_Default;
        public static int intMsgBoxNe_OkButtonRight = AR_Parameter.intMsgBoxNe_OkButtonRight_Default;
        public static int intMsgBoxNe_OkButtonBottom = AR_Parameter.intMsgBoxNe_OkButtonBottom_Default;

        /// <summary>
        /// MsgBoxUd has the same title and content-box fields as MsgBoxNe and adds cancel button
        /// fields.
        /// </summary>
        public static int intMsgBoxUd_Padding = AR_Parameter.intMsgBoxUd_Padding_Default;
        public static int intMsgBoxUd_TitleLeft = AR_Parameter.intMsgBoxUd_TitleLeft_Default;
        public static int intMsgBoxUd_TitleTop = AR_Parameter.intMsgBoxUd_TitleTop_Default;
        public static int intMsgBoxUd_ContentBoxLeft = AR_Parameter.intMsgBoxUd_ContentBoxLeft_Default;
        public static int intMsgBoxUd_ContentBoxRight = AR_Parameter.intMsgBoxUd_ContentBoxRight_Default;
        public static int intMsgBoxUd_ContentBoxTop = AR_Parameter.intMsgBoxUd_ContentBoxTop_Default;
        public static int intMsgBoxUd_ContentBoxBottom = AR_Parameter.intMsgBoxUd_ContentBoxBottom_Default;
        /// <summary>
        /// Among the message-box groups, only MsgBoxUd has a content-box scroll width.
        /// </summary>
        public static int intMsgBoxUd_ContentBoxScorllWidth = AR_Parameter.intMsgBoxUd_ContentBoxScorllWidth_Default;
        public static int intMsgBoxUd_OkButtonWidth = AR_Parameter.intMsgBoxUd_OkButtonWidth_Default;
        public static int intMsgBoxUd_OkButtonHeight = AR_Parameter.intMsgBoxUd_OkButtonHeight_Default;
        public static int intMsgBoxUd_OkButtonRight = AR_Parameter.intMsgBoxUd_OkButtonRight_Default;
        public static int intMsgBoxUd_OkButtonBottom = AR_Parameter.intMsgBoxUd_OkButtonBottom_Default;
        public static int intMsgBoxUd_CancelButtonWidth = AR_Parameter.intMsgBoxUd_CancelButtonWidth_Default;
        public static int intMsgBoxUd_CancelButtonHeight = AR_Parameter.intMsgBoxUd_CancelButtonHeight_Default;
        public static int intMsgBoxUd_CancelButtonRelativeRight = AR_Parameter.intMsgBoxUd_CancelButtonRelativeRight_Default;
        public static int intMsgBoxUd_CancelButtonBottom = AR_Parameter.intMsgBoxUd_CancelButtonBottom_Default;

        /// <summary>
        /// MsgBoxRn has width, height, icon and title values but no content-box or button fields.
        /// </summary>
        public static int intMsgBoxRn_Width = AR_Parameter.intMsgBoxRn_Width_Default;
        public static int intMsgBoxRn_Height = AR_Parameter.intMsgBoxRn_Height_Default;
        public static int intMsgBoxRn_IconWidth = AR_Parameter.intMsgBoxRn_IconWidth_Default;
        public static int intMsgBoxRn_IconHeight = AR_Parameter.intMsgBoxRn_IconHeight_Default;
        public static int intMsgBoxRn_IconTop = AR_Parameter.intMsgBoxRn_IconTop_Default;
        public static int intMsgBoxRn_TitleHeight = AR_Parameter.intMsgBoxRn_TitleHeight_Default;
        public static int intMsgBoxRn_TitleLeft = AR_Parameter.intMsgBoxRn_TitleLeft_Default;
        /// <summary>
        /// The last of the copied defaults; like every field here, it is read from AR_Parameter
        /// once, when Form_Main's static fields are initialized.
        /// </summary>
        public static int intMsgBoxRn_TitleTop = AR_Parameter.intMsgBoxRn_TitleTop_Default;
        #endregion
    }
}
