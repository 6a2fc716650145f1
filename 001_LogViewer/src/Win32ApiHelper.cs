using System;
using System.Runtime.InteropServices;

namespace LogViewer
{
    internal class Win32ApiHelper
    {
        // ListView
        public static int WM_RBUTTONUP = 0x205;
        /// <summary>
        /// HDM_* header control messages; each value is HDM_FIRST plus the Win32 offset, and the W
        /// forms are the Unicode ones.
        /// </summary>
        public enum HeaderMessage
        {
            First = 0x1200, // HDM_FIRST   0x1200
            GetItemA = (First + 3),
            GetItemW = (First + 11), // 0x1200 +11
            GetItem = GetItemW,

            SetItemA = (First + 4),
            SetItemW = (First + 12),
            SetItem = SetItemW,

        }

        /// <summary>
        /// LVM_* list view messages sent to the native list view handle.
        /// </summary>
        public enum ListViewMessage
        {
            First = 0x1000, // LVM_FIRST 0x1000  // 4096
            SetSelectedColumn = (First + 140), // LVM_SETSELECTEDCOLUMN = (LVM_FIRST + 140) // = (4096 + 140) 4236
            GetSelectedColumn = (First + 174), // LVM_GETSELECTEDCOLUMN = (LVM_FIRST + 174) = (4096 + 174) 4270
            GetHeader = (First + 31), // LVM_GETHEADER = (LVM_FIRST + 31) = (4096 + 31) = 4127
        }

        /// <summary>
        /// HDITEM
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/bb775246(v=vs.85).aspx
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct HeaderItem
        {
            /// <summary>
            /// identifies which members contain valid data http://msdn.microsoft.com/en-us/library/windows/desktop/bb775247(v=vs.85).aspx
            /// </summary>
            public HeaderItemMask Mask;
            /// <summary>
            /// Field order and types mirror the native HDITEM layout, because the struct is passed
            /// by ref to SendMessage; reordering or retyping fields corrupts the marshalled data.
            /// </summary>
            public int CXY; // width or height
            /// <summary>
            /// Marshalled under CharSet.Unicode as a pointer to a UTF-16 string; TextMax gives the
            /// buffer length when text is read back.
            /// </summary>
            public string Text;
            public IntPtr Bitmap;
            public int TextMax;
            public ListViewColumnFormat Format;
            public IntPtr LParam; // user-defined data
            public int ImageIndex; // zero-based index of an image in the header control's image list
            public int OrderIndex; // specifies the order in which an item appears within the header control
            public uint Type; // unused
            public IntPtr Filter; // unused
            public uint State; // unused
        }

        /// <summary>
        /// HDI_*
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/bb775247(v=vs.85).aspx
        /// </summary>
        [FlagsAttribute]
        public enum HeaderItemMask : uint
        {
            Width = 0x0001, // HDI_WIDTH 0x0001
            /// <summary>
            /// HDI_HEIGHT shares HDI_WIDTH's bit, so CXY holds either value depending on the header
            /// orientation.
            /// </summary>
            Height = HeaderItemMask.Width,
            Text = 0x0002, // HDI_TEXT 0x0002
            Format = 0x0004, // HDI_FORMAT 0x0004
            LParam = 0x0008, // HDI_LPARAM 0x0008
            Bitmap = 0x0010, // HDI_BITMAP 0x0010
            Image = 0x0020, // HDI_IMAGE 0x0020
            DISetItem = 0x0040, // HDI_DI_SETITEM 0x0040
            Order = 0x0080, // HDI_ORDER 0x0080
            Filter = 0x0100, // HDI_FILTER 0x0100
            State = 0x0200, // HDI_STATE 0x0200
        }

        /// <summary>
        /// LVCFMT_*
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/bb774893(v=vs.85).aspx
        /// </summary>
        [FlagsAttribute]
        public enum ListViewColumnFormat
        {
            Left = 0x0000, // LVCFMT_LEFT 0x0000
            Right = 0x0001, // LVCFMT_RIGHT 0x0001
            Center = 0x0002, // LVCFMT_CENTER 0x0002
            /// <summary>
            /// Mask of the alignment bits; Left is 0, so test alignment as (Format &amp;
            /// JustifyMark), not with HasFlag(Left).
            /// </summary>
            JustifyMark = 0x0003, // LVCFMT_JUSTIFYMASK 0x0003
            RightToLeftReading = 0x0004, // LVCFMT_RTLREADING 0x0004
            Bitmap = 0x2000, // LVCFMT_BITMAP 0x2000
            String = 0x4000, // HDF_STRING 0x4000
            OwnerDraw = 0x8000, // LVCFMT_OWNERDRAW 0x8000
            Image = 0x0800, // LVCFMT_IMAGE 0x0800
            BitmapOnRight = 0x1000, // LVCFMT_BITMAP_ON_RIGHT 0x1000
            SortUp = 0x0400, // HDF_SORTUP 0x0400
            SortDown = 0x0200, // HDF_SORTDOWN 0x0200
            CheckBox = 0x40, // HDF_CHECKBOX 0x40
            Checked = 0x80, // HDF_CHECKED 0x80
            FixedWidth = 0x0100, // LVCFMT_FIXED_WIDTH 0x0100
            SplitButton = 0x1000000, // LVCFMT_SPLITBUTTON 0x1000000
        }

        private class NativeMethods
        {
            /// <summary>
            /// The int lParam overload is for messages whose lParam is a plain value, such as
            /// LVM_SETSELECTEDCOLUMN.
            /// </summary>
            [DllImport("USER32.DLL", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
            public static extern IntPtr SendMessageW(IntPtr hwnd, int msg, int wParam, int lParam);

            /// <summary>
            /// EntryPoint "SendMessage" with CharSet.Unicode lets the marshaller bind the W export;
            /// HeaderItem's own CharSet.Unicode marshals its Text as UTF-16.
            /// </summary>
            [DllImport("USER32.DLL", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
            public static extern IntPtr SendMessageW(IntPtr hwnd, int msg, int wParam, ref HeaderItem lParam);
        }

        public static IntPtr SendMessage(IntPtr hwnd, int msg, int wParam, int lParam)
        {
            return NativeMethods.SendMessageW(hwnd, msg, wParam, lParam);
        }

        public static IntPtr SendMessage(IntPtr hwnd, int msg, int wParam, ref HeaderItem lParam)
        {
            return NativeMethods.SendMessageW(hwnd, msg, wParam, ref lParam);
        }
    }
}
