/*
 * Bindable state for the 3D graph background: vertical margin, displayed band, item count and
 * first visible index.
 */
namespace garlatix.SurveyAssistant.Contents {
	public class Graph3DBackgroundModel : ViewModel {
		private BandMode _displayBand;
		private double _ymargin;
		private int _itemcount;
		private int _startIndex;

		public double YMargin {
			get { return _ymargin; }
			// YMargin and DisplayBand notify on every set, even when the value is equal. ItemCount
			// and StartIndex notify only on a change.
			set
			{
				_ymargin = value;
				OnPropertyChanged( "YMargin" );
			}
		}

		public BandMode DisplayBand {
			get { return _displayBand; }
			set
			{
				_displayBand = value;
				OnPropertyChanged( "DisplayBand" );
			}
		}

		public int ItemCount
		{
			get { return _itemcount; }
			set
			{
				if(_itemcount != value)
				{
					_itemcount = value;
					OnPropertyChanged( "ItemCount" );
				}
			}
		}

		public int StartIndex
		{
			get { return _startIndex; }
			set
			{
				if (_startIndex != value)
				{
					_startIndex = value;
					OnPropertyChanged( "StartIndex" );
				}
			}
		}
	}
}
