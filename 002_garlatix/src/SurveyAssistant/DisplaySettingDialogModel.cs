/*
 * View model for the machine-list dialog. It exposes the list, the selection, the master
 * visibility checkbox state, and the commands that the presenter fills in. The sort column and
 * direction are stored in GraphSourceManager.Singleton. OnSort copies that stored state onto the
 * matching grid column header and then asks the manager to sort the graph data. Adding, removing
 * or resetting machines runs ChangeVisibilityCommand with a null parameter. OnSort reads _columns
 * whenever a direction is stored, so Columns has to be assigned before MachineList, Sort or a
 * header click are used.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls;
using garlatix.SurveyAssistant.Data;
using garlatix.SurveyAssistant.Contents;

namespace garlatix.SurveyAssistant
{
	public class DisplaySettingDialogModel : ViewModel
	{
		#region Properties

		public ObservableCollection<RssiDataObtainedByMachine> MachineList
		{
			get { return _machineList; }
			set
			{
				// The handler is detached from the old list, so only the current list can trigger
				// visibility updates.
				if (_machineList != null) { _machineList.CollectionChanged -= MachineListCollectionChanged; }
				_machineList = value;
				if (_machineList != null) { _machineList.CollectionChanged += MachineListCollectionChanged; }
				if (_machineList != null) { OnSort(); }
				OnPropertyChanged("MachineList");
			}
		}

		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				_selectedIndex = value;
				OnPropertyChanged("SelectedIndex");
			}
		}

		public bool IsMasterChecked
		{
			get { return _isMasterChecked; }
			set
			{
				if (_isMasterChecked != value)
				{
					_isMasterChecked = value;
					OnPropertyChanged("IsMasterChecked");
				}
			}
		}

		public ObservableCollection<DataGridColumn> Columns
		{
			// The property is write-only. Assigning it immediately reapplies any stored sort to
			// the new columns.
			set { _columns = value; OnSort(); }
		}
		public ICommand UpCommand { get; set; }
		public ICommand DownCommand { get; set; }
		public ICommand CloseCommand { get; set; }
		public ICommand RefreshCommand { get; set; }
		public ICommand ChangeVisibilityCommand { get; set; }

		#endregion

		#region private method

		/// <summary>
		/// Move and Replace actions are ignored. Only changes to membership re-run the visibility
		/// command.
		/// </summary>
		void MachineListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
					if (ChangeVisibilityCommand != null)
					{
						if (ChangeVisibilityCommand.CanExecute(null))
						{
							ChangeVisibilityCommand.Execute(null);
						}
					}
					break;
				default:
					return;
			}
		}

		#endregion

		#region SortAccess

		public void ListSorting(object sender, DataGridSortingEventArgs e)
		{
			ListSortDirection? direction = e.Column.SortDirection;

			GraphSourceManager.Singleton.DeviceSortColumnPath = e.Column.SortMemberPath;
			// The click flips the column's current direction, and a missing direction counts as
			// Descending. So a column with no arrow sorts ascending first, and one showing
			// Ascending is stored as Descending.
			switch (direction ?? ListSortDirection.Descending)
			{
				case ListSortDirection.Ascending:
					GraphSourceManager.Singleton.DeviceSortDirection = ListSortDirection.Descending;
					break;
				case ListSortDirection.Descending:
				default:
					GraphSourceManager.Singleton.DeviceSortDirection = ListSortDirection.Ascending;
					break;
			}
			// Marking the event handled stops the grid's own sort, so the order comes only from
			// GraphSourceManager.
			e.Handled = true;
			OnSort();
		}

		private void OnSort()
		{
			// With no stored direction there is nothing to apply, so the columns and the data are
			// left as they are.
			if (GraphSourceManager.Singleton.DeviceSortDirection == null) { return; }
			DataGridColumn column = _columns.FirstOrDefault(o => o.SortMemberPath == GraphSourceManager.Singleton.DeviceSortColumnPath);
			if (column != null) { column.SortDirection = GraphSourceManager.Singleton.DeviceSortDirection; }
			GraphSourceManager.Singleton.OnSortGraphData();
		}

		public void ResetSort()
		{
			// This clears the header arrow and the stored sort. Later OnSort calls then do nothing
			// until a column header is clicked again.
			DataGridColumn column = _columns.FirstOrDefault(o => o.SortMemberPath == GraphSourceManager.Singleton.DeviceSortColumnPath);
			if (column != null) { column.SortDirection = null; }
			GraphSourceManager.Singleton.DeviceSortDirection = null;
			GraphSourceManager.Singleton.DeviceSortColumnPath = "";
		}

		public void Sort()
		{
			OnSort();
		}
		#endregion

		#region private member
		private ObservableCollection<RssiDataObtainedByMachine> _machineList = null;
		private ObservableCollection<DataGridColumn> _columns = null;

		private int _selectedIndex = -1;
		/// <summary>
		/// The master checkbox starts checked.
		/// </summary>
		private bool _isMasterChecked = true;

		#endregion	
	}
}
