/*
 * Owns a dialog and its view model and drives them. The constructor wires the start, close and
 * check-change commands and builds the view. ShowDialog fills the device list from DataManager,
 * subscribes to DeviceUpdated, seeds the times when no monitoring is running and shows the window
 * modally. Start validates the chosen devices, times and interval, asks for confirmation and hands
 * them to MonitorManager; Close hides the window and removes the DeviceUpdated handler, so each
 * ShowDialog is meant to be paired with a Close.
 */
using garlatix.SurveyAssistant.Data;
using garlatix.SurveyAssistant.Properties;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace garlatix.SurveyAssistant
{
    public class MonitorDialogPresenter
    {
        private MonitorDialog _view;
        private MonitorDialogViewModel _viewModel;

        public MonitorDialogPresenter()
        {
            var monitor = MonitorManager.GetInstance();

            _viewModel = new MonitorDialogViewModel();

            // command

            _viewModel.StartButton = new RelayCommand(
                o =>
                {
                    if (StartMonitor())
                    {
                        _viewModel.Monitoring = true;
                        Close();
                    }
                },
                o => { return monitor.MonitorRunning == false; });

            _viewModel.CloseButton = new RelayCommand(o => {
                Close();
            });

            _viewModel.ChangeCheckedCommand = new RelayCommand(
                o => {
                    var tag = o as string;
                    // For the "ALL" tag, every device takes the master state; All serves as a loop
                    // here, and because its predicate always returns true, no device is skipped.
                    if (string.IsNullOrEmpty(tag) == false && tag == "ALL")
                    {
                        // All
                        _viewModel.DeviceList.All(
                            dev =>
                                {
                                    dev.DoMonitor = _viewModel.IsMasterChecked;
                                    return true;
                                }
                            );
                    }
                    else
                    {
	                    // Any single toggle recomputes the master box, which is true only when
	                    // every device is checked; an empty list also gives true.
	                    _viewModel.IsMasterChecked = _viewModel.DeviceList.All( dev => dev.DoMonitor );
                    }
                }
            );
            
            // View

            _view = new MonitorDialog(_viewModel);
        }

        private void ShowMessage(string message)
        {
            MessageBox.Show(_view, message, Resources.Application_Name, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.No);
        }

        private bool StartMonitor()
        {
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now;
            int monitorInterval = 0;

            // 選択した機器を取り出す
            var selectedList = _viewModel.DeviceList.Where(dev=>dev.DoMonitor).Select(dev => dev.SourceDevice);

            // check device selection
            if (selectedList == null || selectedList.Count() == 0)
            {
                // Reached when no wrapper has DoMonitor set. The selection is a deferred query
                // that runs again each time it is enumerated, here by Count().
                ShowMessage(Resources.MonitorDialog_NoSelection);
                return false;
            }

            // get values

            _viewModel.GetValues(out startTime, out endTime, out monitorInterval);

            // check

            var now = DateTime.Now;
            // Checks run in this order and stop at the first failure: start after end, end already
            // past, interval below MIN_INTERVAL_TIME, interval above MAX_INTERVAL_TIME. A start in
            // the past is accepted as long as the end is still ahead.
            if (startTime > endTime)
            {
                ShowMessage(Resources.MonitorDialog_TimeError);
                return false;
            }

            if (endTime < now)
            {
                ShowMessage(Resources.MonitorDialog_TimeBefore);
                return false;
            }

            if (monitorInterval < MonitorManager.MIN_INTERVAL_TIME)
            {
                ShowMessage(string.Format(Resources.MonitorDialog_ShortageInterval, MonitorManager.MIN_INTERVAL_TIME));
                return false;
            }

            if (monitorInterval > MonitorManager.MAX_INTERVAL_TIME)
            {
                ShowMessage(string.Format(Resources.MonitorDialog_LargeInterval, MonitorManager.MAX_INTERVAL_TIME));
                return false;
            }

            // 確認
            var res = MessageBox.Show(_view, Resources.Message_MonitorConfirm, Resources.Application_Name, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
            // The confirmation box defaults to No, and No aborts without starting.
            if (res == MessageBoxResult.No)
                return false;

            // Start Monitor
            
            bool ret = MonitorManager.GetInstance().StartMonitoring(selectedList, startTime, endTime, monitorInterval);
            if (ret == false)
            {
                ShowMessage(Resources.MonitorDialog_Failed);
                return false;
            }
                
            return true;
        }

        public void ShowDialog(Window owner)
        {
            var dataManager = DataManager.GetInstance();
            var monitor = MonitorManager.GetInstance();

            // Each Device is wrapped in a new MonitorDialogDeviceModel. The checked state lives on
            // the Device, so it survives rebuilding the list.
            _viewModel.DeviceList = new ObservableCollection<MonitorDialogDeviceModel>(
                                            dataManager.DeviceList.Select( dev => 
                                                   { 
                                                        return new MonitorDialogDeviceModel(dev);
                                                   }));

            // The handler stays attached until Close removes it.
            dataManager.DeviceUpdated += DeviceListChanged;

            _viewModel.Monitoring = monitor.MonitorRunning;
            if (monitor.MonitorRunning == false)
            {
                // When idle, start is now, end is now plus IntervalTime minutes, and the interval
                // shows IntervalTime; 90 gives an end 1.5 hours later and an interval of 1 h 30
                // min.
                _viewModel.SetValues(DateTime.Now, DateTime.Now.AddMinutes(monitor.IntervalTime), monitor.IntervalTime);
            }

            _view.Owner = owner;
    
            _view.ShowDialog();
        }

        public void Close()
        {
            if (_view != null)
            {
                // The window is hidden rather than closed, and the handler is removed even when no
                // view exists.
                _view.Hide();
            }
            var dataManager = DataManager.GetInstance();

            dataManager.DeviceUpdated -= DeviceListChanged;
        }

        /* call back */

        private void DeviceListChanged(Device device)
        {
            var dataManager = DataManager.GetInstance();

            // Any device update replaces the whole collection and raises the DeviceList change so
            // the grid rebinds; check states survive because DoMonitor reads the Device itself.
            _viewModel.DeviceList = new ObservableCollection<MonitorDialogDeviceModel>(
                                            dataManager.DeviceList.Select( dev => 
                                                   { 
                                                        return new MonitorDialogDeviceModel(dev);
                                                   }));
        }
    }
}
