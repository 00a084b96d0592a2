/*
 * WPF converter that shows the "Not set" placeholder in gray and every other string in black;
 * ConvertBack throws, so it suits one-way bindings only.
 */
namespace LabSatApi_Reflection
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    public class StringToColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object returnItem = Brushes.Black;

            string text = value as string;
            // Null and non-string values stay black.
            if (text != null)
            {
                returnItem = string.Equals("Not set", text) ? Brushes.Gray : Brushes.Black;
            }

            return returnItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
