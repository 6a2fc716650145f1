/*
 * Abstract base view model that holds a list of per-machine RSSI entries behind a
 * CollectionViewSource, along with the selected entry and index. The view source is built once, in
 * the constructor, and every ItemsSource assignment rebinds its Source. Setting SelectedItem to a
 * different value raises a change notification and then runs the SelectMachineChanged command with
 * the new item, if that command is set and allows it. SetItemsSource swaps the list and can
 * restore a selection in one call.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Input;

namespace garlatix.SurveyAssistant.Contents
{
	public abstract class SingleMachineViewModel : BaseViewModel
	{
		#region private members
		private ObservableCollection<RssiDataObtainedByMachine> _itemsSource = null;
		private RssiDataObtainedByMachine _selectedItem = null;
		private System.Windows.Data.CollectionViewSource _viewSource = null;
		private int _selectedIndex = -1;
		#endregion

		/// <summary>
		/// This is a public field with no change notification. It stays null, and selection changes
		/// run nothing, until a caller assigns it.
		/// </summary>
		public ICommand SelectMachineChanged;

		#region Properties
		public RssiDataObtainedByMachine SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				if (_selectedItem != value)
				{
					_selectedItem = value;
					OnPropertyChanged("SelectedItem");
					OnTargetMachineSelectChanged();
				}
			}
		}
		public ObservableCollection<RssiDataObtainedByMachine> ItemsSource
		{
			// The getter reads back through the view source, so it returns whatever ViewSource
			// currently holds, even after ViewSource itself has been replaced.
			get { return _viewSource.Source as ObservableCollection<RssiDataObtainedByMachine>; }
			set
			{
				if (_itemsSource != value)
				{
					_itemsSource = value;
					_viewSource.Source = _itemsSource;
				}
			}
		}
		public CollectionViewSource ViewSource
		{ get { return _viewSource; } set { _viewSource = value; } }

		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set { if (_selectedIndex != value) { _selectedIndex = value; OnPropertyChanged("SelectedIndex"); } }
		}
		#endregion

		#region Constract
		public SingleMachineViewModel()
		{
			if (_viewSource == null)
			{
				_viewSource = new CollectionViewSource();
				// The entries are sorted ascending by MachineLabel using the current culture. Live
				// sorting lets an entry move when that property changes, without resetting the
				// source.
				_viewSource.SortDescriptions.Add(new SortDescription() { PropertyName = "MachineLabel" });
				_viewSource.Culture = CultureInfo.CurrentCulture;
				_viewSource.IsLiveSortingRequested = true;
			}
		}
		#endregion

		#region Perform

		private void OnTargetMachineSelectChanged()
		{
			if (SelectMachineChanged == null) { return; }
			if (SelectMachineChanged.CanExecute(_selectedItem))
			{
				SelectMachineChanged.Execute(_selectedItem);
			}
		}

		public void SetItemsSource(ObservableCollection<RssiDataObtainedByMachine> graphdata, RssiDataObtainedByMachine selectedItem)
		{
			ItemsSource = graphdata;
			// A null selectedItem keeps the previous selection rather than clearing it.
			if (selectedItem != null) { SelectedItem = selectedItem; }
		}

		#endregion
	}
}
