/*
 * Enables a bound control only when the bound value is non-null. The conversion is one-way:
 * ConvertBack throws.
 */
namespace garlatix.SurveyAssistant.Contents {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Globalization;

	public class ComboboxEnabledConverter: IValueConverter {
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return value != null;
		}
		
		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}
}
