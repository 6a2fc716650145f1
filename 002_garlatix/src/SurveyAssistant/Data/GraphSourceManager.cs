/*
 * Holds the process-wide graph and SSID lists that the RSSI views bind to, in one instance created
 * when the type loads. Device entries enter GraphData through AddToSortedGraphData, and networks
 * enter the 2.4 GHz or 5 GHz list through ScanDataToSsidData. Setting ViewDevices recolors the
 * SSIDs for the new selection and rebuilds the view SSID lists. The view lists keep only the known
 * SSIDs that appear in the selected devices' scan data. The device sort column and direction are
 * read from AmcSettings on construction and written back at process exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using garlatix.SurveyAssistant.Controls;
using garlatix.SurveyAssistant.Contents;

namespace garlatix.SurveyAssistant.Data
{
	public class GraphSourceManager
	{
		public static GraphSourceManager Singleton { get { return _singleton; } }
        public ObservableCollection<RssiDataObtainedByMachine> GraphData { get { return _graphData; } }
        public ObservableCollection<SsidData> SsidList24G { get { return _ssidList24G; } }
        public ObservableCollection<SsidData> SsidList5G { get { return _ssidList5G; } }
        public ObservableCollection<SsidData> ViewSsidList24G { get { return _viewSsidList24G; } }
        public ObservableCollection<SsidData> ViewSsidList5G { get { return _viewSsidList5G; } }
		public String DeviceSortColumnPath { get; set; }
		public ListSortDirection? DeviceSortDirection { get; set; }
		/// <summary>
		/// Pushed to every entry already in GraphData, and only when the mode actually changes;
		/// entries added afterward are not touched here.
		/// </summary>
		public RssiViewMode ViewMode
		{
			get
			{
				return _viewMode;
			}
			set
			{
				if (_viewMode != value)
				{
					_viewMode = value;
					if (_graphData != null)
					{
						foreach (RssiDataObtainedByMachine rssiData in _graphData)
						{
							rssiData.ViewMode = value;
						}
					}
				}
			}
		}
		public IEnumerable<RssiDataObtainedByMachine> ViewDevices
		{
			get
			{
				return _viewDevices;
			}
			set
			{
				// Compared by reference, so assigning the same sequence instance again does
				// nothing. The recolor runs against the new selection before the field is
				// replaced.
				if (_viewDevices != value)
				{
					UpdateSsidDiagnosisColor(value);
					// 結果設定
					_viewDevices = value;
				}
			}
		}
		/// <summary>
		/// When true, SSID filtering and recoloring consider every scan entry of a device instead
		/// of only the first one with graph data.
		/// </summary>
		public Boolean IsViewedSequentialData { get; set; }
		/// <summary>
		/// While true, AddToSortedGraphData appends without sorting, and OnSortGraphData can then
		/// order the whole list in one pass.
		/// </summary>
		public Boolean IsFirstUpdate { get; set; }

        private static readonly GraphSourceManager _singleton = new GraphSourceManager();
        private ObservableCollection<RssiDataObtainedByMachine> _graphData;
        private ObservableCollection<SsidData> _ssidList24G;
        private ObservableCollection<SsidData> _ssidList5G;
		private ObservableCollection<SsidData> _viewSsidList24G;
		private ObservableCollection<SsidData> _viewSsidList5G;
		private RssiViewMode _viewMode;
		private IEnumerable<RssiDataObtainedByMachine> _viewDevices;

		private GraphSourceManager()
		{
			_graphData = new ObservableCollection<RssiDataObtainedByMachine>();
			_ssidList24G = new ObservableCollection<SsidData>();
			_ssidList5G = new ObservableCollection<SsidData>();
			_viewSsidList24G = new ObservableCollection<SsidData>();
			_viewSsidList5G = new ObservableCollection<SsidData>();
			this.IsViewedSequentialData = false;
			this.IsFirstUpdate = true;
			LoadListSettings();
			// Saved at process exit, which is sure to come, unlike a finalizer run.
			AppDomain.CurrentDomain.ProcessExit += (s, e) => SaveListSettings();
		}

		private void LoadListSettings()
		{
			this.DeviceSortColumnPath = AmcSettings.DeviceSortColmunPath;
			// An empty column path means no sort, so the saved direction is ignored and the
			// property is left null.
			this.DeviceSortDirection = (this.DeviceSortColumnPath == "") ? (ListSortDirection?)null : AmcSettings.DeviceSortDirection;
		}

		private void SaveListSettings()
		{
			AmcSettings.DeviceSortColmunPath = this.DeviceSortColumnPath;
			// A null direction is not written, so the stored direction keeps its previous value.
			if (DeviceSortDirection != null)
			{
				AmcSettings.DeviceSortDirection = this.DeviceSortDirection.Value;
			}
			AmcSettings.Save();
		}

		/// <summary>
		/// Rebuilds both view SSID lists from scratch; a null device sequence leaves them both
		/// empty.
		/// </summary>
		private void UpdateViewSsidList(IEnumerable<RssiDataObtainedByMachine> newDevices)
		{
			_viewSsidList24G.Clear();
			_viewSsidList5G.Clear();

			if (newDevices == null)
			{
				return;
			}

			// Iterates a copy of the known 2.4 GHz SSIDs. Each SSID is added at most once, since
			// the Contains checks below end the scan-entry loop and the device loop as soon as it
			// has been added.
			_ssidList24G.ToList().ForEach(ssid =>
			{
				foreach (RssiDataObtainedByMachine device in newDevices)
				{
					if (device != null)
					{
						IEnumerable<ObservableCollection<RssiGraphData>> items;
						if (this.IsViewedSequentialData)
						{
							items = device.SequentialGraphSource24G.Where(data => data.Value != null).Select(data => data.Value.GraphData).Where(data => data != null);
						}
						else
						{
							// Outside sequential mode, a device counts only if it has been scanned
							// or is updating. An updating device must also already have 2.4 GHz
							// graph data.
							if (device.IsScanned == false
									&& device.Status != Device.DeviceStatus.Updating)
							{
								continue;
							}
							if (device.Status == Device.DeviceStatus.Updating && (device.GraphSource24G == null || device.GraphSource24G.Count == 0))
							{
								continue;
							}
							// Only the first scan entry with graph data is used here.
							items = device.SequentialGraphSource24G.Where(data => data.Value != null).Select(data => data.Value.GraphData).Where(data => data != null).Take(1);
						}

						foreach (ObservableCollection<RssiGraphData> data in items)
						{
							foreach (RssiGraphData rssiData in data)
							{
								if (ssid.SSID_BSSID == rssiData.SSID_BSSID)
								{
									_viewSsidList24G.Add(ssid);
									break;
								}
							}
							if (_viewSsidList24G.Contains(ssid))
								break;
						}
						if (_viewSsidList24G.Contains(ssid))
							break;
					}
				}
			});

			// Applies the same filtering and single-add rule as the 2.4 GHz pass, here to the 5
			// GHz list and graph sources.
			_ssidList5G.ToList().ForEach(ssid =>
			{
				foreach (RssiDataObtainedByMachine device in newDevices)
				{
					if (device != null)
					{
						IEnumerable<ObservableCollection<RssiGraphData>> items;
						if (this.IsViewedSequentialData)
						{
							items = device.SequentialGraphSource5G.Where(data => data.Value != null).Select(data => data.Value.GraphData).Where(data => data != null);
						}
						else
						{
							if (device.IsScanned == false
									&& device.Status != Device.DeviceStatus.Updating)
							{
								continue;

							}
							if (device.Status == Device.DeviceStatus.Updating && (device.GraphSource5G == null || device.GraphSource5G.Count == 0))
							{
								continue;
							}
							items = device.SequentialGraphSource5G.Where(data => data.Value != null).Select(data => data.Value.GraphData).Where(data => data != null).Take(1);
						}

						foreach (ObservableCollection<RssiGraphData> data in items)
						{
							foreach (RssiGraphData rssiData in data)
							{
								if (ssid.SSID_BSSID == rssiData.SSID_BSSID)
								{
									_viewSsidList5G.Add(ssid);
									break;
								}
							}
							if (_viewSsidList5G.Contains(ssid))
								break;
						}
						if (_viewSsidList5G.Contains(ssid))
							break;
					}
				}
			});
		}
		/// <summary>
		/// Colors are cleared on both full SSID lists, not only the view lists, so an SSID that
		/// drops out of the selection keeps no stale color before each device recomputes its own.
		/// </summary>
		public void UpdateSsidDiagnosisColor(IEnumerable<RssiDataObtainedByMachine> newDevices)
		{
			// 一旦すべて診断カラーをクリアする
			foreach (SsidData ssid in this.SsidList24G)
			{
				ssid.ClearDiagnosisColor();
			}
			foreach (SsidData ssid in this.SsidList5G)
			{
				ssid.ClearDiagnosisColor();
			}

			// 表示対象のSSID一覧を更新する
			UpdateViewSsidList(newDevices);

			// DeviceごとのSSID診断更新処理実行
			if (newDevices != null)
			{
				foreach (RssiDataObtainedByMachine data in newDevices)
				{
					if (data != null)
					{
						data.UpdateSsidDiagnosisColor(this.IsViewedSequentialData, true);
					}
				}
			}
		}
		/// <summary>
		/// Every device in GraphData is recolored and told whether it is among the current
		/// ViewDevices. Nothing happens while no selection has been set.
		/// </summary>
		public void UpdateDiagnosisGraphColor()
		{
			// DeviceごとのSSID診断更新処理実行
			if (_viewDevices == null)
			{
				return;
			}
			foreach (RssiDataObtainedByMachine data in GraphData)
			{
				data.UpdateDiagnosisGraphColor(this.IsViewedSequentialData, _viewDevices.Contains(data) == true);
			}
		}

		public void AddToSortedGraphData(RssiDataObtainedByMachine graphdata)
		{
			// 初回データ取得時はウィンドウサイズ変更対策のためSSIDと同じ挙動にする
			if (this.IsFirstUpdate
					&& this.ViewDevices != null
					&& DataManager.GetInstance().GetHostFilter().Count() > 1)
			{
				graphdata.IsVisible = false;
			}

			// Inserts into the already sorted list at the position the item takes in a sorted
			// copy. For example, with [A, C] sorted and B added, the copy sorts to [A, B, C] and B
			// is inserted at index 1.
			if (this.IsFirstUpdate == false)
			{
				ArrayList lstSorting = new ArrayList(_graphData);
				lstSorting.Add(graphdata);
				lstSorting.Sort(new SpecifiedPropertyComparer(DeviceSortColumnPath, DeviceSortDirection));
				_graphData.Insert(lstSorting.IndexOf(graphdata), graphdata);
			}
			else
			{
				_graphData.Add(graphdata);
			}
		}

		// ビューの更新用
		public void OnSortGraphData()
		{
			// ArrayList.Adapter wraps the collection without copying it, so the sort reorders the
			// ObservableCollection itself through its indexer.
			ArrayList graphList = ArrayList.Adapter(_graphData);
			graphList.Sort(new SpecifiedPropertyComparer(DeviceSortColumnPath, DeviceSortDirection));
		}

        public SsidData ScanDataToSsidData(ScanData scanData)
        {
            if (scanData == null)
            {
                return null;
            }

            SsidData ssidData;
            ObservableCollection<SsidData> ssidList;

            // Channels up to 14 are treated as 2.4 GHz and all higher ones as 5 GHz.
            if (scanData.Channel <= 14)
            {
                ssidList = Singleton.SsidList24G;
            }
            else
            {
                ssidList = Singleton.SsidList5G;
            }

            // Entries are keyed as the SSID with NUL characters removed, followed by the BSSID in
            // parentheses. A key not yet present creates a new white entry appended to the list,
            // so repeated scans of one network share one SsidData.
            ssidData = ssidList.FirstOrDefault(o => o.SSID_BSSID == scanData.Ssid.Replace("\0", "") + "(" + scanData.Bssid + ")");
            if (ssidData == null)
            {
                ssidData = new SsidData(scanData.Ssid, scanData.Bssid, scanData.Channel, scanData.ChannelWidth, System.Windows.Media.Colors.White);
                ssidList.Add(ssidData);
            }

            return ssidData;
        }
	}
}
