/*
 * Adds an attached GridVisibility property to ToolBar. A change in its value shows or hides the
 * template part named OverflowGrid and resizes the margin of MainPanelBorder. When the toolbar is
 * not loaded yet, the update is deferred to Loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace garlatix {
    /// <summary>
    /// このクラスはToolBarのテンプレートの常駐部をRes/Dictionary/Base.xamlから分離しつつ
    /// ToolBarの格納数が溢れてる時に常駐部の表示とテンプレートの余白を
    /// 無くすだけのものです。
    /// </summary>
    public static class ToolBarOverflowHelper {
        public static void SetGridVisibility(ToolBar o, Visibility vis) {
            o.SetValue(GridVisibilityProperty, vis);
        }

        public static Visibility GetGridVisibility(ToolBar o) {
            return (Visibility)o.GetValue(GridVisibilityProperty);
        }

        /// <summary>
        /// The default is Visible, so setting Visible on a fresh toolbar raises no change and the
        /// template's own margins stay.
        /// </summary>
        public static readonly DependencyProperty GridVisibilityProperty =
            DependencyProperty.RegisterAttached("GridVisibility",
        typeof(Visibility),
        typeof(ToolBarOverflowHelper),
        new PropertyMetadata(Visibility.Visible, VisibilityChanged));

        /// <summary>
        /// Only ToolBar targets are handled; the value is ignored on anything else.
        /// </summary>
        static void VisibilityChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            var toolBar = o as ToolBar;
            if(toolBar == null)
                return;

            var vis = (Visibility)e.NewValue;
            if (!toolBar.IsLoaded) {
                // Template parts don't exist before Loaded. This handler is never removed, so it
                // applies the current value again on every later Loaded.
                toolBar.Loaded += (sender, ea) => updateStyle(GetGridVisibility(toolBar), toolBar);
                return;
            }
            updateStyle(vis, toolBar);
        }

        static void updateStyle(Visibility vis, ToolBar toolBar) {
            // ToolBarのテンプレート中のOverflowGrid部の表示状態をプロパティの値に反映させる。
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            // A missing part is skipped, so a template without these names is left unaffected.
            if(overflowGrid != null)
                overflowGrid.Visibility = vis;

            // ToolBarのテンプレート中のMainPanelBorderの余白を設定
            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if(mainPanelBorder != null) {
                // Collapsed removes the margin. Visible or Hidden both give (0,0,11,-3), keeping
                // room for the overflow grid.
                if (vis == Visibility.Collapsed) {
                    mainPanelBorder.Margin = new Thickness();
                    return;
                }
                mainPanelBorder.Margin = new Thickness(0, 0, 11, -3);
            }
        }
    }
}
