/*
 * Looks up monitors through Windows Forms `Screen` and wraps each one in a `ScreenInfo` that
 * reports its bounds as WPF `Rect` values. It also converts between WPF units and device pixels by
 * dividing or multiplying by the scale factor from `GetDpiScaleFactor`. Screens can be found by a
 * point, a device name or a window. Per-monitor scale is read through Win32 calls in
 * `NativeMethods`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Point = System.Windows.Point;
using Screen = System.Windows.Forms.Screen;

namespace garlatix
{
    public static class ScreenHelper
    {
        public static Rect GetScreenWorkingAreaFrom(Window window)
        {
            // Returns `Rect.Empty` when no screen is found, so callers should check for it before
            // using the result.
            var screen = ScreenHelper.GetScreenFrom(window);
            if (screen == null) return Rect.Empty;
            var dpiScaleFactor = window.GetDpiScaleFactor();
            var r = screen.WorkingArea;
            // The working area is in device pixels, so each side is divided by the window's scale.
            // For example, 1920x1040 at a scale of 1.25 becomes 1536x832.
            return new Rect(r.Left / dpiScaleFactor.X, r.Top / dpiScaleFactor.Y, r.Width / dpiScaleFactor.X, r.Height / dpiScaleFactor.Y);
        }

        // extended methods

        public static Point ConvertToPixelPoint(this Visual visual, Point posision)
        {
            // Divides by the scale factor, so at 1.5 the point (300,150) becomes (200,100).
            // `ConvertToDevicePoint` is the inverse and multiplies instead.
            var dpieScaleFactor = visual.GetDpiScaleFactor();
            return new Point(posision.X / dpieScaleFactor.X, posision.Y / dpieScaleFactor.Y);
        }

        public static Point ConvertToDevicePoint(this Visual visual, Point pixelPoint)
        {
            var dpieScaleFactor = visual.GetDpiScaleFactor();
            return new Point(pixelPoint.X * dpieScaleFactor.X, pixelPoint.Y * dpieScaleFactor.Y);
        }

        public static ScreenInfo GetScreenFrom(Point posision)
        {
            // `Screen.FromPoint` takes integer coordinates, so a value such as 10.4 is rounded to
            // 10 before the lookup.
            var x = (int)Math.Round(posision.X);
            var y = (int)Math.Round(posision.Y);
            var point = new System.Drawing.Point(x, y);
            var screen = Screen.FromPoint(point);
            var screenInfo = new ScreenInfo(screen);

            var rect = screenInfo.WorkingArea;
            // `FromPoint` also returns the nearest screen for a point that lies outside every
            // screen. This check uses the unrounded point and returns null unless it falls inside
            // that screen's working area.
            if (!rect.Contains(posision))
            {
                return null;
            }
            return screenInfo;
        }

        public static ScreenInfo GetScreenFrom(string screenName)
        {
            // The name match is a case-sensitive `string.Compare`, and null is returned when no
            // screen has that name.
            var screen = Screen.AllScreens.FirstOrDefault(s => string.Compare(s.DeviceName, screenName) == 0);
            if (screen == null) return null;
            return new ScreenInfo(screen);
        }

        public static ScreenInfo GetScreenFrom(Window window)
        {
            var interopHelper = new WindowInteropHelper(window);
            var screen = Screen.FromHandle(interopHelper.Handle);
            if (screen == null) return null;
            return new ScreenInfo(screen);
        }

        public static IEnumerable<ScreenInfo> GetAllScreen()
        {
            // `AllScreens` is read when this method is called, but the `ScreenInfo` wrappers are
            // created lazily on each enumeration.
            return Screen.AllScreens.Select(screen => new ScreenInfo(screen));
        }

        public static ScreenInfo GetPrimaryScreen()
        {
            return new ScreenInfo(Screen.PrimaryScreen);
        }

        static class NativeMethods
        {
            public enum DpiType
            {
                Effective = 0,
                Angular = 1,
                Raw = 2
            }
            [DllImport("User32.dll")]
            static extern IntPtr MonitorFromPoint([In]System.Drawing.Point pt, [In]uint dwFlags);
            [DllImport("Shcore.dll")]
            static extern IntPtr GetDpiForMonitor([In]IntPtr hmonitor, [In]DpiType dpiType, out uint dpiX, out uint dpiY);
            public static Point GetDpiFromScreen(Screen screen, DpiType dpiType)
            {
                // Offsetting by one pixel puts the sample point inside the screen's bounds.
                var p = new System.Drawing.Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1);
                var hmonitor = MonitorFromPoint(p, 2);
                uint dpiX, dpiY;
                GetDpiForMonitor(hmonitor, dpiType, out dpiX, out dpiY);
                // Divides by 96, the Windows baseline DPI, so the result is a scale factor rather
                // than a DPI. For example, 144 dpi gives 1.5.
                return new Point(dpiX / 96.0, dpiY / 96.0);
            }
        }

        public class ScreenInfo
        {
            readonly Screen _screen;
            public Rect DeviceBounds
            {
                get
                {
                    // Bounds are copied as raw device pixels, with no DPI scaling applied.
                    return GetRect(_screen.Bounds);
                }
            }
            public Rect WorkingArea
            {
                get
                {
                    return GetRect(_screen.WorkingArea);
                }
            }
            public bool IsPrimary { get
                {
                    return _screen.Primary;
                }
            }
            public string DeviceName { get
                {
                    return _screen.DeviceName;
                }
            }
            public ScreenInfo(Screen screen)
            {
                _screen = screen;
            }
            static Rect GetRect(System.Drawing.Rectangle value)
            {
                return new Rect
                {
                    X = value.X,
                    Y = value.Y,
                    Width = value.Width,
                    Height = value.Height
                };
            }

            public Point GetDpi()
            {
                // The `Effective` DPI type is used, and the result is the scale ratio from
                // `GetDpiFromScreen`.
                return NativeMethods.GetDpiFromScreen(_screen, NativeMethods.DpiType.Effective);
            }
        }
    }
}
