/*
 * Wraps one MapGraphPresenter as a bindable item for placing a graph on the map. Its position and
 * scale are multiplied by the map's display scale, and its device and wireless details are exposed
 * as strings ready to show. Most getters read the presenter on every call, so the presenter must
 * be non-null; only selection state, map and DPI scale, size and a click timer are kept here.
 * Setters that change an input raise notifications for the properties derived from it, such as
 * MapScale for X, Y and Scale, and DisplayBand for the wireless texts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using garlatix.SurveyAssistant.Contents.Map;

namespace garlatix.SurveyAssistant.Contents
{
    /// <summary>
    /// マップ上に描写するグラフの表示を制御する
    /// ViewModelのプロパティとしてView、座標（比率を考慮）、表示・非表示かどうかを保有する
    /// 座標が変更されたら変更通知を出す
    /// </summary>
    public class MapViewGraphModel : ViewModel
    {
        private MapGraphPresenter _graphPresenter;
        private double _mapScale;   // マップの表示比率
        private double _dpiScale;   // フォントの表示比率
        private Size _size;     // Uc_MapGraphの表示サイズ

        /// <summary>
        /// Selection state lives only here, and the three setters below raise a change only when
        /// the value differs.
        /// </summary>
        private bool _selected;
        private MapGraphMode.GraphDispMode _selectedMode;
        private int _selectedOrder;
        private DispatcherTimer _clickTimer;

        public DispatcherTimer Timer { get { return _clickTimer; } }
        public bool IsSelected
        {
            get {
                return _selected;
            }
            set {
                if (_selected != value) {
                    _selected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        public int SelectedOrder
        {
            get {
                return _selectedOrder;
            }
            set {
                if (_selectedOrder != value) {
                    _selectedOrder = value;
                    this.OnPropertyChanged("SelectedOrder");
                }
            }
        }

        public MapGraphPresenter Presenter
        {
            get { return _graphPresenter; }
        }

        public RssiDataObtainedByMachine RssiData
        {
            get { return _graphPresenter.RssiData; }
        }

        public FrameworkElement View
        {
            get {
                return _graphPresenter.View;
            }
        }

        /// <summary>
        /// Map coordinate of the graph: the presenter's point multiplied by the map scale, so point
        /// (100, 50) with MapScale 0.5 gives X 50 and Y 25.
        /// </summary>
        public double X
        {
            get {
                return _graphPresenter.Point.X * _mapScale;
            }
        }

        public double Y
        {
            get {
                return _graphPresenter.Point.Y * _mapScale;
            }
        }

        /// <summary>
        /// Reads and writes the unscaled point. The setter has no equality check and always raises
        /// X and Y, because both are derived from the point.
        /// </summary>
        public Point Position
        {
            get {
                return _graphPresenter.Point;
            }

            set {
                _graphPresenter.Point = value;
                OnPropertyChanged("X");
                OnPropertyChanged("Y");
            }
        }

        /// <summary>
        /// Width and Height come from the size fixed in the constructor, and nothing here changes
        /// it.
        /// </summary>
        public double Height
        {
            get { return _size.Height; }
        }

        public double Width
        {
            get { return _size.Width; }
        }

        /// <summary>
        /// The getter multiplies by the map scale, but the setter compares with and stores the
        /// unscaled presenter value, so with MapScale 2, setting 1.5 reads back as 3. DpiScale is
        /// raised too, because it is computed from Scale.
        /// </summary>
        public double Scale
        {
            get { return _graphPresenter.Scale * _mapScale; }
            set {
                if (_graphPresenter.Scale != value) {
                    _graphPresenter.Scale = value;
                    this.OnPropertyChanged("Scale");
                    this.OnPropertyChanged("DpiScale");
                }
            }
        }

        /// <summary>
        /// The setter only stores the divisor, and reading returns Scale divided by it: Scale 1.5
        /// with DpiScale set to 1.25 reads back 1.2. Setting it raises no notification.
        /// </summary>
        public double DpiScale
        {
            get { return Scale / _dpiScale; }
            set { _dpiScale = value; }
        }

        public double MapScale
        {
            get { return _mapScale; }
            set {
                _mapScale = value;
                // 単体パラメータは無いが
                // 見た目の表示に影響があるので変更通知を出す
                this.OnPropertyChanged("Scale");
                this.OnPropertyChanged("DpiScale");
                this.OnPropertyChanged("X");
                this.OnPropertyChanged("Y");
                this.OnPropertyChanged("MapScale");
            }
        }

        public MapGraphMode.GraphDispMode SelectedMode
        {
            get {
                return _selectedMode;
            }
            set {
                if (_selectedMode != value) {
                    _selectedMode = value;
                    this.OnPropertyChanged("SelectedMode");
                }
            }
        }

        /// <summary>
        /// Writes through the presenter's DevicePoint and raises a change with an empty name, which
        /// WPF bindings treat as every property changed, so all device-derived texts refresh. With
        /// no presenter or DevicePoint, the value is dropped silently.
        /// </summary>
        public garlatix.SurveyAssistant.Data.Device Device
        {
            get {
                return _graphPresenter.Device;
            }
            set {
                if (_graphPresenter != null) {
                    if (_graphPresenter.DevicePoint != null) {
                        _graphPresenter.DevicePoint.Device = value;
                        OnPropertyChanged("");
                    }
                }
            }
        }

        /// <summary>
        /// These four getters read the presenter's Device without a null check, so they need a
        /// device to be set, unlike the wireless texts below.
        /// </summary>
        public string HostName
        {
            get {
                return _graphPresenter.Device.HostName;
            }
        }

        public string EthernetAddress
        {
            get {
                return _graphPresenter.Device.EthernetAddress;
            }
        }

        public string IpAddress
        {
            get {
                return _graphPresenter.Device.IpAddress;
            }
        }

        public string MachineType
        {
            get {
                return _graphPresenter.Device.MachineName;
            }
        }

        /// <summary>
        /// Picks the scan data for the displayed band and falls back to the other band when it is
        /// missing: DisplayBand 5G with no 5 GHz data returns the 2.4 GHz data. A missing device or
        /// any other band value gives null.
        /// </summary>
        public garlatix.SurveyAssistant.Data.ScanData WirelessInfo
        {
            get {
                if (_graphPresenter.Device == null) {
                    return null;
                }

                switch (DisplayBand) {
                    case BandMode.Band24G:
                        if (_graphPresenter.Device.WirelessInfo24 == null) {
                            return _graphPresenter.Device.WirelessInfo5;
                        }

                        return _graphPresenter.Device.WirelessInfo24; 
                    case BandMode.Band5G:
                        if (_graphPresenter.Device.WirelessInfo5 == null) {
                            return _graphPresenter.Device.WirelessInfo24;
                        }

                        return _graphPresenter.Device.WirelessInfo5;
                }

                return null;
            }
        }

        public string Ssid
        {
            get {
                if (_graphPresenter.Device != null) {
                    garlatix.SurveyAssistant.Data.ScanData info = WirelessInfo;
                    if (info != null) {
                        return info.Ssid;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Formats the channel by width: 40 MHz plus on channel 36 gives "36, 40", and minus on
        /// channel 40 gives "36, 40". 80 and 160 MHz give "begin - end (channel)" from the range
        /// helpers, or just the channel when a helper returns false.
        /// </summary>
        public string ChNumber
        {
            get {
                if (_graphPresenter.Device != null) {
                    garlatix.SurveyAssistant.Data.ScanData info = WirelessInfo;
                    if (info != null) {
                        int begin, end;
                        switch (info.ChannelWidth) {
                            case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band40MHzPlus:
                                return string.Format("{0}, {1}", info.Channel, info.Channel + 4);
                            case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band40MHzMinus:
                                return string.Format("{0}, {1}", info.Channel - 4, info.Channel);
                            case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band80MHz:
                                if (ExpandedFunctions.GetChannelRangeOf80(info.Channel, out begin, out end)) {
                                    return string.Format("{0} - {1} ({2})", begin, end, info.Channel);
                                }
                                return string.Format("{0}", info.Channel);
                            case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band160MHz:
                                if (ExpandedFunctions.GetChannelRangeOf160(info.Channel, out begin, out end)) {
                                    return string.Format("{0} - {1} ({2})", begin, end, info.Channel);
                                }
                                return string.Format("{0}", info.Channel);
                            default:
                                return string.Format("{0}", info.Channel);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Maps the mode to display text. A mode not listed falls out of the switch and yields
        /// null, as does a missing device or missing scan data.
        /// </summary>
        public string WirelessMode
        {
            get {
                if (_graphPresenter.Device != null) {
                    garlatix.SurveyAssistant.Data.ScanData info = WirelessInfo;
                    if (info != null) {
                        switch (info.Mode) {
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.Unknown:
                                return "Unknown";
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.IEEE80211b:
                                return "802.11b";
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.IEEE80211g:
                                return "802.11g";
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.IEEE80211a:
                                return "802.11a";
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.IEEE80211n:
                                return "802.11n";
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.IEEE80211na:
                                return "802.11n/a";
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.IEEE80211ng:
                                return "802.11g/n";
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.IEEE80211ac:
                                return "802.11ac";
                            case garlatix.SurveyAssistant.Data.ScanData.WirelessMode.IEEE80211ax:
                                return "802.11ax";
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Works like WirelessMode: auth types not listed return null.
        /// </summary>
        public string AuthType
        {
            get {
                if (_graphPresenter.Device != null) {
                    garlatix.SurveyAssistant.Data.ScanData info = WirelessInfo;
                    if (info != null) {
                        switch(info.Auth)
                        {
                            case garlatix.SurveyAssistant.Data.ScanData.AuthType.Open:
                                return "Open";
                            case garlatix.SurveyAssistant.Data.ScanData.AuthType.Shared:
                                return "Shared";
                            case garlatix.SurveyAssistant.Data.ScanData.AuthType.WPAPSK:
                                return "WPA-PSK";
                            case garlatix.SurveyAssistant.Data.ScanData.AuthType.WPA2PSK:
                                return "WPA2-PSK";
                            case garlatix.SurveyAssistant.Data.ScanData.AuthType.WPAEnterprise:
                                return "WPA Enterprise";
                            case garlatix.SurveyAssistant.Data.ScanData.AuthType.WPA2Enterprise:
                                return "WPA2 Enterprise";
                        }
                    }
                }

                return null;
            }
        }

        public BandMode DisplayBand
        {
            get {
                return _graphPresenter.DisplayBand;
            }
            set {
                // Every text that reads WirelessInfo depends on the band, so each is raised here.
                if (_graphPresenter.DisplayBand != value) {
                    _graphPresenter.DisplayBand = value;
                    // View is raised as well, so bindings read the presenter's view again after
                    // the band switch.
                    OnPropertyChanged("View");
                    OnPropertyChanged("DisplayBand");
                    OnPropertyChanged("Ssid");
                    OnPropertyChanged("ChNumber");
                    OnPropertyChanged("WirelessMode");
                    OnPropertyChanged("AuthType");
                }
            }        
        }

        /// <summary>
        /// Assigned from outside; nothing in this class invokes it.
        /// </summary>
        public System.Windows.Input.ICommand ViewClicked
        {
            get;
            set;
        }

        public MapViewGraphModel(MapGraphPresenter graphPresenter)
        {
            _graphPresenter = graphPresenter;

            // The map scale starts at 1, so X, Y and Scale equal the presenter's raw values until
            // MapScale is assigned.
            _mapScale = 1.0;
            _size = new System.Windows.Size(980, 518);

            // The timer is only created and given a 250 ms interval here. Nothing in this class
            // starts it or attaches a Tick handler; it is reached through Timer.
            _clickTimer = new DispatcherTimer();
            _clickTimer.Interval = TimeSpan.FromMilliseconds(250);
        }
    }
}
