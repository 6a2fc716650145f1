/*
 * Code-behind for a dialog that makes the given view model its DataContext and binds a checkbox
 * resource named MasterCheckBox two-way to IsMasterChecked. It also hooks an access key to the
 * device grid. The routed ChangeCheckedCommand is forwarded to the view model's command of the
 * same name, which the presenter supplies.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Media;
using System.Windows.Input;
using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant
{
    /// <summary>
    /// MonitorDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorDialog : Dialog
    {
        public static readonly RoutedUICommand ChangeCheckedCommand = new RoutedUICommand("Change Checked", "ChangeCheckedCommand", typeof(MonitorDialog));

        private MonitorDialogViewModel _viewModel;

        public MonitorDialog(MonitorDialogViewModel viewModel)
        {
            _viewModel = viewModel;

            // DataContext is set before InitializeComponent, so bindings created while the XAML
            // loads already see the view model.
            this.DataContext = viewModel;

            InitializeComponent();
            
            // The resource is looked up only after InitializeComponent has loaded it; if it is
            // absent, no binding is made.
            var masterCheckBox = this.TryFindResource("MasterCheckBox") as CheckBox;
            if (masterCheckBox != null)
            {
                Binding bind = new Binding("IsMasterChecked");
                bind.Source = viewModel;
                bind.Mode = BindingMode.TwoWay;
                masterCheckBox.SetBinding(CheckBox.IsCheckedProperty, bind);
            }

            // set access key

            var   content   = ListLabel.Content as string;
            // The character after the first underscore in the label text becomes the access key,
            // so "Device _list" registers "l". A label with no underscore registers nothing.
            int   index     = content.IndexOf('_');
            if (index < 0)
                return;

            var   accessKey = content.Substring(index+1, 1);
	        AccessKeyManager.Register(accessKey, MachineList);
            AccessKeyManager.AddAccessKeyPressedHandler( MachineList, (s,evt) => {
                if (MachineList.Items == null || MachineList.Items.Count == 0)
                    return;
            
                // With nothing selected, the first row is selected, so the key always lands on a
                // row.
                if (MachineList.SelectedIndex < 0)
		            MachineList.SelectedIndex = 0;
            
                var 	cell	 = new DataGridCellInfo(MachineList.Items[MachineList.SelectedIndex], MachineList.Columns[0]);
                var 	cellContent	 = cell.Column.GetCellContent(cell.Item);
                // GetCellContent gives null when the row has no generated visuals, and focus is
                // then left unchanged.
                if (cellContent == null)
                    return;
                var 	parent	 = cellContent.Parent as DataGridCell;
                var 	contentPresenter	 = parent.Content as ContentPresenter;

                // The checkbox named ChkBox inside the first column's cell template receives
                // keyboard focus.
                var 	chk		 = contentPresenter.ContentTemplate.FindName("ChkBox", contentPresenter) as CheckBox;
                if (chk != null)
                    Keyboard.Focus(chk);
            });
        }

        /// <summary>
        /// Does nothing when the view model has no command or when the command refuses the
        /// parameter; otherwise the parameter, such as "ALL", is passed through unchanged.
        /// </summary>
        private void ChangeCheckedExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (_viewModel.ChangeCheckedCommand == null)
                return;
            if (_viewModel.ChangeCheckedCommand.CanExecute(e.Parameter) == false)
                return;
            _viewModel.ChangeCheckedCommand.Execute(e.Parameter);
        }
    }
}
