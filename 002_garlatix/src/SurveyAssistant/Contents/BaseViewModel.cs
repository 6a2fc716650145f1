/*
 * Holds the state that a survey view and its presenter share: the selected band, a view height
 * bound two-way to the view, a scrollbar model, and commands the view calls. A band change is
 * copied into the scrollbar model before the change notification is raised.
 */
using System;
using System.Windows.Input;
using System.Windows;

namespace garlatix.SurveyAssistant.Contents
{
    public abstract class BaseViewModel : ViewModel
    {
        #region field

        private BandMode _displayBand;

        private double _viewHeight;

        private GraphScrollBarModel _scrollbarModel;

        public ICommand DeviceRefresh { get; set; }

        /// <summary>
        /// This is a public field, not a property, so it cannot be a binding source. BaseView reads
        /// it directly and presenters assign it.
        /// </summary>
        public ICommand ViewSizeChanged;
        #endregion

        #region constractor

        public BaseViewModel()
        {
            _displayBand = BandMode.NoSelect;
            // NaN keeps the bound view on automatic height until a value is set.
            _viewHeight = Double.NaN;
            _scrollbarModel = new GraphScrollBarModel();
        }

        #endregion
       
        #region properity

        public virtual BandMode DisplayBand
        {
            get { return _displayBand; }
            set
            {
                // Only a real change propagates. This keeps the scrollbar model in step and avoids
                // repeated notifications through the view's binding.
                if (_displayBand != value)
                {
                    _displayBand = value;
                    _scrollbarModel.DisplayBand = _displayBand;

                    OnPropertyChanged("DisplayBand");
                }
            }
        }

        public double ViewHeight
        {
            get { return _viewHeight; }
            set
            {
                // Raises a notification on every set, even when the value is unchanged.
                _viewHeight = value;
                OnPropertyChanged("ViewHeight");
            }
        }

        public GraphScrollBarModel ScrollBarModel
        {
            get { return _scrollbarModel; }
            set
            {
                _scrollbarModel = value;
                OnPropertyChanged("ScrollBarModel");
            }
        }

        #endregion
    }
}
