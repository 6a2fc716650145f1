/*
 * Keeps one observable list of scanned SSIDs per band (2.4 GHz and 5 GHz) and exposes whichever
 * band is displayed through a single sortable view. Setting DisplayBand or replacing a band's list
 * re-points that view and re-applies the saved sort. Each entry's visibility flag is matched
 * against a persisted list of hidden SSID_BSSID keys: the list is read when entries arrive and
 * rebuilt on a collection reset and at shutdown. Sort column and direction are loaded in the
 * constructor and saved, together with the hidden list, when the dispatcher starts shutting down.
 */
using garlatix.SurveyAssistant.Contents;
using garlatix.SurveyAssistant.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace garlatix.SurveyAssistant
{
    public class SsidListModel : ViewModel
    {
        // バンド毎に用意するリスト
        private Dictionary<BandMode, ObservableCollection<SsidData>> _ssidList =
            new Dictionary<BandMode, ObservableCollection<SsidData>>() {{BandMode.Band24G, new ObservableCollection<SsidData>()},
                                                                        {BandMode.Band5G, new ObservableCollection<SsidData>()}};
        /// <summary>
        /// Per-band state of the header check box; both bands start checked.
        /// </summary>
        private Dictionary<BandMode, bool> _isMasterChecked = new Dictionary<BandMode, bool>() {{BandMode.Band24G, true},
                                                                                                {BandMode.Band5G, true}};
        private CollectionViewSource _viewItems = new CollectionViewSource();
        private BandMode _displayBand;
        private int _sortedColumnIndex;
        /// <summary>
        /// A null direction means no sort is applied when the view is refreshed.
        /// </summary>
        private ListSortDirection? _sortDirection = null;
        private ObservableCollection<DataGridColumn> _columns;
        private SsidData _selectedItem;
        private IEnumerable<DateTime> _viewTime;

        public ObservableCollection<SsidData> SsidList24G
        {
            get { return _ssidList[BandMode.Band24G]; }
            set { SetSsidList(BandMode.Band24G, value); }
        }

        public ObservableCollection<SsidData> SsidList5G
        {
            get { return _ssidList[BandMode.Band5G]; }
            set { SetSsidList(BandMode.Band5G, value); }
        }

        public BandMode DisplayBand
        {
            get { return _displayBand; }
            set
            {
                if (_displayBand != value)
                {
                    _displayBand = value;

                    OnPropertyChanged(nameof(DisplayBand));
                    // IsMasterChecked depends on the band, so the binding is told to re-read it.
                    OnPropertyChanged(nameof(IsMasterChecked));

                    SetViewSource();
                }
            }
        }

        public bool IsMasterChecked
        {
            // NoSelect has no entry in _isMasterChecked, so it reports checked instead of throwing
            // KeyNotFoundException.
            get {if ( _displayBand == BandMode.NoSelect){
                    return true;}
                return _isMasterChecked[_displayBand];}
            set
            {
                if ( _displayBand == BandMode.NoSelect){
                    return;}
                // Assigning the master box writes the same value to every entry of the displayed
                // band, so one click shows or hides the whole list.
                if (_isMasterChecked[_displayBand] != value)
                {
                    _isMasterChecked[_displayBand] = value;

                    foreach (var ssid in _ssidList[_displayBand])
                    {
                        ssid.IsVisible = _isMasterChecked[_displayBand];
                    }

                    OnPropertyChanged(nameof(IsMasterChecked));
                }
            }
        }

        public SsidData SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    if (_selectedItem != null)
                    {
                        _selectedItem.IsSelected = false;
                    }

                    _selectedItem = value;

                    // Selection is tracked on the GraphSourceManager lists: the chosen entry gets
                    // true and every other entry gets false. With no selection, every entry gets
                    // null, which distinguishes the no-selection state from not selected.
                    if (_selectedItem != null)
                    {
                        foreach (var ssid in Data.GraphSourceManager.Singleton.SsidList24G)
                        {
                            ssid.IsSelected = false;
                        }

                        foreach (var ssid in Data.GraphSourceManager.Singleton.SsidList5G)
                        {
                            ssid.IsSelected = false;
                        }

                        _selectedItem.IsSelected = true;
                    }
                    else
                    {
                        foreach (var ssid in Data.GraphSourceManager.Singleton.SsidList24G)
                        {
                            ssid.IsSelected = null;
                        }

                        foreach (var ssid in Data.GraphSourceManager.Singleton.SsidList5G)
                        {
                            ssid.IsSelected = null;
                        }
                    }

                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public ICollectionView ViewItems
        {
            get { return _viewItems.View; }
        }

        public ObservableCollection<DataGridColumn> Columns
        {
            set { _columns = value; }
        }

        public IEnumerable<DateTime> ViewTime
        {
            set
            {
                if (_viewTime != value)
                {
                    _viewTime = value;

                    // Each assignment pushes the new time list into the current entries and
                    // re-applies the sort.
                    SetViewTime(value);
                }
            }
        }

        public ICommand ChangeVisibilityCommand { get; set; }

        public ICommand ColorSettingCommand { get; set; }

        public ICommand CheckCommand { get; set; }

        public ICommand UnCheckCommand { get; set; }

        public ICommand CheckChannelCommand { get; set; }

        public ICommand UnCheckChannelCommand { get; set; }

        public ICommand CheckSsidCommand { get; set; }

        public ICommand UnCheckSsidCommand { get; set; }

        public SsidListModel()
        {
            LoadListSettings();
            // Settings are written when the application shuts down, on the UI thread that owns
            // the lists.
            _viewItems.Dispatcher.ShutdownStarted += (s, e) => SaveListSettings();
        }

        /// <summary>
        /// The old list is detached before the new one is attached, so a replaced list no longer
        /// feeds the hidden-SSID bookkeeping.
        /// </summary>
        private void SetSsidList(BandMode band, ObservableCollection<SsidData> newData)
        {
            if (_ssidList[band] != null)
            {
                _ssidList[band].CollectionChanged -= SsidListCollectionChanged;
            }

            _ssidList[band] = newData;

            if (newData != null)
            {
                _ssidList[band].CollectionChanged += SsidListCollectionChanged;
            }

            // Entries that arrive with the list get their saved hidden state straight away.
            LoadSSIDVisibilitySetting(_ssidList[band]);

            // The view briefly points at this band even if another is displayed. SetViewSource
            // then switches it back, except under NoSelect, where the view keeps this list.
            _viewItems.Source = _ssidList[band];

            OnPropertyChanged(nameof(ViewItems));

            SetViewSource();
        }

        private void SsidListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove and Move are ignored. A Reset rebuilds the saved hidden list from the entries
            // still held, unless GraphSourceManager reports its first update.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:
                    LoadSSIDVisibilitySetting(e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    if (!GraphSourceManager.Singleton.IsFirstUpdate)
                    {
                        ResetSSIDVisibilitySetting();
                    }
                    
                    break;
            }
        }

        private void LoadSSIDVisibilitySetting(IList data)
        {
            // Null covers a list set to null and event args without new items.
            if (data == null) { return;  }

            foreach (SsidData ssid in data)
            {
                if (AmcSettings.SsidInvisibleList.Contains(ssid.SSID_BSSID))
                {
                    ssid.IsVisible = false;
                }
            }
        }

        private void LoadListSettings()
        {
            // A saved column index of 0 is read as no saved sort, so the direction stays null and
            // SetViewTime sorts nothing.
            _sortedColumnIndex = AmcSettings.SsidSortColumnId;

            _sortDirection = _sortedColumnIndex != 0 ? (ListSortDirection?)AmcSettings.SsidSortDirection : null;
        }

        private void SetViewTime(IEnumerable<DateTime> timeList)
        {
            // The source can be null after ResetViewSource, and then the cast yields null and the
            // loop is skipped.
            var viewItems = _viewItems.Source as IEnumerable<SsidData>;
            if (viewItems != null)
            {
                viewItems.ToList().ForEach(ssid =>
                {
                    ssid.DisplayTimeList = timeList;
                });
            }

            if (_viewItems == null) { return; }
            if (_sortDirection == null) { return; }

            // Sort descriptions are cleared first so repeated calls never stack several sort keys.
            _viewItems.SortDescriptions.Clear();
            // _sortedColumnIndex is the column's index in _columns, whatever the column order on
            // screen. It must be within _columns, or this throws.
            _viewItems.SortDescriptions.Add(new SortDescription(_columns[_sortedColumnIndex].SortMemberPath, _sortDirection.Value));

            // The column header arrow is set to match, because the sort is applied to the view
            // rather than driven by the grid.
            _columns[_sortedColumnIndex].SortDirection = _sortDirection.Value;
        }

        public void SetViewSource()
        {
            // NoSelect has no list of its own, so the view keeps its current source.
            if (_displayBand == BandMode.NoSelect) { return; }

            _viewItems.Source = _ssidList[_displayBand];

            SetViewTime(_viewTime);

            OnPropertyChanged(nameof(ViewItems));
        }

        /// <summary>
        /// The view stays empty until SetViewSource is called again.
        /// </summary>
        public void ResetViewSource()
        {
            _viewItems.Source = null;
            OnPropertyChanged(nameof(ViewItems));
        }

        private void SaveListSettings()
        {
            AmcSettings.SsidSortColumnId = _sortedColumnIndex;

            // A null direction leaves the previously saved direction untouched.
            if (_sortDirection != null)
            {
                AmcSettings.SsidSortDirection = _sortDirection.Value;
            }

            // The hidden list is rebuilt from the current IsVisible flags before saving.
            ResetSSIDVisibilitySetting();

            AmcSettings.Save();
        }

        private void ResetSSIDVisibilitySetting()
        {
            if (AmcSettings.SsidInvisibleList == null) { return; }

            // The list is rebuilt from scratch, so an SSID shown again drops out of it.
            AmcSettings.SsidInvisibleList.Clear();

            foreach (BandMode band in Enum.GetValues(typeof(BandMode)))
            {
                // This skips NoSelect and any enum value that has no list.
                if ((band != BandMode.NoSelect) && _ssidList.ContainsKey(band))
                {
                    foreach (var ssid in _ssidList[band])
                    {
                        if (ssid.IsVisible == false)
                        {
                            AmcSettings.SsidInvisibleList.Add(ssid.SSID_BSSID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The column's direction before the grid toggles it decides the new one. Ascending becomes
        /// Descending, while Descending or none becomes Ascending. For example, a click on a column
        /// showing Ascending stores Descending, which SetViewTime applies on the next time update.
        /// </summary>
        public void ListSorting(object sender, DataGridSortingEventArgs e)
        {
            var targetColumn = e.Column.SortMemberPath;
            var sortDirection = e.Column.SortDirection;

            if (targetColumn == null) { return;}
            if (DisplayBand == BandMode.NoSelect) { return; }

            // The index is the column's position in _columns, the same index SetViewTime and the
            // saved settings use.
            _sortedColumnIndex = _columns.IndexOf(e.Column);

            if (sortDirection != null)
            {
                switch (sortDirection.GetValueOrDefault())
                {
                    case ListSortDirection.Ascending:
                        _sortDirection = ListSortDirection.Descending;
                        return;

                    case ListSortDirection.Descending:
                        break;
                }
            }

            _sortDirection = ListSortDirection.Ascending;
        }

        public void UpdateMasterCheckBox()
        {
            // This throws KeyNotFoundException when DisplayBand is NoSelect.
            var ssidList = _ssidList[DisplayBand];

            // The master box is checked only if every displayed entry is visible. An empty list
            // counts as all checked.
            var displayListAllChecked =
                ssidList.All(ssid => { return (ssid.IsVisible); });

            if (displayListAllChecked != _isMasterChecked[_displayBand])
            {
                _isMasterChecked[_displayBand] = displayListAllChecked;

                OnPropertyChanged(nameof(IsMasterChecked));
            }
        }
    }
}
