/*
 * Drives the 3D history graph for one selected machine. It fetches that machine's time-ordered
 * scan history once and turns each time point into per-band lists of RSSI graph points. It then
 * gives the list for the current band to the view model as ViewData. Selecting a machine,
 * switching band, and loading the view with nothing selected all go through SetViewData, which
 * resets the scroll window and pushes the item count to Graph3DItemHelper and the background
 * model. Graph3DItemHelper.StartIndex is the window position: the Up and Down commands move it,
 * and the animation-completed handler reads it to report the time in view.
 */
using garlatix.SurveyAssistant.Controls;
using garlatix.SurveyAssistant.Data;
using garlatix.SurveyAssistant.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace garlatix.SurveyAssistant.Contents
{
    class Graph3DViewPresenter : SingleMachineViewPresenter
    {
        /// <summary>
        /// ビューの幅
        /// </summary>
        public const double DEFAULT_CANVAS_WIDTH_5G = 960.0;

        /// <summary>
        /// ビューのグラフ左揃えを行うパディング
        /// <para>表示バー + 左SSIDラベル分 </para>
        /// <para>10 + 5 + 16</para>
        /// </summary>
        public const double GRAPH_LEFT_PADDING = 31.0;

        /// <summary>
        /// ビュー内の単一グラフエリアの高さ
        /// </summary>
        public const double FIRST_GRAPH_HEIGHT = 414.40000000000003;

        /// <summary>
        /// グラフの最小高さ
        /// </summary>
        public const double GRAPH_MINHEIGHT = 701.7;

        /// <summary>
        /// Labelの幅
        /// </summary>
        public const double LABEL_WIDTH = 150.0;

        /// <summary>
        ///  機器が選択されていない場合に設定する空データ
        /// </summary>
        private ObservableCollection<KeyValuePair<DateTime, OneTimeData>> _emptyMachine = new ObservableCollection<KeyValuePair<DateTime, OneTimeData>>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Graph3DViewPresenter()
        {
            // タイトルを設定
            _statusMessage = Resources.StatusMessage_NoHistory;
            // The view model is built first because the view takes it in its constructor.
            _viewModel = new Graph3DViewModel();
            View = new Graph3DView(_viewModel);

            // 機器選択時に実行
            ((Graph3DViewModel)_viewModel).SelectMachineChanged = new RelayCommand((o) => SelectMachineChanged(o));
            // Refresh reuses the command held by the base presenter rather than creating one here.
            _viewModel.DeviceRefresh = _deviceRefreshCommand;

            // ビューサイズ変更時に実行
            _viewModel.ViewSizeChanged = new RelayCommand((o) => this.ViewSizeChanged(o));
            ((Graph3DViewModel)_viewModel).UpCommand = new RelayCommand(
                 (o) =>
                 {
                     // Moving up shifts the window one entry later in ViewData, and the new index
                     // is copied to the background model so both layers use the same window. The
                     // can-execute check stops it once StartIndex reaches Count - 6, so with 10
                     // entries StartIndex ranges from 0 to 4.
                     Graph3DItemHelper.StartIndex = Graph3DItemHelper.StartIndex + 1;
                     ((Graph3DViewModel)_viewModel).GraphBackgroundModel.StartIndex = Graph3DItemHelper.StartIndex;
                 },
                 (o) => { return ((Graph3DViewModel)_viewModel).ViewData != null && Graph3DItemHelper.StartIndex < ((Graph3DViewModel)_viewModel).ViewData.Count - 6; });


            ((Graph3DViewModel)_viewModel).DownCommand = new RelayCommand(
                (o) =>
                {
                    // Moving down is allowed only while StartIndex is above zero, so this command
                    // never makes it negative.
                    Graph3DItemHelper.StartIndex = Graph3DItemHelper.StartIndex - 1;
                    ((Graph3DViewModel)_viewModel).GraphBackgroundModel.StartIndex = Graph3DItemHelper.StartIndex;
                },
                (o) => { return Graph3DItemHelper.StartIndex > 0; });

            // After each scroll animation, the time of the entry now at StartIndex is reported to
            // view-time listeners.
            Graph3DItemHelper.AnimationCompleted += ScrollAnimationCompleted;
        }

        /// <summary>
        /// スクロールアニメーション完了時の処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">EventArgs</param>
        private void ScrollAnimationCompleted(object sender, EventArgs e)
        {
            // With no selected machine there is nothing to report.
            if (_selectedItem == null) { return; }
            // An empty 2.4 GHz source has no entry to index, so the handler stops here. The
            // reported time is always taken from the 2.4 GHz source, whichever band is shown.
            if (_selectedItem.SequentialGraphSource24G.Count == 0) { return; }
            this.OnViewTimeChanged(
                new List<DateTime>() { _selectedItem.SequentialGraphSource24G[Graph3DItemHelper.StartIndex].Key }
                );
        }

        /// <summary>
        /// SetStatusMessage
        /// </summary>
        private void SetStatusMessage()
        {
            Graph3DViewModel model = (Graph3DViewModel)_viewModel;
            // The status is based on the presenter's selected machine and the display band, not on
            // the current ViewData.
            RssiDataObtainedByMachine machine = this.SelectedItem;
            if (machine == null)
            {
                // With no machine, the no-devices text is shown as an error in the message panel.
                this.StatusMessage = Resources.StatusMessage_NoDevices;
                model.ErrorMessage = this.StatusMessage;
                model.ErrorIcon = MessagePanel.MessagePanelIcons.Error;
                return;
            }

            // Any band value other than Band24G reads the 5 GHz source.
            ObservableCollection<KeyValuePair<DateTime, OneTimeData>> source = this.DisplayBand == BandMode.Band24G ? machine.SequentialGraphSource24G : machine.SequentialGraphSource5G;
            // More than five entries count as having history, and the message reports the surplus;
            // for example, 12 entries give 7.
            if (source != null && source.Count > 5)
            {
                this.StatusMessage = String.Format(Resources.StatusMessage_History, source.Count - 5);
                // Clearing ErrorMessage leaves only the status text, with no panel message.
                model.ErrorMessage = null;
                return;
            }

            // A null source, or one with five entries or fewer, falls through to the no-history
            // warning.
            this.StatusMessage = Resources.StatusMessage_NoHistory;
            model.ErrorMessage = this.StatusMessage;
            model.ErrorIcon = MessagePanel.MessagePanelIcons.Warning;
        }


        /// <summary>
        /// ビューのサイズが変更された時の処理
        /// </summary>
        /// <param name="o">SizeChangedInfo</param>
        protected override void ViewSizeChanged(object o)
        {
            // デフォルトの動作
            base.ViewSizeChanged(o);

            // View領域の幅を取得
            SizeChangedInfo sizeChangedInfo = o as SizeChangedInfo;
            // o is expected to be a SizeChangedInfo; DisplayBandChanged builds one from the view's
            // current size to reuse this path.
            Size newSize = sizeChangedInfo.NewSize;
            // The usable graph width is the actual view width minus the label column (150), the
            // left padding (31) and the scroll bar; for example, a view 1200 wide gives 1019 minus
            // SCROLLBAR_SIZE.
            double viewWidth = this.View.ActualWidth - LABEL_WIDTH - GRAPH_LEFT_PADDING - SCROLLBAR_SIZE;
            double maxWidth = DEFAULT_CANVAS_WIDTH_5G;
            maxWidth = maxWidth * (viewWidth / DEFAULT_CANVAS_WIDTH_5G);


            // 表示幅がデフォルト幅より大きかったら最大幅を入れる
            if (viewWidth >= maxWidth)
            {
                viewWidth = maxWidth;
            }

            // スクロールバーの初期値を設定する
            this._viewModel.ScrollBarModel.Minimum = viewWidth / maxWidth;
            this._viewModel.ScrollBarModel.ViewportSize = viewWidth / maxWidth;

            //ビューの縦幅を取得
            double viewHeight = Math.Max(newSize.Height, GRAPH_MINHEIGHT + BaseView.TOOLBAR_HEIGHT) - BaseView.TOOLBAR_HEIGHT - SCROLLBAR_SIZE;
            ((Graph3DViewModel)_viewModel).GraphBackgroundModel.YMargin = (viewHeight - FIRST_GRAPH_HEIGHT) / 6.0;
        }

        /// <summary>
        /// 表示周波数が変わった時の処理
        /// </summary>
        protected override void DisplayBandChanged()
        {
            // デフォルトの動作
            base.DisplayBandChanged();
            ((Graph3DViewModel)_viewModel).GraphBackgroundModel.DisplayBand = this.DisplayBand;

            // Reruns the size handling with the view's current actual size, so the scroll bar and
            // Y margins are recomputed after the band switch without waiting for a real resize.
            this.ViewSizeChanged(new SizeChangedInfo(this.View, new Size(this.View.ActualWidth, this.View.ActualHeight), false, false));

            // The view model's SelectedItem is reused as it is; no history is fetched here, and
            // only the source for the new band is swapped in.
            this.SetViewData(((Graph3DViewModel)_viewModel).SelectedItem);
            this.SetStatusMessage();
        }

        /// <summary>
        /// グラフを表示する機器が変更されたときの処理
        /// 
        /// / コマンドから呼ばれるため、パラメータの型はオブジェクト型である。
        /// </summary>
        /// <param name="o">オブジェクト型の値だが、中身は機器の値</param>
        protected override void SelectMachineChanged(object o)
        {
            // デフォルトの動作
            base.SelectMachineChanged(o);

            // GetHistory loads the machine's history on its first selection only, then SetViewData
            // shows the source for the current band. A null or non-machine argument ends with the
            // empty collection shown.
            this.SetViewData(this.GetHistory(o as RssiDataObtainedByMachine));
            this.SetStatusMessage();
        }

        /// <summary>
        /// ビューの状態を更新する
        /// </summary>
        public override void OnViewUpdate()
        {
            // 基底クラスの動作
            base.OnViewUpdate();

            // nullチェック
            if (((Graph3DViewModel)_viewModel).ViewData == null)
            {
                // There is nothing to count until SetViewData has installed a collection.
                return;
            }

            Graph3DBackgroundModel model = ((Graph3DViewModel)_viewModel).GraphBackgroundModel;
            int count = ((Graph3DViewModel)_viewModel).ViewData.Count;
            // The count goes to both consumers, so the item helper and the background model agree
            // on the number of entries.
            Graph3DItemHelper.ItemCount = count;
            model.ItemCount = count;
            this.SetStatusMessage();
        }

        /// <summary>
        /// ViewDataにValueを格納する
        /// </summary>
        /// <param name="machine">機器</param>
        private void SetViewData(RssiDataObtainedByMachine machine)
        {
            ((Graph3DViewModel)_viewModel).GraphBackgroundModel.StartIndex = 0;
            // Scrolling restarts at the first entry whenever the shown collection is replaced.
            Graph3DItemHelper.ResetViewItem();

            this.SetStatusMessage();

            // A null machine installs the presenter's empty collection, so ViewData is not null
            // afterwards and both counts drop to 0.
            if (machine == null)
            {
                ((Graph3DViewModel)_viewModel).ViewData = this._emptyMachine;
                Graph3DBackgroundModel model = ((Graph3DViewModel)_viewModel).GraphBackgroundModel;
                int count = ((Graph3DViewModel)_viewModel).ViewData.Count;
                Graph3DItemHelper.ItemCount = count;
                model.ItemCount = count;
                return;
            }

            // Only the two known bands replace ViewData; for any other band value the previous
            // collection stays in place.
            if (this.DisplayBand == BandMode.Band24G)
            {
                ((Graph3DViewModel)_viewModel).ViewData = machine.SequentialGraphSource24G;
            }
            else if (this.DisplayBand == BandMode.Band5G)
            {
                ((Graph3DViewModel)_viewModel).ViewData = machine.SequentialGraphSource5G;
            }

            Graph3DBackgroundModel backgroundModel = ((Graph3DViewModel)_viewModel).GraphBackgroundModel;
            // Counts are pushed after the swap, as in the null branch above.
            int itemCount = ((Graph3DViewModel)_viewModel).ViewData.Count;
            Graph3DItemHelper.ItemCount = itemCount;
            backgroundModel.ItemCount = itemCount;


            // SSID diagnosis colors are refreshed for the devices currently in view once the new
            // data is shown.
            GraphSourceManager.Singleton.UpdateSsidDiagnosisColor(GraphSourceManager.Singleton.ViewDevices);
        }

        /// <summary>
        /// 3Dグラフの履歴情報を取り出す
        /// </summary>
        /// <param name="machine">履歴を取り出す機器</param>
        /// <returns>機器</returns>
        private RssiDataObtainedByMachine GetHistory(RssiDataObtainedByMachine machine)
        {
            // With no machine there is no history to load.
            if (machine == null)
            {
                // 処理なし
                return null;
            }

            // Because the flag is set before fetching, each machine is loaded at most once, and
            // later selections reuse the sources it already holds.
            if (machine.IsGettedSequentialData == true)
            {
                return machine;
            }

            // すでに過去情報があれば再取得しないようにする。
            machine.IsGettedSequentialData = true;

            // 取得処理をする
            // 機器情報を取得する
            DataManager data = DataManager.GetInstance();
            // The device is looked up by the Ethernet address string of the presenter's selected
            // item, not of the machine argument. FirstOrDefault gives null when no device matches.
            Device device = data.DeviceList.FirstOrDefault((dev) => dev.EthernetAddress == this.SelectedItem.EthernetAddressString);

            // データベースから指定個数分の情報を取得する時刻別の情報を取得する
            IDictionary<DateTime, ScanData> currentData;
            IDictionary<DateTime, ScanData> pastData;
            // Passes 100 as the count. Besides the per-time scan lists, the call returns per-time
            // current and past records, which become the connected entries below.
            IDictionary<DateTime, IList<ScanData>> sequentialData = data.GetSurveyHistory(device, 100, out currentData, out pastData);

            // 時系列リストを順に見て過去グラフソースに追加する
            if ((sequentialData != null) && (currentData != null) && (pastData != null))
            {
                // Each time becomes one entry in both band sources. Times already present in
                // either source are skipped by the two checks below, so a reload never adds the
                // same time point twice.
                foreach (DateTime time in sequentialData.Keys)
                {
                    // 過去に同一時刻の情報があったら処理しない
                    if (machine.SequentialGraphSource24G.Any(o => o.Key == time))
                    {
                        continue;
                    }

                    // 過去に5g同一時刻の情報があったら処理しない
                    if (machine.SequentialGraphSource5G.Any(o => o.Key == time))
                    {
                        continue;
                    }

                    // graphData collects 2.4 GHz points and graphDataEx the rest; they are split
                    // by channel number further down.
                    ObservableCollection<RssiGraphData> graphData = new ObservableCollection<RssiGraphData>();
                    ObservableCollection<RssiGraphData> graphDataEx = new ObservableCollection<RssiGraphData>();
                    // 時刻毎にリストに統合されたSSID情報をグラフ情報に変換してrssi情報を生成する
                    if (sequentialData[time] != null)
                    {
                        // Only times that also have a current or past record are converted; the
                        // others fall through to the empty entries at the end of the loop.
                        if (currentData.ContainsKey(time) || pastData.ContainsKey(time))
                        {
                            // Inside this anonymous delegate, return skips only the current scan
                            // entry, not the rest of the list.
                            sequentialData[time].ToList().ForEach(delegate(ScanData scanData)
                            {
                                int channelWidth = SsidData.ChWidthToInt(scanData.ChannelWidth);
                                SsidData ssidData = GraphSourceManager.Singleton.ScanDataToSsidData(scanData);

                                if (ssidData == null)
                                {
                                    // Scan entries that do not map to SSID data are dropped.
                                    return;
                                }

                                // チャンネル、ビット幅、スキャン時刻を更新
                                ssidData.UpdateChannelInfo(time, scanData.Channel, scanData.ChannelWidth);

                                // 3Dグラフ用に機器情報とRSSIで上書き保存
                                RssiGraphData src = new RssiGraphData(scanData.Rssi, time, ssidData);
                                // Each point takes the manager's view mode as it is at load time.
                                src.ViewMode = GraphSourceManager.Singleton.ViewMode;

                                // Channels up to 14 are treated as 2.4 GHz; for example, channel 6
                                // goes to graphData and channel 36 to graphDataEx.
                                if (scanData.Channel <= 14)
                                {
                                    graphData.Add(src);
                                }
                                else
                                {
                                    graphDataEx.Add(src);
                                }
                            });

                            // 接続機器のデータを3Dグラフに格納できるように加工する
                            RssiGraphData connectedGraph = null;
                            // The current-data record becomes the connected entry for the 2.4 GHz
                            // list, and the past-data record the one for the 5 GHz list. Each
                            // stays null when its record is missing or does not map to SSID data.
                            RssiGraphData connectedGraphEx = null;
                            if (currentData.ContainsKey(time))
                            {
                                SsidData ssidData = GraphSourceManager.Singleton.ScanDataToSsidData(currentData[time]);

                                // Connected entries get a fixed RSSI of -100 instead of a scanned
                                // value.
                                if (ssidData != null)
                                {
                                    // チャンネル、ビット幅、スキャン時刻を更新
                                    ssidData.UpdateChannelInfo(time, currentData[time].Channel, currentData[time].ChannelWidth);

                                    // 3Dグラフ用に機器情報とRSSIで上書き保存
                                    connectedGraph = new RssiGraphData(-100, time, ssidData);
                                }
                            }

                            if (pastData.ContainsKey(time))
                            {
                                SsidData ssidData = GraphSourceManager.Singleton.ScanDataToSsidData(pastData[time]);

                                if (ssidData != null)
                                {
                                    // チャンネル、ビット幅、スキャン時刻を更新
                                    ssidData.UpdateChannelInfo(time, pastData[time].Channel, pastData[time].ChannelWidth);

                                    // 3Dグラフ用に機器情報とRSSIで上書き保存
                                    connectedGraphEx = new RssiGraphData(-100, time, ssidData);
                                }
                            }

                            // Diagnosis colors are set for each list against its own connected
                            // entry, which may be null.
                            DiagnosisManager.Singleton.SetDiagnosisGraphColor(graphData, connectedGraph);
                            DiagnosisManager.Singleton.SetDiagnosisGraphColor(graphDataEx, connectedGraphEx);
                            // グラフ情報生成終わり
                            // 3Dグラフソース追加
                            machine.AddSequentialGraphData(BandMode.Band24G, new KeyValuePair<DateTime, OneTimeData>(time, new OneTimeData(time, connectedGraph, graphData)));
                            // Both bands receive an entry for the same time, so their sources hold
                            // the same time points.
                            machine.AddSequentialGraphData(BandMode.Band5G, new KeyValuePair<DateTime, OneTimeData>(time, new OneTimeData(time, connectedGraphEx, graphDataEx)));
                            // Converted times skip the empty fallback below.
                            continue;
                        }
                    }

                    // A time without a scan list, or without a current or past record, still gets
                    // a slot in both bands, with no connected entry and the empty graph source.
                    machine.AddSequentialGraphData(BandMode.Band24G, new KeyValuePair<DateTime, OneTimeData>(time, new OneTimeData(time, null, RssiDataObtainedByMachine.EmptyGraphSource)));
                    machine.AddSequentialGraphData(BandMode.Band5G, new KeyValuePair<DateTime, OneTimeData>(time, new OneTimeData(time, null, RssiDataObtainedByMachine.EmptyGraphSource)));
                }
            }
            else
            {
                // When any of the three history results is null, the machine is returned with the
                // loaded flag already set, so it is not fetched again.
                return machine;
            }


            // ガラフの色を新しく作成する。
            GraphColorManager.CreateGraphColors(GraphSourceManager.Singleton.SsidList24G.ToList());
            // Graph colors are rebuilt from both SSID lists only after a fetch that returned all
            // three results.
            GraphColorManager.CreateGraphColors(GraphSourceManager.Singleton.SsidList5G.ToList());

            return machine;
        }

        /// <summary>
        /// View用
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">EventArgs</param>
        protected override void ViewLoaded(object sender, RoutedEventArgs e)
        {
            // The flag is raised before the base handler runs and cleared in ViewUnloaded, so it
            // is true from load until unload.
            GraphSourceManager.Singleton.IsViewedSequentialData = true;
            base.ViewLoaded(sender, e);
            
            // Without a selection the view is reset to the empty collection so its counts start at
            // 0; an existing selection keeps the data it already shows.
            if (_selectedItem == null)
            {
                // 機器も選択されてなかったら、初期化する
                this.SetViewData(_selectedItem);
            }
        }

        /// <summary>
        /// View用
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">EventArgs</param>
        protected override void ViewUnloaded(object sender, RoutedEventArgs e)
        {
            // Cleared before the base handler runs, mirroring ViewLoaded.
            GraphSourceManager.Singleton.IsViewedSequentialData = false;
            base.ViewUnloaded(sender, e);
        }
    }
}
