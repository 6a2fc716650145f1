/*
 * Creates and drives the display-setting dialog. It builds the model and view, then wires the
 * model's commands to moving the selected machine up or down, hiding the dialog, requesting a
 * refresh, and handling visibility changes. Results leave through three events. ViewDevices marks
 * the given machines visible and moves them, in the given order, to the top of the list.
 * DialogHide keeps the view for a later DialogShow, while DialogClose closes the view and drops
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using garlatix.SurveyAssistant.Data;
using garlatix.SurveyAssistant.Contents;

namespace garlatix.SurveyAssistant
{
	public class DisplaySettingDialogPresenter
	{
		#region Properties

		public ObservableCollection<RssiDataObtainedByMachine> MachineList
		{ set { _viewModel.MachineList = value; } }

		public IEnumerable<RssiDataObtainedByMachine> ViewDevices
		{
			set
			{
				// Every machine is hidden first, so machines missing from value end up invisible.
				_viewModel.MachineList.ToList().ForEach(o => o.IsVisible = false);
				var i = 0;
				foreach (var device in value)
				{
					// Devices not in the list are skipped and take no position. For example, value
					// [C, X, A] over a list [A, B, C] yields [C, A, B] with C and A visible.
					if (!_viewModel.MachineList.Contains(device)) { continue; }

					device.IsVisible = true;
					_viewModel.MachineList.Move(_viewModel.MachineList.IndexOf(device), i);
					i += 1;
				}
				// The stored column sort is reapplied afterwards, so it can reorder the result.
				_viewModel.Sort();
				// Listeners receive value as passed in, including any devices that were skipped.
				if (ViewDevicesChanged != null) { ViewDevicesChanged(this, value); }
			}
		}

		public Window Owner { get { return _view.Owner; } set { _view.Owner = value; } }

		#endregion

		#region Constract

		public DisplaySettingDialogPresenter()
			: this(null)
		{
		}

		public DisplaySettingDialogPresenter(Window owner)
		{
			_viewModel = new DisplaySettingDialogModel();
			_view = new DisplaySettingDialog(_viewModel); _view.Owner = owner;
			_viewModel.UpCommand = new RelayCommand(o => MachineUp(), o => _viewModel.SelectedIndex > 0);
			// Moving down needs a row below the selection. With 5 machines, index 3 is the last
			// one allowed.
			_viewModel.DownCommand = new RelayCommand(o => MachineDown(), o => (_viewModel.SelectedIndex >= 0 && _viewModel.SelectedIndex < _viewModel.MachineList.Count - 1));
			_viewModel.CloseCommand = new RelayCommand(o => _view.Hide());
			_viewModel.RefreshCommand = new RelayCommand(
				o =>
				{
					if (RefreshRequested != null)
					{
						// The handler checks the list and the selection again itself, in case
						// Execute is called without CanExecute.
						if (_viewModel.MachineList == null || _viewModel.SelectedIndex < 0) { return; }
						RssiDataObtainedByMachine machine = _viewModel.MachineList[_viewModel.SelectedIndex];
						List<RssiDataObtainedByMachine> devs = new List<RssiDataObtainedByMachine>() { machine };
						RefreshRequested(_view, devs);
					}
				},

				o =>
				{
					DataManager dataManager = DataManager.GetInstance();
					MonitorManager monitor = MonitorManager.GetInstance();
					// A refresh is refused while data is updating or monitoring runs.
					return (_viewModel.MachineList != null && _viewModel.SelectedIndex >= 0 && !dataManager.IsUpdating && !monitor.MonitorRunning);
				});
			// The parameter is treated as a string. "ALL" means the master checkbox changed; null
			// comes from list membership changes.
			_viewModel.ChangeVisibilityCommand = new RelayCommand(o => VisibilityChanged(o as string));
		}

		#endregion

		#region Action
		public void DialogShow()
		{
			// Master is checked only when every machine is visible, and an empty list counts as
			// all visible. MachineList must be set before showing.
			_viewModel.IsMasterChecked = _viewModel.MachineList.All(dev => dev.IsVisible);
			_viewModel.Sort();
			_view.Show(); _view.Activate();
		}
		public void DialogHide()
		{
			_view.Hide();
		}
		public void DialogClose()
		{
			_view.Close();
			_view = null;
		}
		#endregion

		#region private method

		private void MachineUp()
		{
			// The stored sort is cleared first, so the manual order is not overridden by a later
			// Sort.
			_viewModel.ResetSort();
			_viewModel.MachineList.Move(_viewModel.SelectedIndex, _viewModel.SelectedIndex - 1);
			// Focus returns to the grid so keyboard use can continue after the move.
			_view.MachineList.Focusable = true;
			_view.MachineList.Focus();
		}

		private void MachineDown()
		{
			_viewModel.ResetSort();
			_viewModel.MachineList.Move(_viewModel.SelectedIndex, _viewModel.SelectedIndex + 1);
			_view.MachineList.Focusable = true;
			_view.MachineList.Focus();
		}

		private void VisibilityChanged(String changeMode)
		{

			// On "ALL", listeners apply the master state to every item. Otherwise, the master
			// state is recomputed from the items.
			if (changeMode == "ALL")
			{
				if (AllItemVisibilityChanged != null) { AllItemVisibilityChanged(this, _viewModel.IsMasterChecked); }
			}
			else
			{
				_viewModel.IsMasterChecked = _viewModel.MachineList.All(dev => dev.IsVisible);
			}

			if (ViewDevicesChanged != null)
			{
				// Where is lazy, so the visible machines are evaluated only when a handler
				// enumerates them.
				ViewDevicesChanged(this, _viewModel.MachineList.Where(d => d.IsVisible));
			}
		}

		#endregion

		#region Events
		public event DeviceRefreshEventHandler RefreshRequested;
		public event ChangeViewDevicesHandler ViewDevicesChanged;
		public event ChangeAllItemVisibilityHandler AllItemVisibilityChanged;
		#endregion

		#region Private members
		private DisplaySettingDialogModel _viewModel = null;
		private DisplaySettingDialog _view = null;
		#endregion
	}
}
