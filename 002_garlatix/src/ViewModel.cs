/*
 * The base class for view models. OnPropertyChanged raises PropertyChanged with the given name,
 * and does nothing when no one is subscribed.
 */
using System.ComponentModel;

namespace garlatix {
    public abstract class ViewModel : INotifyPropertyChanged {
        // とりあえず全プロパティにNotifyPropertyChanged付けさせる
        // 変更通知
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) {
            if(PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
