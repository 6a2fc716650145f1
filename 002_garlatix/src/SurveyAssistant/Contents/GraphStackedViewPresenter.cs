/*
 * Shows the received devices as a stack of graphs and manages the display-setting dialog that
 * controls which of them are visible. The constructor builds the view model and the view, binds
 * their commands, and creates the dialog last. Changes to the graph source, to single items or to
 * the visible set all end in SetStatusMessage, which picks the status bar text and the panel
 * message. Band and size changes recompute the horizontal scroll bar from the view's current
 * ActualWidth. The GraphSource list instance is shared by the view model and the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace garlatix.SurveyAssistant.Contents
{
    /// <summary>
    /// ビューにモデルをバインドして様々な機能を提供するコントローラクラス
    /// </summary>
    public class GraphStackedViewPresenter : BaseViewPresenter
    {
        /// <summary>
        /// Widths in device-independent units that UpdateScrollPosition subtracts from, or divides,
        /// the view width.
        /// </summary>
        private const double LIST_PADDING_WIDTH = 6d;
        private const double AXIS_CANVAS_WIDTH = 71d;
        private const double DEFAULT_CANVAS_WIDTH = 905;

        /// <summary>
        /// スクロールバー操作可能にするために最低限必要な幅
        /// </summary>
        private const double DEFAULT_CANVAS_WIDTH_5G = 905;

        public const double DEFAULT_GRAPH_HEIGHT = 170;

        /// <summary>
        /// Visible devices from the last GraphSourceChanged or dialog notification. When the source
        /// becomes null, the previous list is kept.
        /// </summary>
        private IEnumerable<RssiDataObtainedByMachine> _viewDevices;
        private DisplaySettingDialogPresenter _displayOptionDialog;

        /// <summary>
        /// Write-only. It forwards straight to the dialog, so _displayOptionDialog must already
        /// exist, and _viewDevices is left unchanged.
        /// </summary>
        public IEnumerable<RssiDataObtainedByMachine> ViewDevices
        {
            set
            {
                this._displayOptionDialog.ViewDevices = value;
            }
        }

        public GraphStackedViewPresenter()
        {
            this._viewModel = new GraphStackedViewModel();

            this.View = new GraphStackedView(this._viewModel);

            
            //// ビューのサイズ変更ボタンのバインド
            this._statusMessage = Properties.Resources.StatusMessage_NoDisplay;
            this._viewModel.ViewSizeChanged = new RelayCommand(o => this.ViewSizeChanged(o));

            //// 表示設定ボタンバインド
            ((GraphStackedViewModel)this._viewModel).DisplaySettingCommand = new RelayCommand(o => this.DisplaySettingButtonClicked());
            // Refresh acts only on the list box's current selection, wrapped in a one-element
            // list, and uses the window that holds the view as the sender.
            this._viewModel.DeviceRefresh = new RelayCommand(o =>
            {
                var listBox = ExpandedFunctions.FindChild<ListBox>(this.View, "GraphList");
                if (listBox != null)
                {
                    var item = listBox.SelectedItem as RssiDataObtainedByMachine;
                    var list = new List<RssiDataObtainedByMachine>() { item };
                    this.OnDevicesRefreshRequest(Window.GetWindow(this.View), list);
                }
            }, o =>
            {
                // Refresh is allowed only when a row is selected, no data update is running and
                // monitoring is stopped, so a refresh never overlaps either of them.
                var listBox = ExpandedFunctions.FindChild<ListBox>(this.View, "GraphList");
                if (listBox == null)
                {
                    return false;
                }

                var data = Data.DataManager.GetInstance();
                var monitor = Data.MonitorManager.GetInstance();
                return listBox.SelectedIndex != -1 && !data.IsUpdating && !monitor.MonitorRunning;
            });
            
            
            //// 項目ダブルクリックのバインド
            ((GraphStackedViewModel)this._viewModel).ItemDoubleClickCommand = 
                new RelayCommand(o => this.ChangeView(new List<RssiDataObtainedByMachine>() { (RssiDataObtainedByMachine)o }), 
                o => o != null);
            
            // The dialog is created after every command is bound, and before any handler or the
            // ViewDevices setter can reach it.
            this.InitializeDisplaySettingDialog();
        }

        /// <summary>
        /// ステータスバーにストライプ表示の情報を反映する 
        /// </summary>
        private void SetStatusMessage()
        {
            // Picks one of three outcomes. With no devices it shows an error, with some visible
            // devices it shows a count, and with none visible it shows a warning. For example, 5
            // devices of which 2 are visible give the display message formatted with 2.
            var model = (GraphStackedViewModel)this._viewModel;

            int count = 0;

            //// インスタンス取り出し
            var datas = Data.GraphSourceManager.Singleton.GraphData as IEnumerable<RssiDataObtainedByMachine>;

            //// 機器が0の場合
            if (datas == null || datas.Count() == 0)
            {
                // A null source and an empty source are treated alike. The status text doubles as
                // the panel message, shown with an error icon.
                this.StatusMessage = Properties.Resources.StatusMessage_NoDevices;
                model.ErrorMessage = this.StatusMessage;
                model.ErrorIcon = MessagePanel.MessagePanelIcons.Error;
                return;
            }

            var viewdevs = datas.Where(rssi => rssi.IsVisible);
            count = viewdevs.Count<RssiDataObtainedByMachine>();

            if (count > 0)
            {
                // Clearing the message hides the panel. ErrorIcon is left as it was, because it is
                // not shown without a message.
                model.ErrorMessage = null;
                this.StatusMessage = string.Format(Properties.Resources.StatusMessage_Display, count);
            }
            else
            {
                this.StatusMessage = Properties.Resources.StatusMessage_NoDisplay;
                model.ErrorIcon = MessagePanel.MessagePanelIcons.Warning;
                model.ErrorMessage = this.StatusMessage;
            }
        }

        protected override void GraphSourceChanged()
        {
            base.GraphSourceChanged();
            ((GraphStackedViewModel)this._viewModel).RssiGraphList = this.GraphSource;
            this._displayOptionDialog.MachineList = this.GraphSource;

            if (this.GraphSource != null)
            {
                // Copies the visible items with ToList, so later IsVisible changes do not alter
                // the list already passed on.
                this.OnViewDevicesChanged(this._viewDevices = this.GraphSource.Where(o => o.IsVisible).ToList());
            }
            else
            {
                this.OnViewDevicesChanged(null);
            }
        }

        protected override void DisplayBandChanged()
        {
            base.DisplayBandChanged();

            this.UpdateScrollPosition();
        }

        protected override void ViewSizeChanged(object o)
        {
            base.ViewSizeChanged(o);
            this.UpdateScrollPosition();
        }

        public override void OnViewUpdate()
        {
            base.OnViewUpdate();

            this.SetStatusMessage();
        }

        /// <summary>
        /// ストライプグラフ表示機器更新を受信
        /// ステータスバーにストライプ表示の情報を反映する 
        /// </summary>
        protected override void GraphSourceItemChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.GraphSourceItemChanged(sender, e);

            this.SetStatusMessage();
        }

        /// <summary>
        /// 表示幅が更新されたら、水平スクロールバーの最小幅・表示サイズを更新する
        /// </summary>
        private void UpdateScrollPosition()
        {
            double canvasWidth = double.PositiveInfinity;

            if (this.DisplayBand == BandMode.Band24G)
            {
                canvasWidth = DEFAULT_CANVAS_WIDTH;
            }
            if (this.DisplayBand == BandMode.Band5G)
            {
                canvasWidth = DEFAULT_CANVAS_WIDTH;
            }

            // PADDING分と、スクロールバーを加味した「見かけ上の」グラフ領域を計算
            double actualWidth = this.View.ActualWidth - LIST_PADDING_WIDTH - SCROLLBAR_SIZE;

            // Minimum and ViewportSize are set to the same ratio of visible graph width to canvas
            // width. For example, an available width of 976 gives (976 − 71) / 905 = 1.0, so the
            // whole canvas fits. In any other band the width stays infinite and the ratio is 0.
            this._viewModel.ScrollBarModel.Minimum = (actualWidth - AXIS_CANVAS_WIDTH)/ canvasWidth;
            this._viewModel.ScrollBarModel.ViewportSize = (actualWidth - AXIS_CANVAS_WIDTH)/ canvasWidth;
        }

        /// <summary>
        /// 表示設定ボタン押下時の処理
        /// </summary>
        private void DisplaySettingButtonClicked()
        {
            if (this._displayOptionDialog != null)
            {
                // The owner is set again before each show, so the dialog attaches to whichever
                // window holds the view at that moment.
                this._displayOptionDialog.Owner = Window.GetWindow(this.View);
                this._displayOptionDialog.DialogShow();
            }
        }

        // ダイアログ登録
        private void InitializeDisplaySettingDialog()
        {
            this._displayOptionDialog = new DisplaySettingDialogPresenter();
            this._displayOptionDialog.MachineList = this.GraphSource;

            this._displayOptionDialog.RefreshRequested += new DeviceRefreshEventHandler((s, devs) =>
            {
                this.OnDevicesRefreshRequest(s, devs);
            });

            // A visibility change made in the dialog is stored, passed on, and then counted again
            // for the status bar.
            this._displayOptionDialog.ViewDevicesChanged += new ChangeViewDevicesHandler((s, devs) =>
            {
                this._viewDevices = devs;
                this.OnViewDevicesChanged(devs);
                this.SetStatusMessage();
            });

            this._displayOptionDialog.AllItemVisibilityChanged += new ChangeAllItemVisibilityHandler((s, val) => { AllItemVisibilityChanged(val); });
        }

        /// <summary>
        /// 全機器で表示変更ボタンを押したとき
        /// </summary>
        private void AllItemVisibilityChanged(bool newValue)
        {
            if (this.GraphSource == null)
            {
                return;
            }

            // Detaches the list from the view model and the dialog before the flags change, so
            // that reassigning the same instance afterwards is a real change for both.
            this._displayOptionDialog.MachineList = ((GraphStackedViewModel)this._viewModel).RssiGraphList = null;

            // フラグの変更
            this.GraphSource.ToList().ForEach(o => o.IsVisible = newValue);

            // コンポーネント再バインド
            this._displayOptionDialog.MachineList = ((GraphStackedViewModel)this._viewModel).RssiGraphList = this.GraphSource;
            SetStatusMessage();
        }

        protected override void ViewUnloaded(object sender, RoutedEventArgs e)
        {
            base.ViewUnloaded(sender, e);

            // Hides the dialog so it does not stay open after its view leaves the tree.
            this._displayOptionDialog.DialogHide();
        }
    }
}
