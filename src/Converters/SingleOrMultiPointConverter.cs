/*
 * Returns "Point" for the string "1" and "Points" otherwise, so null also gives "Points". A
 * non-string value makes the cast throw; the catch turns that into "".
 */
using System;
using Xamarin.Forms;

namespace VELVONIA.Converters
{
    public class SingleOrMultiPointConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if ((string)value == "1")
                    return "Point";
                else
                    return "Points";            
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
