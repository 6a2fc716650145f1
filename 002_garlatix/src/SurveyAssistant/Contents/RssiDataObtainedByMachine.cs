/*
 * Holds one machine's RSSI scan data for the 2.4 GHz and 5 GHz bands as a bindable view model:
 * identity and address details, per-band SSID data, the current graph collection and a time-keyed
 * history of past readings. Assigning a band's graph source stores it and, when LastModified has a
 * value, wraps it with that band's SSID data into a OneTimeData and passes it to
 * AddSequentialGraphData. That method keeps each band's history newest first, with one entry per
 * timestamp and at most MAX_HISTORY_NUM dated entries. ViewMode, the diagnosis colouring methods
 * and NotifyShowOwnerDataChanged then walk every stored history entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;

using garlatix.SurveyAssistant.Controls;
using garlatix.SurveyAssistant.Data;
using static garlatix.SurveyAssistant.Data.Device;

namespace garlatix.SurveyAssistant.Contents
{
	public class RssiDataObtainedByMachine : ViewModel
	{

		#region Constructor
		/// <summary>
		/// Limit on dated history entries per band; entries keyed DateTime.MinValue are not counted
		/// and are never trimmed.
		/// </summary>
		public const int MAX_HISTORY_NUM = 100;

		// _graphSource 用のデフォルトインスタンス
		public static readonly ObservableCollection<RssiGraphData> EmptyGraphSource = new ObservableCollection<RssiGraphData>();

		/// <summary>
		/// Per-band history kept newest first; both band keys exist from construction, so indexing
		/// by Band24G or Band5G finds an entry.
		/// </summary>
		private Dictionary<BandMode, ObservableCollection<KeyValuePair<DateTime, OneTimeData>>> _sequantialGraphSource 
			= new Dictionary<BandMode, ObservableCollection<KeyValuePair<DateTime, OneTimeData>>>{
				{ BandMode.Band24G, new ObservableCollection<KeyValuePair<DateTime, OneTimeData>>()},
				{ BandMode.Band5G, new ObservableCollection<KeyValuePair<DateTime, OneTimeData>>()}
			};

		private Dictionary<BandMode, ObservableCollection<RssiGraphData>> _graphSource
			= new Dictionary<BandMode, ObservableCollection<RssiGraphData>>{
				{ BandMode.Band24G, EmptyGraphSource},
				{ BandMode.Band5G, EmptyGraphSource}
			};

		private DateTime? _modified = null;

		public DeviceStatus Status
		{
			get { return _status; }
			set
			{
				// A status change also raises GraphSource24G and GraphSource5G so views bound to
				// them re-read.
				if (_status != value)
				{
					_status = value;
					OnPropertyChanged("Status");
					OnPropertyChanged("GraphSource24G");
					OnPropertyChanged("GraphSource5G");
				}
			}
		}

		// スキャンデータが存在するかどうか
		public bool IsScanned
		{
			get
			{
				// True for a full scan or either single-band scan; UpdateSsidDiagnosisColor uses
				// this to decide whether to colour the newest entry.
				return (Status == DeviceStatus.Scanned ||
						Status == DeviceStatus.ScannedBand24 ||
						Status == DeviceStatus.ScannedBand5);
			}
		}

		public String MachineName 
		{
			get { return _machineName; }
			set
			{
				if (value != _machineName)
				{
					_machineName = value;
					OnPropertyChanged("MachineName");
					OnPropertyChanged("MachineLabel");// for Device Select 
				}
			}
		}

		public String MachineType 
		{
			get { return _machineType; }
			set
			{
				if (value != _machineType)
				{
					_machineType = value;
					OnPropertyChanged("MachineType");
					OnPropertyChanged("MachineLabel");// for Device Select 
				}
			}
		}

		// Device Select 用
		public String MachineLabel 
		{
			get {
				// Empty when either part is the empty string; otherwise type "AP" and name "R1"
				// give "AP(R1)".
				if (_machineType == "" || _machineName == "")
				{
					return "";
				}
				return _machineType + "(" + _machineName + ")";
			}
		}

		public IPAddress IPAddress
		{
			get { return _ipAddress; }
			set
			{
				if (_ipAddress != value)
				{
					_ipAddress = value;
					OnPropertyChanged("IPAddress");
					OnPropertyChanged("IPAddressString");
				}
			}
		}

		public String IPAddressString
		{
			get { return IPAddress.ToString(); }
		}

		public UInt32 IPAddressValue
		{
			// Derived from the text form, so it follows every IPAddress change.
			get { return IPAddressString.IpAddressToUint32(); }
		}

		public PhysicalAddress EthernetAddress
		{
			get;
			set;
		}

		public String EthernetAddressString
		{
			get
			{
				if (EthernetAddress == null)
				{
					return "";
				}
				// Each byte becomes two uppercase hex digits joined by colons, so bytes 0x00, 0x1A
				// give "00:1A".
				Byte[] ethBytes = EthernetAddress.GetAddressBytes();
				return String.Join(":", ethBytes.Select(ethByte => ethByte.ToString("X2")).ToArray());
				
			}
		}

		public RssiGraphData MachineSsidData24
		{
			// Returns null while AmcSettings.ShowNetworkInfo is off, though the stored value is
			// kept; the graph source setters read the field, not this getter.
			get { return (AmcSettings.ShowNetworkInfo ? _machineSsidData24 : null); }
			set
			{
				if (_machineSsidData24 != value)
				{
					_machineSsidData24 = value;
					OnPropertyChanged("MachineSsidData24");
				}
			}
		}

		public RssiGraphData MachineSsidData5
		{
			get { return (AmcSettings.ShowNetworkInfo ? _machineSsidData5 : null); }
			set
			{
				if (_machineSsidData5 != value)
				{
					_machineSsidData5 = value;
					OnPropertyChanged("MachineSsidData5");
				}
			}
		}


		public DateTime? LastModified 
		{
			get { return _modified; }
			set
			{
				_modified = value;
				OnPropertyChanged("LastModified");
			}
		}

		public ObservableCollection<RssiGraphData> GraphSource24G 
		{
			get { return _graphSource[BandMode.Band24G]; }
			set
			{
				_graphSource[BandMode.Band24G] = value;
				OnPropertyChanged("GraphSource24G");

				if (value == null)
				{
					return;
				}

				// The entry pairs the new collection with the stored 2.4 GHz SSID data; with
				// _modified null its time falls back to the clock, but UpdateNewdata records
				// nothing unless LastModified is set.
				UpdateNewdata(BandMode.Band24G, new OneTimeData((_modified != null ? _modified.Value : DateTime.Now), _machineSsidData24, value));

				OnPropertyChanged("SequentialGraphSource24G");
			}
		}

        public ObservableCollection<RssiGraphData> GraphSource5G 
		{
            get { return _graphSource[BandMode.Band5G];}
            set {
				_graphSource[BandMode.Band5G] = value;
                OnPropertyChanged("GraphSource5G");

				if (value == null)
				{
					return;
				}

				// Same as the 2.4 GHz setter, using the 5 GHz SSID data.
				UpdateNewdata(BandMode.Band5G, new OneTimeData((_modified != null ? _modified.Value : DateTime.Now), _machineSsidData5, value));

				OnPropertyChanged("SequentialGraphSource5G");
            }
        }

		public ObservableCollection<KeyValuePair<DateTime, OneTimeData>> SequentialGraphSource24G
		{
			get 
			{
				    return _sequantialGraphSource[BandMode.Band24G];
				}
			}

		public ObservableCollection<KeyValuePair<DateTime, OneTimeData>> SequentialGraphSource5G
		{
            get 
			{
				    return _sequantialGraphSource[BandMode.Band5G];
				}
		}

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				_isVisible = value;
				// False maps to Collapsed, so the element also gives up its layout space.
				Visibility = (_isVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
				OnPropertyChanged("IsVisible");
				OnPropertyChanged("Visibility");
			}
		}

		public Visibility Visibility
		{
			get;
			protected set;
		}

		public RssiViewMode ViewMode
		{
			get { return _viewMode; }
			set
			{
				// Pushes the new mode into every RssiGraphData of every history entry in both
				// bands; no change notification is raised here.
				_viewMode = value;

				// シーケンシャルグラフのViewModeも変更する
				_sequantialGraphSource.Values.ToList().ForEach(o =>
					o.Select(l => l.Value).Where(l => l != null).Select(l => l.GraphData).Where(l => l != null).ToList().ForEach(l =>
					{
						l.ToList().ForEach(d =>	d.ViewMode = value);
					}));
			}
		}

		public Boolean IsGettedSequentialData
		{
			get;
			set;
		}

		private RssiViewMode _viewMode = RssiViewMode.NoSelect;

		private DeviceStatus _status = DeviceStatus.NoData; // 診断結果

		// 機器情報
		private String _machineName;
		private String _machineType;
		private IPAddress _ipAddress;

		// SSID情報
		private RssiGraphData _machineSsidData24 = null;
		private RssiGraphData _machineSsidData5 = null;

		private bool _isVisible;
		#endregion


		// 本番用の動作
		public RssiDataObtainedByMachine(String machineName, String machineType, IPAddress ipAddr, PhysicalAddress ethernetAddr,
			DateTime? getTime, RssiGraphData machineSsid24, RssiGraphData machineSsid5, ObservableCollection<RssiGraphData> data24G, ObservableCollection<RssiGraphData> data5G)
		{
			// LastModified and the SSID data must be set before the graph sources, because those
			// setters build the first history entry from them.
			MachineName = machineName;
			MachineType = machineType;
			IPAddress = ipAddr;
			EthernetAddress = ethernetAddr;
			LastModified = getTime;

			MachineSsidData24 = machineSsid24;
			MachineSsidData5 = machineSsid5;

			GraphSource24G = data24G;
			GraphSource5G = data5G;

			// Set after the graph sources; its setter raises their notifications again if the
			// status changes.
			Status = DeviceStatus.NoData;

			_isVisible = true;
			Visibility = Visibility.Visible;

			IsGettedSequentialData = false;
		}

		private void UpdateNewdata(BandMode band, OneTimeData newData)
		{
			if (newData == null) 
			{
				return;
			}

			// History entries are keyed by LastModified, so without it the new data is not
			// recorded.
			if (LastModified != null) 
			{
				var item = new KeyValuePair<DateTime, OneTimeData>(LastModified.Value, newData);
				AddSequentialGraphData(band, item);
			}
		}

		public void AddSequentialGraphData(BandMode band, KeyValuePair<DateTime, OneTimeData> newItem)
		{
			// A sorted copy finds where the new item belongs, then the live collection is changed
			// by single Remove and Insert calls.
			var list = _sequantialGraphSource[band].ToList();

			// 同じ時間に取得された情報があればそれを削除する。
			var found = list.Where(o => o.Key == newItem.Key);
			// An entry with the same timestamp is dropped from both the copy and the live
			// collection, so a new fetch replaces the old one.
			if (found != null && found.Count() > 0)
			{
				var item = found.First();
				Console.WriteLine("AddSequentialGraphData remove {0}", newItem.Key);
				list.Remove(item);
				_sequantialGraphSource[band].Remove(item);
			}
			list.Add(newItem);

			// Date Time で順に並び替える。
			list.Sort(new Comparison<KeyValuePair<DateTime, OneTimeData>>(
				(x, y) =>
				{
					// Reversed comparison sorts newest first.
					return y.Key.CompareTo(x.Key);
				}));

			// Live keys 10:00 and 09:00 with a new 09:30 sort to 10:00, 09:30, 09:00, giving index
			// 1; this relies on the live collection already being in that order.
			_sequantialGraphSource[band].Insert(list.IndexOf(newItem), newItem);

			// 最大数分をオーバーした場合は、古い方から順に削除して上限値までデータ減らす
			var allRow = _sequantialGraphSource[band].Where(data => data.Key != DateTime.MinValue);
			// With newest first, Last() is the oldest dated entry; the filter is re-run after each
			// removal, so 102 dated entries lose their two oldest.
			while (allRow.Count() > MAX_HISTORY_NUM)
			{
				_sequantialGraphSource[band].Remove(allRow.Last());
				allRow = _sequantialGraphSource[band].Where(data => data.Key != DateTime.MinValue);
			}

			// Raises both the current and the history property for the band that changed.
			if (band == BandMode.Band24G)
			{
				OnPropertyChanged("GraphSource24G");
				OnPropertyChanged("SequentialGraphSource24G");
			}
			else if (band == BandMode.Band5G)
			{
				OnPropertyChanged("GraphSource5G");
				OnPropertyChanged("SequentialGraphSource5G");
			}
		}


		// 診断状態の色付けを更新する
		public void UpdateDiagnosisGraphColor(Boolean isViewedSequentialData, Boolean isUpdated)
		{
			// When updated, SSID colours are reset before recolouring and applied again
			// afterwards.
			if (isUpdated)
			{
				UpdateSsidDiagnosisColor(isViewedSequentialData, false);
			}

			// シーケンシャルの状態
			_sequantialGraphSource.Values.ToList().ForEach(o =>
				o.Select(l => l.Value).Where(l => l != null).Where(l => l.GraphData != null).ToList().ForEach(l =>
				{
					// Each entry's graph data is coloured against its own owner SSID data through
					// DiagnosisManager.
					RssiGraphData ssidData = l.GetOwnerSsidData();
					DiagnosisManager.Singleton.SetDiagnosisGraphColor(l.GraphData, ssidData);
				}));

			// 前回データ閲覧時のssidグラフ色付けを、今回取得時の診断結果によって上書きするかどうか
			if (isUpdated)
			{
				// 最後のsidグラフ色付け
				UpdateSsidDiagnosisColor(isViewedSequentialData, true);
			}
		}

		//概評欄の色付け
		public void UpdateSsidDiagnosisColor(Boolean isViewedSequentialData, Boolean isViewed)
		{
			// シーケンシャルの状態
			foreach (var item in _sequantialGraphSource.Values)
			{
				// Empty band histories are skipped.
				if (item.Count != 0)
				{
					// When viewing past data, every entry's graph data gets the colour set or
					// reset, as chosen by isViewed.
					if (isViewedSequentialData) //前回データ表示の概評欄表示更新
					{
						List<ObservableCollection<RssiGraphData>> graphDataList = item.Select(l => l.Value).Where(t => t != null).
							Select(t => t.GraphData).Where(g => g != null).ToList();
						graphDataList.ForEach((g) => { g.ToList().ForEach((l) => { if (isViewed) l.SetSsidDiagnosisColor(); else l.ResetSsidDiagnosisColor(); }); });
					}
					else if (IsScanned) { //SSIDデータの概評欄表示更新
						// Only the first entry with graph data, the newest in the newest-first
						// history, is recoloured.
						ObservableCollection<RssiGraphData> graphData = item.Select(l => l.Value).Where(t => t != null).
							Select(t => t.GraphData).Where(g => g != null).FirstOrDefault();

						if (graphData != null)
						{
							graphData.ToList().ForEach((a) => { if (isViewed) a.SetSsidDiagnosisColor(); else a.ResetSsidDiagnosisColor(); });
						}
					}
				}
			}
		}

		// 「MachineSsidData24, Data5」を参照するものを 表示対象の状態更新
		public void NotifyShowOwnerDataChanged()
		{
			
			// Re-raised so bindings re-read these getters, whose result depends on
			// AmcSettings.ShowNetworkInfo.
			OnPropertyChanged("MachineSsidData24");
			OnPropertyChanged("MachineSsidData5");

			// シーケンシャルの状態
			_sequantialGraphSource[BandMode.Band24G].Select(l => l.Value).Where(l => l != null).All((l) =>
			{
				l.NotifyShowOwnerDataChanged();
				return true;
			});

			_sequantialGraphSource[BandMode.Band5G].Select(l => l.Value).Where(l => l != null).All((l) =>
			{
				l.NotifyShowOwnerDataChanged();
				return true;
			});
		}
	}

}
