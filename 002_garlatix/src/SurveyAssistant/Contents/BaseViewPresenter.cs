/*
 * Connects a BaseView and its BaseViewModel to shared graph data, and to the rest of the
 * application through events. By default, graph data is taken from GraphSourceManager.Singleton
 * when the view loads and dropped when it unloads. The GraphSource callback moves the
 * collection-changed subscription from the old collection to the new one, then calls the
 * GraphSourceChanged hook. DisplayBand changes are pushed into the view model, and the view binds
 * to that. Subclasses must assign _viewModel and View, and can override hooks for item, size and
 * band changes.
 */
using garlatix.SurveyAssistant.Properties;
using garlatix.SurveyAssistant.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Collections.Specialized;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Controls;

namespace garlatix.SurveyAssistant.Contents
{
    public abstract class BaseViewPresenter:DependencyObject
    {
        public const double SCROLLBAR_SIZE = 17.3;

        protected BaseView _view;
        protected BaseViewModel _viewModel;
        protected IEnumerable<Device> _surveyTargets;
        protected string _statusMessage;

        /// <summary>
        /// Registered with only a change callback, so the default is null until a value is set.
        /// </summary>
        public static readonly DependencyProperty GraphSourceProperty =
            DependencyProperty.Register("GraphSource", typeof(ObservableCollection<RssiDataObtainedByMachine>), typeof(BaseViewPresenter), new PropertyMetadata(GraphSourceChangedWrapper));

        public static readonly DependencyProperty DisplayBandProperty =
           DependencyProperty.Register("DisplayBand", typeof(BandMode), typeof(BaseViewPresenter), new PropertyMetadata(DisplayBandChangedWrapper));

        public event DeviceRefreshEventHandler DevicesRefreshClicked;

        public event ChangeViewWithDevicesHandler ChangeViewRequested;

        public event ChangeViewDevicesHandler ViewDevicesChanged;

        public event ChangeViewTimeHandler ViewTimeChanged;

        public event StatusMessageChangedEventHandler StatusMessageChanged;

        /// <summary>
        /// The setter moves the Loaded and Unloaded handlers from the previous view to the new one,
        /// so only the current view drives GraphSource.
        /// </summary>
        public BaseView View
        {
            get { return _view; }
            protected set 
            { 
                if( _view != value )
                {
                    if (_view != null)
                    {
                        _view.Loaded -= ViewLoaded;
                        _view.Unloaded -= ViewUnloaded;
                    }
                    _view = value;
                    _view.Loaded += ViewLoaded;
                    _view.Unloaded += ViewUnloaded;
                }
            }
        }
 
        /// <summary>
        /// Raises StatusMessageChanged only on a real change, with the presenter as the argument.
        /// </summary>
        public string StatusMessage
        {
            get { return _statusMessage; }
            set
            {
                if (_statusMessage != value)
                { 
                    _statusMessage = value;
                    if (StatusMessageChanged != null)
                        StatusMessageChanged(this);
                }
            }
        }

        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ObservableCollection<RssiDataObtainedByMachine> GraphSource
        {
            get
            {
                return (ObservableCollection<RssiDataObtainedByMachine>)GetValue(GraphSourceProperty);
            }
            set
            {
                SetValue(GraphSourceProperty, value);
            }
        }

        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BandMode DisplayBand
        {
            get
            {
                return (BandMode)GetValue(DisplayBandProperty);
            }
            set
            {
                SetValue(DisplayBandProperty, value);
            }
        }

        /// <summary>
        /// Republishes the view times for the manager's current view devices.
        /// </summary>
        public virtual void OnViewUpdate()
        {
            SetViewTime(GraphSourceManager.Singleton.ViewDevices);
        }

        protected virtual void ViewSizeChanged( object o )
        { 
        }

        /// <summary>
        /// Unsubscribes from the old collection so a replaced collection stops notifying.
        /// ViewUnloaded sets null, which detaches the handler without attaching a new one.
        /// </summary>
        private static void GraphSourceChangedWrapper(DependencyObject ChangeObject, DependencyPropertyChangedEventArgs e)
        {
            BaseViewPresenter presenter = ChangeObject as BaseViewPresenter;

            ObservableCollection<RssiDataObtainedByMachine> oldValue = e.OldValue as ObservableCollection<RssiDataObtainedByMachine>;
            if (oldValue != null)
                oldValue.CollectionChanged -= presenter.GraphSourceItemChanged;

            ObservableCollection<RssiDataObtainedByMachine> newValue = e.NewValue as ObservableCollection<RssiDataObtainedByMachine>;
            if (newValue != null)
                newValue.CollectionChanged += presenter.GraphSourceItemChanged;

            if (presenter != null)
                presenter.GraphSourceChanged();
        }

        protected virtual void GraphSourceItemChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
        
        protected virtual void GraphSourceChanged()
        {
            
        }

        private static void DisplayBandChangedWrapper(DependencyObject ChangeObject, DependencyPropertyChangedEventArgs e)
        {
            BaseViewPresenter presenter = ChangeObject as BaseViewPresenter;
            if (presenter != null)
                presenter.DisplayBandChanged();
        }

        /// <summary>
        /// Requires _viewModel to be assigned before DisplayBand changes.
        /// </summary>
        protected virtual void DisplayBandChanged()
        {
            _viewModel.DisplayBand = DisplayBand;
        }

        protected virtual void OnDevicesRefreshRequest( object sender, IEnumerable<RssiDataObtainedByMachine> targets )
        {
            if( DevicesRefreshClicked != null )
                DevicesRefreshClicked( sender,targets );
        }

        protected virtual void ChangeView( IEnumerable<RssiDataObtainedByMachine> devices )
        {
            if (ChangeViewRequested != null)
                ChangeViewRequested( this, devices );
        }

        /// <summary>
        /// Switching is allowed by default. Subclasses can override this to refuse it.
        /// </summary>
        public virtual bool CanChangeView()
        {
            return true;
        }

        /// <summary>
        /// Listeners are told about the new devices before the view times are recomputed from them.
        /// </summary>
        protected virtual void OnViewDevicesChanged(IEnumerable<RssiDataObtainedByMachine> devices)
        {
            if (ViewDevicesChanged != null)
                ViewDevicesChanged( this, devices);

            SetViewTime(devices);
        }

        protected virtual void OnViewTimeChanged(IEnumerable<DateTime> timeList)
        {
            if (ViewTimeChanged != null)
                ViewTimeChanged(this, timeList);
        }

        protected virtual void ViewLoaded(object sender, RoutedEventArgs e)
        {
            GraphSource = GraphSourceManager.Singleton.GraphData;
        }

        protected virtual void ViewUnloaded(object sender, RoutedEventArgs e)
        {
            GraphSource = null;
        }

        /// <summary>
        /// A null list sends null to ViewTimeChanged. Otherwise null devices and devices with an
        /// empty SequentialGraphSource24G are skipped, and each remaining device contributes the
        /// Key of its first entry. For example, three devices with one empty series yield two
        /// times. The LINQ query is lazy and runs only when a listener enumerates it.
        /// </summary>
        private void SetViewTime( IEnumerable<RssiDataObtainedByMachine> devices)
        {
            if (devices == null)
            {
                OnViewTimeChanged( null);
                return;
            }

            OnViewTimeChanged(devices.Where(dev => dev != null && dev.SequentialGraphSource24G.Count != 0)
                                      .Select( dev => dev.SequentialGraphSource24G[0].Key));
        }
    }
}
