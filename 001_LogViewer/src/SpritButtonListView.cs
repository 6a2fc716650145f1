using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LogViewer
{
    /// <summary>
    /// List view whose column headers are split buttons: the drop-down part raises HeaderDropdown,
    /// the rest of the header is a plain column click. Headers also show a filter mark
    /// (SetCheckStatus) and the sort arrow (SetSortMarker).
    /// On Windows the native header does this (HDF_SPLITBUTTON, HDN_DROPDOWN). Mono's list view has
    /// no native header, so there the header is drawn here and a click in the right-hand
    /// DROPDOWN_WIDTH pixels of a header counts as the drop-down.
    /// </summary>
    public class SpritButtonListView : ListView
    {
        public class HeaderDropdownArgs : EventArgs
        {
            public int Column { get; private set; }

            public HeaderDropdownArgs(int column)
            {
                Column = column;
            }
        }

        public event EventHandler<HeaderDropdownArgs> HeaderDropdown;

        /// <summary>Width of the drop-down part of a header drawn without a native header.</summary>
        protected const int DROPDOWN_WIDTH = 16;

        private const int WM_NOTIFY = 0x004E;
        private const int HDN_DROPDOWN = -300 - 26; // HDN_FIRST - 26

        private static readonly bool NativeHeader = Type.GetType("Mono.Runtime") == null;

        private readonly ColumnStatusCollection _columnStatus = new ColumnStatusCollection();
        private int _markerColumn = -1;
        private SortOrder _markerOrder = SortOrder.None;

        protected virtual void OnHeaderDropdown(HeaderDropdownArgs e)
        {
            HeaderDropdown?.Invoke(this, e);
        }

        public void SetHeaderDropdown(int column, bool on)
        {
            _columnStatus.AddInfo(new ColumnStatus { ColumnIndex = column, SplitButton = on ? State.True : State.False });
            Update_Header(column);
        }

        /// <summary>
        /// Marks the column as filtering (or not).
        /// </summary>
        public void SetCheckStatus(int column, bool check)
        {
            _columnStatus.AddInfo(new ColumnStatus { ColumnIndex = column, Checked = check ? State.True : State.False });
            Update_Header(column);
        }

        /// <summary>
        /// Shows the sort arrow on column (-1: on none) and clears it on the others.
        /// </summary>
        protected void SetSortMarker(int column, SortOrder order)
        {
            _markerColumn = column;
            _markerOrder = order;
            for (int i = 0; i < Columns.Count; i++)
            {
                Update_Header(i);
            }
        }

        /// <summary>
        /// X of the column's left edge from the left of the first column, in display order.
        /// </summary>
        public int Column_PointX(int column)
        {
            int displayIndex = Columns[column].DisplayIndex;
            return Columns.Cast<ColumnHeader>().Where(c => c.DisplayIndex < displayIndex).Sum(c => c.Width);
        }

        /// <summary>
        /// Without a native header: when the column click was in the header's drop-down part, raises
        /// HeaderDropdown and returns true (the click then doesn't sort).
        /// </summary>
        protected bool Raise_HeaderDropdown(int column)
        {
            if (NativeHeader || Get_Status(column).SplitButton != State.True)
            {
                return false;
            }
            int x = PointToClient(Control.MousePosition).X - ((TopItem != null) ? TopItem.Bounds.X : 0);
            int right = Column_PointX(column) + Columns[column].Width;
            if (x < right - DROPDOWN_WIDTH || x >= right)
            {
                return false;
            }
            OnHeaderDropdown(new HeaderDropdownArgs(column));
            return true;
        }

        private ColumnStatus Get_Status(int column)
        {
            return _columnStatus.FirstOrDefault(s => s.ColumnIndex == column) ?? new ColumnStatus();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            for (int i = 0; i < Columns.Count; i++)
            {
                Update_Header(i);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // NMHEADER: NMHDR (hwndFrom, idFrom, code) then iItem.
            if (NativeHeader && m.Msg == WM_NOTIFY && Marshal.ReadInt32(m.LParam, IntPtr.Size * 2) == HDN_DROPDOWN)
            {
                OnHeaderDropdown(new HeaderDropdownArgs(Marshal.ReadInt32(m.LParam, IntPtr.Size * 3)));
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Sets the header item's split button, check and sort flags (native header), or repaints the
        /// drawn header.
        /// </summary>
        private void Update_Header(int column)
        {
            if (!NativeHeader)
            {
                Invalidate(true);
                return;
            }
            if (!IsHandleCreated || column < 0 || column >= Columns.Count)
            {
                return;
            }
            IntPtr header = Win32ApiHelper.SendMessage(Handle, (int)Win32ApiHelper.ListViewMessage.GetHeader, 0, 0);
            Win32ApiHelper.HeaderItem item = new Win32ApiHelper.HeaderItem { Mask = Win32ApiHelper.HeaderItemMask.Format };
            Win32ApiHelper.SendMessage(header, (int)Win32ApiHelper.HeaderMessage.GetItem, column, ref item);
            item.Format &= ~(Win32ApiHelper.ListViewColumnFormat.SplitButton | Win32ApiHelper.ListViewColumnFormat.CheckBox
                | Win32ApiHelper.ListViewColumnFormat.Checked | Win32ApiHelper.ListViewColumnFormat.SortUp
                | Win32ApiHelper.ListViewColumnFormat.SortDown);
            ColumnStatus status = Get_Status(column);
            if (status.SplitButton == State.True)
            {
                item.Format |= Win32ApiHelper.ListViewColumnFormat.SplitButton;
            }
            if (status.Checked == State.True)
            {
                item.Format |= Win32ApiHelper.ListViewColumnFormat.CheckBox | Win32ApiHelper.ListViewColumnFormat.Checked;
            }
            if (column == _markerColumn && _markerOrder != SortOrder.None)
            {
                item.Format |= (_markerOrder == SortOrder.Ascending)
                    ? Win32ApiHelper.ListViewColumnFormat.SortUp : Win32ApiHelper.ListViewColumnFormat.SortDown;
            }
            Win32ApiHelper.SendMessage(header, (int)Win32ApiHelper.HeaderMessage.SetItem, column, ref item);
        }

        /// <summary>
        /// Without a native header the header is drawn here: caption, sort arrow, filter mark (a
        /// funnel) and the drop-down arrow in its own part.
        /// </summary>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            base.OnDrawColumnHeader(e);
            if (NativeHeader)
            {
                return;
            }
            e.DrawDefault = false;
            e.DrawBackground();
            Rectangle bounds = e.Bounds;
            ColumnStatus status = Get_Status(e.ColumnIndex);
            int right = bounds.Right;
            Brush mark = SystemBrushes.ControlText;
            if (status.SplitButton == State.True)
            {
                right -= DROPDOWN_WIDTH;
                e.Graphics.DrawLine(SystemPens.ControlDark, right, bounds.Top + 3, right, bounds.Bottom - 4);
                int cx = right + DROPDOWN_WIDTH / 2, cy = bounds.Top + bounds.Height / 2;
                e.Graphics.FillPolygon(mark, new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
            }
            if (status.Checked == State.True)
            {
                right -= 12;
                int cy = bounds.Top + bounds.Height / 2;
                e.Graphics.FillPolygon(Brushes.RoyalBlue, new[] { new Point(right + 1, cy - 5), new Point(right + 10, cy - 5),
                    new Point(right + 7, cy - 1), new Point(right + 7, cy + 5), new Point(right + 4, cy + 3), new Point(right + 4, cy - 1) });
            }
            if (e.ColumnIndex == _markerColumn && _markerOrder != SortOrder.None)
            {
                right -= 10;
                int cx = right + 5, cy = bounds.Top + bounds.Height / 2;
                Point[] arrow = (_markerOrder == SortOrder.Ascending)
                    ? new[] { new Point(cx - 4, cy + 2), new Point(cx + 4, cy + 2), new Point(cx, cy - 2) }
                    : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) };
                e.Graphics.FillPolygon(SystemBrushes.ControlDarkDark, arrow);
            }
            Rectangle text = new Rectangle(bounds.X + 4, bounds.Y, Math.Max(0, right - bounds.X - 6), bounds.Height);
            TextRenderer.DrawText(e.Graphics, e.Header.Text, e.Font ?? Font, text, e.ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }
    }
}
