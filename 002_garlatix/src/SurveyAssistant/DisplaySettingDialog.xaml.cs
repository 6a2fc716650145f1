/*
 * Code-behind for the display-setting dialog. It makes a DisplaySettingDialogModel the DataContext
 * and hands that model the grid's columns and its Sorting event, so all column sorting goes
 * through the model. It also two-way binds the MasterCheckBox resource to IsMasterChecked. The
 * routed ChangeVisibilityCommand is forwarded to the model's command, parameter included.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant
{
	public partial class DisplaySettingDialog : Dialog
	{
		public static readonly RoutedUICommand ChangeVisibilityCommand = new RoutedUICommand("Change Visibility", "ChangeVisibilityCommand", typeof(DisplaySettingDialog));
		private DisplaySettingDialogModel _viewmodel = null;

		public DisplaySettingDialog(DisplaySettingDialogModel viewmodel)
		{
			InitializeComponent();

			_viewmodel = viewmodel;
			DataContext = viewmodel;
			MachineList.Sorting += viewmodel.ListSorting;
			viewmodel.Columns = MachineList.Columns;
			// The checkbox is looked up as a resource, so its binding gets the model as an
			// explicit Source. If the resource is not found, no binding is made and the dialog
			// still opens.
			CheckBox masterCheckBox = TryFindResource("MasterCheckBox") as CheckBox;
			if (masterCheckBox != null)
			{
				Binding bind = new Binding("IsMasterChecked");
				bind.Source = viewmodel;
				bind.Mode = BindingMode.TwoWay;
				masterCheckBox.SetBinding(ToggleButton.IsCheckedProperty, bind);
			}
		}

		private void ChangeVisibilityExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// The command is assigned later by the presenter, so it can be null here. In that case
			// the routed command does nothing.
			if (_viewmodel.ChangeVisibilityCommand == null) { return; }
			if (!_viewmodel.ChangeVisibilityCommand.CanExecute(e.Parameter)) { return; }
			_viewmodel.ChangeVisibilityCommand.Execute(e.Parameter);
		}
	}
}
