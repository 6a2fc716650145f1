/*
 * Keeps one machine selected across a graph source and a SingleMachineViewModel's collection view,
 * and reports that machine to listeners. When the source is replaced or its items change, the
 * selection is cleared if the source is empty or reset to index 0 if none is usable. It is then
 * pushed back to the view through the SelectedItem setter. The selected machine lives in a static
 * field, so every instance of every derived presenter shares it.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using garlatix.SurveyAssistant.Data;

#endregion

namespace garlatix.SurveyAssistant.Contents
{
    public abstract class SingleMachineViewPresenter : BaseViewPresenter
    {
        /// <summary>
        /// Static, so a selection made through one presenter instance is seen by all others. Only
        /// SelectMachineChanged stores a machine here, and it is set to null when the graph source
        /// turns out empty.
        /// </summary>
        protected static RssiDataObtainedByMachine _selectedItem = null; // View 向け
        protected RelayCommand _deviceRefreshCommand;

        #region --- Properties ---
        public RssiDataObtainedByMachine SelectedItem
        {
            get { return _selectedItem; }
            // The setter never writes the field; it only moves the view's current item. Example:
            // with three items and a value not among them, the view moves to the first item.
            set
            {
                if ((_viewModel as SingleMachineViewModel).ViewSource.View != null && GraphSource.Count != 0)
                {
                    if (GraphSource.Contains(value))
                    {
                        (_viewModel as SingleMachineViewModel).ViewSource.View.MoveCurrentTo(value);
                    }
                    else
                    {
                        (_viewModel as SingleMachineViewModel).ViewSource.View.MoveCurrentToFirst();
                    }
                    return;
                }
                // Reached only when the view is missing or the source is empty. A null value then
                // clears the view model's selection, and any other value is ignored.
                if ((_viewModel as SingleMachineViewModel).ViewSource.View == null || GraphSource.Count == 0)
                {
                    if (value == null)
                    {
                        (_viewModel as SingleMachineViewModel).SelectedItem = null;
                    }
                }
            }
        }
        #endregion

        #region --- Common Method ---
        protected override void GraphSourceChanged()
        {
            base.GraphSourceChanged();
            //空挿入
            if (GraphSource != null && GraphSource.Count == 0)
            {
                //デバイス見つからなかった
                _selectedItem = null;
            }
            //データが生成されたら
            if (GraphSource != null && GraphSource.Count != 0 && _selectedItem == null)
            {
                (_viewModel as SingleMachineViewModel).SelectedIndex = 0;
            }
            (_viewModel as SingleMachineViewModel).SetItemsSource(GraphSource, GraphSource == null ? null : _selectedItem);
            // The setter reads GraphSource.Count, so it is only called for a non-null source.
            if (GraphSource != null)
            {
                SelectedItem = _selectedItem;
            }
        }

        protected override void GraphSourceItemChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.GraphSourceItemChanged(sender, e);
            if (GraphSource == null)
            {
                return;
            }
            // Example: if the selected machine was removed from the source, index 0 is selected
            // instead.
            if (GraphSource != null && !GraphSource.Contains(_selectedItem))
            {
                (_viewModel as SingleMachineViewModel).SelectedIndex = 0;
            }
            if (GraphSource.Count == 0)
            {
                _selectedItem = null;
            }
            SelectedItem = _selectedItem;
        }

        protected virtual void SelectMachineChanged(object o) //選択されたデバイス
        {
            var data = o as RssiDataObtainedByMachine;
            if (data != null)
            {
                _selectedItem = data;
            }
            // Raised even when o is not a machine. In that case the list holds one null entry and
            // the stored selection is left unchanged.
            OnViewDevicesChanged(new List<RssiDataObtainedByMachine> { data });
        }

        #endregion Common Method

        #region Implements IViewPresenter
        protected override void ViewLoaded(object sender, RoutedEventArgs e)
        {
            base.ViewLoaded(sender, e);
            // Reports the shared selection to listeners as soon as the view loads, even if it is
            // still null.
            OnViewDevicesChanged(new List<RssiDataObtainedByMachine> { _selectedItem });
        }
        #endregion Implements IViewPresenter
        
        #region Default Strategy

        public SingleMachineViewPresenter()
        {
            var manager = DataManager.GetInstance();
            var monitor = MonitorManager.GetInstance();
            // The command can run only while the view model has a machine selected, the data
            // manager is not updating and the monitor is not running.
            _deviceRefreshCommand = new RelayCommand(
                o =>
                {
                    var rssiList = new List<RssiDataObtainedByMachine> { _selectedItem };
                    OnDevicesRefreshRequest(Window.GetWindow(View), rssiList);
                },
                o => (_viewModel as SingleMachineViewModel).SelectedItem != null
                     && !manager.IsUpdating
                     && !monitor.MonitorRunning);
        }
        #endregion
    }
}
