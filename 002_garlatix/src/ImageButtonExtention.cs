/*
 * Attached properties that make a button's content a single image chosen by a display mode.
 * Setting DisplayMode picks the path stored for that mode, falls back to the default Image path,
 * and loads it into a panel inside the button's content. The path and size properties only store
 * values, which are read at that moment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace garlatix {
	public class ImageButtonExtention {
		#region Enum

		/// <summary>
		/// None clears the image; each other mode reads the path property of the same name, with
		/// MouseOvered reading OveredImage.
		/// </summary>
		public enum ButtonDisplayMode {
			None,
			Default,
			Checked,
			MouseOvered,
			Disabled,
			Pressed,
		}

		#endregion

		#region DependencyProperties

		/// <summary>
		/// Only a change of this value rebuilds the image, so assigning the same mode again, or
		/// changing a path or the size afterwards, leaves the shown image as it is until the mode
		/// changes.
		/// </summary>
		public static readonly DependencyProperty DisplayModeProperty =
			DependencyProperty.RegisterAttached(
				"DisplayMode",
				typeof(ButtonDisplayMode),
				typeof(ImageButtonExtention),
				new PropertyMetadata(ButtonDisplayMode.None, DisplayModeChanged));

		public static readonly DependencyProperty ImageProperty =
			DependencyProperty.RegisterAttached(
				"Image",
				typeof(string),
				typeof(ImageButtonExtention),
				new PropertyMetadata(null));

		public static readonly DependencyProperty CheckedImageProperty =
			DependencyProperty.RegisterAttached(
				"CheckedImage",
				typeof(string),
				typeof(ImageButtonExtention),
				new PropertyMetadata(null));

		public static readonly DependencyProperty OveredImageProperty =
			DependencyProperty.RegisterAttached(
				"OveredImage",
				typeof(string),
				typeof(ImageButtonExtention),
				new PropertyMetadata(null));

		public static readonly DependencyProperty DisabledImageProperty =
			DependencyProperty.RegisterAttached(
				"DisabledImage",
				typeof(string),
				typeof(ImageButtonExtention),
				new PropertyMetadata(null));

		public static readonly DependencyProperty PressedImageProperty =
			DependencyProperty.RegisterAttached(
				"PressedImage",
				typeof(string),
				typeof(ImageButtonExtention),
				new PropertyMetadata(null));

		/// <summary>
		/// Applied as the image's Width and Height when it is built; the default Size is 0 by 0.
		/// </summary>
		public static readonly DependencyProperty ImageSizeProperty =
			DependencyProperty.RegisterAttached(
				"ImageSize",
				typeof(Size),
				typeof(ImageButtonExtention),
				new PropertyMetadata(new Size()));

		#endregion

		#region DisplayMode

		public static void SetDisplayMode(ButtonBase button, ButtonDisplayMode mode) {
			button.SetValue(DisplayModeProperty, mode);
		}

		public static ButtonDisplayMode GetDisplayMode(ButtonBase button) {
			return (ButtonDisplayMode)button.GetValue(DisplayModeProperty);
		}

		private static void DisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var button = d as ButtonBase;
			if(button == null) {
				return;
			}

			var mode = (ButtonDisplayMode)e.NewValue;
			string path = null;
			switch(mode) {
			case ButtonDisplayMode.Default: path = GetImage(button); break;
			case ButtonDisplayMode.Checked: path = GetCheckedImage(button); break;
			case ButtonDisplayMode.MouseOvered: path = GetOveredImage(button); break;
			case ButtonDisplayMode.Disabled: path = GetDisabledImage(button); break;
			case ButtonDisplayMode.Pressed: path = GetPressedImage(button); break;
			}

			// An empty path for the chosen mode falls back to the default image, e.g. Pressed with
			// no PressedImage shows Image.
			if(string.IsNullOrEmpty(path) && mode != ButtonDisplayMode.None) {
				path = GetImage(button);
			}

			if(!string.IsNullOrEmpty(path)) {
				// A panel already in the content is reused; any other content, such as text, is
				// replaced by a centred StackPanel.
				var panel = button.Content as Panel;
				if(panel == null) {
					panel = new StackPanel();
					panel.HorizontalAlignment = HorizontalAlignment.Center;
					panel.VerticalAlignment = VerticalAlignment.Center;
					button.Content = panel;
				}

				// The Image is built before the panel is cleared, so if building it throws, the
				// exception is swallowed and the previous image stays.
				try {
					var img = new Image();
					var size = GetImageSize(button);
					img.Height = size.Height;
					img.Width = size.Width;
					// The path must form a relative URI; an absolute one makes the Uri constructor
					// throw, which the catch absorbs.
					img.Source = new BitmapImage(new Uri(path, UriKind.Relative));
					// Nearest-neighbour scaling and aliased edges keep pixel edges hard rather
					// than blurred when the bitmap is scaled to ImageSize.
					img.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
					img.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

					panel.Children.Clear();
					panel.Children.Add(img);
				}
				catch { }
			}
			else if(mode == ButtonDisplayMode.None) {
				// None empties the panel but keeps it as the content, so the next mode reuses it.
				var panel = button.Content as Panel;
				if(panel != null) {
					panel.Children.Clear();
				}
			}
		}

		#endregion

		#region NormalImage

		public static void SetImage(ButtonBase button, string value) {
			button.SetValue(ImageProperty, value);
		}

		public static string GetImage(ButtonBase button) {
			return (string)button.GetValue(ImageProperty);
		}

		#endregion

		#region CheckedImage

		public static void SetCheckedImage(ButtonBase button, string value) {
			button.SetValue(CheckedImageProperty, value);
		}

		public static string GetCheckedImage(ButtonBase button) {
			return (string)button.GetValue(CheckedImageProperty);
		}

		#endregion

		#region OveredImage

		public static void SetOveredImage(ButtonBase button, string value) {
			button.SetValue(OveredImageProperty, value);
		}

		public static string GetOveredImage(ButtonBase button) {
			return (string)button.GetValue(OveredImageProperty);
		}

		#endregion

		#region DisabledImage

		public static void SetDisabledImage(ButtonBase button, string value) {
			button.SetValue(DisabledImageProperty, value);
		}

		public static string GetDisabledImage(ButtonBase button) {
			return (string)button.GetValue(DisabledImageProperty);
		}

		#endregion

		#region PressedImage

		public static void SetPressedImage(ButtonBase button, string value) {
			button.SetValue(PressedImageProperty, value);
		}

		public static string GetPressedImage(ButtonBase button) {
			return (string)button.GetValue(PressedImageProperty);
		}

		#endregion

		#region ImageSize

		public static void SetImageSize(ButtonBase button, Size size) {
			button.SetValue(ImageSizeProperty, size);
		}

		public static Size GetImageSize(ButtonBase button) {
			return (Size)button.GetValue(ImageSizeProperty);
		}

		#endregion
	}
}
