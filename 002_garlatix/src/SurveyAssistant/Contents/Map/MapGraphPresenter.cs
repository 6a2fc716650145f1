/*
 * Presents one device's graph on a map. A DevicePoint supplies position, scale and device
 * identity, and a MapGraphModel holds the displayed data. The constructor builds the model, a
 * one-item GraphSource and a MapGraph view, then wires the view's size command back into this
 * presenter, which resizes the scrollbar model. Its empty Loaded and Unloaded overrides keep the
 * shared manager data from replacing this GraphSource.
 */
using System.Windows;
using garlatix.SurveyAssistant.Data;
using System.Collections.ObjectModel;

namespace garlatix.SurveyAssistant.Contents.Map
{
    public class MapGraphPresenter : BaseViewPresenter
    {
        const double AXIS_CANVAS_WIDTH = 55.0;

        const double DEFAULT_CANVAS_WIDTH_5G = 905.0;

        #region field
        private DevicePoint _point;

        public Point Point { get { return _point.Point; } set { _point.Point = value; } }
        
        /// <summary>
        /// When the point has no Device, each get builds a new instance from the stored address,
        /// name and type, so two reads return different objects.
        /// </summary>
        public Device Device
        {
            get 
            {
                if (_point.Device != null)
                    return _point.Device; 
                return new Device( _point.DeviceAddress ) 
                {
                    HostName = _point.DeviceName,
                    MachineName = _point.DeviceType
                };
            }
        }

        public DevicePoint DevicePoint 
        {
            get { return _point; }
            set { _point = value; }
        }
        public double Scale 
        {
            get { return _point.Scale; }
            set { _point.Scale = value; } 
        }

        public RssiDataObtainedByMachine RssiData
        {
            get { return ( (MapGraphModel) _viewModel ).ViewItem; }
            set { ( (MapGraphModel) _viewModel ).ViewItem = value; }
        }
        #endregion

        #region constractor

        public MapGraphPresenter( DevicePoint devicePoint, RssiDataObtainedByMachine source )
        {
            _point = devicePoint;

            _viewModel = new MapGraphModel()
            {
                ViewItem = source,
            };

            // GraphSource is set before View exists, so the GraphSourceChanged hook runs with no
            // view attached.
            GraphSource = new ObservableCollection<RssiDataObtainedByMachine>();

            if( source != null )
                GraphSource.Add( source );

            View = new MapGraph( _viewModel );
            // Minimum height is 50 + 468 = 518.
            View.MinHeight = BaseView.TOOLBAR_HEIGHT + 468;
            View.MinWidth = 960;

            // The command is assigned only after the view exists. Until then, OnRenderSizeChanged
            // returns early because the command is null.
            _viewModel.ViewSizeChanged = new RelayCommand( o => { ViewSizeChanged( o ); } );
        }

        #endregion

        #region event
        protected override void ViewSizeChanged( object o )
        {
            base.ViewSizeChanged( o );

            SizeChangedInfo sizeinfo = o as SizeChangedInfo;
            Size newSize = sizeinfo.NewSize;

            // Minimum and ViewportSize get the same ratio from View.ActualWidth. For example, a
            // width of 960 gives (960 - 55) / 905 = 1.0, and wider views give more than 1.
            _viewModel.ScrollBarModel.Minimum = ( View.ActualWidth - AXIS_CANVAS_WIDTH ) / DEFAULT_CANVAS_WIDTH_5G;
            _viewModel.ScrollBarModel.ViewportSize = ( View.ActualWidth - AXIS_CANVAS_WIDTH ) / DEFAULT_CANVAS_WIDTH_5G;
        }

        /// <summary>
        /// The empty bodies stop the base class from swapping in the manager's GraphData on load
        /// and clearing GraphSource on unload.
        /// </summary>
        protected override void ViewLoaded(object sender, RoutedEventArgs e)
        {
           
        }

        protected override void ViewUnloaded(object sender, RoutedEventArgs e)
        {
            
        }

        #endregion
    }
}
