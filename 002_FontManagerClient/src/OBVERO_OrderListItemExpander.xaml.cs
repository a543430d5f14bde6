/*
 * Click handler on an order's status label. It looks up the order's activation string, shows a
 * warning and stops for each known failure, and otherwise queues an Activate flow for the order
 * and runs the flow queue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FontManagerClient
{
    public partial class OBVERO_OrderListItemExpander : ResourceDictionary
    {
        private void EV_OrderListItemExpander_Header_OrderStatusLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ARAP_Logger.LG_AddRawLog("\r\n");
            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Activate an order: Start\r\n");

            Label lbStatus = (Label)sender;
            // The label's Tag carries the order index as text. A null Tag throws at ToString.
            string strIndex = lbStatus.Tag.ToString();

            // The current language code is applied again before any message resource below is
            // looked up.
            ARAP_UserConfig.UC_ChangeLanguage(ARAP_UserConfig.strLanguageCode);

            string strActivation = string.Empty;
            string strResultCode = ARAP_OrderList.OL_GetActivationStrByOrderIndex(out strActivation, strIndex);

            // The result-code checks run in order. If the activation string is empty, the
            // unknown-information message is shown ahead of the exception check, so an exception
            // result with an empty string never reaches the exception message.
            if (strResultCode == ARAP_OrderList.ERRORCODE_FAILED_AlreadyActivated)
            {
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_WindowEvent_Failed_OrderAlreadyActivated") as string,
                    ARAP_Parameter.MSGBOX_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.INFOR, "User: No need to activate again\r\n");
                return;
            }
            else if (strResultCode == ARAP_OrderList.ERRORCODE_FAILED_CanNotActivate)
            {
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_WindowEvent_Failed_OrderCanNotActivate") as string,
                    ARAP_Parameter.MSGBOX_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "User: Activation forbidden\r\n");
                return;
            }
            else if (string.IsNullOrEmpty(strActivation))
            {
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_WindowEvent_Failed_OrderInformationUnknown") as string,
                    ARAP_Parameter.MSGBOX_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "User: Unable to get activation information\r\n");
                return;
            }
            else if (strResultCode == ARAP_OrderList.ERRORCODE_FAILED_Exception)
            {
                MessageBox.Show(
                    Application.Current.FindResource("UI_Message_WindowEvent_Failed_OrderActivationException") as string + strResultCode,
                    ARAP_Parameter.MSGBOX_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                ARAP_Logger.LG_AddLibLog(ARAP_Logger.LogLevel.WARNI, "User: Activation failed\r\n");
                return;
            }

            // The flow receives the order item and its status as it was at the moment of the
            // click.
            ARAP_OrderList.DisplayOrderItem dOrderItem = (ARAP_OrderList.DisplayOrderItem)lbStatus.DataContext;
            ARAP_FlowSequentialDispatcher.flowQueue.Add(new ARAP_FlowSequentialDispatcher.FlowQueueItem(
                ARAP_FlowSequentialDispatcher.FlowName.Activate, new object[] { dOrderItem, dOrderItem.strOrderStatus }));

            // Processes the queue straight after adding, so the activation starts from this click
            // rather than waiting for another trigger.
            ARAP_FlowSequentialDispatcher.FW_ProcessFlowQueue();

            ARAP_Logger.LG_AddEventLog(ARAP_Logger.LogLevel.INFOR, "UserEvent: Activate an order: Done\r\n");

            return;
        }
    }
}
