/*
 * Extension helpers that search a WPF visual tree for a descendant of a given type, read a
 * visual's device scale, turn IPv4 text into a number, and map a channel number to the fixed block
 * containing it; the methods share no state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Net;
using System.Net.Sockets;

namespace garlatix {
	public static class ExpandedFunctions {
		/// <summary>
		/// Depth-first: a child that is not a T is searched beneath, while a T whose Name differs
		/// from a non-empty childName is skipped without searching beneath it. A null or empty
		/// childName returns the first T; a null parent or no match returns null.
		/// </summary>
		public static T FindChild<T>(this DependencyObject parent, string childName)
			where T : DependencyObject {
			if(parent == null) {
				return null;
			}

			T foundChild = null;
			int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			for(int i = 0; i < childrenCount; i++) {
				var child = VisualTreeHelper.GetChild(parent, i);
				var typedChild = child as T;
				if(typedChild == null) {
					foundChild = FindChild<T>(child, childName);
					if(foundChild != null) {
						break;
					}
				}
				else if(!string.IsNullOrEmpty(childName)) {
					var frameworkElement = child as FrameworkElement;
					if(frameworkElement == null || frameworkElement.Name != childName) {
						continue;
					}

					foundChild = (T)child;
					break;
				}
				else {
					foundChild = (T)child;
					break;
				}
			}
			return foundChild;
		}

		/// <summary>
		/// Returns the device transform's X and Y scales, e.g. 1.5 at 144 DPI; a visual not
		/// connected to a presentation source gets 1.0.
		/// </summary>
		public static Point GetDpiScaleFactor(this Visual visual) {
			var source = PresentationSource.FromVisual(visual);
			if(source != null && source.CompositionTarget != null) {
				var matrix = source.CompositionTarget.TransformToDevice;
				return new Point(matrix.M11, matrix.M22);
			}

			return new Point(1.0, 1.0);
		}

		/// <summary>
		/// Each child is tested, then searched beneath, before its next sibling; default(T) when
		/// nothing matches.
		/// </summary>
		public static T GetVisualChild<T>(this DependencyObject parent)
			where T : Visual {
			T child = default(T);

			int count = VisualTreeHelper.GetChildrenCount(parent);
			for(int i=0; i<count; i++) {
				var v = (Visual)VisualTreeHelper.GetChild(parent, i);
				child = v as T;
				if(child == null) {
					child = v.GetVisualChild<T>();
				}

				if(child != null) {
					break;
				}
			}

			return child;
		}

		public static UInt32 IpAddressToUint32(this string addr) {
			IPAddress ip = null;
			if(!IPAddress.TryParse(addr, out ip) ||
				ip.AddressFamily != AddressFamily.InterNetwork) {
				return UInt32.MaxValue;
			}

			var bytes = ip.GetAddressBytes().Reverse().ToArray();
			return BitConverter.ToUInt32(bytes, 0);
		}

		/// <summary>
		/// Returns the first and last number of the block holding ch, e.g. 52 gives 52 to 64;
		/// numbers between blocks, such as 145, return false with both outs 0.
		/// </summary>
		public static bool GetChannelRangeOf80(
			this int ch,
			out int from,
			out int to) {
			int f = 0;
			int t = 0;
			Func<int, int, int, bool> checker = (c, chFrom, chTo) => {
				if(c >= chFrom && c <= chTo) {
					f = chFrom;
					t = chTo;
					return true;
				}
				return false;
			};

			from = 0;
			to = 0;
			if(checker(ch, 36, 48)
			|| checker(ch, 52, 64)
			|| checker(ch, 100, 112)
			|| checker(ch, 116, 128)
			|| checker(ch, 132, 144)
			|| checker(ch, 149, 161)) {
				from = f;
				to = t;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same search over two wider blocks, e.g. 116 gives 100 to 128, while 132 returns false.
		/// </summary>
		public static bool GetChannelRangeOf160(
			this int ch,
			out int from,
			out int to) {
			int f = 0;
			int t = 0;
			Func<int, int, int, bool> checker = (c, chFrom, chTo) => {
				if(c >= chFrom && c <= chTo) {
					f = chFrom;
					t = chTo;
					return true;
				}
				return false;
			};

			from = 0;
			to = 0;
			if (checker(ch, 36, 64)
			 || checker(ch, 100, 128)) {
				from = f;
				to = t;
				return true;
			}
			return false;
		}
	}
}
