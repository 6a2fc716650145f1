/*
 * Code-behind for the map view, plus three converters used by its bindings. The constructor loads
 * the XAML and then walks the toolbar items, registering access keys taken from labels onto the
 * control that follows each label. Event handlers load the information icon lazily, pass item
 * clicks to the graph model kept in the Grid's Tag, and switch the toolbar overflow visibility.
 * The converters format a ratio as a percentage, multiply two values, and compute a width for the
 * message box.
 */
using System.Collections;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace garlatix.SurveyAssistant.Contents
{
    /// <summary>
    /// MapView.xaml の相互作用ロジック
    /// </summary>
    public partial class MapView : BaseView
    {
        public const string CanvasName = "Canvas";
        public const string ScrollViewerName = "GraphScroller";

        public MapView(BaseViewModel viewmodel) : base(viewmodel)
        {
            InitializeComponent();
            // Runs after InitializeComponent, because ToolBarItems exists only once the XAML has
            // been loaded.
            this.SetAccessKey(this.ToolBarItems);
        }

        /// <summary>
        /// 再帰的にアクセスキーを設定する
        /// </summary>
        /// <param name="items">Accesskeyを設定したいコンテナ</param>
        private void SetAccessKey(IEnumerable items)
        {
            // accessKey carries a key from a Label to the next item only. Every item that is not a
            // Label clears it, so the key never skips past that item.
            string accessKey = null;
            string content = null;
            int index = 0;
            ToolBarPanel panel = null;

            foreach (var item in items)
            {
                if (item is Label)
                {
                    // アクセスキーを取得して、アクセスキー指定用の文字列を取得する
                    content = ((Label)item).Content as string;
                    if (!string.IsNullOrEmpty(content))
                    {
                        // For example, the content "_Save" has '_' at index 0, which gives the key
                        // "S". A label without '_' leaves any pending key unchanged.
                        index = content.IndexOf('_');
                        if (index >= 0)
                        {
                            accessKey = content.Substring(index + 1, 1);
                        }
                    }
                }
                else
                {
                    if (item is ToolBarPanel)
                    {
                        // ToolBarOverFlowが発生した場合、検索先がToolBarから一段深くなる
                        // そのため、一旦検索元になるコンテナをToolBarPanelに設定し、
                        // 再帰メソッドを呼び出して、その時点ではじかれたModeを登録してもらう
                        panel = item as ToolBarPanel;
                        // Each recursive call has its own local accessKey, so a key from a label
                        // before the panel is not passed into the panel.
                        this.SetAccessKey(panel.Children);
                    }
                    else if (accessKey != null)
                    {
                        // アクセスキー指定用の文字列がnullではない時点で、
                        /// AccessKeyの付与を試みてるItemはアクセスキー指定用の文字列を返した
                        /// ラベルの密接である必要がある。
                        /// ラベル密接ではないUIコンポーネントは、コード追加または、
                        /// 中身をLabelに変更する必要あり

                        // UIElementにアクセスキーを付与する
                        AccessKeyManager.Register(accessKey, (UIElement)item);
                        // 付与したUIElementにFocusを当てるようにイベント追加
                        AccessKeyManager.AddAccessKeyPressedHandler((UIElement)item, (s, evt) => { ((UIElement)item).Focus(); });
                    }

                    // UIElement をチェックし終えたら、保持しておいたアクセスキーを空にする
                    // RadioButtonは最初のみ設定でよいが、
                    // いずれにせよ次に操作対象として見つかったUIElementへのAccessKeyの付与に使われることはない
                    accessKey = null;
                }
            }
        }

        private void InfoIco_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var img = sender as System.Windows.Controls.Image;
            if(img == null)
            {
                return;
            }

            // The icon is created only the first time the image becomes visible while it has no
            // source, and is reused after that.
            if(img != null && (bool)e.NewValue && img.Source == null)
            {
                Icon drawingIcon = SystemIcons.Information;
                BitmapSource icon = Imaging.CreateBitmapSourceFromHIcon(
                    drawingIcon.Handle, 
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions()
                    );
                img.Source = icon;
            }
        }

        private void ItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as Grid;
            if(grid == null)
            {
                return;
            }

            // The Grid's Tag has to hold the item's graph model. Without one, or when the command
            // refuses, the click does nothing.
            var model = grid.Tag as MapViewGraphModel;
            if(model != null)
            {
                if(model.ViewClicked != null
                    && model.ViewClicked.CanExecute(model))
                {
                    model.ViewClicked.Execute(model);
                }
            }
        }

        public override void ChangeToolBarTrayStatus(bool needToOverflow)
        {
            if (needToOverflow)
            {
                ToolBar.SetValue(ToolBarOverflowHelper.GridVisibilityProperty, Visibility.Visible);
            }
            else
            {
                ToolBar.SetValue(ToolBarOverflowHelper.GridVisibilityProperty, Visibility.Collapsed);
            }

            // Redraws the view so the attached property change on the toolbar takes effect at
            // once.
            this.InvalidateVisual();
        }
    }

    /// <summary>
    /// パーセンテージ表示が "50 %" のようになるので、それを調整するコンバータ
    /// </summary>
    public class PercentageConverter : IValueConverter
    {
        /// <summary>
        /// Truncates rather than rounds. For example, 0.505 becomes 50.5, then (int) gives "50 %".
        /// The value must be a boxed double, or the cast throws.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double ratio = (double)value;
            return string.Format("{0} %", (int)(ratio * 100));
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Trailing spaces and '%' signs are removed. For example, "50 %" becomes "50", which
            // gives decimal 0.5. An empty result returns int 0.
            string trimmed = value.ToString().TrimEnd(new char[] { ' ', '%' });
            if (string.IsNullOrEmpty(trimmed))
            {
                return 0;
            }
            return decimal.Parse(trimmed) / 100;
        }
    }

    /// <summary>
    /// 倍率を掛け合わせるコンバータ
    /// </summary>
    public class ScaleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double output = 0;
            // Returns 0 when fewer than two values arrive. Both values must be boxed doubles.
            if(values == null || values.Length < 2)
            {
                return output;
            }

            double value1 = (double)values[0];
            double value2 = (double)values[1];

            output = (value1 * value2);

            return output;
        }
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// メッセージ表示ボックスの幅調整用のコンバータ
    /// </summary>
    public class MessageScaleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double canvas_width = (double)values[0];
            double scale = (double)values[1];
            double dev = 0.6;
            double others = 1 - dev;

            // Keeps 0.4 of the canvas width, adds 0.6, then scales the result. For example, a
            // width of 100 at scale 2 gives (40 + 0.6) × 2 = 81.2.
            return ((canvas_width* others) + dev) * scale;
        }
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
