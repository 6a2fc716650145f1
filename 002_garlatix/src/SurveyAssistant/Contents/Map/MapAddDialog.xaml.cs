/*
 * Code-behind for the add-map dialog. It sets the given model as the data context before the XAML
 * is loaded.
 */
using System.Windows.Controls;

namespace garlatix.SurveyAssistant.Contents.Map
{
    /// <summary>
    /// MapAddDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MapAddDialog : Dialog
    {
        public MapAddDialog(MapAddDialogModel viewModel)
        {
            this.DataContext = viewModel;
            InitializeComponent();
        }
    }
}
