/*
 * Wraps one RSSI sample, taken at a given time, around a shared SsidData so a graph can bind to
 * it. Identity, visibility and selection read and write through to SsidData, channel details are
 * looked up for the sample time, and SsidData change notifications are raised again here. ViewMode
 * decides which brush is shown: a per-sample diagnosis brush in Detail mode, or the SsidData brush
 * otherwise.
 */
using System;
using garlatix.SurveyAssistant.Data;
using System.Windows.Media;

namespace garlatix.SurveyAssistant.Controls {
	/// <summary>
	/// RssiGraphのDataContextとして設定されるRssiGraphDataクラスです。
	/// </summary>
	public class RssiGraphData : ViewModel, IRssiGraphData {
		private int _rssi;
		private SsidData _ssidData;
		private RssiViewMode _viewMode;
		private DateTime _getTime;

		private SolidColorBrush _diagnosisDisplayBrush = new SolidColorBrush();

		public int Rssi {
			get { return _rssi; }
			set {
				_rssi = value;
				OnPropertyChanged("Rssi");
			}
		}

		public string SSID {
			get { return _ssidData.SSID; }
			set { _ssidData.SSID = value; }
		}

		public string BSSID {
			get { return _ssidData.BSSID; }
			set { _ssidData.BSSID = value; }
		}

		public string SSID_BSSID {
			get { return _ssidData.SSID_BSSID; }
		}

		public int Channel {
			// Each channel property returns 0, or an empty string, when SsidData has no channel
			// info for the sample time.
			get { return _ssidData.GetChannelInfoOnTime(_getTime) == null ? 0 : _ssidData.GetChannelInfoOnTime(_getTime).Channel; }
		}

		public int PrimaryChannel {
			get { return _ssidData.GetChannelInfoOnTime(_getTime) == null ? 0 : _ssidData.GetChannelInfoOnTime(_getTime).PrimaryChannel; }
		}
		public string ChannelString {
			get { return _ssidData.GetChannelInfoOnTime(_getTime) == null ? "" : _ssidData.GetChannelInfoOnTime(_getTime).ChannelString; }
		}

		public int ChannelWidth {
			get { return _ssidData.GetChannelInfoOnTime(_getTime) == null ? 0 : _ssidData.GetChannelInfoOnTime(_getTime).ChannelWidth; }
		}

		public System.Windows.Media.Brush DisplayBrush {
			get {
				if (ViewMode == RssiViewMode.Detail) {
					return _diagnosisDisplayBrush;
				} else {
					return _ssidData.DisplayBrush;
				}
			}
		}

		public Color DiagnosisDisplayColor {
			get { return _diagnosisDisplayBrush.Color; }
			// The brush is changed in place, and notifications are raised only in Detail mode, the
			// only mode in which DisplayBrush and FillBrush read it.
			set {
				_diagnosisDisplayBrush.Color = value;
				if (ViewMode == RssiViewMode.Detail) {
					OnPropertyChanged("DisplayBrush");
					OnPropertyChanged("FillBrush");
				}
			}
		}

		public System.Windows.Media.Brush FillBrush {
			get {
				// A new brush is built on each read. Detail mode gives a light grey at value 0.8
				// for an achromatic color, and otherwise a pale tint at saturation 0.2. Other
				// modes keep white as it is and lower any other color to saturation 0.3 at its own
				// value.
				if (Data.AmcSettings.IsGraphPaintedInside == false) {
					return new SolidColorBrush(Colors.Transparent);
				} else {
					if (ViewMode == RssiViewMode.Detail) {
						HSVColor color = HSVColor.ToHSV(DiagnosisDisplayColor);
						if (color.Saturation == 0) {
							return new SolidColorBrush(new HSVColor(color.Hue, 0, 0.8).ToRgb());
						} else {
							return new SolidColorBrush(new HSVColor(color.Hue, 0.2, 1).ToRgb());
						}
					} else {
						if (_ssidData.DisplayColor == Colors.White) {
							return _ssidData.DisplayBrush;
						} else {
							HSVColor color = HSVColor.ToHSV(_ssidData.DisplayColor);
							return new SolidColorBrush(new HSVColor(color.Hue, 0.3, color.Value).ToRgb());
						}
					}
				}
			}
		}

		public System.Windows.Visibility Visibility {
			get { return _ssidData.Visibility; }
			// Only Visible maps to true, so Hidden and Collapsed both hide the SSID.
			set { _ssidData.IsVisible = value == System.Windows.Visibility.Visible; }
		}


		public bool? IsSelected {
			get { return _ssidData.IsSelected; }
			set { _ssidData.IsSelected = value; }
		}

		public RssiViewMode ViewMode {
			get { return _viewMode; }
			set {
				// The new mode is also pushed into the shared SsidData, and setting the same mode
				// again raises nothing.
				if (_viewMode != value) {
					_viewMode = value;
					_ssidData.ViewMode = value;
					OnPropertyChanged("ViewMode");
					OnPropertyChanged("DisplayBrush");
					OnPropertyChanged("FillBrush");
				}
			}
		}

		public RssiGraphData(int Rssi, DateTime getTime, SsidData ssidData) {
			this.Rssi = Rssi;
			this._getTime = getTime;
			this._ssidData = ssidData;
			// Subscribes weakly to the shared SsidData, so a discarded sample is not kept alive by
			// it and stops forwarding its changes once collected.
			System.ComponentModel.PropertyChangedEventManager.AddHandler(_ssidData, SsidDataPropertyChanged, string.Empty);
		}

		private void SsidDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// ViewMode from SsidData is not forwarded, because this sample raises its own ViewMode
			// when it is set.
			if (e.PropertyName != "ViewMode") OnPropertyChanged(e.PropertyName);
		}

		public void SetSsidDiagnosisColor() {
			// Hands the current diagnosis color to SsidData; ResetSsidDiagnosisColor below passes
			// the same color.
			_ssidData.SetDiagnosisColor(_diagnosisDisplayBrush.Color);
		}

		public void ResetSsidDiagnosisColor() {
			_ssidData.ResetDiagnosisColor(_diagnosisDisplayBrush.Color);
		}
	}
}
