/*
 * Passes message-box requests between threads through static fields. A caller writes the mode,
 * icon, button set, title, text and wait time, then sets enumMessageStatus, and the UI side that
 * shows the box is expected to change that status and fill enumMessageResult. ActivateMessageBox
 * first waits while f_messageBoxShowed is true. It then either returns at once (wait time -1) or
 * blocks, sleeping 100 ms per poll, until the status leaves STATUS_ASKING. DeactivateMessageBox
 * sets STATUS_TIMEOUT and waits for the status to change, and every wait loop also ends once
 * AR_Parameter.f_FormClosing is set.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ServiceModel.Web;

using FontManagerClient.Properties;

namespace FontManagerClient.App_Code.UI
{
    class AR_MessageBox
    {
        //
        // Enumerators used in MessageBox
        public enum MsgBoxStatus { STATUS_EMPTY = 0, STATUS_ASKING, STATUS_ASKING_ASYNC, STATUS_DONE, STATUS_TIMEOUT }

        public enum MsgBoxResult { RESULT_NONE = 0, RESULT_OK, RESULT_CANCEL }

        public enum MsgBoxMode { MODE_LOGIN = 0, MODE_RELOGIN, MODE_MESSAGE, MODE_MESSAGE_BIG, MODE_NEWS, MODE_UPDATE, MODE_RUNNING, MODE_CLOSING }

        public enum MsgBoxIcon { ICON_NONE = 0, ICON_INFO, ICON_QUESTION, ICON_WARNING, ICON_ERROR, ICON_CLOSING }

        public enum MsgBoxButtonSet
        {
            BUTTONSET_NONE = 0,  // no button
            BUTTONSET_OK,        // OK
            BUTTONSET_LOGIN,     // OK + [Email address, Password]
            BUTTONSET_RETRY,     // Retry
            BUTTONSET_RETRY_CANCEL,   // Retry + Cancel
            BUTTONSET_CONTINUE_CANCEL,// Continue + Cancel
            BUTTONSET_OK_LATER,       // OK + Later
            BUTTONSET_YES_NO, // Yes + No
        }

        // Global Variables (shared with the UI that shows the MessageBox)
        public static bool f_messageBoxShowed = false;
        public static bool f_MessageFromUiThread = false;
        public static MsgBoxStatus enumMessageStatus = MsgBoxStatus.STATUS_EMPTY;
        public static MsgBoxResult enumMessageResult = MsgBoxResult.RESULT_NONE;

        public static MsgBoxMode enumMode = MsgBoxMode.MODE_LOGIN;
        public static MsgBoxIcon enumIcon = MsgBoxIcon.ICON_NONE;
        public static MsgBoxButtonSet enumButtonSet;
        public static string strMessageTitle;
        public static string strMessageText;
        public static int intWaitTime = 0;

        public static string strMessageMemberEm;
        public static string strMessageMemberPw;

        // Call for Error Message
        public static void ActivateMessageBoxError(string strText)
        {
            ActivateMessageBox(MsgBoxMode.MODE_MESSAGE, MsgBoxIcon.ICON_ERROR, MsgBoxButtonSet.BUTTONSET_OK, string.Empty, strText, 0);
        }

        // Call for General Information
        public static void ActivateMessageBoxInfo(string strText)
        {
            ActivateMessageBox(MsgBoxMode.MODE_MESSAGE, MsgBoxIcon.ICON_INFO, MsgBoxButtonSet.BUTTONSET_OK, string.Empty, strText, 0);
        }

        public static MsgBoxResult ActivateMessageBox(MsgBoxMode enumMode, MsgBoxIcon enumIcon,
            MsgBoxButtonSet enumButtonSet, string strMessageTitle, string strMessageText, int intWaitTime = 0)
        {
            MsgBoxResult retval = MsgBoxResult.RESULT_NONE;

            // One set of fields carries one request at a time, so a second caller spins here in
            // 100 ms steps until f_messageBoxShowed goes false; writing the fields sooner would
            // overwrite a request still on screen.
            while ((f_messageBoxShowed) && !AR_Parameter.f_FormClosing)
            {
                System.Threading.Thread.Sleep(100);
            }
            // On shutdown the request fields are left untouched and RESULT_NONE is returned.
            if (AR_Parameter.f_FormClosing)
                return retval;

            // Set MessageBox Info
            AR_MessageBox.enumMode = enumMode;
            // The parameters shadow the static fields of the same names, so the class prefix is
            // required. All fields are written before the status is set, so a reader polling the
            // status finds the whole request.
            AR_MessageBox.enumIcon = enumIcon;
            AR_MessageBox.enumButtonSet = enumButtonSet;
            AR_MessageBox.strMessageTitle = strMessageTitle;
            AR_MessageBox.strMessageText = strMessageText;
            AR_MessageBox.intWaitTime = intWaitTime;

            // Show MessageBox by changing Parameter
            if (intWaitTime == -1)
            {
                // Asychronous Case
                //
                enumMessageStatus = MsgBoxStatus.STATUS_ASKING_ASYNC;
                enumMessageResult = MsgBoxResult.RESULT_NONE;
                // An asynchronous request always returns RESULT_NONE; any answer arrives later in
                // enumMessageResult, and the status is not reset here.
                retval = enumMessageResult;
            }
            else
            {
                // Synchronous Case
                //
                enumMessageStatus = MsgBoxStatus.STATUS_ASKING;
                enumMessageResult = MsgBoxResult.RESULT_NONE;

                while ((enumMessageStatus == MsgBoxStatus.STATUS_ASKING) && !AR_Parameter.f_FormClosing)
                {
                    System.Threading.Thread.Sleep(100);
                }

                // The result is copied before both fields are reset to STATUS_EMPTY and
                // RESULT_NONE, which leaves the channel ready for the next request.
                retval = enumMessageResult;
                enumMessageStatus = MsgBoxStatus.STATUS_EMPTY;
                enumMessageResult = MsgBoxResult.RESULT_NONE;
            }
            return retval;
        }

        public static MsgBoxResult DeactivateMessageBox()
        {
            MsgBoxResult retval = MsgBoxResult.RESULT_NONE;

            // STATUS_TIMEOUT asks the box to close. The loop below waits until something changes
            // the status again, then resets it, and RESULT_NONE is always returned.
            enumMessageStatus = MsgBoxStatus.STATUS_TIMEOUT;
            enumMessageResult = MsgBoxResult.RESULT_NONE;

            while ((enumMessageStatus == MsgBoxStatus.STATUS_TIMEOUT) && !AR_Parameter.f_FormClosing)
            {
                System.Threading.Thread.Sleep(100);
            }

            enumMessageStatus = MsgBoxStatus.STATUS_EMPTY;
            enumMessageResult = MsgBoxResult.RESULT_NONE;

            return retval;
        }
    }
}
