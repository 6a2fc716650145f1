/*
 * Holds a scroll position (Value), the start of its range (Minimum), the visible span
 * (ViewportSize) and a BandMode, for binding to a graph scroll bar. ValueMinimumGap is Value minus
 * Minimum, floored at zero. The Value and Minimum setters both recompute it and raise its change
 * after their own. Each setter does nothing when given the value it already holds.
 */
namespace garlatix.SurveyAssistant.Contents
{
    public class GraphScrollBarModel : ViewModel
    {
        #region Field      

        /// <summary>
        /// 表示帶
        /// </summary>
        private BandMode _displayBand;

        private double _Value;
        private double _Minimum;
        private double _ViewportSize;

        /// <summary>
        /// Cached Value minus Minimum, never below zero. Only the Value and Minimum setters write
        /// it, so the getter does no work.
        /// </summary>
        private double _valueMinuimumGap;

        #endregion Field

        #region Property
        /// <summary>
        /// 取得或設定滾動條要表示的帶
        /// </summary>
        public BandMode DisplayBand
        {
            get
            {
                return _displayBand;
            }
            set
            {
                if (_displayBand != value)
                {
                    _displayBand = value;
                    OnPropertyChanged("DisplayBand");
                }
            }
        }

        /// <summary>
        /// 流覽位置
        /// </summary>
        public double Value
        {
            get
            {
                return _Value;
            }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    // Example: Value 3 with Minimum 5 gives -2, which is stored as 0.
                    _valueMinuimumGap = _Value - _Minimum;
                    if (_valueMinuimumGap < 0)
                    {
                        _valueMinuimumGap = 0;
                    }
                    OnPropertyChanged("Value");
                    OnPropertyChanged("ValueMinimumGap");
                }
            }
        }
        /// <summary>
        /// 流覽起點
        /// </summary>
        public double Minimum
        {
            get
            {
                return _Minimum;
            }
            set
            {
                if (_Minimum != value)
                {
                    _Minimum = value;
                    // A Minimum of 1 or more sends Value back to 0 through the property, which
                    // raises Value and ValueMinimumGap. If Value was already 0, nothing is raised
                    // there, so the gap is recomputed below in every case. Example: Minimum 2
                    // gives 0 - 2, which is floored to 0.
                    if (_Minimum >= 1)
                    {
                        Value = 0.0;
                    }
                    _valueMinuimumGap = _Value - _Minimum;
                    if (_valueMinuimumGap < 0)
                    {
                        _valueMinuimumGap = 0;
                    }
                    OnPropertyChanged("Minimum");
                    OnPropertyChanged("ValueMinimumGap");
                }
            }
        }

        /// <summary>
        /// 流覽量
        /// </summary>
        public double ViewportSize
        {
            get
            {
                return _ViewportSize;
            }
            set
            {
                if (_ViewportSize != value)
                {
                    _ViewportSize = value;
                    OnPropertyChanged("ViewportSize");
                }
            }
        }


        /// <summary>
        /// Read-only. Listeners learn of changes through the ValueMinimumGap notification that both
        /// setters raise.
        /// </summary>
        public double ValueMinimumGap
        {
            get
            {
                return _valueMinuimumGap;
            }
        }

        #endregion Property

        public GraphScrollBarModel()
        {
            _Value = 0.0;
            _Minimum = 0.0;
            _ViewportSize = 0.0;
        }
    }
}
