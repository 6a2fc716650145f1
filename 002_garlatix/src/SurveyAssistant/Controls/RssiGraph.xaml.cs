/*
 * Plots each RssiGraphData item of a bound collection on a channel-by-dBm grid. Each item becomes
 * a flat-topped arch spread over its channel span and rising to its RSSI. An optional marker line
 * can be drawn under the owner network's span. Curves and their SSID labels are kept in two
 * dictionaries keyed by SSID_BSSID. They are drawn and erased as the collection reports changes,
 * and restyled when an item raises PropertyChanged. Every position derives from _xScale and
 * _yScale. CanvasSizeChanged recomputes these and then moves the axes, labels, the owner line and
 * the curves. DisplayMode selects a sparser line grid or a grid-less solid layout.
 * HorizontalPosition scrolls by a fraction of the canvas minimum width.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace garlatix.SurveyAssistant.Controls
{
    /// <summary>
    /// RssiGraph.xaml 的互動邏輯
    /// </summary>
    public partial class RssiGraph : UserControl
    {
        #region DependencyProperty
        public static readonly Color RSSI_GRAPH_WHITE = Color.FromRgb(230, 229, 229);
        /// <summary>
        /// The callback unhooks and erases the old collection, then hooks and draws the new one.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<RssiGraphData>), typeof(RssiGraph), new PropertyMetadata(ItemsSourceChanged));
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ObservableCollection<RssiGraphData> ItemsSource
        {
            get
            {
                return (ObservableCollection<RssiGraphData>)GetValue(ItemsSourceProperty);
            }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register("DisplayMode", typeof(RssiDisplayMode), typeof(RssiGraph), new PropertyMetadata(RssiDisplayMode.Plane, DisplayModeChanged));
        public RssiDisplayMode DisplayMode
        {
            get { return (RssiDisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }
        /// <summary>
        /// Read as a fraction of GraphCanvas.MinWidth, not as a pixel offset.
        /// </summary>
        public static readonly DependencyProperty HorizontalPositionProperty = DependencyProperty.Register("HorizontalPosition", typeof(double), typeof(RssiGraph), new PropertyMetadata(0.0, HorizontalPositionChanged));
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        public double HorizontalPosition
        {
            get
            {
                return (double)GetValue(HorizontalPositionProperty);
            }
            set
            {
                SetValue(HorizontalPositionProperty, value);
            }
        }
        public static readonly DependencyProperty OwnerSsidProperty = DependencyProperty.Register("OwnerSsidData", typeof(RssiGraphData), typeof(RssiGraph), new PropertyMetadata(null, OwnerSsidChanged));
        public RssiGraphData OwnerSsidData
        {
            get
            {
                return (RssiGraphData)GetValue(OwnerSsidProperty);
            }
            set
            {
                SetValue(OwnerSsidProperty, value);
            }
        }
        #endregion DependencyProperty

        #region Variable

        /// <summary>
        /// One slot per channel, 1 to 14. The 9 horizontal grid lines stand for -90 to -10 dBm.
        /// </summary>
        protected int X_AXIS_COUNT = 14;
        protected const int Y_AXIS_COUNT = 9;

        // x 軸上的線與邊緣的距離
        protected double _leftPadding = 50;
        protected double _rightPadding;
        protected double _topPadding = 27;
        protected double _bottomPadding = 30;
        /// <summary>
        /// Pixels per two channel steps, because ChannelToXPosition advances _xScale / 2 per
        /// channel.
        /// </summary>
        protected double _xScale;
        /// <summary>
        /// Pixels per 10 dB.
        /// </summary>
        protected double _yScale;

        protected Line[] _axises;
        /// <summary>
        /// Curves keyed by SSID_BSSID. Each Path also carries its item in Tag. _dataLabel uses the
        /// same keys, so the two dictionaries always hold the same key set.
        /// </summary>
        protected Dictionary<string, Path> _graphData = new Dictionary<string, Path>();
        protected Dictionary<string, TextBlock> _dataLabel = new Dictionary<string, TextBlock>();
        protected TextBlock[] _channelLabel;
        protected TextBlock[] _rssiLabel;
        protected const double DATA_LABEL_FONT_SIZE = 16;
        /// <summary>
        /// Marker under the owner network's channel span. Hidden until OwnerSsidData is set.
        /// </summary>
        protected Line _ownerData = new Line();

        public const double DEFAULT_VIEW_WIDTH = 960;
        public const double DEFAULT_VIEW_HEIGHT = 518;
        public const double NORMAL_LEFT_PADDING = 51;
        public const double NORMAL_RIGHT_PADDING = 0;
        public const double LINE_RIGHT_PADDING = 0;
        public const double NORMAL_TOP_PADDING = 27;
        public const double LINE_TOP_PADDING = 2;
        public const double NORMAL_BOTTOM_PADDING = 31;
        public const double LINE_BOTTOM_PADDING = 27;
        public const double GRAPH_EDGE_PADDING = 20;
        public const double AXIS_STROKE_THICK = 2;

        /// <summary>
        /// ItemsSource binding saved while the control is unloaded.
        /// </summary>
        private Binding _itemsSourceBind;

        #endregion

        public RssiGraph()
        {
            InitializeComponent();
            // 50 + 1 = 51 pixels wide, matching the left padding.
            YAxisCanvas.Width = _leftPadding + 1;

            // Reads DEFAULT_VIEW_WIDTH by reflection on the runtime type. For RssiGraph this gives
            // 960 - 51 = 909 as the canvas minimum width.
            double canvasRealWidth = (double)this.GetType().GetField("DEFAULT_VIEW_WIDTH").GetValue(null);
            GraphCanvas.MinWidth = canvasRealWidth - (_leftPadding + 1);
            this.Loaded += GraphLoaded;
            this.Unloaded += GraphUnloaded;

            // Only creates the grid lines and labels. They are positioned later, in
            // CanvasSizeChanged.
            DrawLine();
            DrawRssiLabel();
            DrawChannelLabel();
            DrawOwnerData();
        }

        private void GraphLoaded(object sender, RoutedEventArgs e)
        {
            if (_itemsSourceBind != null)
            {
                // Restoring the binding brings the collection back through ItemsSourceChanged,
                // which redraws every item.
                this.SetBinding(ItemsSourceProperty, _itemsSourceBind);
            }
        }

        private void GraphUnloaded(object sender, RoutedEventArgs e)
        {
            // The local null below replaces the binding. ItemsSourceChanged then erases the curves
            // and unhooks CollectionChanged, so the collection no longer holds this control.
            _itemsSourceBind = BindingOperations.GetBinding(this, ItemsSourceProperty);
            ItemsSource = null;
        }

        protected virtual void DrawLine()
        {
            // X 軸
            XAxis.Stroke = new SolidColorBrush(RSSI_GRAPH_WHITE);
            XAxis.StrokeThickness = RssiGraph.AXIS_STROKE_THICK;
            // Y 軸
            YAxis.Stroke = new SolidColorBrush(RSSI_GRAPH_WHITE);
            YAxis.StrokeThickness = RssiGraph.AXIS_STROKE_THICK;

            // 水平界線
            _axises = new Line[Y_AXIS_COUNT];
            // Only stroke and dash are set here. SetGraphLinePosition gives each line its height.
            for (int i = 0; i < _axises.Length; i++)
            {
                _axises[i] = new Line();
                _axises[i].Stroke = new SolidColorBrush(RSSI_GRAPH_WHITE);
                _axises[i].StrokeThickness = 1;
                _axises[i].StrokeDashArray = new DoubleCollection { 2, 2 };
                _axises[i].SnapsToDevicePixels = true;
                GraphCanvas.Children.Add(_axises[i]);
            }
        }

        protected virtual void DrawRssiLabel()
        {
            _rssiLabel = new TextBlock[Y_AXIS_COUNT];
            for (int i = 0; i < _rssiLabel.Length; i++)
            {
                _rssiLabel[i] = new TextBlock();
                _rssiLabel[i].Foreground = new SolidColorBrush(RSSI_GRAPH_WHITE);
                _rssiLabel[i].Text = (-(100 - (i + 1) * 10)).ToString();  // -90, -80, -70 ... -10
                // The topmost label, index 8, shows the unit instead of -10.
                if (i == _rssiLabel.Length - 1)
                {
                    _rssiLabel[i].Text = "(dBm)";
                }
                YAxisCanvas.Children.Add(_rssiLabel[i]);
            }
        }

        protected virtual void DrawChannelLabel()
        {
            _channelLabel = new TextBlock[X_AXIS_COUNT];
            for (int i = 0; i < _channelLabel.Length; i++)
            {
                _channelLabel[i] = new TextBlock();
                _channelLabel[i].Foreground = new SolidColorBrush(RSSI_GRAPH_WHITE);
                _channelLabel[i].Text = (i + 1).ToString();     // 1, 2, 3, ... 14
                GraphCanvas.Children.Add(_channelLabel[i]);
            }
        }

        protected virtual void DrawOwnerData()
        {
            GraphCanvas.Children.Add(_ownerData);
            _ownerData.StrokeThickness = 3;
            // ZIndex 100 sits above every curve whose ZIndex (-Rssi) is below 100, that is, any
            // RSSI above -100.
            Panel.SetZIndex(_ownerData, 100);
            _ownerData.Stroke = Brushes.OrangeRed;
            _ownerData.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Padding changes take effect only when CanvasSizeChanged next recomputes positions.
        /// </summary>
        protected virtual void SetLineMode()
        {
            _bottomPadding = 26;
            _rightPadding = RssiGraph.LINE_RIGHT_PADDING;
            _topPadding = RssiGraph.LINE_TOP_PADDING;
            for (int i = 0; i < _axises.Length; i++)
            {
                // Removes indexes 0, 2, 4, 6 and 8, meaning the -90, -70, -50 and -30 lines and
                // the (dBm) label. The -80, -60, -40 and -20 lines stay.
                if (i % 2 == 0)
                {
                    GraphCanvas.Children.Remove(_axises[i]);
                    YAxisCanvas.Children.Remove(_rssiLabel[i]);
                }
            }
        }

        /// <summary>
        /// The Y-axis strip collapses and the graph takes the whole 960 width. Grid lines and RSSI
        /// labels are removed, and channel labels become "|" tick marks.
        /// </summary>
        protected virtual void Set3DMode()
        {
            GraphCanvas.Background = Brushes.Transparent;
            YAxisCanvas.Background = Brushes.Transparent;
            YAxisCanvas.Visibility = Visibility.Collapsed;
            _rightPadding = RssiGraph.LINE_RIGHT_PADDING;
            _leftPadding = 0;
            YAxisCanvas.Width = 0;
            double canvasRealWidth = (double)this.GetType().GetField("DEFAULT_VIEW_WIDTH").GetValue(null);
            GraphCanvas.MinWidth = canvasRealWidth;
            for (int i = 0; i < _axises.Length; i++)
            {
                GraphCanvas.Children.Remove(_axises[i]);
            }
            for (int i = 0; i < _rssiLabel.Length; i++)
            {
                YAxisCanvas.Children.Remove(_rssiLabel[i]);
            }
            foreach (TextBlock label in _channelLabel)
            {
                label.Text = "|";
            }
        }

        protected static void ItemsSourceChanged(DependencyObject ChangeObject, DependencyPropertyChangedEventArgs e)
        {
            RssiGraph graph = (RssiGraph)ChangeObject;

            // Erasing before drawing frees the SSID_BSSID keys. DrawItem skips keys it already
            // holds, so an item present in both collections is drawn afresh.
            ObservableCollection<RssiGraphData> oldItems = e.OldValue as ObservableCollection<RssiGraphData>;
            if (oldItems != null)
            {
                oldItems.CollectionChanged -= graph.ItemsChanged;
                foreach (RssiGraphData data in oldItems)
                {
                    graph.EraseItem(data);
                }
            }

            if (graph.ItemsSource != null)
            {
                graph.ItemsSource.CollectionChanged += graph.ItemsChanged;
                foreach (RssiGraphData data in graph.ItemsSource)
                {
                    graph.DrawItem(data);
                }
            }
        }

        /// <summary>
        /// Add, Remove and Replace draw or erase the named items. Reset names no items, so every
        /// drawn curve is erased and the collection's present items are drawn. Move changes
        /// nothing drawn.
        /// </summary>
        protected virtual void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (RssiGraphData data in e.NewItems)
                {
                    DrawItem(data);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (RssiGraphData data in e.OldItems)
                {
                    EraseItem(data);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (RssiGraphData data in e.OldItems)
                {
                    EraseItem(data);
                }
                foreach (RssiGraphData data in e.NewItems)
                {
                    DrawItem(data);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Each curve keeps its item in Tag, so the erased items are known.
                foreach (Path path in new List<Path>(_graphData.Values))
                {
                    EraseItem((RssiGraphData)path.Tag);
                }
                foreach (RssiGraphData data in ItemsSource)
                {
                    DrawItem(data);
                }
            }
        }

        protected static void DisplayModeChanged(DependencyObject ChangeObject, DependencyPropertyChangedEventArgs e)
        {
            RssiGraph graph = ChangeObject as RssiGraph;

            switch (graph.DisplayMode)
            {
                // Plane leaves the layout as the constructor built it.
                case RssiDisplayMode.Plane:
                    break;
                case RssiDisplayMode.Line:
                    graph.SetLineMode();
                    break;
                case RssiDisplayMode.Solid:
                    graph.Set3DMode();
                    break;
            }
        }

        /// <summary>
        /// NaN and a negative fraction become 0, and either infinity becomes 1. Example: 0.5 with
        /// MinWidth 909 scrolls to 454.5.
        /// </summary>
        protected static void HorizontalPositionChanged(DependencyObject ChangeObject, DependencyPropertyChangedEventArgs e)
        {
            RssiGraph graph = ChangeObject as RssiGraph;
            double newValue = (double)e.NewValue;

            if (double.IsNaN(newValue))
            {
                newValue = 0;
            }
            if (double.IsInfinity(newValue))
            {
                newValue = 1;
            }
            if (newValue < 0)
            {
                newValue = 0;
            }

            graph.scrollViewer.ScrollToHorizontalOffset(graph.GraphCanvas.MinWidth * newValue);
        }

        /// <summary>
        /// Restores default brushes and opacity for each item in ItemsSource.
        /// </summary>
        protected static void ViewModeChanged(DependencyObject ChangeObject, DependencyPropertyChangedEventArgs e)
        {
            RssiGraph graph = ChangeObject as RssiGraph;
            if (graph == null)
            {
                return;
            }

            foreach (RssiGraphData data in graph.ItemsSource)
            {
                graph.SetDefaultGraphColor(data);
            }
        }

        protected static void OwnerSsidChanged(DependencyObject ChangeObject, DependencyPropertyChangedEventArgs e)
        {
            RssiGraph graph = ChangeObject as RssiGraph;
            if (graph == null)
            {
                return;
            }

            if (e.NewValue == null)
            {
                graph._ownerData.Visibility = Visibility.Hidden;
            }
            else
            {
                // Visible is set first. UpdateOwnerData may hide the line again for a channel
                // above 14.
                graph._ownerData.Visibility = Visibility.Visible;
                Console.WriteLine("OwnerSsidChanged!!!");
                graph.UpdateOwnerData();
            }
        }

        /// <summary>
        /// The marker is placed like a curve's base: the same center as GetPathCenter and the same
        /// half-width of _xScale * ChannelWidth / 20. It sits just below the X axis, 14 pixels
        /// lower in Plane and Line modes and GRAPH_EDGE_PADDING (20) lower in Solid mode.
        /// </summary>
        protected virtual void UpdateOwnerData()
        {
            if (OwnerSsidData == null)
            {
                return;
            }

            double x = ChannelToXPosition(OwnerSsidData.Channel + ((OwnerSsidData.ChannelWidth / 20) - 1) * 2);
            _ownerData.X1 = x - _xScale * OwnerSsidData.ChannelWidth / 20;
            _ownerData.X2 = x + _xScale * OwnerSsidData.ChannelWidth / 20;
            if (this.DisplayMode == RssiDisplayMode.Plane)
            {
                // showLog makes RssiToYPosition write its terms for this one call. It is cleared
                // again right after.
                showLog = true;
            }
            _ownerData.Y1 = RssiToYPosition(-100) + _ownerData.StrokeThickness / 2 + 14;
            if (showLog)
            {
                Console.WriteLine("UpdateOwnerData {0} (StrokeThickness {1})", _ownerData.Y1, _ownerData.StrokeThickness);
            }
            showLog = false;
            if (this.DisplayMode == RssiDisplayMode.Solid)
            {
                _ownerData.Y1 = RssiToYPosition(-100) + _ownerData.StrokeThickness / 2 + RssiGraph.GRAPH_EDGE_PADDING;
            }
            _ownerData.Y2 = _ownerData.Y1;
            // Channels past 14 have no place on the axis, so the marker is hidden. Only
            // OwnerSsidChanged makes it visible again.
            if (OwnerSsidData.Channel > 14)
            {
                _ownerData.Visibility = Visibility.Hidden;
            }
        }

        protected virtual void CanvasSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // An unchanged size keeps every position, so nothing is recomputed.
            if (e.NewSize.Equals(e.PreviousSize))
            {
                return;
            }

            // Scales come first because every later step converts channels and RSSI through them.
            CalculateScale();
            SetGraphLinePosition();
            SetGraphLabelPosition();
            UpdateOwnerData();

            if (ItemsSource == null)
            {
                return;
            }

            // Only curves that are already drawn are rebuilt, and each label is recentered on its
            // new peak.
            foreach (RssiGraphData data in ItemsSource)
            {
                if (_graphData.ContainsKey(data.SSID_BSSID))
                {
                    Path graphData = _graphData[data.SSID_BSSID];
                    TextBlock dataLabel = _dataLabel[data.SSID_BSSID];
                    graphData.Data = GetParabolaPath(data);
                    dataLabel.Margin = CalculateDataLabelPosition(dataLabel, data);
                }
            }
            // Passes the current value as both old and new, so the scroll offset is reapplied for
            // the new layout.
            HorizontalPositionChanged(this, new DependencyPropertyChangedEventArgs(HorizontalPositionProperty, HorizontalPosition, HorizontalPosition));
        }

        protected virtual void CalculateScale()
        {
            // Uses the constant 960 rather than the actual width. With padding 50, a 40 margin and
            // right padding 0: (960 - 50 - 40) / ((14 + 4.4) / 2) = 870 / 9.2 ≈ 94.57.
            _xScale = (RssiGraph.DEFAULT_VIEW_WIDTH - _leftPadding
                - 40
                - _rightPadding) / ((X_AXIS_COUNT + 4.4) / 2);
            // Example: ActualHeight 518 with paddings 30 and 27 gives 461 / 9 ≈ 51.2 pixels per 10
            // dB.
            _yScale = (GraphView.ActualHeight - _bottomPadding - _topPadding) / Y_AXIS_COUNT;
        }

        protected virtual void SetGraphLinePosition()
        {
            XAxis.X1 = 0;
            XAxis.X2 = GraphCanvas.ActualWidth - _rightPadding;
            XAxis.Y1 = GraphCanvas.ActualHeight - _bottomPadding;
            XAxis.Y2 = GraphCanvas.ActualHeight - _bottomPadding;

            // Y axis spans from the top padding, raised by the stroke width, down to 1 pixel past
            // the X axis.
            YAxis.X1 = _leftPadding;
            YAxis.X2 = _leftPadding;
            YAxis.Y1 = _topPadding - RssiGraph.AXIS_STROKE_THICK;
            YAxis.Y2 = GraphCanvas.ActualHeight - _bottomPadding + 1;

            for (int i = 0; i < _axises.Length; i++)
            {
                _axises[i].X1 = 0;
                _axises[i].X2 = GraphCanvas.ActualWidth - _rightPadding;
                // Line i sits (i + 1) steps of 10 dB above the X axis.
                _axises[i].Y1 = GraphCanvas.ActualHeight - _bottomPadding - (i + 1) * _yScale;
                _axises[i].Y2 = GraphCanvas.ActualHeight - _bottomPadding - (i + 1) * _yScale;
            }
        }

        protected virtual void SetGraphLabelPosition()
        {
            for (int i = 0; i < _rssiLabel.Length; i++)
            {
                Size size = CalculateTextSize(_rssiLabel[i]);
                Canvas.SetLeft(_rssiLabel[i], (YAxisCanvas.Width / 2 - size.Width / 2));
                // Index i maps to (10 - i - 1) * -10 dBm: 0 gives -90 and 8 gives -10. Each label
                // is centered on its grid line.
                Canvas.SetTop(_rssiLabel[i], RssiToYPosition((10 - i - 1) * (-10)) - size.Height / 2);
            }

            for (int i = 0; i < _channelLabel.Length; i++)
            {
                Size size = CalculateTextSize(_channelLabel[i]);
                _channelLabel[i].Margin = new Thickness(
                    ChannelToXPosition(i + 1) - size.Width / 2,
                    RssiToYPosition(-100) + 2,
                    0,
                    0);
                // Solid mode draws the "|" ticks 8 pixels above the baseline rather than 2 pixels
                // below it.
                if (this.DisplayMode == RssiDisplayMode.Solid)
                {
                    _channelLabel[i].Margin = new Thickness(
                    ChannelToXPosition(i + 1) - size.Width / 2,
                    RssiToYPosition(-100) - 8,
                    0,
                    0);
                }
            }
        }

        /// <summary>
        /// Centers the label over the curve's center channel, 24 pixels above its peak at
        /// RssiToYPosition(Rssi).
        /// </summary>
        public virtual Thickness CalculateDataLabelPosition(TextBlock label, IRssiGraphData data)
        {
            Size size = CalculateTextSize(label);
            return new Thickness(
                GetPathCenter(data).X - (size.Width / 2),
                RssiToYPosition(data.Rssi) - 24,
                0,
                0);
        }

        protected virtual void DrawItem(RssiGraphData ItemData)
        {
            // An SSID_BSSID that is already drawn is ignored, so duplicates keep their first
            // curve.
            if (_graphData.ContainsKey(ItemData.SSID_BSSID))
            {
                return;
            }

            Path rssiData = new Path
            {
                Data = GetParabolaPath(ItemData),
                Stroke = ItemData.DisplayBrush,
                StrokeThickness = 2,
                Fill = ItemData.FillBrush,
                Tag = ItemData
            };
            _graphData.Add(ItemData.SSID_BSSID, rssiData);
            GraphCanvas.Children.Add(rssiData);
            // ZIndex -Rssi puts weaker, lower curves above stronger ones. Example: -80 gets 80 and
            // -30 gets 30.
            Panel.SetZIndex(rssiData, -ItemData.Rssi);

            TextBlock dataLabel = new TextBlock()
            {
                Text = ItemData.SSID,
                FontSize = DATA_LABEL_FONT_SIZE,
                Foreground = ItemData.DisplayBrush
            };
            // Only Plane mode shows the SSID label. It is still stored and positioned, so later
            // lookups by key work in every mode.
            if (DisplayMode == RssiDisplayMode.Plane)
            {
                GraphCanvas.Children.Add(dataLabel);
                Panel.SetZIndex(dataLabel, -ItemData.Rssi);
            }
            dataLabel.Margin = CalculateDataLabelPosition(dataLabel, ItemData);
            _dataLabel.Add(ItemData.SSID_BSSID, dataLabel);

            ItemData.PropertyChanged += GraphDataPropertyChanged;
            // Applies the item's current selection and visibility at once, as if both had just
            // changed.
            GraphDataPropertyChanged(ItemData, new PropertyChangedEventArgs("IsSelected"));
            GraphDataPropertyChanged(ItemData, new PropertyChangedEventArgs("Visibility"));
        }

        /// <summary>
        /// Expects the item to be drawn under its current SSID_BSSID. Otherwise the indexers throw
        /// KeyNotFoundException.
        /// </summary>
        protected virtual void EraseItem(RssiGraphData ItemData)
        {
            ItemData.PropertyChanged -= GraphDataPropertyChanged;
            GraphCanvas.Children.Remove(_graphData[ItemData.SSID_BSSID]);
            GraphCanvas.Children.Remove(_dataLabel[ItemData.SSID_BSSID]);
            _graphData.Remove(ItemData.SSID_BSSID);
            _dataLabel.Remove(ItemData.SSID_BSSID);
        }

        /// <summary>
        /// Resets brushes and opacity to the item's own. This must run before dimming, so a
        /// deselected curve never starts from an already dimmed brush.
        /// </summary>
        private void SetDefaultGraphColor(RssiGraphData data)
        {
            Path graphData = _graphData[data.SSID_BSSID];
            TextBlock dataLabel = _dataLabel[data.SSID_BSSID];
            graphData.Stroke = data.DisplayBrush;
            graphData.Fill = data.FillBrush;
            dataLabel.Foreground = data.DisplayBrush;
            dataLabel.Opacity = 1;
        }

        protected virtual void GraphDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RssiGraphData graphData = sender as RssiGraphData;
            if (graphData == null)
            {
                return;
            }
            Path rssiData = _graphData[graphData.SSID_BSSID];
            TextBlock dataLabel = _dataLabel[graphData.SSID_BSSID];
            switch (e.PropertyName)
            {
                case "DisplayBrush":
                case "IsSelected":
                    SetDefaultGraphColor(graphData);
                    Panel.SetZIndex(rssiData, -graphData.Rssi);
                    if (DisplayMode == RssiDisplayMode.Plane)
                    {
                        Panel.SetZIndex(dataLabel, -graphData.Rssi);
                    }
                    // IsSelected is a nullable bool. Null and true show the item normally (true
                    // also thickens and bolds it), and false dims it.
                    if (graphData.IsSelected == null)
                    {
                        rssiData.StrokeThickness = 2;
                        dataLabel.FontWeight = FontWeights.Normal;
                    }
                    else if (graphData.IsSelected.Value)
                    {
                        rssiData.StrokeThickness = 4;
                        dataLabel.FontWeight = FontWeights.Bold;
                    }
                    else
                    {
                        rssiData.StrokeThickness = 2;
                        dataLabel.FontWeight = FontWeights.Normal;
                        // Cloning gives an unfrozen copy, so only this curve turns 25 percent
                        // opaque. The item's shared brush is left untouched.
                        rssiData.Stroke = rssiData.Stroke.Clone();
                        rssiData.Stroke.Opacity = 0.25;
                        rssiData.Fill = rssiData.Fill.Clone();
                        rssiData.Fill.Opacity = 0.25;
                        dataLabel.Opacity = 0.25;
                        // ZIndex 0 sends a dimmed curve behind curves with RSSI above -100.
                        Panel.SetZIndex(rssiData, 0);
                        if (DisplayMode == RssiDisplayMode.Plane)
                        {
                            Panel.SetZIndex(dataLabel, 0);
                        }
                    }
                    break;
                // Any other property name is ignored. Curve shape and position change only in
                // CanvasSizeChanged.
                case "Visibility":
                    rssiData.Visibility = graphData.Visibility;
                    dataLabel.Visibility = graphData.Visibility;
                    break;
            }
        }
        bool showLog;

        /// <summary>
        /// Each channel advances _xScale / 2, plus 1 pixel and GRAPH_EDGE_PADDING (20). Example
        /// with _xScale 94.57: channel 1 is 1 + 94.57 + 20 = 115.57. Channel 14 uses 16.4 instead
        /// of 15 steps, which puts it at about 796.4.
        /// </summary>
        protected virtual double ChannelToXPosition(int channel)
        {
            double x = 1 + ((channel + 1) * _xScale / 2);
            if (channel == 14)
            {
                x = 1 + ((channel + 2.4) * _xScale / 2);
            }

            x += RssiGraph.GRAPH_EDGE_PADDING;

            return x;
        }

        protected virtual double RssiToYPosition(int rssi)
        {
            // -100 dBm maps to 1 pixel above the bottom padding, and each 10 dB rises one _yScale.
            // Example: height 518, padding 30 and _yScale 51.2 give 487 for -100 and 231 for -50.
            double y = GraphView.ActualHeight - _bottomPadding - 1 - (100 + rssi) / 10d * _yScale;
            if (showLog)
            {
                Console.WriteLine("RssiToYPosition {0} : {1} - {2} - {3} - {4} / 10 * {5}", y, GraphView.ActualHeight, _bottomPadding, 1, 100 + rssi, _yScale);
            }
            return y;
        }

        /// <summary>
        /// For wider channels the center moves up by (ChannelWidth / 20 - 1) * 2 channels, using
        /// integer division: 20 MHz adds 0, 40 adds 2 and 80 adds 6. The y value is the -100 dBm
        /// baseline.
        /// </summary>
        protected virtual Point GetPathCenter(IRssiGraphData ItemData)
        {
            double x = ChannelToXPosition(ItemData.Channel +
                ((ItemData.ChannelWidth / 20) - 1) * 2);
            double y = RssiToYPosition(-100);
            return new Point(x, y);
        }

        protected virtual Geometry GetParabolaPath(IRssiGraphData ItemData)
        {
            Point p = GetPathCenter(ItemData);
            double x = p.X;
            double y = p.Y;
            double xRadius = _xScale / 2;
            // Rising yRadius from the baseline reaches exactly RssiToYPosition(Rssi).
            double yRadius = _yScale * (100 + ItemData.Rssi) / 10;
            // The base spans _xScale * ChannelWidth / 20 on each side of the center. For 20 MHz
            // that is two channel steps each way.
            double r1 = x - _xScale * ItemData.ChannelWidth / 20;
            double r2 = x + _xScale * ItemData.ChannelWidth / 20;
            // With w at 0, the first and last arcs have zero radii and end where they start. The
            // outline is then a quarter ellipse rising from r1, a flat top ending at r2 - xRadius,
            // and a quarter ellipse falling to r2.
            int w = 0;

            string pathData = "";
            // An RSSI below -100 gives a negative height, and then no arch is built.
            if (yRadius < 0)
            {
                return Geometry.Parse(pathData);
            }

            // The numbers are written in the invariant culture, which Geometry.Parse reads, so a
            // decimal comma in the current culture cannot split a coordinate.
            pathData += string.Format(CultureInfo.InvariantCulture,
                "M {0}, {1}" +
                "A {2}, {3} 90 0 0 {4}, {5}" +
                "A {6}, {7} 90 0 1 {8}, {9}" +
                "H {10}" +
                "A {11}, {12} 90 0 1 {13}, {14}" +
                "A {15}, {16} 90 0 0 {17}, {18}",
                r1 - xRadius * w, y,
                yRadius * w, xRadius * w, r1, y - yRadius * w,
                yRadius - yRadius * w, xRadius, r1 + xRadius, y - yRadius,
                r2 - xRadius,
                yRadius - yRadius * w, xRadius, r2, y - yRadius * w,
                yRadius * w, xRadius * w, r2 + xRadius * w, y);

            return Geometry.Parse(pathData);
        }

        /// <summary>
        /// Measures the text with the TextBlock's own font, so labels can be centered before layout
        /// has sized them.
        /// </summary>
        protected Size CalculateTextSize(TextBlock text)
        {
            FormattedText tempText = new FormattedText(
                    text.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(text.FontFamily,
                        text.FontStyle,
                        text.FontWeight,
                        text.FontStretch),
                    text.FontSize,
                    Brushes.Black);
            return new Size(tempText.Width, tempText.Height);
        }

        /// <summary>
        /// Marking the preview handled keeps the ScrollViewer from acting on the wheel. A copy of
        /// the event is raised as MouseWheel from the sender's parent, so ancestors still receive
        /// it.
        /// </summary>
        private void ScrollViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;

                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }
        /// <summary>
        /// Same forwarding as the wheel handler, for mouse buttons raised as MouseDown.
        /// </summary>
        private void SrollViewerPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;
                var eventArg = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton);
                eventArg.RoutedEvent = MouseDownEvent;
                eventArg.Source = sender;

                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }

        /// <summary>
        /// Same forwarding for touch movement, raised as TouchMove from the parent.
        /// </summary>
        private void ScrollViewerPreviewTouchMove(object sender, TouchEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;
                var eventArg = new TouchEventArgs(e.TouchDevice, e.Timestamp);
                eventArg.RoutedEvent = TouchMoveEvent;
                eventArg.Source = sender;

                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }
    }
}
