using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace garlatix {
	public static class CaptionBoxesHelper {
		/// <summary>
		/// The callback runs only when a value is set. A window that never sets ControlBoxes keeps
		/// its own style despite the All default.
		/// </summary>
		public static readonly DependencyProperty ControlBoxesProperty = DependencyProperty.RegisterAttached("ControlBoxes",
			typeof(ControlBoxes), typeof(CaptionBoxesHelper), new PropertyMetadata(ControlBoxes.All, controlBoxesChanged));
		private const uint WS_SYSMENU = 0x80000;
		private const uint WS_MINIMIZEBOX = 0x20000;
		private const uint WS_MAXIMIZEBOX = 0x10000;
		private const uint WS_EX_DLGMODALFRAME = 0x1;
		private const uint SWP_NOSIZE = 0x1;
		private const uint SWP_NOMOVE = 0x2;
		private const uint SWP_NOZORDER = 0x4;
		private const uint SWP_NOACTIVATE = 0x0010;
		private const uint SWP_FRAMECHANGED = 0x0020;
		private const uint WM_SETICON = 0x0080;
		private const int MF_BYPOSITION = 0x0400;
		private const int GWL_EXSTYLE = -20;
		private const int GWL_STYLE = -16;

		[DllImport("user32", EntryPoint = "GetWindowLong")]
		private static extern uint GetWindowLong(IntPtr hWnd, int index);

		[DllImport("user32", EntryPoint = "SetWindowLong")]
		private static extern uint SetWindowLong(IntPtr hWnd, int index, uint dwLong);

		[DllImport("user32", EntryPoint = "SetWindowPos")]
		private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter,
				int x, int y, int width, int height, uint flags);

		[DllImport("user32", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

		[DllImport("User32", EntryPoint = "RemoveMenu")]
		private static extern Int32 RemoveMenu(IntPtr hMenu, Int32 nPosition, Int32 wFlags);

		[DllImport("User32", EntryPoint = "GetSystemMenu")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("User32", EntryPoint = "GetMenuItemCount")]
		private static extern Int32 GetMenuItemCount(IntPtr hWnd);

		/// <summary>
		/// Set caption box value.
		/// </summary>
		/// <param name="dp">DependencyObject to set captio box value</param>
		public static void SetControlBoxes(DependencyObject dp, ControlBoxes value) {
			dp.SetValue(ControlBoxesProperty, value);
		}

		/// <summary>
		/// Get captio box value.
		/// </summary>
		/// <param name="dp">DependencyObject to get captio box value</param>
		public static ControlBoxes GetControlBoxes(DependencyObject dp) {
			return (ControlBoxes)dp.GetValue(ControlBoxesProperty);
		}

		/// <summary>
		/// Update window style for caption box on captin box changed.
		/// </summary>
		/// <param name="o">DependencyObject instance</param>
		/// <param name="e">Event arguments</param>
		private static void controlBoxesChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
			// Change Window style if only the DependencyObject is Window
			var window = o as Window;
			if(window == null) {
				return;
			}

			var boxes = (ControlBoxes)e.NewValue;
			// Before Loaded the window may have no HWND yet, so the change waits for Loaded. Each
			// change made before then adds its own handler, and the handlers run in order, so the
			// last value wins.
			if(!window.IsLoaded) {
				window.Loaded += (s, ea) => updateStyleOfWindow(boxes, window);
			}
			else {
				updateStyleOfWindow(boxes, window);
			}
		}

		private static void updateStyleOfWindow(ControlBoxes cb, Window window) {
			// Handle is zero until the window's source exists. RemoveIcon needs the same handle,
			// so call it no earlier than SourceInitialized.
			var hwnd = new WindowInteropHelper(window).Handle;

			// Set Window style
			uint style = GetWindowLong(hwnd, GWL_STYLE);
			uint newStyle = updateFlags(cb, style);
			SetWindowLong(hwnd, GWL_STYLE, newStyle);
		}

		/// <summary>
		/// Remove icon from the titlebar of a window
		/// </summary>
		/// <param name="window">Target window</param>
		public static void RemoveIcon(Window window) {
			IntPtr hwnd = new WindowInteropHelper(window).Handle;

			var boxes = GetControlBoxes(window);
			// Set Window Ex style.
			uint exStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
			uint newExStyle = updateFlagsEx(boxes, exStyle);
			// The style is written and the frame refreshed only when the value really changes.
			if(exStyle != newExStyle) {
				SetWindowLong(hwnd, GWL_EXSTYLE, newExStyle);
			}

			// Update the titlebar.
			if(exStyle != newExStyle) {
				// A new extended style shows only after the frame is recomputed. SWP_FRAMECHANGED
				// forces that, while the other flags keep size, position, z-order and activation
				// as they are.
				SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0,
					SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED | SWP_NOACTIVATE);
			}
		}

		/// <summary>
		/// Update window flags of GWL_STYLE.
		/// </summary>
		/// <param name="cb">Specify style flags</param>
		/// <param name="flags">Target style flags will update</param>
		/// <returns>Updated style flags</returns>
		private static uint updateFlags(ControlBoxes cb, uint flags) {
			// Set minimize style
			if(cb.HasFlag(ControlBoxes.Minimize)) {
				// Each bit is set or cleared explicitly, so the result depends only on cb and not
				// on the window's earlier style. For example, Minimize|Control clears
				// WS_MAXIMIZEBOX.
				flags |= WS_MINIMIZEBOX;
			}
			else {
				flags &= ~WS_MINIMIZEBOX;
			}

			// Set maximize style
			if(cb.HasFlag(ControlBoxes.Maximize)) {
				flags |= WS_MAXIMIZEBOX;
			}
			else {
				flags &= ~WS_MAXIMIZEBOX;
			}

			// Set control box style
			if(cb.HasFlag(ControlBoxes.Control)) {
				// Without WS_SYSMENU, Windows shows no caption buttons at all, whatever the
				// minimize and maximize bits say.
				flags |= WS_SYSMENU;
			}
			else {
				flags &= ~WS_SYSMENU;
			}

			return flags;
		}

		/// <summary>
		/// Update window flags of GWL_EXSTYLE.
		/// </summary>
		/// <param name="cb">Specify style flags</param>
		/// <param name="flags">Target style flags will update</param>
		/// <returns>Updated style flags</returns>
		private static uint updateFlagsEx(ControlBoxes cb, uint flags) {
			// Set icon style.
			if(cb.HasFlag(ControlBoxes.Icon)) {
				// WS_EX_DLGMODALFRAME makes the title bar drop the icon, so keeping the icon means
				// clearing this bit. With the default All the bit is cleared.
				flags &= ~WS_EX_DLGMODALFRAME;
			}
			else {
				flags |= WS_EX_DLGMODALFRAME;
			}

			return flags;
		}
	}
}
