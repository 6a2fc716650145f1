/*
 * Shows log entries in a virtual-mode details list. Reload copies the given LogInfo list, sorts it
 * into a separate display list and sets VirtualListSize, and OnRetrieveVirtualItem then builds
 * each row on demand from that display list. The constructor creates the columns once from
 * CreateColumnList, and each header's Tag holds its LogListColumns value. Every switch here reads
 * that Tag to map a column position to a field, a saved width, a filter or a sort key. The sort
 * column and order are shared state: header clicks and the public setters change them, but only
 * Reload and header clicks re-sort the rows.
 */
using LogViewer.Filter;
using LogViewer.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LogViewer.FormItems
{
    public class LogListView : Win7_ListView
    {
        public const int COLUMN_DEFAULT_HEIGHT = 23;

        /// <summary>
        /// These values are stored in each ColumnHeader.Tag, so a column's position can differ
        /// between views while every switch still finds the right field.
        /// </summary>
        protected enum LogListColumns
        {
            FileName, Level, Timestamp, EventType, Model, Ethernet, Hostname, Message
        }

        /// <summary>
        /// _logList keeps the entries in the order Reload received them, and _displayList is the
        /// sorted copy the virtual list indexes into. _displayList stays null until the first
        /// Reload.
        /// </summary>
        protected List<LogInfo> _logList;
        protected List<LogInfo> _displayList;

        /// <summary>
        /// _sortIndex is the position in Columns of the sort column, or -1 before one is chosen;
        /// SortItems resolves -1 and SortOrder.None to defaults.
        /// </summary>
        protected SortOrder _sortOrder;
        protected int _sortIndex;

        public List<LogInfo> DisplayList
        {
            get{ return _displayList; }
        }

        public List<LogInfo> LogList
        {
            get{ return _logList; }
        }
        
        /// <summary>
        /// Hidden from designer serialization because the getter reads live header widths and the
        /// setter resizes headers; each read builds a new ColumnsWidth.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public ColumnsWidth ColumnsWidth
        {
            get { return GetColumnsWidth(); }
            set { SetColumnsWidth(value); }
        }

        public int SortIndex
        {
            get
            {
                return _sortIndex;
            }
            // Only moves the header arrow; the rows are not re-sorted until the next Reload or
            // header click.
            set
            {
                _sortIndex = value;

                // 上下の矢印を表示させる
                SetSortMarker(_sortIndex, _sortOrder);
            }
        }

        public SortOrder SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set
            {
                _sortOrder = value;

                // 上下の矢印を表示させる
                SetSortMarker(_sortIndex, _sortOrder);
            }
        }
        
        public LogListView()
        {
            View = View.Details;
            DoubleBuffered = true;
            // In virtual mode the control holds no items of its own, and VirtualListSize together
            // with OnRetrieveVirtualItem supplies every row.
            VirtualMode = true;
            FullRowSelect = true;
            MultiSelect = true;
            // These defaults are set before CreateColumns, which replaces them with the Timestamp
            // column and Descending when that column exists.
            _sortIndex = -1;
            _sortOrder = SortOrder.None;
            CreateColumns();
        }

        /// <summary>
        /// Gives the column order for this view. It is called from the base constructor, so an
        /// override runs before the subclass constructor body and must not depend on subclass
        /// fields. SortItems also calls it to find the Timestamp position, so it must return the
        /// same order on every call.
        /// </summary>
        protected virtual List<LogListColumns> CreateColumnList()
        {
            return new List<LogListColumns>()
            {
                LogListColumns.Level,
                LogListColumns.Timestamp,
                LogListColumns.EventType,
                LogListColumns.Model,
                LogListColumns.Ethernet,
                LogListColumns.Hostname,
                LogListColumns.Message,
            };
        }

        /// <summary>
        /// リストビューのアイテムを作成
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected ListViewItem CreateListViewItem(LogInfo info)
        {
            // Builds one row with a cell per column in Columns order, so cells always line up with
            // headers whatever CreateColumnList returned. The LogInfo is kept in Tag so a selected
            // item can be mapped back to its entry.
            ListViewItem details = new ListViewItem();
            
            // アイコン
            details.ImageIndex = GetImageIndex(info.Level);

            // 取り出し用
            details.Tag = info;

            for (int index = 0; index < Columns.Count; index++)
            {
                LogListColumns itemKey = (LogListColumns)Columns[index].Tag;
                string itemString = null;

                // An entry whose EventType is NotExists gets blank text in every column, though it
                // still gets an icon and a Tag.
                if (info.EventType != EventNumber.NotExists)
                {
                    switch (itemKey)
                    {
                        case LogListColumns.FileName:
                            itemString = info.FileName;
                            break;
                        case LogListColumns.Level:
                            itemString = info.GetString_Level();
                            break;
                        case   LogListColumns.Timestamp:
                            itemString = info.GetString_TimeStamp();
                            break;
                        case   LogListColumns.EventType:
                            itemString = info.GetString_EventType();
                            break;
                        case   LogListColumns.Model:
                            itemString = info.GetString_Model();
                            break;
                        case   LogListColumns.Ethernet:
                            itemString = info.GetString_EthernetAddr();
                            break;
                        case   LogListColumns.Hostname:
                            itemString = info.GetString_HostName();
                            break;
                        case   LogListColumns.Message:
                            itemString = info.GetString_Message();
                            break;
                        default:
                            itemString = "";
                            break;
                    }
                }
                else
                {
                    itemString = "";
                }

                // ListView keeps the first column in Text and each later column as a sub-item, so
                // index 0 must not go into SubItems.
                if (index == 0)
                {
                    details.Text = itemString;
                }
                else
                {
                    details.SubItems.Add(itemString);
                }
            }

            return details;
        }

        /// <summary>
        /// 帳票全項目の作成
        /// </summary>
        protected void CreateColumns()
        {
            // index is read before Columns.Add, so it equals the position the new header ends up
            // at; the Timestamp default sort and SetHeaderDropdown both rely on that.
            foreach (LogListColumns columnKey in CreateColumnList())
            {
                int index = Columns.Count;
                ColumnHeader column = new ColumnHeader();
                
                // 取り出し用
                column.Tag = columnKey;

                switch (columnKey)
                {
                    case LogListColumns.FileName:
                        column.Text = Resources.Column_FileName;
                        break;
                    case   LogListColumns.Level:
                        column.Text = Resources.Column_Level;
                        // imgindex
                        iconIndex = index;
                        break;
                    case   LogListColumns.Timestamp:
                        column.Text = Resources.Column_TimeStamp;
                        // Starts the view sorted by time, newest first, overriding the -1 and None
                        // set in the constructor.
                        _sortIndex = index;
                        _sortOrder = SortOrder.Descending;
                        break;
                    case   LogListColumns.EventType:
                        column.Text = Resources.Column_EventType;
                        break;
                    case   LogListColumns.Model:
                        column.Text = Resources.Column_Model;
                        break;
                    case   LogListColumns.Ethernet:
                        column.Text = Resources.Column_EthernetAddr;
                        break;
                    case   LogListColumns.Hostname:
                        column.Text = Resources.Column_HostName;
                        break;
                    case   LogListColumns.Message:
                        column.Text = Resources.Column_Message;
                        break;
                    default:
                        column.Text = Resources.Unknown;
                        break;
                }

                Columns.Add(column);

                SetHeaderDropdown(index, true);
            }
        }

        /// <summary>
        /// カラムの幅を返す
        /// </summary>
        /// <returns></returns>
        protected ColumnsWidth GetColumnsWidth()
        {
            // Copies each header's current width into the matching ColumnsWidth field. Fields for
            // columns this view lacks, such as FileName in the base view, keep whatever a new
            // ColumnsWidth holds.
            ColumnsWidth colWidth = new ColumnsWidth();

            for (int i = 0; i < Columns.Count; i++)
            {
                ColumnHeader header = Columns[i];

                switch ((LogListColumns)header.Tag)
                {
                    case LogListColumns.FileName:
                        colWidth.ColumnWidth_Path = header.Width;
                        break;
                    case LogListColumns.Level:
                        colWidth.ColumnWidth_Level = header.Width;
                        break;
                    case LogListColumns.Timestamp:
                        colWidth.ColumnWidth_TimeStamp = header.Width;
                        break;
                    case LogListColumns.EventType:
                        colWidth.ColumnWidth_EventType = header.Width;
                        break;
                    case LogListColumns.Model:
                        colWidth.ColumnWidth_Model = header.Width;
                        break;
                    case LogListColumns.Ethernet:
                        colWidth.ColumnWidth_EthernetAddress = header.Width;
                        break;
                    case LogListColumns.Hostname:
                        colWidth.ColumnWidth_HostName = header.Width;
                        break;
                    case LogListColumns.Message:
                        colWidth.ColumnWidth_Message = header.Width;
                        break;
                }
            }

            return colWidth;
        }

        /// <summary>
        /// カラム幅をセットする
        /// </summary>
        /// <param name="widthSet"></param>
        protected void SetColumnsWidth(ColumnsWidth widthSet)
        {
            // A negative saved width means not set, and that column instead gets a share of the
            // control's current Width. For example, with Width 1000 and ColumnWidth_Message -1 the
            // Message column becomes (int)(1000 * 0.2) = 200, while a saved 0 stays 0.
            int sumWidth = Width;

            for (int i = 0; i < Columns.Count; i++)
            {
                ColumnHeader header = Columns[i];

                switch ((LogListColumns)header.Tag)
                {
                    case LogListColumns.FileName:
                        header.Width = ((widthSet.ColumnWidth_Path >= 0) ? widthSet.ColumnWidth_Path : (int)(sumWidth * 0.11));
                        break;
                    case LogListColumns.Level:
                        header.Width = ((widthSet.ColumnWidth_Level >= 0) ? widthSet.ColumnWidth_Level : (int)(sumWidth * 0.09));
                        break;
                    case LogListColumns.Timestamp:
                        header.Width = ((widthSet.ColumnWidth_TimeStamp >= 0) ? widthSet.ColumnWidth_TimeStamp : (int)(sumWidth * 0.12));
                        break;
                    case LogListColumns.EventType:
                        header.Width = ((widthSet.ColumnWidth_EventType >= 0) ? widthSet.ColumnWidth_EventType : (int)(sumWidth * 0.13));
                        break;
                    case LogListColumns.Model:
                        header.Width = ((widthSet.ColumnWidth_Model >= 0) ? widthSet.ColumnWidth_Model : (int)(sumWidth * 0.15));
                        break;
                    case LogListColumns.Ethernet:
                        header.Width = ((widthSet.ColumnWidth_EthernetAddress >= 0) ? widthSet.ColumnWidth_EthernetAddress : (int)(sumWidth * 0.18));
                        break;
                    case LogListColumns.Hostname:
                        header.Width = ((widthSet.ColumnWidth_HostName >= 0) ? widthSet.ColumnWidth_HostName : (int)(sumWidth * 0.12));
                        break;
                    case LogListColumns.Message:
                        header.Width = ((widthSet.ColumnWidth_Message >= 0) ? widthSet.ColumnWidth_Message : (int)(sumWidth * 0.2));
                        break;
                }
            }
        }

        /// <summary>
        /// Passes each column's Filtering flag to SetCheckStatus by column position, so the header
        /// marks follow whatever order the columns were created in.
        /// </summary>
        public void SetColumnChekced(FilterManager filter)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                switch ((LogListColumns)Columns[i].Tag)
                {
                    case LogListColumns.FileName:
                        SetCheckStatus(i, filter.FileNameFilter.Filtering);
                        break;
                    case LogListColumns.Level:
                        SetCheckStatus(i, filter.LevelFilter.Filtering);
                        break;
                    case LogListColumns.Timestamp:
                        SetCheckStatus(i, filter.TimeStampFilter.Filtering);
                        break;
                    case LogListColumns.EventType:
                        SetCheckStatus(i, filter.EventTypeFilter.Filtering);
                        break;
                    case LogListColumns.Model:
                        SetCheckStatus(i, filter.ModelFilter.Filtering);
                        break;
                    case LogListColumns.Ethernet:
                        SetCheckStatus(i, filter.EthernetAddressFilter.Filtering);
                        break;
                    case LogListColumns.Hostname:
                        SetCheckStatus(i, filter.HostNameFilter.Filtering);
                        break;
                    case LogListColumns.Message:
                        SetCheckStatus(i, filter.MessageFilter.Filtering);
                        break;
                }
            }
        }

        /// <summary>
        /// Records the sort and moves the header arrow without re-sorting; the new order takes
        /// effect at the next Reload, and the next header click toggles from this state.
        /// </summary>
        public void SetSortStatus(int index, SortOrder order)
        {
            _sortIndex = index;
            _sortOrder = order;

            // 上下の矢印を表示させる
            SetSortMarker(_sortIndex, order);
        }

        /// <summary>
        /// Maps a level to an icon slot: 0 for error-class levels, 1 for warning and notice, 2 for
        /// information and debug, and -1 for anything else, which ListView shows as no image.
        /// </summary>
        protected int GetImageIndex(Level level)
        {
            switch (level)
            {
                case Level.Error:
                case Level.SyslogEmergency:
                case Level.SyslogAlert:
                case Level.SyslogCritical:
                case Level.SyslogError:
                    return 0;

                case Level.Warning:
                case Level.SyslogWarning:
                case Level.SyslogNotice:
                    return 1;

                case Level.Information:
                case Level.SyslogInformation:
                case Level.SyslogDebug:
                    return 2;

                default:
                    break;
            }

            return -1;
        }
        
        /// <summary>
        /// ソート
        /// </summary>
        private void SortItems()
        {
            // With no sort column chosen, this falls back to the Timestamp position in
            // CreateColumnList. That position equals the column index because columns are created
            // in the list's order, giving 1 in the base view and 2 in the grep view.
            if (_sortIndex < 0)
            {
                // 日付と時刻
                _sortIndex = CreateColumnList().IndexOf(LogListColumns.Timestamp);
            }

            // The stored field itself is changed, so later header clicks toggle from Descending.
            if (_sortOrder == SortOrder.None)
            {
                _sortOrder = SortOrder.Descending;
            }

            LogListColumns sortColumn = (LogListColumns)Columns[_sortIndex].Tag;
            
            var result = default(IOrderedEnumerable<LogInfo>);

            // Timestamp sorts on the DateTime value and Level on the converted level, while the
            // other columns sort on the same text the cells show. Only _displayList is replaced
            // and _logList keeps its received order, so every sort starts from the unsorted list.
            switch (sortColumn)
            {
                case LogListColumns.FileName:
                    result = _logList.OrderBy(_sortOrder, logInfo => logInfo.FileName);
                    break;
                case LogListColumns.Level:
                    result = _logList.OrderBy(_sortOrder, logInfo => logInfo.Level.ConvertSyslogLevel());
                    break;
                case LogListColumns.Timestamp:
                    result = _logList.OrderBy(_sortOrder, logInfo => logInfo.TimeStamp);
                    break;
                case LogListColumns.EventType:
                    result = _logList.OrderBy(_sortOrder, logInfo => logInfo.GetString_EventType());
                    break;
                case LogListColumns.Model:
                    result = _logList.OrderBy(_sortOrder, logInfo => logInfo.GetString_Model());
                    break;
                case LogListColumns.Ethernet:
                    result = _logList.OrderBy(_sortOrder, logInfo => logInfo.GetString_EthernetAddr());
                    break;
                case LogListColumns.Hostname:
                    result = _logList.OrderBy(_sortOrder, logInfo => logInfo.GetString_HostName());
                    break;
                case LogListColumns.Message:
                    result = _logList.OrderBy(_sortOrder, logInfo => logInfo.GetString_Message());
                    break;
            }
            
            _displayList = new List<LogInfo>(result);
        }

        /// <summary>
        /// The incoming list is copied, so later changes to the caller's list do not reach the
        /// view.
        /// </summary>
        public void Reload(List<LogInfo> infoList)
        {
            // コピー
            _logList = new List<LogInfo>(infoList);
            // SortItems overwrites this unsorted copy. VirtualListSize is set only afterwards
            // because row requests index into _displayList.
            _displayList = new List<LogInfo>(_logList);

            SortItems();
            VirtualListSize = _displayList.Count;

            Refresh();
        }

        /// <summary>
        /// Appends a blank LogInfo to the display list only and leaves _logList untouched, so the
        /// next Reload or header click drops it. _displayList must already exist, which means
        /// Reload has run.
        /// </summary>
        public void CreateDummyItem()
        {
            LogInfo dummy = new LogInfo();
            _displayList.Add(dummy);

            VirtualListSize = _displayList.Count;

            Refresh();
        }

        /// <summary>
        /// Empties the whole display list, not just the blank entry, so any real rows also
        /// disappear until the next Reload or header click; no Refresh is done here.
        /// </summary>
        public void DeleteDummyItem()
        {
            // ダミーリストの削除
            _displayList.Clear();

            VirtualListSize = _displayList.Count;
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            // A click on the header's drop-down part opens the filter instead of sorting.
            if (Raise_HeaderDropdown(e.Column)) { return; }

            // A different column starts ascending, a click on the current column flips its order,
            // and None on the current column becomes Ascending. For example, from the Timestamp
            // default (Descending) one click on that header gives Ascending and a second gives
            // Descending.
            if (_sortIndex != e.Column)
            {
                _sortOrder = SortOrder.Ascending;
            }
            else if (_sortOrder == SortOrder.Ascending)
            {
                _sortOrder = SortOrder.Descending;
            }
            else
            {
                _sortOrder = SortOrder.Ascending;
            }

            _sortIndex = e.Column;

            SetSortMarker(_sortIndex, _sortOrder);

            SortItems();
            VirtualListSize = _displayList.Count;

            Refresh();

            // The base handler runs last, so ColumnClick subscribers see the list already
            // re-sorted.
            base.OnColumnClick(e);
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            // An index past the end of the display list leaves e.Item unset.
            if (_displayList.Count <= e.ItemIndex)
            {
                return;
            }

            //----要求された情報を返す----
            if (e.Item == null)
            {
                // Rows are built fresh from the current display list on each request, and an item
                // already supplied in e.Item is kept.
                e.Item = CreateListViewItem(_displayList[e.ItemIndex]);
            }
        }
    }
}
