/*
 * Holds the bindable state of the stacked graph screen: the machine list, a status message with
 * its icon, and two commands set from outside. Each property setter raises PropertyChanged only
 * when the new value differs from the stored one.
 */
using garlatix.SurveyAssistant.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace garlatix.SurveyAssistant.Contents
{
    /// <summary>
    /// Graph画面ビューモデルクラス
    /// </summary>
    public class GraphStackedViewModel : BaseViewModel
    {
        private ObservableCollection<RssiDataObtainedByMachine> _RssiGraphList;
        private string _message;
        private MessagePanel.MessagePanelIcons _icon;

        #region プロパティ

        /// <summary>
        /// レーダーチャートに表示するエリア
        /// </summary>
        public virtual ObservableCollection<RssiDataObtainedByMachine> RssiGraphList
        {
            get
            {
                return _RssiGraphList;
            }

            set
            {
                // This is a reference comparison, so assigning the same collection again raises
                // nothing; changes inside it reach the view only through the collection's own
                // notifications.
                if (_RssiGraphList != value)
                {
                    _RssiGraphList = value;
                    OnPropertyChanged("RssiGraphList");
                }
            }
        }
        
        /// <summary>
        /// エラー・ステータスメッセージ
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _message;
            }

            set
            {
                // Strings compare by value, so setting the same text again does not notify.
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// メッセージのアイコン
        /// </summary>
        public MessagePanel.MessagePanelIcons ErrorIcon
        {
            get
            {
                return _icon;
            }

            set
            {
                // Enum values compare by value, so reassigning the current icon raises nothing.
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged("ErrorIcon");
                }
            }
        }

        /// <summary>
        /// 表示設定を変更を要求するコマンド
        /// </summary>
        public ICommand DisplaySettingCommand { get; set; }

        /// <summary>
        /// ダブルクリックを要求するコマンド
        /// </summary>
        public ICommand ItemDoubleClickCommand { get; set; }

        #endregion

        /// <summary>
        /// Nothing is initialised here; the commands and properties are assigned by whoever creates
        /// the view model.
        /// </summary>
        public GraphStackedViewModel()
        {
        }
    }
}
