/*
 * Window whose constructor sets the given view model as its DataContext before loading its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace garlatix.SurveyAssistant.Contents.Map
{
    /// <summary>
    /// SetGraphDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SetGraphDialog : Dialog
    {
        public SetGraphDialog(SetGraphDialogModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
