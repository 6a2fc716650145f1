/*
 * Holds one access point's SSID and BSSID for display, with its latest channel and a history of
 * channel info keyed by scan time. Setting DisplayTimeList picks the newest of the given times
 * that appears in that history, and the Display properties then read that entry or return
 * placeholders. One reused brush shows either the assigned color or the diagnosis color, depending
 * on ViewMode. The diagnosis color comes from per-color counters that detectors raise and lower,
 * with alert taking priority over warning and warning over OK.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant
{
	public class SsidData : ViewModel
	{
		#region fields
		private String _ssid;
		private String _bssid;
		private ChannelInfo _channelInfo;
		private bool _isVisible;
		private Visibility _visibility;
		private Color _displayColor;
		private Controls.RssiViewMode _viewMode;
		private bool? _isSelected = null;
		/// <summary>
		/// One brush instance is recolored in place rather than replaced, and DisplayBrush
		/// notifications make bindings pick up the new color.
		/// </summary>
		private SolidColorBrush _displayBrush = new SolidColorBrush();
		private DateTime _displayTime = DateTime.MinValue;
		private System.Windows.Media.Color _diagnosisColor = DiagnosisManager.DEFAULT_SELECT_COLOR;
		/// <summary>
		/// Counts how many detectors currently report each diagnosis color; only these three colors
		/// are tracked.
		/// </summary>
		private Dictionary<System.Windows.Media.Color, int> _colorCount = new Dictionary<System.Windows.Media.Color, int>()
		{
			{ DiagnosisManager.OK_COLOR, 0 }, { DiagnosisManager.WARNING_COLOR, 0 }, { DiagnosisManager.ALERT_COLOR, 0 }
		};
		/// <summary>
		/// Maps each scan time to the channel info seen at that time; entries are added or updated
		/// but never removed.
		/// </summary>
		private Dictionary<DateTime, ChannelInfo> _channelSequence = new Dictionary<DateTime, ChannelInfo>();


		#endregion fields

		#region properties
		public String SSID
		{
			get { return _ssid; }
			set
			{
				// Strips embedded NUL characters, so "Lab\0\0" is stored as "Lab".
				_ssid = value.Replace( "\0","" );
				OnPropertyChanged( "SSID" );
			}
		}
		public String BSSID
		{
			get { return _bssid; }
			set
			{
				_bssid = value;
				OnPropertyChanged( "BSSID" );
			}
		}

		public String SSID_BSSID
		{
			get
			{
				return _ssid + "(" + _bssid + ")";
			}
		}

		public int Channel
		{//20MHz以外の周波数占有帯域の時は中心周波数をチャネルとして返す
			get
			{
				return _channelInfo.Channel;
			}
		}
		public int PrimaryChannel
		{
			get
			{
				return _channelInfo.PrimaryChannel;
			}
			set
			{
				if( _channelInfo.PrimaryChannel != value )
				{
					_channelInfo.PrimaryChannel = value;
					OnPropertyChanged( "PrimaryChannel" );
				}
			}
		}
		public int DisplayPrimaryChannel
		{
			get
			{
				// int.MaxValue serves as the placeholder when no display time is selected.
				if( _displayTime == DateTime.MinValue ) return int.MaxValue;
				return GetChannelInfoOnTime( _displayTime ).PrimaryChannel;
			}
		}
		public String ChannelString
		{
			get
			{
				return _channelInfo.ChannelString;
			}
		}
		public String DisplayChannelString
		{
			get
			{
				if( _displayTime == DateTime.MinValue ) return "-";
				return GetChannelInfoOnTime( _displayTime ).ChannelString;
			}
		}
		public ComparableList<int> DisplayChannelList
		{
			get
			{
				// With no display time, the list holds only the int.MaxValue placeholder.
				if( _displayTime == DateTime.MinValue ) return new ComparableList<int>() { int.MaxValue };
				return GetChannelInfoOnTime( _displayTime ).ChannelList;
			}
		}
		public int ChannelWidth
		{
			get
			{
				return _channelInfo.ChannelWidth;
			}
			set
			{
				_channelInfo.ChannelWidth = value;
				OnPropertyChanged( "ChannelWidth" );
			}
		}
		public int DisplayChannelWidth
		{
			get
			{
				if( _displayTime == DateTime.MinValue ) return int.MaxValue;
				return GetChannelInfoOnTime( _displayTime ).ChannelWidth;
			}
		}
		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				_isVisible = value;
				// Visibility is derived here; the constructor sets _isVisible directly and relies
				// on the default Visibility, which is Visible.
				_visibility = (_isVisible) ? Visibility.Visible : Visibility.Collapsed;
				OnPropertyChanged( "IsVisible" );
				OnPropertyChanged( "Visibility" );
			}
		}
		public Visibility Visibility
		{
			get
			{
				return _visibility;
			}
		}

		public bool? IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if( _isSelected != value )
				{
					_isSelected = value;
					OnPropertyChanged( "IsSelected" );
				}
			}
		}
		public Color DisplayColor
		{
			get
			{
				return _displayColor;
			}
			set
			{
				_displayColor = value;
				OnPropertyChanged( "DisplayColor" );
				// The brush follows the assigned color only in Summary mode, so other modes raise
				// no brush change.
				if( _viewMode == Controls.RssiViewMode.Summary ) OnPropertyChanged( "DisplayBrush" );
			}
		}
		public Brush DisplayBrush
		{//IEnumrableにColorを指定したらSolidColorBrushになる処理が未解決だったので。
			get
			{
				// A mode other than Summary or Detail leaves the brush at its last color.
				if( _viewMode == Controls.RssiViewMode.Summary )
				{
					_displayBrush.Color = _displayColor;
				}
				if( _viewMode == Controls.RssiViewMode.Detail )
				{
					_displayBrush.Color = _diagnosisColor;
				}
				return _displayBrush;
			}
		}
		public Controls.RssiViewMode ViewMode
		{
			get
			{
				return _viewMode;
			}
			set
			{
				if( _viewMode != value )
				{
					_viewMode = value;
					OnPropertyChanged( "DisplayBrush" );
				}
			}
		}

		public Color DiagnosisColor
		{
			get { return _diagnosisColor; }
			private set
			{
				if( _diagnosisColor != value )
				{
					_diagnosisColor = value;
					if( _viewMode == Controls.RssiViewMode.Detail ) OnPropertyChanged( "DisplayBrush" );
				}
			}
		}

		public IEnumerable<DateTime> DisplayTimeList
		{
			set
			{
				if( value == null )
				{
					_displayTime = DateTime.MinValue;
				}
				else
				{
					// Picks the latest of the given times that this SSID has a record for; with
					// times 10:00, 10:05 and 10:10 and records at 10:00 and 10:05, 10:05 is
					// chosen. If none match, FirstOrDefault yields DateTime.MinValue, the
					// placeholder, so the Display getters never look up a missing time.
					_displayTime = value.OrderByDescending( time => time ).FirstOrDefault( time => _channelSequence.ContainsKey( time ) );
				}
				OnPropertyChanged( "DisplayPrimaryChannel" );
				OnPropertyChanged( "DisplayChannelString" );
				OnPropertyChanged( "DisplayChannelList" );
				OnPropertyChanged( "DisplayChannelWidth" );
			}
		}
		#endregion

		#region constructors
		public SsidData( string SSID,string BSSID,int primary,Data.ScanData.ChWidth channelWidth,Color displayColor )
		{
			// Goes through the SSID setter so NUL characters are stripped, and DisplayColor also
			// goes through its setter.
			this.SSID = SSID;
			_bssid = BSSID;
			_channelInfo = new ChannelInfo( primary, channelWidth );
			DisplayColor = displayColor;
			_isVisible = true;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Updates both the current channel and the history entry for getTime; a repeated getTime
		/// overwrites that entry in place.
		/// </summary>
		public void UpdateChannelInfo(DateTime getTime, int primary, Data.ScanData.ChWidth channelWidth )
		{
			_channelInfo.UpdateChannelInfo( primary, channelWidth );
			OnPropertyChanged( "ChannelString" );		// 要素が増えた時はBindingの更新必要
			if( _channelSequence.ContainsKey( getTime ) )
			{
				_channelSequence[ getTime ].UpdateChannelInfo( primary, channelWidth );
			}
			else
			{
				_channelSequence.Add( getTime, new ChannelInfo( primary, channelWidth ) );
			}
		}

		public ChannelInfo GetChannelInfoOnTime( DateTime time )
		{
			if( _channelSequence.ContainsKey( time ) == false ) return null;
			return _channelSequence[ time ];
		}
		public void UpdateSsidColor()
		{
			OnPropertyChanged( "DisplayBrush" );
		}

		public static int ChWidthToInt(garlatix.SurveyAssistant.Data.ScanData.ChWidth chwidth)
		{
			switch (chwidth)
			{
				// Both 40 MHz variants map to 40; any width not listed maps to 0.
				case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band20MHz: return 20;
				case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band40MHzMinus: return 40;
				case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band40MHzPlus: return 40;
				case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band80MHz: return 80;
				case garlatix.SurveyAssistant.Data.ScanData.ChWidth.Band160MHz: return 160;
				default: return 0;
			}
		}

		// 診断判定色
		// detectorから
		public void SetDiagnosisColor( System.Windows.Media.Color color )
		{
			// Colors outside the three tracked ones are ignored.
			if( _colorCount.ContainsKey( color ) == false ) return;
			_colorCount[ color ]++;
			SetDiagnosisColor();
		}
		public void ResetDiagnosisColor( System.Windows.Media.Color color )
		{
			if( _colorCount.ContainsKey( color ) == false ) return;
			_colorCount[ color ]--;
			SetDiagnosisColor();
		}
		public void ClearDiagnosisColor()
		{
			// Copying the keys with ToList lets the loop assign values without enumerating the
			// dictionary it changes.
			_colorCount.Keys.ToList().ForEach( o => { _colorCount[ o ] = 0; } );
			SetDiagnosisColor();
		}
		private void SetDiagnosisColor()
		{
			// Alert outranks warning, and warning outranks OK; for example, one warning and one
			// alert show alert, and resetting that alert shows warning again.
			if( _colorCount[ DiagnosisManager.ALERT_COLOR ] > 0 )
			{
				DiagnosisColor = DiagnosisManager.ALERT_COLOR;
			}
			else if( _colorCount[ DiagnosisManager.WARNING_COLOR ] > 0 )
			{
				DiagnosisColor = DiagnosisManager.WARNING_COLOR;
			}
			else if( _colorCount[ DiagnosisManager.OK_COLOR ] > 0 )
			{
				DiagnosisColor = DiagnosisManager.OK_COLOR;
			}
			else
			{
				DiagnosisColor = DiagnosisManager.DEFAULT_SELECT_COLOR;
			}
		}
		#endregion
	}
}
