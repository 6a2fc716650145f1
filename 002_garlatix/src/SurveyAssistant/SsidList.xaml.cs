/*
 * User control that shows SSID rows in a DataGrid bound to an SsidListModel. The model receives
 * the grid's columns and Sorting event, and its IsMasterChecked is two-way bound to the
 * MasterCheckBox resource. A mouse press on a cell that contains a ChkBox is redirected to that
 * checkbox, and pressing the single selected row clears the selection. Selection changes move
 * keyboard focus to the first column's checkbox. The routed ChangeVisibilityCommand is forwarded
 * to the model's command with a null parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;

namespace garlatix.SurveyAssistant
{
	public partial class SsidList : UserControl
	{
		public static readonly RoutedUICommand ChangeVisibilityCommand = new RoutedUICommand("Change Visibility", "ChangeVisibilityCommand", typeof(SsidList));

		private SsidListModel _viewmodel = null;

		public SsidList(SsidListModel viewModel)
		{
			_viewmodel = viewModel;

			// DataContext is set before InitializeComponent, so the XAML bindings resolve against
			// the model from the start.
			DataContext = viewModel;

			InitializeComponent();

			SSIDList.Sorting += viewModel.ListSorting;

			viewModel.Columns = SSIDList.Columns;
			CheckBox masterCheckBox = TryFindResource("MasterCheckBox") as CheckBox;
			if (masterCheckBox != null)
			{
				Binding bind = new Binding("IsMasterChecked");
				bind.Source = viewModel;
				bind.Mode = BindingMode.TwoWay;
				masterCheckBox.SetBinding(ToggleButton.IsCheckedProperty, bind);
			}
		}

		public void DoCheckRow(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			DataGrid dg = sender as DataGrid;

			// This hit-tests at the mouse position and walks up the visual tree to the enclosing
			// DataGridCell, if there is one.
			HitTestResult hit = VisualTreeHelper.HitTest((Visual)sender, e.GetPosition((IInputElement)sender));
			DependencyObject obj = VisualTreeHelper.GetParent(hit.VisualHit);
			while (obj != null && !(obj is DataGridCell))
			{
				obj = VisualTreeHelper.GetParent(obj);
			}

			var cell = obj as DataGridCell;
			if (cell != null)
			{
				var cp = cell.Content as ContentPresenter;
				var chkbox = cp.ContentTemplate.FindName("ChkBox", cp) as CheckBox;
				if (chkbox != null)
				{
					// The original press is marked handled and a new left-button-down event is
					// raised on the checkbox instead, so the checkbox gets the press in the grid's
					// place.
					e.Handled = true;
					MouseButtonEventArgs arg = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
					{
						RoutedEvent = MouseLeftButtonDownEvent,
						Source = sender
					};
					chkbox.RaiseEvent(arg);
					return;
				}
			}
			// When exactly one row is selected and the mouse is over it, the press deselects that
			// row instead of keeping it selected.
			if (dg != null && dg.SelectedItems!=null && dg.SelectedItems.Count == 1)
			{
				DataGridRow row = dg.ItemContainerGenerator.ContainerFromItem(dg.SelectedItem) as DataGridRow;
				if (row != null && row.IsMouseOver) { dg.SelectedItem = null; e.Handled = true; }
			}
		}

		/// <summary>
		/// DataGridの選択が変わったときにチェックボックスにフォーカスを当てる
		/// </summary>
		private void DataGridSelectionChanged(object sender, EventArgs e)
		{
			DataGrid dg = sender as DataGrid;
			if (dg != null && dg.SelectedIndex >= 0)
			{
				// Only column 0 is inspected. GetCellContent returns null for a row that has not
				// been generated, and in that case focus stays where it is.
				DataGridCellInfo cellInfo = new DataGridCellInfo(dg.Items[dg.SelectedIndex], dg.Columns[0]);
				FrameworkElement cellContent = cellInfo.Column.GetCellContent(cellInfo.Item);
				if (cellContent == null) return;
				var cell = cellContent.Parent as DataGridCell;
				var cp = cell.Content as ContentPresenter;
				var chkbox = cp.ContentTemplate.FindName("ChkBox", cp) as CheckBox;
				
				if (chkbox != null)
				{
					Keyboard.Focus(chkbox);
				}
			}
		}

		public void SetScrollToTop()
		{
			// This scrolls the first ScrollViewer found inside DataList. If none is found, nothing
			// happens.
			var sv = ExpandedFunctions.GetVisualChild<ScrollViewer>(DataList);
			if (sv != null) { sv.ScrollToTop(); }
		}

		private void ChangeVisibilityExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (_viewmodel.ChangeVisibilityCommand == null) { return; }
			if (!_viewmodel.ChangeVisibilityCommand.CanExecute(null)) { return; }
			// Unlike the dialog, this drops the routed parameter and always passes null.
			_viewmodel.ChangeVisibilityCommand.Execute(null);
		}
	}

}
