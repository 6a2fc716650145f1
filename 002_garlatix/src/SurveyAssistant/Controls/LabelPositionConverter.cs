/*
 * Multi-binding converter that passes the bound RssiGraphData (first value) and TextBlock (second
 * value) to the assigned Graph, which computes the label position. Graph must be set before
 * binding runs, and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace garlatix.SurveyAssistant.Controls
{
    public class LabelPositionConverter : IMultiValueConverter
    {
        public RssiGraph Graph { private get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            RssiGraphData data = values[0] as RssiGraphData;
            TextBlock text = values[1] as TextBlock;

            return Graph.CalculateDataLabelPosition(text, data);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }


    }

}
