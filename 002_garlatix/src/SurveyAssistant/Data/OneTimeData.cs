/*
 * Holds one scan result as a bindable view model: the time it was taken, its graph rows and the
 * owner network's row.
 */
using System;
using System.Collections.ObjectModel;
using garlatix.SurveyAssistant.Controls;

namespace garlatix.SurveyAssistant.Data
{
	public class OneTimeData : ViewModel
	{
		public RssiGraphData OwnerSsidData
		{
			get
			{
				// Reads as null while AmcSettings.ShowNetworkInfo is off, hiding the row without
				// losing it. NotifyShowOwnerDataChanged makes bindings read it again after that
				// setting changes, and GetOwnerSsidData returns the stored row regardless.
				return AmcSettings.ShowNetworkInfo ? _ownerSsidData : null;
			}
			set
			{
				if(_ownerSsidData != value)
				{
					_ownerSsidData = value;
					OnPropertyChanged("OwnerSsidData");
				}
			}
		}

		public ObservableCollection<RssiGraphData> GraphData
		{
			get
			{
				return _graphData;
			}
			set
			{
				if(_graphData != value)
				{
					_graphData = value;
					OnPropertyChanged("GraphData");
				}
			}
		}
		public DateTime GetTime { get { return _getTime; } }

		private RssiGraphData _ownerSsidData;
		private ObservableCollection<RssiGraphData> _graphData = new ObservableCollection<RssiGraphData>();
		private DateTime _getTime;

		public OneTimeData(DateTime getTime, RssiGraphData ssid, ObservableCollection<RssiGraphData> graphData)
		{
			this.OwnerSsidData = ssid;
			this.GraphData = graphData;
			_getTime = getTime;
		}

		public void NotifyShowOwnerDataChanged()
		{
			this.OnPropertyChanged("OwnerSsidData");
		}

		public RssiGraphData GetOwnerSsidData()
		{
			return _ownerSsidData;
		}
	}
}
