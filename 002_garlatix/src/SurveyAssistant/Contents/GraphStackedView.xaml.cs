/*
 * Code-behind for the stacked graph view. The constructor attaches the ScrollBarModel resource to
 * the view model. DoCheckRow clears a list box's single selection when the pointer is no longer
 * over the selected item. A double-click on a list item passes the item's content to the view
 * model's double-click command when that command can execute.
 */
using garlatix.SurveyAssistant.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace garlatix.SurveyAssistant.Contents
{
    /// <summary>
    /// Graph画面
    /// </summary>
    public partial class GraphStackedView : BaseView
    {

        #region コンストラクタ

        /// <summary>
        /// Graph画面コンストラクタ
        /// </summary>
        /// <param name="viewmodel">ビューモデル</param>
        public GraphStackedView(BaseViewModel viewmodel)
            : base(viewmodel)
        {
            // Resources defined in the markup are available to FindResource only after
            // InitializeComponent; a resource of another type leaves ScrollBarModel null because
            // of the as cast.
            this.InitializeComponent();

            //表示デバイスが無い時のスクロールバー初期化
            viewModel.ScrollBarModel = this.FindResource("ScrollBarModel") as GraphScrollBarModel;
        }

        #endregion

        /// <summary>
        /// 表示DeviceがなくButtonMouseDownのCanExecuteに問題が出るので、表示の時のみ反応させるようにするため
        /// 選択してる要素がマウスに触れていなければ選択を自動的に解除する
        /// MouseDownが一番最後に処理される
        /// </summary>
        public void DoCheckRow(object sender, MouseButtonEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox != null && listBox.SelectedItems != null && listBox.SelectedItems.Count == 1)
            {
                DependencyObject dependencyObject = listBox.ItemContainerGenerator.ContainerFromItem(listBox.SelectedItem);
                // The exact type check excludes containers derived from ListBoxItem.
                if (dependencyObject != null && dependencyObject.GetType() == typeof(ListBoxItem))
                {
                    var selectedItem = (ListBoxItem)dependencyObject;
                    if (!selectedItem.IsMouseOver)
                    {
                        // Setting SelectedIndex to -1 clears the selection once the pointer has
                        // left the selected row.
                        listBox.SelectedIndex = -1;
                    }
                }
            }
        }

        private void ItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the second press of a double-click acts; single clicks are left alone and the
            // event is not marked handled.
            if (e.ClickCount == 2)
            {
                var clickItem = sender as ListBoxItem;
                if (clickItem == null) return;

                var graphStackedViewModel = viewModel as GraphStackedViewModel;
                // CanExecute is checked with the same item content before Execute is called.
                if (graphStackedViewModel.ItemDoubleClickCommand != null
                    && graphStackedViewModel.ItemDoubleClickCommand.CanExecute(clickItem.Content))
                {
                    graphStackedViewModel.ItemDoubleClickCommand.Execute(clickItem.Content);
                }
            }
        }
    }
}
