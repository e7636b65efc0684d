/*
 * Converts an activity status code string into an image file name for display. "1" to "4" map to
 * four images, any other non-blank string gives "", and null or blank gives null. ConvertBack
 * throws, so only one-way bindings work.
 */
using System;
using Xamarin.Forms;

namespace VELVONIA.Converters
{
    public class ActivityStatusImgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value that is not a string makes this cast throw InvalidCastException.
            var strValue = (string)value;

            if (String.IsNullOrEmpty(strValue) || String.IsNullOrWhiteSpace(strValue))
            {
                return null;
            }          

            // By using a conditional statement, we can output a different image file
            // depending on what the strValue is.
            if (strValue == "1")
                return "pending.png";
            else if (strValue == "2")
                return "approved.png";
            else if (strValue == "3")
                return "rejected.png";
            else if (strValue == "4")
                return "vettingteam.png";
            else
                return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
