/*
 * Code-behind and converters for the options dialog. The dialog takes its view model as
 * DataContext, clears the IP text box whenever its visibility changes, and links an access key
 * from the ListLabel text to the combo box that label targets. Two multi-value converters decide
 * whether the add and remove buttons are enabled. LongToIPAddressConverter maps between stored
 * uint addresses and IPAddress objects.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace garlatix.SurveyAssistant
{
    public partial class OptionDialog : Dialog
    {
        public OptionDialog(OptionDialogModel viewmodel)
        {
            InitializeComponent();
            DataContext = viewmodel;

            // A reopened dialog therefore starts with an empty address box.
            this.IsVisibleChanged += (s, e) => { IPBox.Text = ""; };

            // access key setting
            string key = null;
            var label = ExpandedFunctions.FindChild<Label>(this, "ListLabel");
            if (label != null)
            {
                string listText = label.Content as string;

                if (!string.IsNullOrEmpty(listText))
                {
                    // The key is the character after the first underscore, so "_List" gives "L".
                    int index = listText.IndexOf('_');

                    if (index >= 0)
                    {
                        key = listText.Substring(index + 1, 1);

                        var comboBox = label.Target as ComboBox;
                        if (key != null && comboBox != null)
                        {
                            AccessKeyManager.Register(key, comboBox);
                            // Pressing the key moves focus to the combo box.
                            AccessKeyManager.AddAccessKeyPressedHandler(comboBox, (s, evt) => comboBox.Focus());
                        }
                    }
                }
            }
            //access key setting
        }
    }

    public class AddButtonEnableConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is a flag and values[1] the typed text; the button is enabled only when the
        /// flag is true and the text is a dotted IPv4 address.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 2)
                return false;

            var auto = values[0] as bool?;
            var input = values[1] as string;

            if (auto == null || string.IsNullOrEmpty(input))
                return false;

            if (!auto.GetValueOrDefault() && auto != null)
                return false;

            // valadate ipaddress
            const string validation = @"^(([1-9]?[0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([1-9]?[0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";

            return System.Text.RegularExpressions.Regex.IsMatch(input, validation);
        }

        /// <summary>
        /// Only one-way bindings are supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class DelButtonEnableConverter : IMultiValueConverter
    {
        /// <summary>
        /// Enabled only when the flag is true and values[1] is a non-negative int; a selected index
        /// of -1, or a value that is not an int, disables the button.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 2)
                return false;

            bool? auto = values[0] as bool?;
            int? index = values[1] as int?;

            if (auto == null || index == null)
                return false;

            if (!auto.GetValueOrDefault() && auto != null)
                return false;

            return (index >= 0 && index != null);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class LongToIPAddressConverter : IValueConverter
    {
        #region IValueConverter メンバ

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The bound value must be a boxed uint for this cast.
            uint ip = (uint)value;

            return new IPAddress(ip);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var ip = value as IPAddress;

            if (ip == null)
            {
                return 0;
            }

            // BitConverter packs the address bytes in machine order, which reverses the
            // IPAddress(long) constructor on a little-endian machine, so values round-trip. A
            // missing address gives 0.
            return BitConverter.ToUInt32(ip.GetAddressBytes(), 0);
        }

        #endregion
    }
}
