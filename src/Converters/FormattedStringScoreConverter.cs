/*
 * Builds a two-span FormattedString: a fixed label at size 14 followed by the score at size 20.
 * Only a boxed int shows its number. Anything else, including null, a long or the string "5",
 * shows "0". ConvertBack throws, so bindings must be one-way.
 */
using System;
using Xamarin.Forms;

namespace VELVONIA.Converters
{
    class FormattedStringScoreConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int)
            {
                var IntValue = (int)value;              
                FormattedString FString = new FormattedString();
                FString.Spans.Add(new Span { Text = "Your velvoNia CPD Score is  ", FontSize = 14 });
                FString.Spans.Add(new Span { Text = IntValue.ToString(), FontSize = 20 });
                return FString;
            }
            else
            {
                FormattedString FString = new FormattedString();
                FString.Spans.Add(new Span { Text = "Your velvoNia CPD Score is  ", FontSize = 14 });
                FString.Spans.Add(new Span { Text = "0",FontSize = 20 });
                return FString;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
