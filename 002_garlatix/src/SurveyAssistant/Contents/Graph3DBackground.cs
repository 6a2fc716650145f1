/*
 * Draws the channel-number labels under a graph for the 2.4 GHz or 5 GHz band, plus two marker
 * glyphs (▲ and ▼) whose visibility depends on StartIndex and ItemCount. Four of its dependency
 * properties are bound one way to same-named properties of the DataContext. Their change
 * callbacks, together with width changes, feed ResetBackground, which derives a horizontal scale
 * from ActualWidth and places or hides each label. YMargin fixes the bottom edge and the control's
 * height. A StartIndex change hides the labels, and they are laid out again when the static
 * Graph3DItemHelper.AnimationCompleted event arrives while the control is loaded.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using garlatix.SurveyAssistant.Controls;

namespace garlatix.SurveyAssistant.Contents
{
    /// <summary>
    /// 表示帯域の種類
    /// </summary>
    public enum BandMode
    {
        /// <summary>指定なし</summary>
        NoSelect,
        /// <summary>2.4Ghz</summary>
        Band24G,
        /// <summary>5.0Ghz</summary>
        Band5G,
    };
    public delegate void AnimationCompletedEventHandler(object sender, EventArgs e);
    /// <summary>
    /// 空間分布図のバックグラウンドを表示するクラスです。
    /// </summary>
    public class Graph3DBackground : Grid
    {
        /// <summary>
        /// Changing the band re-runs ResetBackground, which hides the other band's labels and lays
        /// out this band's; NoSelect leaves every label as it was.
        /// </summary>
        public static readonly DependencyProperty DisplayBandProperty =
            DependencyProperty.Register("DisplayBand", typeof(BandMode), typeof(Graph3DBackground),
            new PropertyMetadata(BandMode.NoSelect, DisplayBandChanged));

        public BandMode DisplayBand
        {
            get { return (BandMode)GetValue(DisplayBandProperty); }
            set { SetValue(DisplayBandProperty, value); }
        }

        /// <summary>
        /// Fraction of the scaled axis width to shift the labels left by, since margin =
        /// ScrollPosition × XScaleMax; 0.5 with a 960-pixel axis moves every label 480 pixels left.
        /// It is not bound in SetBinding, so callers set it directly.
        /// </summary>
        public static readonly DependencyProperty ScrollPositionProperty =
            DependencyProperty.Register("ScrollPosition", typeof(double), typeof(Graph3DBackground),
            new PropertyMetadata(0.0, ScrollPositionChanged));

        public double ScrollPosition
        {
            get { return (double)GetValue(ScrollPositionProperty); }
            set { SetValue(ScrollPositionProperty, value); }
        }

        /// <summary>
        /// Vertical spacing that sets the bottom edge as _yEnd = YSTART + 5 × YMargin, so the
        /// default 45 gives 414.4 + 225 = 639.4.
        /// </summary>
        public static readonly DependencyProperty YMarginProperty = DependencyProperty.Register(
            "YMargin",
            typeof(double),
            typeof(Graph3DBackground),
            new PropertyMetadata(DEFAULT_YMARGIN, YMarginChanged)        );

        public double YMargin
        {
            get { return (double)GetValue(YMarginProperty); }
            set { SetValue(YMarginProperty, value); }
        }

        /// <summary>
        /// An ItemCount of 0 hides every channel label, while the default −1 leaves them visible
        /// and keeps the ▲ marker hidden.
        /// </summary>
        public static readonly DependencyProperty ItemCountProperty = DependencyProperty.Register(
            "ItemCount",
            typeof(int),
            typeof(Graph3DBackground),
            new PropertyMetadata(-1, ItemCountChanged)        );

        public int ItemCount
        {
            get { return (int)GetValue(ItemCountProperty); }
            set { SetValue(ItemCountProperty, value); }
        }

        /// <summary>
        /// A change starts the label animation instead of repositioning the labels, and together
        /// with ItemCount it decides the ▲ and ▼ markers.
        /// </summary>
        public static readonly DependencyProperty StartIndexProperty = DependencyProperty.Register(
            "StartIndex",
            typeof(int),
            typeof(Graph3DBackground),
            new PropertyMetadata(0, StartIndexChanged));

        public int StartIndex
        {
            get { return (int)GetValue(StartIndexProperty); }
            set { SetValue(StartIndexProperty, value); }
        }

        /// <summary>
        /// Yマージンのデフォルト値です
        /// </summary>
        public const double DEFAULT_YMARGIN = 45;

        public const int MAX_ITEM_COUNT = 6;

        /// <summary>グラフの X 座標終点を表す定数です。</summary>
        private const double XEND = 31.0;
        /// <summary>グラフの X 座標原点を表す定数です。</summary>
        private const double XSTART = 281.0;
        /// <summary>グラフの Y 座標原点を表す定数です。</summary>
        private const double YSTART = 414.40000000000003;

        /// <summary>2.4Ghzのチャンネル数です</summary>
        private const int CHANNEL_24_COUNT = 14;
        /// <summary>5.0Ghzのチャンネル数です</summary>
        private const int CHANNEL_5_COUNT = 24;

        /// <summary>
        /// Subtracted from ActualWidth along with 150 and XEND to get the width the channel axis is
        /// scaled across.
        /// </summary>
        public const double X_LEFT_MARGIN = 50.0;
        public const double X_RIGHT_MARGIN = 10.0;
        /// <summary>
        /// Pixels per axis column, rebuilt on each ResetBackground call from ActualWidth and the
        /// band.
        /// </summary>
        private double _xScale = 0;
        /// <summary>
        /// Set only by YMarginChanged; labels sit 25 pixels above it and the control is 55 pixels
        /// taller than it.
        /// </summary>
        private double _yEnd = 0;

        /// <summary>chを4つしか表示していない際、さらにチャンネルがあることを示す記号を格納する配列です</summary>
        private TextBlock[] _moreDod = new TextBlock[2];
        /// <summary>2.4Ghzにおける各チャンネルのラベルを格納する配列です</summary>
        private TextBlock[] _channel24Label = new TextBlock[CHANNEL_24_COUNT];
        /// <summary>5.0Ghzにおける各チャンネルのlラベルを格納する配列です</summary>
        private TextBlock[] _channel5Label = new TextBlock[CHANNEL_5_COUNT];

        /// <summary>
        /// One animation object shared by every label: its single discrete key frame switches
        /// Visibility to Visible at 0.3 s, and FillBehavior.Stop drops the animated value when it
        /// ends, so the local value set by ResetBackground applies again.
        /// </summary>
        private ObjectAnimationUsingKeyFrames _visibilityAnimation = new ObjectAnimationUsingKeyFrames();
        private DiscreteObjectKeyFrame _visibilityKeyFrame = new DiscreteObjectKeyFrame();

        public Graph3DBackground()
        {
            Margin = new Thickness(0, 0, 0, 0);
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Top;
            SizeChanged += OnSizeChanged;
            // ReadyCommon must run before the YMarginChanged call below, which sets margins on the
            // _moreDod blocks it creates, and the label arrays must exist before any
            // ResetBackground.
            ReadyCommon();
            Ready24Mode();
            Ready5Mode();
            // These bindings resolve against the DataContext, so until one is set the properties
            // keep their registered defaults.
            SetBinding();
            // A bound YMargin equal to the default 45 raises no change, so the default is applied
            // once here.
            YMarginChanged(this, new DependencyPropertyChangedEventArgs(YMarginProperty, DEFAULT_YMARGIN, YMargin));
            SetAnimationSettings();
        }

        private void SetAnimationSettings()
        {
            _visibilityAnimation.FillBehavior = FillBehavior.Stop;
            _visibilityAnimation.KeyFrames = new ObjectKeyFrameCollection() { _visibilityKeyFrame };
            _visibilityKeyFrame.Value = Visibility.Visible;
            _visibilityKeyFrame.KeyTime = TimeSpan.FromSeconds(0.3);
            // The static event holds a reference to this instance while subscribed, so the
            // subscription lasts only while the control is loaded. A completion raised while it
            // was unloaded is made up for on load.
            Loaded += (sender, e) =>
            {
                Graph3DItemHelper.AnimationCompleted += VisibilityAnimationCompleted;
                VisibilityAnimationCompleted(this, EventArgs.Empty);
            };
            Unloaded += (sender, e) => Graph3DItemHelper.AnimationCompleted -= VisibilityAnimationCompleted;
        }

        /// <summary>バインディングの設定を行います</summary>
        private void SetBinding()
        {
            Binding displayBandBinding = new Binding("DisplayBand");
            displayBandBinding.Mode = BindingMode.OneWay;
            // The two-argument calls resolve to FrameworkElement.SetBinding, not to this
            // parameterless method; each binds a property one way to the DataContext property of
            // the same name.
            this.SetBinding(Graph3DBackground.DisplayBandProperty, displayBandBinding);

            Binding yMarginBinding = new Binding("YMargin");
            yMarginBinding.Mode = BindingMode.OneWay;
            this.SetBinding(Graph3DBackground.YMarginProperty, yMarginBinding);

            Binding itemCountBinding = new Binding("ItemCount");
            itemCountBinding.Mode = BindingMode.OneWay;
            this.SetBinding(Graph3DBackground.ItemCountProperty, itemCountBinding);

            Binding startIndexBinding = new Binding("StartIndex");
            startIndexBinding.Mode = BindingMode.OneWay;
            this.SetBinding(Graph3DBackground.StartIndexProperty, startIndexBinding);
        }

        /// <summary>24Gh,5Ghzで共通なオブジェクトの設定を行います</summary>
        private void ReadyCommon()
        {
            //Channelが四つしか表示されていない時に、他にも項目があることを示す記号を生成しています
            for (int i = 0; i < _moreDod.Length; i++)
            {
                // Both markers are right- and top-aligned, so the right and top margins set in
                // YMarginChanged measure from the control's top-right corner.
                _moreDod[i] = new TextBlock();
                _moreDod[i].Foreground = new SolidColorBrush(RssiGraph.RSSI_GRAPH_WHITE);
                _moreDod[i].HorizontalAlignment = HorizontalAlignment.Right;
                _moreDod[i].VerticalAlignment = VerticalAlignment.Top;
                this.Children.Add(_moreDod[i]);
            }
            _moreDod[0].Text = "▲";
            // The ▲ marker is drawn at 30% opacity, dimmer than ▼.
            _moreDod[0].Opacity = 0.3;
            _moreDod[1].Text = "▼";

        }

        /// <summary>2.4Ghzのチャンネルラベルを生成します</summary>
        private void Ready24Mode()
        {
            //チャンネルラベルの表示に使途するTextBlockを生成しています
            for (int i = 0; i < CHANNEL_24_COUNT; i++)
            {
                // Index i shows channel i + 1, so the array holds channels 1 to 14 in order.
                int displayNumber = i + 1;
                _channel24Label[i] = new TextBlock();
                _channel24Label[i].Foreground = new SolidColorBrush(RssiGraph.RSSI_GRAPH_WHITE);
                _channel24Label[i].Text = "" + displayNumber;
                this.Children.Add(_channel24Label[i]);
            }
        }

        /// <summary>5Ghzのチャンネルラベルを生成します</summary>
        private void Ready5Mode()
        {
            for (int i = 0; i < CHANNEL_5_COUNT; i++)
            {
                _channel5Label[i] = new TextBlock();
                _channel5Label[i].Foreground = new SolidColorBrush(RssiGraph.RSSI_GRAPH_WHITE);
                // The text comes from RssiGraph5GHz.IndexToChannel(i), while ResetBackground
                // places each label by the same index i.
                _channel5Label[i].Text = "" + RssiGraph5GHz.IndexToChannel(i);
                this.Children.Add(_channel5Label[i]);
            }
        }

        /// <summary>境界線の長さが変更された時の動作を指定します</summary>
        /// <param name="sender">イベント発生元のオブジェクトを格納します</param>
        /// <param name="e">イベントのデータを格納します</param>
        private void OnSizeChanged(Object sender, SizeChangedEventArgs e)
        {
            //Widthのみの処理を想定しています。
            if (e.WidthChanged)
            {
                // Height is fixed by YMarginChanged, so a height-only change needs no redraw.
                // ActualWidth is 0 before the first layout pass, so positions computed earlier are
                // replaced when this first fires.
                ResetBackground();
            }
        }

        /// <summary>境界線が表示する帯域を変更した時の動作を指定します</summary>
        /// <param name="d">イベントが発生したデータです</param>
        /// <param name="e">イベントのデータを格納します</param>
        private static void DisplayBandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Graph3DBackground graph3DBackground = d as Graph3DBackground;
            if (graph3DBackground == null)
            {
                return;
            }
            graph3DBackground.ResetBackground();
        }

        /// <summary>スクロール位置を変更した時の動作を指定します</summary>
        /// <param name="d">イベントが発生したデータです</param>
        /// <param name="e">イベントのデータを格納します</param>
        private static void ScrollPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Graph3DBackground graph3DBackground = d as Graph3DBackground;
            if (graph3DBackground == null)
            {
                return;
            }
            graph3DBackground.ResetBackground();
        }

        /// <summary>Yの境界を変更する時の動作を指定します</summary>
        /// <param name="d">イベントが発生したデータです</param>
        /// <param name="e">イベントのデータを格納します</param>
        private static void YMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Graph3DBackground graph3DBackground = d as Graph3DBackground;
            if (graph3DBackground == null)
            {
                return;
            }
            // _yEnd must be set before ResetBackground, which places every label 25 pixels above
            // it. With the default 45: _yEnd = 639.4, ▲ top = 384.4, ▼ top = 624.4, labels at
            // 614.4, Height = 694.4.
            graph3DBackground._yEnd = YSTART + graph3DBackground.YMargin * 5;
            graph3DBackground._moreDod[0].Margin = new Thickness(0, YSTART - 30, 60, 0);
            graph3DBackground._moreDod[1].Margin = new Thickness(0, graph3DBackground._yEnd - 15, 110, 0);
            graph3DBackground.ResetBackground();
            graph3DBackground.Height = graph3DBackground._yEnd + 55;
            // Graph3DItemHelper.YMargin is static, so this value is shared by all instances rather
            // than held per control.
            Graph3DItemHelper.YMargin = graph3DBackground.YMargin;
        }

        /// <summary>Backgroundの再描画を行います</summary>
        private void ResetBackground()
        {
            double XScaleMax = 960;
            // The scaled width is ActualWidth − 231; for ActualWidth 1191 it is 960, giving
            // XScaleMax = 960 and sidePadding = 20.
            XScaleMax *= (this.ActualWidth - 150 - XEND - X_LEFT_MARGIN) / 960;
            double sidePadding = 20 * (this.ActualWidth - 150 - XEND - X_LEFT_MARGIN) / 960;

            // 2.4 GHz divides the padded width into 18.4 columns and other bands into 54; with the
            // numbers above, 920 / 18.4 = 50 pixels and 920 / 54 ≈ 17.04 pixels.
            _xScale = DisplayBand == BandMode.Band24G ? (XScaleMax - sidePadding * 2) / 18.4 : (XScaleMax - sidePadding * 2) / 54;

            double margin = ScrollPosition * XScaleMax;


            //2.4Ghz
            if (DisplayBand == BandMode.Band24G)
            {
                // Each branch first hides the other band's labels; with NoSelect neither branch
                // runs, and labels keep their previous state.
                for (int i = 0; i < CHANNEL_5_COUNT; i++)
                {
                    _channel5Label[i].Visibility = Visibility.Hidden;
                }

                //ラベルの位置情報を随時変更しています
                for (int i = 0; i < CHANNEL_24_COUNT; i++)
                {
                    int display = i + 1;
                    // Label n sits at column n + 1 in units of _xScale, shifted left by the scroll
                    // offset. For example, channel 1 lands at XEND + sidePadding + 2 * _xScale -
                    // margin.
                    double labelX = (XEND + sidePadding) + (display + 1) * _xScale - margin;

                    //デバイスが一つもない時にラベルが重なる現象を防いでいます
                    if (display == CHANNEL_24_COUNT)
                    {
                        // With _xScale 50, channel 14 moves from 801 to 871 pixels (column 16.4),
                        // while channel 1 stays at 151.
                        labelX += 1.4 * _xScale;
                    }

                    // 2.4 GHz labels are hidden only when they scroll left of XEND or ItemCount is
                    // 0; no right-hand limit is applied.
                    if (labelX >= XEND && ItemCount != 0)
                    {
                        _channel24Label[i].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _channel24Label[i].Visibility = Visibility.Hidden;
                    }

                    //上記の値を基にマージンを決定しています
                    if (display < 10)
                    {
                        //1桁のチャンネルの時
                        _channel24Label[i].Margin = new Thickness(labelX - 4, _yEnd - 25, 0, 0);

                    }
                    else
                    {
                        // Two-digit labels are shifted 7 pixels left rather than the 4 used for
                        // one-digit ones.
                        _channel24Label[i].Margin = new Thickness(labelX - 7, _yEnd - 25, 0, 0);
                    }

                }
            }//2.4Ghzでの処理終了
            else if (DisplayBand == BandMode.Band5G)
            {
                for (int i = 0; i < CHANNEL_24_COUNT; i++)
                {
                    _channel24Label[i].Visibility = Visibility.Hidden;
                }

                //ラベルの位置情報を随時更新しています
                for (int i = 0; i < CHANNEL_5_COUNT; i++)
                {
                    //UI上で表示するチャンネルを二つ飛ばしに調整しています
                    int viewChannel = 0;
                    // Indices 0–7 take columns 0–7, indices 8–18 skip two to 10–20, and indices
                    // 19–23 skip three to 22–26, leaving gaps between the groups.
                    if (i < 8)
                    {
                        viewChannel = i;
                    }
                    else if (i < 19)
                    {
                        viewChannel = i + 2;
                    }
                    else
                    {
                        viewChannel = i + 3;
                    }

                    // Each viewChannel spans two columns, centred at 2 × viewChannel + 1; for i =
                    // 8, viewChannel 10 gives column 21, about 51 + 21 × 17.04 ≈ 408.8 pixels with
                    // no scroll.
                    double labelX = (XEND + sidePadding) + (viewChannel * 2 + 1) * _xScale - margin;

                    // Unlike 2.4 GHz, labels are also hidden once labelX reaches ActualWidth −
                    // 200; at ActualWidth 1191 that limit is 991, so the last label at about 954
                    // stays visible.
                    if (labelX >= XEND && ItemCount != 0 && labelX < this.ActualWidth - 150 - X_LEFT_MARGIN)
                    {
                        _channel5Label[i].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _channel5Label[i].Visibility = Visibility.Hidden;
                    }

                    //上記の値を基にマージンを決定しています。
                    double xMargin = labelX - 7;
                    // Labels from index 8 on are shifted 9 pixels left instead of 7.
                    if (i >= 8)
                    {
                        xMargin = labelX - 9;
                    }

                    double yMargin = _yEnd - 25;
                    _channel5Label[i].Margin = new Thickness(xMargin, yMargin, 0, 0);
                    // Below 800 pixels wide, every other label is hidden: even indices up to 18
                    // and odd ones from 19 stay, so 18 and 19 both show on either side of the gap.
                    if (ActualWidth < 800)
                    {
                        if (i < 19 && i % 2 == 1)
                        {
                            _channel5Label[i].Visibility = Visibility.Hidden;
                        }
                        else if (i >= 19 && i % 2 == 0)
                        {
                            _channel5Label[i].Visibility = Visibility.Hidden;
                        }

                    }

                }
            }//5Ghzでの処理終了
        }

        /// <summary>アイテムの数を変更した時には、Backgroundを再描画し、
        /// 表示範囲外に項目があることを示す記号の表示を更新します</summary>
        /// <param name="d">イベントが起こったオブジェクト</param>
        /// <param name="e">イベントのデータを格納します</param>
        private static void ItemCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Graph3DBackground graph3DBackground = d as Graph3DBackground;
            if (graph3DBackground == null)
            {
                return;
            }
            // A change in ItemCount can toggle the markers and, when it becomes or stops being 0,
            // every label.
            graph3DBackground.UpdateMoreDodVisibility();
            graph3DBackground.ResetBackground();
        }

        private static void StartIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Graph3DBackground graph3DBackground = d as Graph3DBackground;
            if (graph3DBackground == null)
            {
                return;
            }
            // Only the current band's labels are animated; with NoSelect, just the markers are
            // hidden.
            if (graph3DBackground.DisplayBand == BandMode.Band24G)
            {
                //アニメーション用に見えない状態にしてから、アニメーションを開始します
                for (int i = 0; i < CHANNEL_24_COUNT; i++)
                {
                    graph3DBackground._channel24Label[i].Visibility = Visibility.Hidden;
                    // Visibility is set Hidden first, so the label stays hidden until the key
                    // frame at 0.3 s; the animated Visible overrides the local value only while
                    // the animation runs.
                    graph3DBackground._channel24Label[i].BeginAnimation(VisibilityProperty, graph3DBackground._visibilityAnimation);
                }
            }
            else if (graph3DBackground.DisplayBand == BandMode.Band5G)
            {
                for (int i = 0; i < CHANNEL_5_COUNT; i++)
                {
                    graph3DBackground._channel5Label[i].Visibility = Visibility.Hidden;
                    graph3DBackground._channel5Label[i].BeginAnimation(VisibilityProperty, graph3DBackground._visibilityAnimation);
                }
            }
            //アニメーション用に見えない状態にします
            for (int i = 0; i < graph3DBackground._moreDod.Length; i++)
            {
                // The markers are hidden without an animation and come back through
                // UpdateMoreDodVisibility when VisibilityAnimationCompleted runs.
                graph3DBackground._moreDod[i].Visibility = Visibility.Hidden;
            }
        }

        /// <summary>visibilityアニメーションが完了した時の動作</summary>
        /// <param name="sender">visibilityアニメーションを起こしたデータを格納します</param>
        /// <param name="e">イベントのデータを格納します</param>
        private void VisibilityAnimationCompleted(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the update synchronously on this control's own thread,
            // whichever thread raised the static event, and blocks the caller until it finishes.
            Dispatcher.Invoke((Action)delegate
            {
                UpdateMoreDodVisibility();
                ResetBackground();
                // Asks WPF to re-evaluate CanExecute for commands, so command-bound controls
                // refresh after the redraw.
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>グラフに役に現在いくつのデバイスが含まれているかを数値化し、
        /// 画面端に　▲　記号を表示するかを決めます</summary>
        private void UpdateMoreDodVisibility()
        {
            for (int i = 0; i < _moreDod.Length; i++)
            {
                _moreDod[i].Visibility = Visibility.Hidden;
            }

            // ▼ (_moreDod[1]) shows when StartIndex > 0, and ▲ (_moreDod[0]) shows while
            // StartIndex < ItemCount − 11. With ItemCount 15, StartIndex 0 shows only ▲, 1 to 3
            // show both, and 4 or more show only ▼. With ItemCount 11 or less (including −1) and a
            // non-negative StartIndex, ▲ never shows.
            if (StartIndex > 0)
            {
                _moreDod[1].Visibility = Visibility.Visible;
            }
            if (StartIndex < ItemCount - 12 + 1)
            {
                _moreDod[0].Visibility = Visibility.Visible;
            }
        }
    }
}
