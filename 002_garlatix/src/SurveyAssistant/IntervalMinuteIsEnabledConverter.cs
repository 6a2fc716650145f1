/*
 * Turns an hour value into an enabled flag for a WPF binding: 24 gives false and every other hour
 * gives true. Only the forward direction exists, since ConvertBack throws.
 */
using System;
using System.Windows.Data;

namespace garlatix.SurveyAssistant
{
    public class IntervalMinuteIsEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a boxed int, or the cast throws.
            int hour = (int)value;
            if (hour == 24)
                return false;
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // this won't be called
            throw new NotSupportedException();
        }
    }
}
