/*
 * Turns a channel width, given either as an int or as a ScanData.ChWidth, into display text ending
 * in MHz for one-way bindings. ConvertBack returns null, and any other value type becomes an empty
 * string.
 */
using System;
using System.Windows.Data;
using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant
{
	public class ChannelWidthToStringConverter : IValueConverter
	{
		/// <summary>
		/// int型、またはScanData.ChWidthの値を文字列に変換します
		/// </summary>
		public Object Convert(System.Object value, System.Type targetType, System.Object parameter, System.Globalization.CultureInfo culture)
		{
			if (value.GetType() == typeof(int))
			{
				// The int.MaxValue case shows as "-". Any other int gets the suffix, so 40 becomes
				// "40MHz".
				return ((int)value == int.MaxValue)? "-": value + "MHz";
			}
			else if (value.GetType() == typeof(ScanData.ChWidth))
			{
				return SsidData.ChWidthToInt((ScanData.ChWidth)value) + "MHz";
			}
			return "";
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
