/*
 * Lays out the 5 GHz RSSI graph on top of RssiGraph. The 25 axis label indexes map to channel
 * numbers, and channels map to x positions counted in half-channel slots of width _xScale. Each
 * label sits centred under its channel at the -100 dBm line. CalculateScale sets _xScale, which
 * every position depends on, and Solid mode both reserves more slots and shifts positions three
 * slots right.
 */
using System.Windows;

namespace garlatix.SurveyAssistant.Controls {
    public class RssiGraph5GHz : RssiGraph {
        public const double DEFAULT_VIEW_WIDTH = 960;

        /// <summary>
        /// Three bands of labels: index 0 gives 36 and 7 gives 64, index 8 gives 100 and 19 gives
        /// 144, and index 20 gives 149 and 24 gives 165.
        /// </summary>
        public static int IndexToChannel(int index) {
            if (index < 8) {
                return (index + 9) * 4;
            } else if (index < 20) {
                return (index + 17) * 4;
            } else {
                return (index + 17) * 4 + 1;
            }
        }

        protected override void DrawChannelLabel() {
            // Set before the base call so that call already sees 25 axis labels.
            X_AXIS_COUNT = 25;
            base.DrawChannelLabel();
            for(int i = 0 ; i < _channelLabel.Length ; i++) {
                _channelLabel[i].Text = IndexToChannel(i) + "";
            }
        }

        protected override void CalculateScale() {
            base.CalculateScale();
            if (DisplayMode == RssiDisplayMode.Solid) {
                // Divides the usable width into half-channel steps; Solid mode reserves 3.5 extra
                // slots against 2 in other modes, matching the 3-slot shift in ChannelToXPosition.
                _xScale = (DEFAULT_VIEW_WIDTH - _leftPadding - (40) - _rightPadding) / ((X_AXIS_COUNT + 1 + 3.5) * 2);
            } else {
                _xScale = (DEFAULT_VIEW_WIDTH - _leftPadding - (40) - _rightPadding) / ((X_AXIS_COUNT + 1 + 2) * 2);
            }
        }

        protected override void SetGraphLabelPosition() {
            base.SetGraphLabelPosition();

            for(int i = 0 ; i < _channelLabel.Length ; i++) {
                int ch = IndexToChannel(i);
                var size = CalculateTextSize(_channelLabel[i]);
                _channelLabel[i].Margin = new Thickness(
                    ChannelToXPosition(ch) - (size.Width / 2),
                    RssiToYPosition(-100),
                    0,
                    0);
                // Solid mode overwrites the margin just set, lifting the label 8 units.
                if (DisplayMode == RssiDisplayMode.Solid) {
                    _channelLabel[i].Margin = new Thickness(
                    ChannelToXPosition(ch) - (size.Width / 2),
                    RssiToYPosition(-100) - 8,
                    0,
                    0);
                }
            }
        }

        protected override double ChannelToXPosition(int channel) {
            // Slots are half the channel number rebased per band: 36 gives 0, 64 gives 14, 100
            // gives 20, 144 gives 42, and 149 gives (148 / 2) - 30 + 1 = 45.
            int slot = 0;
            if (channel <= 64) {
                slot = channel / 2 - 18;
            } else if (channel <= 144) {
                slot = channel / 2 - 30;
            } else {
                slot = (channel - 1) / 2 - 30 + 1;
            }
            double position = 0;
            if (DisplayMode == RssiDisplayMode.Solid) {
                // Solid mode shifts every channel three slots right.
                position = 1 + (slot + 3) * _xScale + _xScale;
            } else {
                position = 1 + slot * _xScale + _xScale;
            }
            return position + 20 /*最低レートラベルの幅+ 半分(20)*/;
        }

        protected override void UpdateOwnerData() {
            base.UpdateOwnerData();
            if (OwnerSsidData == null) {
                return;
            }

            _ownerData.Visibility = System.Windows.Visibility.Visible;
            // Channels below 36 are not on this axis, so the owner marker is hidden for them; a
            // null OwnerSsidData returns earlier, right after the base update.
            if (OwnerSsidData.Channel < 36) {
                _ownerData.Visibility = System.Windows.Visibility.Hidden;
            }
        }

    }
}
