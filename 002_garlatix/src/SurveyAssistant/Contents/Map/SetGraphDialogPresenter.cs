/*
 * Owns one dialog view model and at most one open dialog, and turns the dialog's button commands
 * into NewDeviceAdd and ChangeDevice events. Show copies the DataManager's device list into the
 * view model and subscribes to DeviceUpdated, so the list is rebuilt whenever a device changes.
 * OnClose runs from the dialog's Closed event, drops the dialog and removes that subscription. The
 * commands receive the selected items as an IList parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;

namespace garlatix.SurveyAssistant.Contents.Map
{
    /// <summary>
    /// グラフとして表示するデバイスを選択するダイアログのプレゼンタ
    /// 必要に応じてダイアログを生成し、コールバックイベントの通知を行う
    /// </summary>
    public class SetGraphDialogPresenter
    {
        private SetGraphDialogModel _viewModel;
        private SetGraphDialog _dialog;

        public event AddNewDeviceEventHandler NewDeviceAdd;
        public event ChangeDeviceEventHandler ChangeDevice;

        public bool CanChangeDevice
        {
            get;
            set;
        }

        public SetGraphDialogPresenter()
        {
            _viewModel = new SetGraphDialogModel();

            // Copies every selected item into a new list and raises NewDeviceAdd even when the
            // selection is empty. A null or non-IList parameter raises nothing, and an item that
            // is not a Device makes the foreach cast throw.
            _viewModel.AddButtonCommand = new RelayCommand((o) => {
                IList devices = o as IList;
                if (devices != null) {
                    List<garlatix.SurveyAssistant.Data.Device> newDevices = new List<garlatix.SurveyAssistant.Data.Device>();
                    foreach (garlatix.SurveyAssistant.Data.Device device in devices) {
                        newDevices.Add(device);
                    }

                    if (NewDeviceAdd != null) {
                        NewDeviceAdd(this, newDevices);
                    }
                }
            });

            // Only the first item is passed on. The as-cast turns a non-Device item into null,
            // which is still sent to ChangeDevice.
            _viewModel.ReplaceButtonCommand = new RelayCommand((o) => {
                garlatix.SurveyAssistant.Data.Device newDevice = null;
                IList devices = o as IList;
                if (devices != null && devices.Count > 0) {
                    newDevice = devices[0] as garlatix.SurveyAssistant.Data.Device;
                    if (ChangeDevice != null) {
                        ChangeDevice(this, newDevice);
                    }
                }

            },
            (o) => {
                // Allows replacing only when exactly one item is selected and CanChangeDevice is
                // true; for example, two selected items give false.
                IList devices = o as IList;
                return devices != null && devices.Count == 1 && CanChangeDevice;
            });

            _viewModel.CloseButtonCommand = new RelayCommand((o) => {
                if (_dialog != null) {
                    _dialog.Close();
                }
            });
        }

        public void Show(System.Windows.Window owner)
        {
            // Returns only while the current dialog is visible, so a repeated call cannot open a
            // second visible window.
            if (_dialog != null && _dialog.IsVisible) {
                return;
            }

            var manager = garlatix.SurveyAssistant.Data.DataManager.GetInstance();
            _viewModel.DeviceList = new ObservableCollection<garlatix.SurveyAssistant.Data.Device>(manager.DeviceList);
            // Paired with the removal in OnClose; each call that gets past the guard adds one
            // handler.
            manager.DeviceUpdated += DeviceListChanged;

            _dialog = new SetGraphDialog(_viewModel);
            _dialog.Owner = owner;
            // OnClose relies on this handler to reset _dialog and unsubscribe from DataManager.
            _dialog.Closed += OnClose;
            _dialog.Show();
        }

        /// <summary>
        /// Calls Dialog.Close, which marks the dialog as closed and skips its hide-instead-of-close
        /// handling, so Closed fires and OnClose clears the state.
        /// </summary>
        public void Close()
        {
            if (_dialog != null) {
                _dialog.Close();
            }
        }

        /// <summary>
        /// Ignores which device changed and rebuilds the whole list from DataManager; because the
        /// list is a new instance, the view model raises DeviceList.
        /// </summary>
        private void DeviceListChanged(garlatix.SurveyAssistant.Data.Device device)
        {
            var manager = garlatix.SurveyAssistant.Data.DataManager.GetInstance();
            _viewModel.DeviceList = new ObservableCollection<garlatix.SurveyAssistant.Data.Device>(manager.DeviceList);
        }

        private void OnClose(object sender, EventArgs e)
        {
            // Unhooking the handler and clearing _dialog lets the next Show build a fresh dialog.
            _dialog.Closed -= OnClose;
            _dialog = null;
            var manager = garlatix.SurveyAssistant.Data.DataManager.GetInstance();
            manager.DeviceUpdated -= DeviceListChanged;
        }
    }
}
