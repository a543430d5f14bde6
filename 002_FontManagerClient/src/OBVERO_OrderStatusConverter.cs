/*
 * Value converter that turns an order's index into a status word for display, using the order's
 * two yes/no attributes in the loaded order-list XML.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace FontManagerClient
{
    public class OBVERO_OrderStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed int, or this cast throws.
            int iIndex = (int)value;

            // Reads the order at position iIndex under the first child of the order-list document.
            // Because of ToUpper, both "y" and "Y" count as yes.
            bool bActivated = ARAP_OrderList.xdOrderList.ChildNodes[0].ChildNodes[iIndex].Attributes[ARAP_OrderList.ORDERLIST_ATTR_1_IsActivated].Value.ToUpper().Equals("Y");
            bool bAvailable = ARAP_OrderList.xdOrderList.ChildNodes[0].ChildNodes[iIndex].Attributes[ARAP_OrderList.ORDERLIST_ATTR_1_CanBeActivated].Value.ToUpper().Equals("Y");
            // Activated takes priority over availability. For example, IsActivated "n" with
            // CanBeActivated "Y" gives Available, and "n" with "n" gives Forbidden.
            ARAP_OrderList.OrderStatus osCaseNum = bActivated ? ARAP_OrderList.OrderStatus.Activated : bAvailable ? ARAP_OrderList.OrderStatus.Available : ARAP_OrderList.OrderStatus.Forbidden;
             
            if (osCaseNum == ARAP_OrderList.OrderStatus.Activated) return "Activated";
            else if (osCaseNum == ARAP_OrderList.OrderStatus.Available) return "Available";
            else if (osCaseNum == ARAP_OrderList.OrderStatus.Forbidden) return "Forbidden";
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
