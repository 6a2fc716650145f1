/*
 * Presents the main window of the survey tool: it builds the view model and its commands, creates
 * the window, and connects four view presenters that draw survey results. The constructor only
 * prepares everything, and ShowWindow must then be called to show the window, apply the DPI scale,
 * create the SSID list and choose the first view, band and mode. Survey results arrive through
 * DataManager events (DeviceUpdated, SurveyCollectionStarted, SurveyCollectionCompleted), and
 * MonitorManager raises Completed. Each handler moves its work onto the window's dispatcher and
 * turns Device scan data into RssiDataObtainedByMachine entries in
 * GraphSourceManager.Singleton.GraphData. The chosen view, band and mode are held in the three
 * _current fields, and ChangeView, ChangeBand and ChangeViewMode keep these in step with the
 * toggle buttons.
 */
using garlatix.SurveyAssistant.Contents;
using garlatix.SurveyAssistant.Controls;
using garlatix.SurveyAssistant.Data;
using garlatix.SurveyAssistant.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace garlatix.SurveyAssistant
{
    /// <summary>
    /// メインウィンドウのプレゼンタ
    /// </summary>
    public class MainWindowPresenter
    {
        /// <summary>
        /// Survey timeout in milliseconds (kept in DataManager, which MonitorManager reads without
        /// loading this WPF class). The constructor replaces it when the "Timeout" app setting
        /// parses as an integer.
        /// </summary>
        public static int SurveyTimeout { get { return DataManager.SurveyTimeout; } set { DataManager.SurveyTimeout = value; } }
        #region メンバ変数

        /// <summary>
        /// Assigned part way through the constructor, after the commands are built. Command and
        /// event lambdas read it only when they run, so they can capture it before it is set.
        /// </summary>
        private MainWindow _window;

        /// <summary>
        /// Bound to the window; holds the commands, the status text, the DoUpdate flag and the SSID
        /// list.
        /// </summary>
        private MainWindowViewModel _viewModel;

        // ユーザコントロール
        private Dictionary<ViewTypes, BaseViewPresenter> _presenters;

        /// <summary>
        /// One toggle command per view type, filled by the factory in the constructor. ChangeView
        /// uses it to check the new view's button, or to re-check the current one when a view
        /// refuses to be left.
        /// </summary>
        private Dictionary<ViewTypes, ToggleCommand> _viewCommands;

        /// <summary>
        /// One toggle command per band, filled by the constructor's factory and used by ChangeBand
        /// to check the chosen band's button.
        /// </summary>
        private Dictionary<BandMode, ToggleCommand> _bandCommands;

        /// <summary>
        /// One toggle command per RSSI view mode, used by ChangeViewMode to check the chosen mode's
        /// button.
        /// </summary>
        private Dictionary<RssiViewMode, ToggleCommand> _viewModeCommands;
        

        // 現在表示しているコントロールのインデクス
        private ViewTypes _currentViewType;

        /// <summary>
        /// Holds the enum's default value until ShowWindow calls ChangeBand. ChangeBand returns
        /// early when the requested band equals this value, so requesting the default value at that
        /// point changes no button state.
        /// </summary>
        private BandMode _currentBand;

        /// <summary>
        /// Holds the enum's default value until ShowWindow calls ChangeViewMode. The same early
        /// return as for the band applies.
        /// </summary>
        private RssiViewMode _currentMode;

        // SSIDダイアログ
        private SsidListPresenter _ssidList;

        // Aboutダイアログ
        private AboutDialog _aboutDialog;

        // 環境設定ダイアログ
        private OptionDialogPresenter _optionDialog;

        // モニタリングダイアログ
        private MonitorDialogPresenter _monitorDialog;

        // 接続エラーリスト
        private List<RssiDataObtainedByMachine> _errorList;

        #endregion

        /// <summary>
        /// Exposes the main window as a plain WPF Window for callers and for the dispatcher calls
        /// below.
        /// </summary>
        public Window Window
        {
            get { return _window; }
        }

        #region メソッド

        /// <summary>
        /// Builds the view model, commands, window and view presenters, and subscribes to
        /// DataManager and MonitorManager. Nothing is shown until ShowWindow runs.
        /// </summary>
        public MainWindowPresenter()
        {
            // Timeout を変更
            int timeoutSeconds = 0;
            string timeout = ConfigurationManager.AppSettings.Get("Timeout");
            // The setting is read as whole seconds and stored as milliseconds, so "30" becomes
            // 30000. An empty or non-numeric value leaves the timeout already held in DataManager
            // unchanged.
            if (!string.IsNullOrEmpty(timeout) && Int32.TryParse(timeout, out timeoutSeconds))
            {
                SurveyTimeout = timeoutSeconds * 1000;
                DebugLog.Output("set survey timeout to {0}", SurveyTimeout);
            }

            // Holds entries that were in NetworkError when a full refresh began. DeviceUpdated
            // removes any of them that report NetworkError again, and FinishUpdate clears the
            // list.
            _errorList = new List<RssiDataObtainedByMachine>();

            var dataManager = DataManager.GetInstance();
            // Per-device results, survey start and survey end all come from the DataManager
            // singleton. Each handler below moves its UI work onto the window's dispatcher.
            dataManager.DeviceUpdated += DeviceUpdated;
            dataManager.SurveyCollectionCompleted += FinishUpdate;
            dataManager.SurveyCollectionStarted += SurveyStarted;

            // モニタ監視が終了した場合はボタン状態を戻す
            var manager = MonitorManager.GetInstance();
            // Completed is handled on the UI thread through Dispatcher.Invoke. The monitor toggle
            // is reset to the real running state and command states are requeried, so the refresh
            // and monitor buttons become available again.
            manager.Completed += delegate { _window.Dispatcher.Invoke(new Action(() =>
            {
                _viewModel.MonitorButton.IsChecked = manager.MonitorRunning;
                CommandManager.InvalidateRequerySuggested();
                SetStatusMessage();
            })); };

            // ビューモデルを作成
            _viewModel = new MainWindowViewModel();

            // メニュー
            _viewModel.MenuSelected = new RelayCommand(MenuItemCliecked);

            // 更新ボタン
            _viewModel.RefreshButton = new RelayCommand(o => Update(), o => !(dataManager.IsUpdating || manager.MonitorRunning) && GraphSourceManager.Singleton.GraphData.Count > 0);

            // 更新停止ボタン
            _viewModel.StopRefreshButton = new RelayCommand(o => { dataManager.CancelSurvey(); }, o => dataManager.IsUpdating);

            // The factory closes over each view type, so every button calls ChangeView with its
            // own type.
            _viewCommands = new Dictionary<ViewTypes, ToggleCommand>();
            // Registers each command in _viewCommands as it is created, so the dictionary keys
            // match the buttons that exist.
            Func<ViewTypes, ToggleCommand> createViewCommand = (type) =>
            {
                var command = new ToggleCommand(o => { ChangeView(type); });
                _viewCommands.Add(type, command);
                return command;
            };
            // Four view buttons are made; their keys must match those in _presenters, because
            // ChangeView indexes both dictionaries with the same type.
            _viewModel.GraphSingleButton = createViewCommand(ViewTypes.GraphSingle);
            _viewModel.GraphLineButton = createViewCommand(ViewTypes.GraphLine);
            _viewModel.Graph3DButton = createViewCommand(ViewTypes.Graph3D);
            _viewModel.MapButton = createViewCommand(ViewTypes.Map);

            // 表示バンド
            _bandCommands = new Dictionary<BandMode, ToggleCommand>();
            // Works like the view factory: each band button calls ChangeBand with its captured
            // band and is registered in _bandCommands.
            Func<BandMode, ToggleCommand> createBandCommand = (band) =>
            {
                var command = new ToggleCommand(o => { ChangeBand(band); });
                _bandCommands.Add(band, command);
                return command;
            };
            // Two bands are offered; the band buttons act as a pair, with ChangeBand checking the
            // chosen one.
            _viewModel.Band24Button = createBandCommand(BandMode.Band24G);
            _viewModel.Band50Button = createBandCommand(BandMode.Band5G);

            // 表示モード
            _viewModeCommands = new Dictionary<RssiViewMode, ToggleCommand>();
            // Works like the view factory for the two RSSI display modes.
            Func<RssiViewMode, ToggleCommand> createViewModeCommand = (mode) =>
            {
                var command = new ToggleCommand(o => { ChangeViewMode(mode); });
                _viewModeCommands.Add(mode, command);
                return command;
            };
            // Summary and Detail are the only modes given buttons.
            _viewModel.ViewModeButton = createViewModeCommand(RssiViewMode.Summary);
            _viewModel.DiagModeButton = createViewModeCommand(RssiViewMode.Detail);

            // SSIDボタン
            _viewModel.SsidButton = new ToggleCommand(o => { if (_ssidList != null) { if (_viewModel.SsidButton.IsChecked) { _ssidList.ListShow(); _viewModel.View.ChangeToolBarTrayStatus(true); } else { _ssidList.ListHide(); _viewModel.View.ChangeToolBarTrayStatus(false); } } }, o => true);

            // モニタリングボタン
            _monitorDialog = new MonitorDialogPresenter();

            // Clicking a toggle flips its check state, so it is first reset to the real monitoring
            // state. After the modal dialog returns it is synced again to whatever the dialog
            // started or stopped. The button is enabled when no survey is running, or while
            // monitoring so the dialog can be reopened.
            _viewModel.MonitorButton = new ToggleCommand(o =>
            {
                _viewModel.MonitorButton.IsChecked = manager.MonitorRunning;
                _monitorDialog.ShowDialog(_window);
                _viewModel.MonitorButton.IsChecked = manager.MonitorRunning;
                if (manager.MonitorRunning) SetStatusMessage();
            }, o => (!dataManager.IsUpdating || manager.MonitorRunning));

            // モニタリング停止ボタン
            _viewModel.StopButton = new RelayCommand(o =>
            {
                // After stopping, the toggle reflects MonitorRunning rather than being forced off.
                // The stop button itself is enabled only while the monitor toggle is checked.
                MonitorManager.GetInstance().StopMonitoring();
                _viewModel.MonitorButton.IsChecked = MonitorManager.GetInstance().MonitorRunning;
                SetStatusMessage();
            }, o => _viewModel.MonitorButton.IsChecked);

            // 環境設定ボタン
            _viewModel.SettingButton = new RelayCommand(o =>
            {
                // The options dialog is created once and reused, so SettingChanged is subscribed
                // only once.
                if (_optionDialog == null)
                {
                    _optionDialog = new OptionDialogPresenter(_window);
                    _optionDialog.SettingChanged += SettingChanged;
                }
                _optionDialog.ShowDialog();
            }, o => true);

            // メインウィンドウを作成
            _window = new MainWindow(_viewModel);

            // A stored value of zero counts as not saved, so the window keeps its default for that
            // dimension. A window saved at exactly 0 left or top is also treated this way.
            if (AmcSettings.MainWindowLeft != 0)
                _window.Left = AmcSettings.MainWindowLeft;
            if (AmcSettings.MainWindowTop != 0)
                _window.Top = AmcSettings.MainWindowTop;
            if (AmcSettings.MainWindowWidth != 0)
                _window.Width = AmcSettings.MainWindowWidth;
            if (AmcSettings.MainWindowHeight != 0)
                _window.Height = AmcSettings.MainWindowHeight;

            // Minimum size in device-independent units; ShowWindow later divides it by the DPI
            // scale. The minimum is used as the start size only when both the saved width and
            // height are zero.
            _window.MinHeight = 715.3;
            _window.MinWidth = 1018.3;
            if (AmcSettings.MainWindowWidth == 0 && AmcSettings.MainWindowHeight == 0)
            {
                _window.Height = _window.MinHeight;
                _window.Width = _window.MinWidth;
            }

            // Closed ends the application; Closing below may still cancel the close first.
            _window.Closed += OnWindowClosed;
            // Cancels the close if the user declines to stop monitoring. It otherwise saves the
            // geometry multiplied by the DPI scale, and ShowWindow divides by the scale after the
            // next start. For example, at scale 1.5 a Left of 100 is saved as 150 and restored to
            // 100. The X factor is used for all four values, as in ShowWindow's division of
            // Height, Top, Left and Width.
            _window.Closing += (s, e) =>
            {
                if (!CheckCloseWindow())
                {
                    e.Cancel = true;
                    return;
                }

                // cache DPI
                Point dpiScaleFactor = this.Window.GetDpiScaleFactor();

                // Get the size and position of the window.
                AmcSettings.MainWindowLeft = _window.Left * dpiScaleFactor.X;
                AmcSettings.MainWindowTop = _window.Top * dpiScaleFactor.X;
                AmcSettings.MainWindowWidth = _window.Width * dpiScaleFactor.X;
                AmcSettings.MainWindowHeight = _window.Height * dpiScaleFactor.X;

                // Restored in the Loaded handler, after the normal bounds have been set from the
                // saved values.
                AmcSettings.IsMainWindowMaximize = _window.WindowState == WindowState.Maximized;

                // Stored as ints; ShowWindow treats values of zero or less as unset and falls back
                // to its defaults.
                AmcSettings.SelectedBand = (int)_currentBand;
                AmcSettings.SelectedMode = (int)_currentMode;
                AmcSettings.ShowSsid = _viewModel.SsidButton.IsChecked;

                // Save the settings.
                AmcSettings.Save();
            };
            // Applied on Loaded so that maximizing happens after the saved normal bounds are in
            // place.
            _window.Loaded += (s, e) =>
                {
                    _window.WindowState = AmcSettings.IsMainWindowMaximize ? System.Windows.WindowState.Maximized : System.Windows.WindowState.Normal;
                };

            // One presenter per view type; ChangeView and the update handlers index this
            // dictionary with _currentViewType.
            _presenters = new Dictionary<ViewTypes, BaseViewPresenter>();
            _presenters.Add(ViewTypes.GraphSingle, new GraphSingleViewPresenter());
            _presenters.Add(ViewTypes.GraphLine, new GraphStackedViewPresenter());
            _presenters.Add(ViewTypes.Graph3D, new Graph3DViewPresenter());
            _presenters.Add(ViewTypes.Map, new MapViewPresenter());
            // The same handlers are attached to every presenter, whichever one is on screen.
            foreach (var presenter in _presenters.Values)
            {
                presenter.DevicesRefreshClicked += DeviceRefreshClicked;
                // A presenter can ask for a device set to be shown; the overload picks the single
                // or stacked view from the count.
                presenter.ChangeViewRequested += (s, devs) => { ChangeView(devs); };
                presenter.ViewDevicesChanged += (s, devs) => { GraphSourceManager.Singleton.ViewDevices = devs; };
                // Reads _ssidList, which ShowWindow creates.
                presenter.ViewTimeChanged += (s, timeList) => { _ssidList.ViewTime = timeList; };
            }
        }

        /// <summary>
        /// Brings the existing main window to the front, if one has been created.
        /// </summary>
        public void WindowActivation()
        {
            if (_window != null)
                _window.Activate(); 
        }

        /// <summary>
        /// ウィンドウが閉じようとする際の処理
        /// <returns>続行可能か</returns>
        /// </summary>
        private bool CheckCloseWindow()
        {
            // Shared by the Closing handler and the Close menu item. While monitoring runs, the
            // user must confirm; Cancel returns false and leaves monitoring running, and OK stops
            // it before allowing the close.
            var manager = MonitorManager.GetInstance();
            if (manager.MonitorRunning)
            {
                MessageBoxResult result = MessageBox.Show(_window, Resources.Notice_Finish, Resources.Application_Name, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }
                manager.StopMonitoring();
            }
            return true;
        }

        /// <summary>
        /// Shows the window, then sets up everything that depends on the shown window or on saved
        /// settings, and offers a first refresh. Call it after the constructor.
        /// </summary>
        public Window ShowWindow()
        {
            this.Window.Show();

            // The scale factor is read after Show, because it comes from the shown window.
            Point dpiScaleFactor = this.Window.GetDpiScaleFactor();
            DebugLog.Output("DPI Scale {0}", dpiScaleFactor);

            // Converts the stored sizes by the DPI scale; at 1.25, a MinWidth of 1018.3 becomes
            // about 814.6.
            _window.MinHeight /= dpiScaleFactor.Y;
            _window.MinWidth /= dpiScaleFactor.X;
            _window.Height /= dpiScaleFactor.X;
            _window.Top /= dpiScaleFactor.X;
            _window.Left /= dpiScaleFactor.X;
            _window.Width /= dpiScaleFactor.X;

            // Created before ChangeBand runs below, so the band is forwarded to the list rather
            // than skipped by the null check in ChangeBand.
            InitializeSSIDDialog();

            var dataManager = DataManager.GetInstance();
            // The display filter lists the Ethernet addresses to show and the unfilter lists the
            // hidden ones. A null display filter means no saved selection, and the default single
            // view is used.
            var ethDisplay = dataManager.GetHostFilter();
            var ethHidden = dataManager.GetHostUnFilter();
            List<RssiDataObtainedByMachine> devs = null;
            if (ethDisplay != null)
            {
                devs = new List<RssiDataObtainedByMachine>();
                // A device is taken when its address is in either list; visibility is decided
                // below.
                var deviceList = from dev in dataManager.DeviceList where ethDisplay.Contains(dev.EthernetAddress) || (ethHidden != null && ethHidden.Contains(dev.EthernetAddress)) select dev;
                foreach (var device in deviceList)
                {
                    // A device without an IP address gets IPAddress.Any rather than failing in
                    // Parse.
                    IPAddress ipAddr = device.IpAddress != null ? IPAddress.Parse(device.IpAddress) : IPAddress.Any;

                    // SingleOrDefault needs GraphData to hold at most one entry per Ethernet
                    // address; a second match would throw.
                    var graphData = GraphSourceManager.Singleton.GraphData.SingleOrDefault(o => o.EthernetAddress.Equals(new PhysicalAddress(device.EthernetAddressBytes)));
                    if (graphData == null)
                    {
                        graphData = new RssiDataObtainedByMachine(device.HostName, device.MachineName, ipAddr, new PhysicalAddress(device.EthernetAddressBytes), null, null, null, null, null);
                        graphData.Status = device.Status;
                        GraphSourceManager.Singleton.AddToSortedGraphData(graphData);
                    }

                    // An empty display list means every listed device is shown. For example, with
                    // no display entries and hidden entries A and B, both A and B become visible.
                    graphData.IsVisible = (ethDisplay.Count > 0 ? ethDisplay.Contains(device.EthernetAddress) : true);
                    if (graphData.IsVisible) devs.Add(graphData);
                }

                // The first-update flag is cleared before sorting in both branches.
                if (GraphSourceManager.Singleton.IsFirstUpdate)
                {
                    GraphSourceManager.Singleton.IsFirstUpdate = false;
                }
                GraphSourceManager.Singleton.OnSortGraphData();

                // One visible device opens the single view with it selected; two or more open the
                // stacked view.
                ChangeView(devs);
            }
            else
            {
                if (GraphSourceManager.Singleton.IsFirstUpdate)
                {
                    GraphSourceManager.Singleton.IsFirstUpdate = false;
                }
                GraphSourceManager.Singleton.OnSortGraphData();

                ChangeView(ViewTypes.GraphSingle);
            }

            // Values of zero or less count as unset and fall back to 2.4 GHz and Summary.
            var band = AmcSettings.SelectedBand > 0 ? (BandMode)AmcSettings.SelectedBand : BandMode.Band24G;
            ChangeBand(band);

            var mode = AmcSettings.SelectedMode > 0 ? (RssiViewMode)AmcSettings.SelectedMode : RssiViewMode.Summary;
            ChangeViewMode(mode);

            _viewModel.SsidButton.IsChecked = AmcSettings.ShowSsid;
            // Runs the SSID button's action so that the list follows the restored checked state.
            if (_viewModel.SsidButton.IsChecked) _viewModel.SsidButton.Execute(null);

            // If entries exist at startup, a refresh is offered at once. It still needs the user's
            // confirmation in CheckUpdate. Without a saved selection every entry is refreshed.
            if (GraphSourceManager.Singleton.GraphData.Count > 0)
            {
                // Without a saved selection, devs is null and every entry is offered; the user
                // still confirms in CheckUpdate.
                DeviceRefreshClicked(this, devs ?? GraphSourceManager.Singleton.GraphData.ToList());
            }

            // Subscribed once the window is up, so a service found unreachable at start is
            // reported over it.
            dataManager.ServiceErrorOccurred += OnServiceErrorOccurred;

            // Returns the same window object that the Window property exposes.
            return Window;
        }

        /// <summary>
        /// Raised by the options dialog; it reapplies diagnosis colours, SSID colours and the
        /// network-info display to data already on screen.
        /// </summary>
        private void SettingChanged(object sender, EventArgs e)
        {
            GraphSourceManager.Singleton.UpdateDiagnosisGraphColor();

            ReloadSsidColor();

            ReloadShowNetworkInfo();
        }

        private void SetStatusMessage()
        {
            // Chooses the status text in priority order: refreshing, then monitoring, then the
            // current view's own message if any entry is reachable, else the no-devices text. For
            // example, three entries all in NetworkError give the no-devices text.
            var dataManager = DataManager.GetInstance();
            if (dataManager.IsUpdating)
            {
                _viewModel.StatusMessage = Resources.StatusMessage_Refreshing;
                return;
            }

            var monitor = MonitorManager.GetInstance();
            if (monitor.MonitorRunning)
            {
                _viewModel.StatusMessage = Resources.StatusMessage_Monitoring;
                return;
            }

            var reachableCount = GraphSourceManager.Singleton.GraphData.Count(machine => machine.Status != Device.DeviceStatus.NetworkError);
            if (reachableCount > 0)
            {
                // Requires a view to have been chosen, because it indexes _presenters with
                // _currentViewType.
                _viewModel.StatusMessage = _presenters[_currentViewType].StatusMessage;
            }
            else
            {
                _viewModel.StatusMessage = Resources.StatusMessage_NoDevices;
            }
        }

        /// <summary>
        /// Only the presenter on screen may change the status line; messages from the others are
        /// ignored.
        /// </summary>
        private void OnContentStatusChanged(object sender)
        {
            var presenter = sender as BaseViewPresenter;
            if ((presenter == null) || (presenter != _presenters[_currentViewType]))
            {
                return;
            }
            SetStatusMessage();
        }

        private void OnServiceErrorOccurred()
        {
            // Dispatcher.Invoke shows the message box on the window's UI thread, whichever thread
            // raises the event.
            Window.Dispatcher.Invoke(() =>
            {
                MessageBox.Show(Window, Resources.SmpService_Error, null, MessageBoxButton.OK, MessageBoxImage.Error);
            });
        }

        #region 表示

        /// <summary>
        /// 表示を切り替えます
        /// </summary>
        /// <param name="type">表示種別</param>
        private void ChangeView(ViewTypes type)
        {
            // Choosing the view already shown does nothing, including re-running OnViewUpdate.
            if (_currentViewType == type)
            {
                return;
            }

            // The current view may refuse to be left. Its button is then re-checked, so the toggle
            // buttons keep marking the view still on screen.
            if (_currentViewType != ViewTypes.NonSelect)
            {
                var current = _presenters[_currentViewType];
                if (!current.CanChangeView())
                {
                    _viewCommands[_currentViewType].IsChecked = true;
                    return;
                }
            }

            // ContainsKey covers the start, when no view has been chosen and there is no presenter
            // to detach from.
            if (_presenters.ContainsKey(_currentViewType))
            {
                _presenters[_currentViewType].StatusMessageChanged -= OnContentStatusChanged;
            }

            _currentViewType = type;

            // Checks the new view's button when the change came from code rather than a click.
            var command = _viewCommands[type];
            if (!command.IsChecked)
                command.IsChecked = true;

            var presenter = _presenters[type];
            // The band is pushed on entry, because ChangeBand updates only the presenter on screen
            // at that time.
            presenter.StatusMessageChanged += OnContentStatusChanged;
            presenter.DisplayBand = _currentBand;
            presenter.OnViewUpdate();

            // Swaps the displayed content, and the new view's tool bar tray follows the SSID
            // button state.
            _viewModel.View = presenter.View;
            _viewModel.View.ChangeToolBarTrayStatus(_viewModel.SsidButton.IsChecked);
            SetStatusMessage();
        }

        /// <summary>
        /// Picks a view from the device set: an empty or null set gives the empty single view, one
        /// device gives the single view with it selected, and several give the stacked view with
        /// all of them. The set is enumerated more than once.
        /// </summary>
        private void ChangeView(IEnumerable<RssiDataObtainedByMachine> devices)
        {
            if (devices == null || devices.Count() == 0)
            {
                ChangeView(ViewTypes.GraphSingle);
                return;
            }

            var type = devices.Count() > 1 ? ViewTypes.GraphLine : ViewTypes.GraphSingle;
            if (type == ViewTypes.GraphSingle)
            {
                var device = devices.FirstOrDefault();
                var presenter = (GraphSingleViewPresenter)_presenters[type];
                presenter.GraphSource = GraphSourceManager.Singleton.GraphData;
                presenter.SelectedItem = device;
            }
            else
            {
                var presenter = (GraphStackedViewPresenter)_presenters[type];
                presenter.GraphSource = GraphSourceManager.Singleton.GraphData;
                presenter.ViewDevices = devices;
            }

            // When the chosen view is already shown, this call returns at once; the presenter has
            // already received the new devices above.
            ChangeView(type);
        }

        /// <summary>
        /// 表示バンドを切り替えます
        /// </summary>
        /// <param name="band">表示バンド</param>
        private void ChangeBand(BandMode band)
        {
            // Repeat requests are ignored, which also keeps the button toggles from looping back
            // here.
            if (_currentBand == band)
            {
                return;
            }
            _currentBand = band;

            var command = _bandCommands[band];
            if (!command.IsChecked) 
                command.IsChecked = true;

            // Only the presenter on screen is told; the others get the band when ChangeView shows
            // them.
            var presenter = _presenters[_currentViewType];
            presenter.DisplayBand = band;

            // The SSID list is null until ShowWindow creates it.
            if (_ssidList != null)
                _ssidList.DisplayBand = _currentBand;
        }

        /// <summary>
        /// 表示モードを切り替えます
        /// </summary>
        /// <param name="mode">表示モード</param>
        private void ChangeViewMode(RssiViewMode mode)
        {
            // The mode is applied globally through GraphSourceManager; DeviceUpdated also tags
            // each new data point with _currentMode.
            if (_currentMode == mode)
            {
                return;
            }
            _currentMode = mode;

            var command = _viewModeCommands[mode];
            if (!command.IsChecked) 
                command.IsChecked = true;

            GraphSourceManager.Singleton.ViewMode = _currentMode;
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// メインウィンドウが閉じたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            // The Hidden handler is detached first, so hiding the list here does not run
            // OnSSIDDialogDeactived during shutdown.
            if (_ssidList != null)
            {
                _ssidList.Hidden -= OnSSIDDialogDeactived;
                _ssidList.ListHide();
            }

            if (_aboutDialog != null)
            {
                _aboutDialog.Close();
            }

            var dataManager = DataManager.GetInstance();
            // A running survey is cancelled before the application shuts down.
            if (dataManager.IsUpdating)
            {
                dataManager.CancelSurvey();
            }
            
            // Closing the main window ends the whole application.
            App.Current.Shutdown();
        }

        #endregion

        #region SSIDダイアログ

        private void InitializeSSIDDialog()
        {
            // The SSID list shares the visible SSID collections of GraphSourceManager, and the
            // main view model binds to the list it exposes.
            _ssidList = new SsidListPresenter(_window);
            _ssidList.SsidList24G = GraphSourceManager.Singleton.ViewSsidList24G;
            _ssidList.SsidList5G = GraphSourceManager.Singleton.ViewSsidList5G;
            _ssidList.DisplayBand = _currentBand;
            _ssidList.Hidden += OnSSIDDialogDeactived;
            _viewModel.Ssid = _ssidList.SsidList;
        }

        /// <summary>
        /// When the SSID list is hidden, the SSID button is unchecked so it matches.
        /// </summary>
        private void OnSSIDDialogDeactived(object sender, EventArgs e)
        {
            _viewModel.SsidButton.IsChecked = false;
        }

        #endregion

        #region メニュー

        /// <summary>
        /// Menu items pass a string parameter; null and unknown strings are ignored.
        /// </summary>
        private void MenuItemCliecked(object param)
        {
            var paramStr = param == null ? null : param.ToString();
            if (paramStr == null)
            {
                return;
            }

            switch (paramStr)
            {
                case "Close":
                    if (!CheckCloseWindow())
                    {
                        return;
                    }
                    // Closing raises the Closing handler, which calls CheckCloseWindow again.
                    // Monitoring is already stopped by then, so no second prompt appears.
                    _window.Close();
                    break;
                case "About":
                    // The About dialog is created on first use, owned by the main window, and
                    // reused afterwards.
                    if (_aboutDialog == null)
                    {
                        _aboutDialog = new AboutDialog();
                        _aboutDialog.Owner = _window;
                    }
                    _aboutDialog.ShowDialog();
                    break;
                case "Web":
                    // Opens the URL held in the resources through the shell.
                    Process.Start(Resources.Web_URL);
                    break;
            }
        }

        #endregion

        private void ReloadSsidColor()
        {
            // Each SSID recomputes its colour on the UI thread; ToList iterates a snapshot of each
            // list.
            Window.Dispatcher.Invoke(() =>
            {
                GraphSourceManager.Singleton.SsidList24G.ToList().ForEach(o => o.UpdateSsidColor());
                GraphSourceManager.Singleton.SsidList5G.ToList().ForEach(o => o.UpdateSsidColor());
            });
        }

        private void ReloadShowNetworkInfo()
        {
            Window.Dispatcher.Invoke(() =>
            {
                // ViewDevices may be null, and null items are skipped.
                if (GraphSourceManager.Singleton.ViewDevices != null)
                {
                    GraphSourceManager.Singleton.ViewDevices.Where(o => o != null).ToList().ForEach(o => o.NotifyShowOwnerDataChanged());
                }
            });
        }
        
        /// <summary>
        /// 調査開始通知
        /// </summary>
        private void SurveyStarted()
        {
            // DoUpdate is set before moving to the UI thread.
            _viewModel.DoUpdate = true;

            _window.Dispatcher.Invoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
                SetStatusMessage();
            
                var deviceList = DataManager.GetInstance().DeviceList;
                // All is used as a loop; the lambda returns true every time, so every device is
                // visited. Each device in Updating has its matching graph entry set to Updating
                // too.
                deviceList.All(dev =>
                {
                    if (dev.Status != Device.DeviceStatus.Updating)
                    {
                        return true;
                    }

                    var ethernetAddr = new PhysicalAddress(dev.EthernetAddressBytes);
                    var graphData = GraphSourceManager.Singleton.GraphData.SingleOrDefault(o => o.EthernetAddress.Equals(ethernetAddr));
                    if ((graphData != null) && (graphData.Status != Device.DeviceStatus.Updating))
                    {
                        graphData.Status = Device.DeviceStatus.Updating;
                    }
                    return true;
                });
            });
        }

        private bool CheckUpdate()
        {
            // No is the default button, so pressing Enter does not start a survey.
            MessageBoxResult result = MessageBox.Show(Window, Resources.Message_Confirm, Resources.Application_Name, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No, MessageBoxOptions.None);
            return (result == MessageBoxResult.Yes);
        }


        /// <summary>
        /// Maps each target to its DataManager Device by Ethernet address string, creating a new
        /// Device for addresses not in the list. It then runs RequestSurvey on the thread pool with
        /// the configured timeout; a false result clears DoUpdate.
        /// </summary>
        private async void GetSurveyData(IEnumerable<RssiDataObtainedByMachine> targets)
        {
            var dataManager = DataManager.GetInstance();
            // ToDictionary needs the Ethernet addresses in DeviceList to be unique.
            var dataManagerDeviceList = DataManager.GetInstance().DeviceList.ToDictionary(dev => dev.EthernetAddress);
            var deviceList = new List<Device>();
            foreach (var target in targets)
            {
                if (dataManagerDeviceList.ContainsKey(target.EthernetAddressString))
                {
                    deviceList.Add(dataManagerDeviceList[target.EthernetAddressString]);
                }
                else
                {
                    deviceList.Add(new Device(target.EthernetAddressString));
                }
            }

            var result = await Task.Run(() => dataManager.RequestSurvey(deviceList, SurveyTimeout, false));
            if (!result)
            {
                System.Console.WriteLine("GetSurveyData Failed");
                _viewModel.DoUpdate = false;
            }
        }

        /// <summary>
        /// Asks for confirmation and, on Yes, marks the targets as Updating before the request so
        /// the views show them in progress. Whatever the answer, a sender that is a Window is
        /// brought back to the front.
        /// </summary>
        private void DeviceRefreshClicked(object sender, IEnumerable<RssiDataObtainedByMachine> targets)
        {
            if (CheckUpdate())
            {
                _viewModel.DoUpdate = true;

                foreach (var machine in targets)
                {
                    machine.Status = Device.DeviceStatus.Updating;
                }

                GetSurveyData(targets);
            }

            var win = sender as Window;
            if (win != null)
            {
                win.Activate();
            }
        }

        #region 更新
        //----------------------------------------------------------------------
        /// <summary>
        /// 更新
        /// </summary>
        //----------------------------------------------------------------------
        private void Update()
        {
            // Refresh button action; it surveys every device, unlike DeviceRefreshClicked.
            GetUpdateData();
        }

        /// <summary>
        /// Records the entries already in NetworkError before asking for confirmation, so they are
        /// recorded even if the user declines; FinishUpdate clears them. On Yes, every entry is
        /// marked Updating and the whole DeviceList is surveyed.
        /// </summary>
        private async void GetUpdateData()
        {
            var result = true;
            var dataManager = DataManager.GetInstance();
            GraphSourceManager.Singleton.GraphData.Where(l => l.Status == Device.DeviceStatus.NetworkError).ToList().ForEach(l => _errorList.Add(l));

            if (CheckUpdate())
            {
                _viewModel.DoUpdate = true;

                foreach (var machine in GraphSourceManager.Singleton.GraphData)
                {
                    machine.Status = Device.DeviceStatus.Updating;
                }

                // A false result clears DoUpdate and is logged to the console.
                result = await Task.Run(() => dataManager.RequestSurvey(dataManager.DeviceList, SurveyTimeout, true));
                _viewModel.DoUpdate = result;
            }

            if (!result)
            {
                System.Console.WriteLine("Update Failed");
            }
        }

        #endregion

        /// <summary>
        /// Turns one device result into its graph entry. A device that is neither scanned nor
        /// updating, or is updating without scan data, only gets its metadata refreshed. A device
        /// with scan data is split into 2.4 and 5 GHz charts. All the work runs on the UI thread.
        /// </summary>
        private void DeviceUpdated(Device dev)
        {
            Action processAction = () =>
            {
                var hostname = dev.HostName;
                var ipAddr = dev.IpAddress == null ? "0.0.0.0" : dev.IpAddress;

                PhysicalAddress ethernetAddr = new PhysicalAddress(dev.EthernetAddressBytes);
                var machineName = dev.MachineName;
                var graphData = GraphSourceManager.Singleton.GraphData.SingleOrDefault(o => o.EthernetAddress.Equals(ethernetAddr));
                // Metadata-only path. For example, a device in NetworkError with no graph entry is
                // skipped, so it is not shown the first time it is seen.
                if ((!dev.IsScanned && dev.Status != Device.DeviceStatus.Updating) || (dev.Status == Device.DeviceStatus.Updating && dev.ScanData == null))
                {
                    if (graphData == null)
                    {
                        if (dev.Status == Device.DeviceStatus.NetworkError)
                        {
                            // 初回には表示しない                            
                            return;
                        }

                        graphData = new RssiDataObtainedByMachine(hostname, machineName, IPAddress.Parse(ipAddr), ethernetAddr, dev.LastModified, null, null, null, null);
                        // New entries start hidden until the user selects them.
                        graphData.IsVisible = false;
                        GraphSourceManager.Singleton.AddToSortedGraphData(graphData);
                    }
                    else
                    {
                        // An entry that was already in NetworkError when the full refresh began,
                        // and reports NetworkError again, is removed from the graph data.
                        if (dev.Status == Device.DeviceStatus.NetworkError && _errorList.Contains(graphData))
                        {
                            GraphSourceManager.Singleton.GraphData.Remove(graphData);
                            return;
                        }

                        // The existing entry keeps its place, but its per-band data is reset to
                        // empty.
                        graphData.MachineName = hostname;
                        graphData.MachineType = machineName;
                        graphData.IPAddress = IPAddress.Parse(ipAddr);
                        graphData.LastModified = dev.LastModified;
                        graphData.MachineSsidData24 = null;
                        graphData.MachineSsidData5 = null;
                        graphData.GraphSource24G = RssiDataObtainedByMachine.EmptyGraphSource;
                        graphData.GraphSource5G = RssiDataObtainedByMachine.EmptyGraphSource;
                    }
                    graphData.Status = dev.Status;

                    _presenters[_currentViewType].OnViewUpdate();
                    return;
                }

                // Scan path; the list reached through the two Value accesses holds one item per
                // access point seen.
                var scanData = dev.ScanData;

                ObservableCollection<RssiGraphData> chart24 = new ObservableCollection<RssiGraphData>();
                ObservableCollection<RssiGraphData> chart500 = new ObservableCollection<RssiGraphData>();

                var list = scanData.Value.Value;
                for (int i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    
                    var ssid = GraphSourceManager.Singleton.ScanDataToSsidData(item);
                    // Items that ScanDataToSsidData turns into null are skipped.
                    if (ssid == null)
                    {
                        continue;
                    }
                    // LastModified is cast to DateTime, so it must be set on this path.
                    ssid.UpdateChannelInfo((DateTime)dev.LastModified, item.Channel, item.ChannelWidth);
                    var data = new RssiGraphData(item.Rssi, (DateTime)dev.LastModified, ssid);
                    data.ViewMode = _currentMode;
                    // Channels up to 14 go to the 2.4 GHz chart, and higher ones to the 5 GHz
                    // chart; channel 6 goes to chart24 and channel 36 to chart500.
                    if (item.Channel <= 14)
                    {
                        chart24.Add(data);
                    }
                    else
                    {
                        chart500.Add(data);
                    }
                }

                // The device's own access point per band becomes a point with RSSI -100, or null
                // when no SSID data is produced.
                var ssid24 = GraphSourceManager.Singleton.ScanDataToSsidData(dev.WirelessInfo24);
                RssiGraphData data24 = null;
                if (ssid24 != null)
                {
                    ssid24.UpdateChannelInfo((DateTime)dev.LastModified, dev.WirelessInfo24.Channel, dev.WirelessInfo24.ChannelWidth);
                    data24 = new RssiGraphData(-100, (DateTime)dev.LastModified, ssid24);
                }
                var ssid500 = GraphSourceManager.Singleton.ScanDataToSsidData(dev.WirelessInfo5);
                RssiGraphData data500 = null;
                if (ssid500 != null)
                {
                    ssid500.UpdateChannelInfo((DateTime)dev.LastModified, dev.WirelessInfo5.Channel, dev.WirelessInfo5.ChannelWidth);
                    data500 = new RssiGraphData(-100, (DateTime)dev.LastModified, ssid500);
                }

                // A new entry is created hidden; an existing one gets the new charts in place.
                if (graphData == null)
                {
                    graphData = new RssiDataObtainedByMachine(hostname, machineName, IPAddress.Parse(ipAddr), ethernetAddr, dev.LastModified, data24, data500, chart24, chart500);
                    graphData.IsVisible = false;
                    GraphSourceManager.Singleton.AddToSortedGraphData(graphData);
                }
                else
                {
                    graphData.MachineName = hostname;
                    graphData.MachineType = machineName;
                    graphData.IPAddress = IPAddress.Parse(ipAddr);
                    graphData.LastModified = dev.LastModified;
                    graphData.MachineSsidData24 = data24;
                    graphData.MachineSsidData5 = data500;
                    graphData.GraphSource24G = chart24;
                    graphData.GraphSource5G = chart500;
                }
                graphData.Status = dev.Status;

                // Colours are rebuilt after the SSID lists may have grown from this scan.
                GraphColorManager.CreateGraphColors(GraphSourceManager.Singleton.SsidList24G.ToList());
                GraphColorManager.CreateGraphColors(GraphSourceManager.Singleton.SsidList5G.ToList());

                DiagnosisManager.Singleton.SetDiagnosisGraphColor(chart24, data24);
                DiagnosisManager.Singleton.SetDiagnosisGraphColor(chart500, data500);

                GraphSourceManager.Singleton.UpdateSsidDiagnosisColor(GraphSourceManager.Singleton.ViewDevices);
                
                _presenters[_currentViewType].OnViewUpdate();

                // In the single and 3D views, the band follows the data when only one band has
                // points. For example, 5 points on 2.4 GHz and none on 5 GHz selects 2.4 GHz; both
                // bands empty, or both filled, leave the band unchanged.
                if ((_currentViewType == ViewTypes.GraphSingle) || (_currentViewType == ViewTypes.Graph3D))
                {
                    if (chart24.Count > 0 && chart500.Count <= 0)
                        ChangeBand(BandMode.Band24G);
                    if (chart24.Count <= 0 && chart500.Count > 0)
                        ChangeBand(BandMode.Band5G);
                }
            };

            // Window is null only before the constructor assigns it; the action then runs on the
            // calling thread.
            if (Window != null)
            {
                Window.Dispatcher.Invoke(processAction);
            }
            else
            {
                processAction();
            }
        }

        /// <summary>
        /// Ends a survey. DoUpdate and the error list are reset on the calling thread, and the
        /// graph data and view are tidied on the UI thread.
        /// </summary>
        private void FinishUpdate()
        {
            _viewModel.DoUpdate = false;
            _errorList.Clear();

            Window.Dispatcher.Invoke(() =>
            {
                System.Console.WriteLine("FinishUpdate DataManager is updating {0}", DataManager.GetInstance().IsUpdating);

                // Entries still marked Updating got no result and are removed. ToList takes a
                // snapshot so the collection is not changed while being enumerated.
                GraphSourceManager.Singleton.GraphData.Where(l => l.Status == Device.DeviceStatus.Updating).ToList().ForEach(l => GraphSourceManager.Singleton.GraphData.Remove(l));

                CommandManager.InvalidateRequerySuggested();

                GraphColorManager.CreateGraphColors(GraphSourceManager.Singleton.SsidList24G.ToList());
                GraphColorManager.CreateGraphColors(GraphSourceManager.Singleton.SsidList5G.ToList());
                
                GraphSourceManager.Singleton.UpdateSsidDiagnosisColor(GraphSourceManager.Singleton.ViewDevices);

                SetStatusMessage();

                // The check guards the case where no view has been chosen yet, such as
                // ViewTypes.NonSelect.
                if (_presenters.ContainsKey(_currentViewType))
                {
                    _presenters[_currentViewType].OnViewUpdate();
                }

                // In the stacked and map views, the band follows the scanned entries. If every
                // scanned entry is ScannedBand24, 2.4 GHz is chosen; if every one is ScannedBand5,
                // 5 GHz is chosen. A mix leaves the band unchanged, and at least one scanned entry
                // is required.
                if ((_currentViewType == ViewTypes.GraphLine) || (_currentViewType == ViewTypes.Map))
                {
                    if (GraphSourceManager.Singleton.GraphData.Count(machine => (machine.IsScanned)) > 0)
                    {
                        if (GraphSourceManager.Singleton.GraphData.All(machine => (!machine.IsScanned || machine.Status == Device.DeviceStatus.ScannedBand24)))
                            ChangeBand(BandMode.Band24G);
                        if (GraphSourceManager.Singleton.GraphData.All(machine => (!machine.IsScanned || machine.Status == Device.DeviceStatus.ScannedBand5)))
                            ChangeBand(BandMode.Band5G);
                    }
                }

                // Forces the window to redraw after the batch of changes.
                Window.InvalidateVisual();
            });
        }

        #endregion
    }
}
