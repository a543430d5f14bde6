/*
 * Value converter for news-list images: it passes through a non-empty picture value as a string
 * and otherwise returns the default image resource.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace FontManagerClient
{
    public class OBVERO_NewsItemPicConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value and a value whose ToString is empty are handled the same way and both
            // get the default image.
            string pic = value == null ? string.Empty : value.ToString();
            if (!string.IsNullOrEmpty(pic)) return pic;
            return Application.Current.FindResource("UI_MainLayout_BodyArea_NewsPage_NewsList_Item_PicImage_ImgDefault");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding can only go one way, from source to image.
            throw new NotSupportedException();
        }
    }
}
