/*
 * Attached InputType property that restricts a TextBox to one character class by filtering key
 * presses and validating pasted text. Changing the type rewires the box's KeyDown and paste
 * handlers; both read the current type on each event, so no other state is kept.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace garlatix {
	public static class TextBoxInputProperty {
		public enum TextBoxInputType {
			None,
			Decimal,
			Numeric,
			Hex,
			NumericCsv,
			HexCsv,
			IpAddress,
			EthernetAddress,
		}

		#region InputType

		public static readonly DependencyProperty InputTypeProperty =
			DependencyProperty.RegisterAttached(
				"InputType", typeof(TextBoxInputType), typeof(TextBoxInputProperty),
				new UIPropertyMetadata(TextBoxInputType.None, InputTypeChanged));

		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static TextBoxInputType GetInputType(DependencyObject obj) {
			return (TextBoxInputType)obj.GetValue(InputTypeProperty);
		}
		[AttachedPropertyBrowsableForType(typeof(TextBox))]
		public static void SetInputType(DependencyObject obj, TextBoxInputType value) {
			obj.SetValue(InputTypeProperty, value);
		}
		/// <summary>
		/// Handlers are removed before being added so switching between two non-None types never
		/// attaches them twice; None leaves them detached.
		/// </summary>
		private static void InputTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			var tb = sender as TextBox;
			if(tb == null) {
				return;
			}

			tb.KeyDown -= OnKeyDown;
			tb.TextChanged -= OnTextChanged;
			DataObject.RemovePastingHandler(tb, TextBoxPastingEventHandler);

			var type = (TextBoxInputType)e.NewValue;
			if(type != TextBoxInputType.None) {
				tb.KeyDown += OnKeyDown;
				tb.TextChanged += OnTextChanged;
				DataObject.AddPastingHandler(tb, TextBoxPastingEventHandler);
			}
		}

		private static void OnKeyDown(object sender, KeyEventArgs e) {
			var tb = sender as TextBox;
			if(tb == null) {
				return;
			}

			// Every key starts out handled and is released only when a rule below allows it.
			e.Handled = true;

			// Any Ctrl combination passes, which keeps shortcuts such as Ctrl+V working; pasted
			// text is then checked by the pasting handler.
			if((Keyboard.Modifiers & ModifierKeys.Control) > 0) {
				e.Handled = false;
				return;
			}

			if(Key.Delete == e.Key || Key.Back == e.Key || Key.Tab == e.Key) {
				e.Handled = false;
				return;
			}

			var type = GetInputType(tb);
			switch(type) {
				case TextBoxInputType.Decimal:
					if((Key.D0 <= e.Key && e.Key <= Key.D9)
						|| (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9)) {
						e.Handled = false;
					}
					break;

				case TextBoxInputType.Numeric:
					if((Key.D0 <= e.Key && e.Key <= Key.D9)
						|| (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9)
						|| Key.Decimal == e.Key || Key.OemMinus == e.Key
						|| Key.OemPeriod == e.Key || Key.Subtract == e.Key) {
						e.Handled = false;
					}
					break;

				// Letters are checked by key, so A to F pass with or without Shift.
				case TextBoxInputType.Hex:
					if((Key.D0 <= e.Key && e.Key <= Key.D9)
						|| (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9)
						|| (Key.A <= e.Key && e.Key <= Key.F)) {
						e.Handled = false;
					}
					break;

				case TextBoxInputType.NumericCsv:
					if((Key.D0 <= e.Key && e.Key <= Key.D9)
						|| (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9)
						|| Key.Decimal == e.Key || Key.OemMinus == e.Key
						|| Key.OemPeriod == e.Key || Key.Subtract == e.Key
						|| Key.OemComma == e.Key) {
						e.Handled = false;
					}
					break;

				case TextBoxInputType.HexCsv:
					if((Key.D0 <= e.Key && e.Key <= Key.D9)
						|| (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9)
						|| (Key.A <= e.Key && e.Key <= Key.F) || Key.OemComma == e.Key) {
						e.Handled = false;
					}
					break;

				case TextBoxInputType.IpAddress:
					if((Key.D0 <= e.Key && e.Key <= Key.D9)
						|| (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9)
						|| Key.OemPeriod == e.Key || Key.Decimal == e.Key) {
						e.Handled = false;
					}
					break;

				// Oem1 with Shift is the colon key on a US layout, the separator between address
				// bytes.
				case TextBoxInputType.EthernetAddress:
					if((Key.D0 <= e.Key && e.Key <= Key.D9)
						|| (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9)
						|| (Key.A <= e.Key && e.Key <= Key.F)
						|| (Key.Oem1 == e.Key
						 && (Keyboard.Modifiers & ModifierKeys.Shift) > 0)) {
						e.Handled = false;
					}
					break;

				// None and any unlisted type let every key through.
				default:
					e.Handled = false;
					break;
			}
		}

		private static void OnTextChanged(object sender, TextChangedEventArgs e) {
		}

		/// <summary>
		/// The whole pasted string must match the pattern for the type; a match replaces the entire
		/// Text rather than being inserted at the caret.
		/// </summary>
		private static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e) {
			var tb = sender as TextBox;
			if(tb == null) {
				return;
			}

			var pastedText = e.DataObject.GetData(typeof(string)) as string;
			var type = GetInputType(tb);
			switch(type) {
				case TextBoxInputType.Decimal:
					if(!Regex.IsMatch(pastedText, @"^([0-9]+)$")) {
						pastedText = null;
					}
					break;

				case TextBoxInputType.Numeric:
					// One optional leading minus and at most one point, e.g. -12.5 or 3.
					if(!Regex.IsMatch(pastedText, @"^-?([0-9]+[\.]?[0-9]*)$")) {
						pastedText = null;
					}
					break;

				case TextBoxInputType.Hex:
					if(!Regex.IsMatch(pastedText, @"^([0-9a-fA-F]+)$")) {
						pastedText = null;
					}
					break;

				case TextBoxInputType.NumericCsv:
					// Comma-separated numbers with a minus allowed only before the first, e.g.
					// -1.5,2,3 passes but 1,-2 does not.
					if(!Regex.IsMatch(pastedText, @"^-?([0-9]+[\.]?[0-9]*,)*([0-9]+[\.]?[0-9]*)$")) {
						pastedText = null;
					}
					break;

				case TextBoxInputType.HexCsv:
					// One or two hex values, e.g. ff or ff,1a; a third value such as ff,1a,2b is
					// rejected.
					if(!Regex.IsMatch(pastedText, @"^(([0-9a-fA-F]+),)?([0-9a-fA-F]+)$")) {
						pastedText = null;
					}
					break;

				case TextBoxInputType.IpAddress:
					if(!Regex.IsMatch(pastedText, @"^(([1-9]?[0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([1-9]?[0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$")) {
						pastedText = null;
					}
					break;

				case TextBoxInputType.EthernetAddress:
					// Six two-digit hex pairs joined by colons, e.g. 00:1a:2b:3c:4d:5e.
					if(!Regex.IsMatch(pastedText, @"^([0-9a-fA-F]{2}:){5}([0-9a-fA-F]{2})$")) {
						pastedText = null;
					}
					break;
			}

			if(!string.IsNullOrEmpty(pastedText)) {
				tb.Text = pastedText;
			}

			// Cancelling the command stops the default paste from also inserting the text at the
			// caret, whether or not Text was set.
			e.CancelCommand();
			e.Handled = true;
		}

		#endregion
	}
}
