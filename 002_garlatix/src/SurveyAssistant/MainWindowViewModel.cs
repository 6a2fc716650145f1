/*
 * Holds the state a main window binds to. It exposes command properties for the menu and toolbar,
 * several of them ToggleCommand instances for the graph, band and mode choices. It also has four
 * change-notifying properties: the current view, the SSID list control, the status text and an
 * update flag. Each of those four setters stores the value and calls OnPropertyChanged with the
 * property's name only when the value differs. The command properties are plain auto-properties,
 * so reassigning one later raises no notification.
 */
using System.Windows.Input;
using System.Windows.Controls;
using garlatix.SurveyAssistant.Contents;

namespace garlatix.SurveyAssistant
{
    /// <summary>
    /// ビューモデルクラスです。
    /// </summary>
    public class MainWindowViewModel : ViewModel
    {
        //***********************************************************************
        // 内部変数
        //***********************************************************************
        /// <summary>ビュー</summary>
        private BaseView _view;
        /// <summary>SSIDリスト</summary>
        private UserControl _ssid;
        /// <summary>ステータスメッセージ</summary>
        private string _status;
        /// <summary>最新で描画したか</summary>
        private bool _update;

        //***********************************************************************
        // プロパティ
        //***********************************************************************
        /// <summary>
        /// コマンドを取得または設定します。
        /// </summary>
        public ICommand MenuSelected { get; set; }

        /// <summary>
        /// 更新コマンドを取得または設定します。
        /// </summary>
        public ICommand RefreshButton { get; set; }

        /// <summary>
        /// 更新中断コマンドを取得または設定します。
        /// </summary>
        public ICommand StopRefreshButton { get; set; }
        
        /// <summary>
        /// シングルグラフ表示モードです。
        /// </summary>
        public ToggleCommand GraphSingleButton { get; set; }
        
        /// <summary>
        /// 線グラフ表示モードです。
        /// </summary>
        public ToggleCommand GraphLineButton { get; set; }
        
        /// <summary>
        /// 3Dグラフ表示モードです。
        /// </summary>
        public ToggleCommand Graph3DButton { get; set; }
        
        /// <summary>
        /// マップ表示モードです。
        /// </summary>
        public ToggleCommand MapButton { get; set; }
        
        /// <summary>
        /// 2.4G帯表示モードです。
        /// </summary>
        public ToggleCommand Band24Button { get; set; }
        
        /// <summary>
        /// 5G帯表示モードです。
        /// </summary>
        public ToggleCommand Band50Button { get; set; }
        
        /// <summary>
        /// 表示切り替えボタンです。
        /// </summary>
        public ToggleCommand ViewModeButton { get; set; }
        
        /// <summary>
        /// 診断モードボタンです。
        /// </summary>
        public ToggleCommand DiagModeButton { get; set; }
        
        /// <summary>
        /// SSIDリスト表示ボタンです。
        /// </summary>
        public ToggleCommand SsidButton { get; set; }
        
        /// <summary>
        /// 監視モードボタンです。
        /// </summary>
        public ToggleCommand MonitorButton { get; set; }

        /// <summary>
        /// 更新終了コマンドを取得または設定します。
        /// </summary>
        public ICommand StopButton { get; set; }

        /// <summary>
        /// 設定コマンドを取得または設定します。
        /// </summary>
        public ICommand SettingButton { get; set; }

        /// <summary>
        /// ビューを取得または設定します。
        /// </summary>
        public BaseView View
        {
            get
            {
                return _view;
            }
            set
            {
                // Compares by reference, not Equals. Assigning the same view instance again does
                // nothing, while a different instance always notifies even if it would compare
                // equal.
                if (!ReferenceEquals(_view, value))
                {
                    // The field is written before notifying, so any handler that reads View during
                    // the notification sees the new value.
                    _view = value;
                    // The name is a literal string. Renaming the property without changing this
                    // string leaves listeners waiting on a name that no longer exists.
                    OnPropertyChanged("View");
                }
            }
        }

        /// <summary>
        /// SSIDリストビューを取得または設定します。
        /// </summary>
        public UserControl Ssid
        {
            get
            {
                return _ssid;
            }
            set
            {
                // Uses the same reference check as View: only a different UserControl instance
                // replaces the field and notifies.
                if (!ReferenceEquals(_ssid, value))
                {
                    _ssid = value;
                    OnPropertyChanged("Ssid");
                }
            }
        }

        /// <summary>
        /// ステータスメッセージを取得または設定します。
        /// </summary>
        public string StatusMessage
        {
            get
            {
                return _status;
            }
            set
            {
                // String inequality compares contents, so setting the same text twice, for example
                // "abc" then "abc", raises only one notification.
                if (_status != value)
                {
                    _status = value;
                    // As with the other setters, this literal must match the property name
                    // exactly.
                    OnPropertyChanged("StatusMessage");
                }
            }
        }

        /// <summary>
        /// 更新中フラグを取得または設定します。
        /// </summary>
        public bool DoUpdate
        {
            get
            {
                return _update;
            }
            set
            {
                // Going from false to true notifies once, and setting true again while already
                // true does nothing, so listeners see only real transitions.
                if (_update != value)
                {
                    _update = value;
                    OnPropertyChanged("DoUpdate");
                }
            }
        }
    }
}
