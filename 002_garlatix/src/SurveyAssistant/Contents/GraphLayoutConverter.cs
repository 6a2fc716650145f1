/*
 * Turns the first bound value, a width, into a horizontal-only ScaleTransform. The transform
 * stretches content drawn at the 960-unit default canvas width to fit the space left after the
 * 150-unit label column, using the 3D presenter's constants as its reference.
 */
using garlatix.SurveyAssistant.Contents;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Data;
using System.Globalization;

namespace garlatix.SurveyAssistant.Contents
{
    public class GraphLayoutConverter : DependencyObject, IMultiValueConverter
    {
        #region メソッド

        /// <summary>
        /// 値の変換
        /// </summary>
        /// <param name="values">値</param>
        /// <param name="targetType">型指定</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">カルチャー情報</param>
        /// <returns>変換された情報</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double width = (double)values[0];
            double baseWidth = (width - Graph3DViewPresenter.LABEL_WIDTH);
            // For example, a width of 1110 gives (1110 - 150) / 960 = 1.0 and a width of 630 gives
            // 0.5; the Y scale stays 1.
            double scale = baseWidth / Graph3DViewPresenter.DEFAULT_CANVAS_WIDTH_5G;
            return new ScaleTransform(scale, 1);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
