/*
 * WPF converter that shows the "Not set" placeholder in italics and any other string in the normal
 * style; ConvertBack throws, so bindings must be one-way.
 */
namespace LabSatApi_Reflection
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class StringToFontStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var returnItem = FontStyles.Normal;

            string text = value as string;
            // Null and non-string values keep the normal style.
            if (text != null)
            {
                returnItem = string.Equals("Not set", text) ? FontStyles.Italic : FontStyles.Normal;
            }

            return returnItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
