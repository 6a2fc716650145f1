/*
 * Bindable state for the device-selection dialog: a device list that can be replaced, plus three
 * commands that the presenter assigns after construction.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using garlatix.SurveyAssistant.Data;

namespace garlatix.SurveyAssistant.Contents.Map
{
    /// <summary>
    /// デバイスの設定ダイアログのビューモデル
    /// </summary>
    public class SetGraphDialogModel : ViewModel
    {
        private ObservableCollection<Device> _devices;

        public ObservableCollection<Device> DeviceList
        {
            get {
                return _devices;
            }

            // Compares by reference, so only assigning a new collection instance raises
            // DeviceList. Adding to or removing from the current collection raises nothing here,
            // though ObservableCollection reports those changes itself.
            set {
                if (_devices != value) {
                    _devices = value;
                    OnPropertyChanged("DeviceList");
                }
            }
        }

        public ICommand AddButtonCommand
        {
            get;
            set;
        }

        public ICommand ReplaceButtonCommand
        {
            get;
            set;
        }

        public ICommand CloseButtonCommand
        {
            get;
            set;
        }

        public SetGraphDialogModel()
        {
        }
    }
}
