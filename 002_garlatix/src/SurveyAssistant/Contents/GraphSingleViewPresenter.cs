/*
 * Presents the single-machine graph. It builds its own view model and view, and wires machine
 * selection, size changes and refresh to commands. It keeps the status line in step with the
 * selected machine's device status: device-list changes and view updates both map that status
 * through GetStatusMessage, and fall back to the no-devices text when nothing is selected. Size
 * and band changes both recompute the scroll bar's Minimum and ViewportSize from the width left
 * beside the axis canvas.
 */
using garlatix.SurveyAssistant.Contents;
using garlatix.SurveyAssistant.Controls;
using garlatix.SurveyAssistant.Data;
using garlatix.SurveyAssistant.Properties;
using System.Collections.Generic;
using System.Windows.Markup;

namespace garlatix.SurveyAssistant.Contents
{
    public class GraphSingleViewPresenter : SingleMachineViewPresenter
    {
        /// <summary>
        /// Width reserved for the axis canvas; it is taken off the view width before the scroll
        /// ratio is computed.
        /// </summary>
        private const double AXIS_CANVAS_WIDTH = 80.0;
        /// <summary>
        /// 80 × 11.3125 = 905, the full graph width the scroll ratio is measured against; the 5 GHz
        /// width below has the same value.
        /// </summary>
        private const double DEFAULT_CANVAS_WIDTH = AXIS_CANVAS_WIDTH * 11.3125;
        private const double DEFAULT_CANVAS_WIDTH_5G = DEFAULT_CANVAS_WIDTH;

        public GraphSingleViewPresenter()
        {
            // タイトルを設定
            _statusMessage = Resources.StatusMessage_NoDevices;
            // The view model is created before the view, which takes it in its constructor.
            _viewModel = new GraphSingleViewModel();
            View = new GraphSingleView(_viewModel);
            
            // 機器選択時に実行
            ((GraphSingleViewModel)_viewModel).SelectMachineChanged = new RelayCommand((o) => this.SelectMachineChanged(o));

            // ビューサイズ変更時に実行
            _viewModel.ViewSizeChanged = new RelayCommand((o) => this.ViewSizeChanged(o));
            _viewModel.DeviceRefresh = _deviceRefreshCommand;
        }

        #region メソッド

        /// <summary>
        /// StatusMessageを取得する
        /// </summary>
        /// <param name="machine">表示中の機器</param>
        private string GetStatusMessage(RssiDataObtainedByMachine machine)
        {
            string statusMessage = null;
            // machine must not be null; both callers check SelectedItem first and pass it in.
            switch (machine.Status)
            {
                case Device.DeviceStatus.Scanned:
                case Device.DeviceStatus.ScannedBand24:
                case Device.DeviceStatus.ScannedBand5:
                    // The three scanned states share one message showing the selected item's
                    // last-modified time in the dialog date format.
                    statusMessage = string.Format(Resources.StatusMessage_ScanDate, this.SelectedItem.LastModified.Value.ToString(Resources.Dialog_DateStringFormat));
                    break;
                case Device.DeviceStatus.Updating:
                    statusMessage = Resources.StatusMessage_Refreshing;
                    break;
                case Device.DeviceStatus.NoData:
                    statusMessage = Resources.StatusMessage_NotGetSacnData;
                    break;
                case Device.DeviceStatus.DeviceError:
                    statusMessage = Resources.StatusMessage_DeviceError;
                    break;
                case Device.DeviceStatus.WirelessOff:
                    statusMessage = Resources.StatusMessage_WirelessOff;
                    break;
                case Device.DeviceStatus.UnSupportChannel:
                    statusMessage = Resources.StatusMessage_UnSupportCh;
                    break;
                case Device.DeviceStatus.NotMonitor:
                    statusMessage = Resources.StatusMessage_NotMonitor;
                    break;
                case Device.DeviceStatus.WaitScan:
                    statusMessage = Resources.StatusMessage_OnlyFound;
                    break;
                // Any status not listed above shows the not-found text.
                default:
                    statusMessage = Resources.StatusMessage_NotFound;
                    break;
            }

            return statusMessage;
        }

        /// <summary>
        /// ビューの状態を更新する
        /// </summary>
        /// <param name="devices">機器リスト</param>
        protected override void OnViewDevicesChanged(System.Collections.Generic.IEnumerable<RssiDataObtainedByMachine> devices)
        {
            base.OnViewDevicesChanged(devices);
            if (this.SelectedItem != null)
            {
                this.StatusMessage = this.GetStatusMessage(this.SelectedItem);
            }
            else
            {
                this.StatusMessage = Resources.StatusMessage_NoDevices;
            }

        }

        /// <summary>
        /// ビューの状態を更新する
        /// </summary>
        public override void OnViewUpdate()
        {
            // 基底クラスの動作
            base.OnViewUpdate();

            if (this.SelectedItem != null)
            {
                this.StatusMessage = this.GetStatusMessage(this.SelectedItem);
            }
            else
            {
                this.StatusMessage = Resources.StatusMessage_NoDevices;
            }

        }

        /// <summary>
        /// ビューのサイズが変更された時の処理
        /// </summary>
        /// <param name="o">SizeChangedInfo</param>
        protected override void ViewSizeChanged(object o)
        {
            // デフォルトの動作
            base.ViewSizeChanged(o);

            // サイズ情報で1画面分に足りているかスクロールバー情報を更新
            this.UpdateScrollPosition();
        }

        /// <summary>
        /// 表示周波数が変わった時の処理
        /// </summary>
        protected override void DisplayBandChanged()
        {
            // デフォルトの動作
            base.DisplayBandChanged();

            // サイズ情報で1画面分に足りているかスクロールバー情報を更新
            this.UpdateScrollPosition();
        }

        /// <summary>
        /// ビューのサイズと周波数からスクロールバー情報を更新する
        /// </summary>
        private void UpdateScrollPosition()
        {
            //全体表示を1.0として、実際の処理をする１画面の表示幅を設定すると、そのバーの長さ設定されてバーの長さが決まる。
            //実際の表示幅はViewModelに登録する
            double maxWindowWidth = double.PositiveInfinity;
            // maxWindowWidth stays infinite for any band other than the two known ones, which
            // makes the ratio below 0.
            if (this.DisplayBand == BandMode.Band24G)
            {
                maxWindowWidth = GraphSingleViewPresenter.DEFAULT_CANVAS_WIDTH;
            }

            if (this.DisplayBand == BandMode.Band5G)
            {
                maxWindowWidth = GraphSingleViewPresenter.DEFAULT_CANVAS_WIDTH_5G;
            }

            // スクロールバーの初期値を設定する
            this._viewModel.ScrollBarModel.Minimum = (this.View.ActualWidth - AXIS_CANVAS_WIDTH) / maxWindowWidth;
            // Minimum and ViewportSize get the same fraction of the full width that fits on
            // screen; for example, an ActualWidth of 985 gives (985 - 80) / 905 = 1.0 and 532.5
            // gives 0.5.
            this._viewModel.ScrollBarModel.ViewportSize = (this.View.ActualWidth - AXIS_CANVAS_WIDTH) / maxWindowWidth;
        }

        #endregion
    }
}
