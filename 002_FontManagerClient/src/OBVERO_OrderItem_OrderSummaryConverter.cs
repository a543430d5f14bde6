using System;
using System.Web;
using System.Windows;
using System.Windows.Data;
using Microsoft.Win32;
using System.Globalization;

namespace FontManagerClient
{
    /************************************************
    * 类名: OBVERO_OrderItem_OrderSummaryConverter
    * UI命名: OP_OrderInfo_OrderSummaryConverter
    * 功能: 聚合多个对象 转换为 要显示的内容
    * 方法列表:
    *                   共有函数:           Convert(MultiValueConverter方法)       
    * 字段列表: 
    *                  公有字段:           
    * ************************************************/
    public class OBVERO_OrderItem_OrderSummaryConverter : IMultiValueConverter
    {
        /************************************************
         * 函数名: Convert
         * 功能: IMultiValueConverter内定义的抽象方法, 这是对IMultiValueConverter方法的重写
         *            MultiValueConverter方法 共有函数 
         * 输入参数:
         *              value: 	函数自动赋值 这个函数的值将先由上一级函数计算后再赋值给这个参数 无需进行转换
         *              targetType:函数自动赋值 这个函数的值将先由上一级函数计算后再赋值给这个参数 无需进行转换
         *              parameter:	代表目标条件参数
         *              culture:	代表区域化格式信息\
         * 返回值:	
         *              返回object（指明) 可以根据需求自定义 知识量要求较高
         * ************************************************/
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly four bound values in this order: id as string, date as DateTime,
            // state as string, content as string.
            object[] envvv_ObjectArray_str = (object[])value;
            // An unset binding passes DependencyProperty.UnsetValue; until every value resolves,
            // the converter returns DependencyProperty.UnsetValue.
            if (Array.IndexOf(envvv_ObjectArray_str, DependencyProperty.UnsetValue) >= 0)
            {
                return DependencyProperty.UnsetValue;
            }
            String enipt_OrderId_String = (String)envvv_ObjectArray_str[0];
            String enipt_DateString_String = ((DateTime)envvv_ObjectArray_str[1]).ToString("yyyy-MM-dd");
            // The date is trimmed to its day, e.g. a value on the 9th of March 2021 at 14:30
            // becomes "2021-03-09".
            String enipt_OrderStateString_String = (String)(envvv_ObjectArray_str[2]);
            String enipt_OrderContentString_String = (String)(envvv_ObjectArray_str[3]);
            // The layout comes from the resource, which must use placeholders {0} to {3} for id,
            // date, state and content; FindResource throws when the key is absent.
            return String.Format((Application.Current.FindResource("UI_OrderList_OrderItem_OrderSummaryTextBlock_Str") as string),
                        enipt_OrderId_String, enipt_DateString_String, enipt_OrderStateString_String, enipt_OrderContentString_String);
        }

        /************************************************
         * 函数名: ConvertBack
         * 功能: IMultiValueConverter内定义的抽象方法ARUI_ORUI_OrderItem_OrderSummaryConverter这是对IMultiValueConverter方法的重写
         *            MultiValueConverter方法 共有函数 
         * 输入参数:
         *              value:	函数自动赋值 这个函数的值将先由上一级函数计算后再赋值给这个参数 无需进行转换
         *              targetType:函数自动赋值 这个函数的值将先由上一级函数计算后再赋值给这个参数 无需进行转换
         *              parameter:	代表目标条件参数
         *              culture:	代表区域化格式信息 
         * 返回值:	
         *              返回object（指明) 可以根据需求自定义 知识量要求较高
         * ************************************************/
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            // The summary is display-only and cannot be split back into its sources.
            throw new NotSupportedException();
        }
    }
}
