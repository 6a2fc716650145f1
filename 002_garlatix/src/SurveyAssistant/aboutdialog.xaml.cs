/*
 * An About dialog whose bindings read assembly metadata through a Visual Basic AssemblyInfo
 * object, plus a converter that formats a Version, adding an "a" or "b" suffix taken from the
 * revision.
 */
using Microsoft.VisualBasic.ApplicationServices;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace garlatix.SurveyAssistant
{
    public partial class AboutDialog : Dialog
    {
        public AboutDialog()
        {
            // DataContext is set before InitializeComponent so the bindings resolve on first load.
            DataContext = new AssemblyInfo(Assembly.GetExecutingAssembly());
            InitializeComponent();
        }

        private void OKButtonClicked(object sender, RoutedEventArgs e)
        {
            // The dialog is hidden rather than closed.
            base.Hide();
        }

    }

    public class VersionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Version v = value as Version;
            if (v == null)
            {
                return null;
            }

            // A zero revision shows three parts only, as in "Version 1.2.3".
            if (v.Revision == 0)
            {
                return string.Format("Version {0}", v.ToString(3));
            }

            if (v.MajorRevision == 0)
            {
                return string.Format("Version {0} a{1}", v.ToString(3), v.MinorRevision);
            }

            if (v.MajorRevision == 1)
            {
                return string.Format("Version {0} b{1}", v.ToString(3), v.MinorRevision);
            }

            // Any other high half returns null, so no text is shown.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
