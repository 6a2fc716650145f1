/*
 * Reports display DPI for WPF content. GetSystemDpi scales 96 by the device transform of the
 * visual's presentation source, and GetDpi asks the monitor nearest to a window for its DPI. Dpi
 * is a small value type that holds horizontal and vertical values and compares them by value. Each
 * path falls back to Dpi.Default (96×96): GetSystemDpi when no source or composition target
 * exists, and GetDpi when the OS version check fails.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace garlatix {
    internal static class PerMonitorDpiHelperMethods {
        /// <summary>
        /// GetDpiForMonitorはWindows 8.1以上で使える
        /// </summary>
        public static bool IsSupported {
            get {
                Version ver = Environment.OSVersion.Version;
                // Major*1000+Minor turns version 6.3 into 6003, which passes, while 6.1 gives 6001
                // and fails.
                return ((ver.Major * 1000) + ver.Minor) >= 6003;
            }
        }

        public static Dpi GetSystemDpi(this Visual visual) {
            PresentationSource src = PresentationSource.FromVisual(visual);
            if (src != null && src.CompositionTarget != null) {
                // TransformToDevice maps device-independent units to pixels, so a 1.25 factor
                // turns 96 into 120.
                return new Dpi((uint)(Dpi.Default.X * src.CompositionTarget.TransformToDevice.M11),
                               (uint)(Dpi.Default.Y * src.CompositionTarget.TransformToDevice.M22));
            }
            return Dpi.Default;
        }

        public static Dpi GetDpi(this HwndSource hwndSource, MonitorDpiType dpiType = MonitorDpiType.EffectiveDpi) {
            if (!IsSupported) {
                return Dpi.Default;
            }
            // Nearest makes a window that lies off every monitor still resolve to the closest one.
            IntPtr hmon = NativeMethods.MonitorFromWindow(hwndSource.Handle, NativeMethods.MonitorDefaultTo.Nearest);

            uint x = 1;
            uint y = 1;
            // The call's return value is not checked, and x and y keep whatever it writes into
            // them, starting from 1.
            NativeMethods.GetDpiForMonitor(hmon, dpiType, ref x, ref y);

            return new Dpi(x, y);
        }
    }

    internal struct Dpi {
        public static readonly Dpi Default = new Dpi(96, 96);

        public uint X { get; set; }
        public uint Y { get; set; }

        public Dpi(uint x, uint y)
            : this() {
            X = x;
            Y = y;
        }

        public static bool operator ==(Dpi dpi1, Dpi dpi2) {
            return dpi1.X == dpi2.X && dpi1.Y == dpi2.Y;
        }

        public static bool operator !=(Dpi dpi1, Dpi dpi2) {
            return !(dpi1 == dpi2);
        }

        public bool Equals(Dpi other) {
            return X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is Dpi && Equals((Dpi)obj);
        }

        public override int GetHashCode() {
            // Multiplying X by 397 before the XOR keeps swapped pairs such as (96,120) and
            // (120,96) from hashing to the same value.
            return ((int)X * 397) ^ (int)Y;
        }

        public override string ToString() {
            return string.Format("[X={0},Y={1}]", this.X, this.Y);
        }
    }
}
