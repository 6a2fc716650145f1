namespace garlatix.SurveyAssistant.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("garlatix.SurveyAssistant.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   SurveyAssistant に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Application_Name {
            get {
                return ResourceManager.GetString("Application_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   追加 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Add {
            get {
                return ResourceManager.GetString("Button_Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   適用 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Apply {
            get {
                return ResourceManager.GetString("Button_Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャンセル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じる に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Delete {
            get {
                return ResourceManager.GetString("Button_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_OK {
            get {
                return ResourceManager.GetString("Button_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   参照... に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Reference {
            get {
                return ResourceManager.GetString("Button_Reference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   置換 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Replace {
            get {
                return ResourceManager.GetString("Button_Replace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再サーベイ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_ReSurvey {
            get {
                return ResourceManager.GetString("Button_ReSurvey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   実行 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Button_Run {
            get {
                return ResourceManager.GetString("Button_Run", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Skip に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Context_Menu_Channel_Hide {
            get {
                return ResourceManager.GetString("Context_Menu_Channel_Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Highlight に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Context_Menu_Channel_View {
            get {
                return ResourceManager.GetString("Context_Menu_Channel_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Skip に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Context_Menu_Hide {
            get {
                return ResourceManager.GetString("Context_Menu_Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Skip に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Context_Menu_SSID_Hide {
            get {
                return ResourceManager.GetString("Context_Menu_SSID_Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Highlight に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Context_Menu_SSID_View {
            get {
                return ResourceManager.GetString("Context_Menu_SSID_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Highlight に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Context_Menu_View {
            get {
                return ResourceManager.GetString("Context_Menu_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日時表示フォーマット (gg y 年 M 月 d 日 H:mm:ss) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Dialog_DateStringFormat {
            get {
                return ResourceManager.GetString("Dialog_DateStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示色の設定は40色より多くは表示されません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DisplaySettingDialog_Note {
            get {
                return ResourceManager.GetString("DisplaySettingDialog_Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DisplaySettingDialog_Title {
            get {
                return ResourceManager.GetString("DisplaySettingDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [デバイス名/IPアドレス]を登録済みの検索リストより削除します に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GraphSetDialog_ExistedDevice {
            get {
                return ResourceManager.GetString("GraphSetDialog_ExistedDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイント及び、監視対象機能付きデバイスの追加登録は最大6件まで登録が可能です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GraphSetDialog_Note {
            get {
                return ResourceManager.GetString("GraphSetDialog_Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [デバイス名/IPアドレス]がネットワーク上に存在しない に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GraphSetDialog_NotFound {
            get {
                return ResourceManager.GetString("GraphSetDialog_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   無効なホスト です。 [デバイス名/IPアドレス]の有効な値を指定してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GraphSetDialog_NotFound1 {
            get {
                return ResourceManager.GetString("GraphSetDialog_NotFound1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グラフ描画対象登録 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GraphSetDialog_Title {
            get {
                return ResourceManager.GetString("GraphSetDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   2.4G に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_24G {
            get {
                return ResourceManager.GetString("Label_24G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   5G に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_5G {
            get {
                return ResourceManager.GetString("Label_5G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BSSID に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_BSSID {
            get {
                return ResourceManager.GetString("Label_BSSID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   チャネル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_Channel {
            get {
                return ResourceManager.GetString("Label_Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Channel に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_ChannelNum {
            get {
                return ResourceManager.GetString("Label_ChannelNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   チャンネル幅 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_ChannelWidth {
            get {
                return ResourceManager.GetString("Label_ChannelWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   同一チャンネル上に次の件数以上のAPが存在する場合 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_ChCntAlert {
            get {
                return ResourceManager.GetString("Label_ChCntAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   同一チャンネル上に次の件数以上のAPが存在する場合 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_ChCntWarn {
            get {
                return ResourceManager.GetString("Label_ChCntWarn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   除外チャンネルリスト に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_ChList {
            get {
                return ResourceManager.GetString("Label_ChList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   色設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_ColorSetting {
            get {
                return ResourceManager.GetString("Label_ColorSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   120分 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_Common {
            get {
                return ResourceManager.GetString("Label_Common", resourceCulture);
            }
        }
        
        /// <summary>
        ///   共通設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_CommonSetting {
            get {
                return ResourceManager.GetString("Label_CommonSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DeviceName に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_DeviceName {
            get {
                return ResourceManager.GetString("Label_DeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   診断設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_DiagConfig {
            get {
                return ResourceManager.GetString("Label_DiagConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   診断 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_DiagMode {
            get {
                return ResourceManager.GetString("Label_DiagMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_DispMode {
            get {
                return ResourceManager.GetString("Label_DispMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EA に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_EA {
            get {
                return ResourceManager.GetString("Label_EA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ethernet アドレス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_EthernetAddress {
            get {
                return ResourceManager.GetString("Label_EthernetAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   描画モード に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_GraphMode {
            get {
                return ResourceManager.GetString("Label_GraphMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_Hour {
            get {
                return ResourceManager.GetString("Label_Hour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   情報表示モード に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_InfoMode {
            get {
                return ResourceManager.GetString("Label_InfoMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IPアドレス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_IPAddress {
            get {
                return ResourceManager.GetString("Label_IPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   機種名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_MachineType {
            get {
                return ResourceManager.GetString("Label_MachineType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップファイルパス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_MapName {
            get {
                return ResourceManager.GetString("Label_MapName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   分 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_Minute {
            get {
                return ResourceManager.GetString("Label_Minute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_Modified {
            get {
                return ResourceManager.GetString("Label_Modified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rssi に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_Rssi {
            get {
                return ResourceManager.GetString("Label_Rssi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_Search {
            get {
                return ResourceManager.GetString("Label_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SSID に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_SSID {
            get {
                return ResourceManager.GetString("Label_SSID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   参考 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_ViewConfig {
            get {
                return ResourceManager.GetString("Label_ViewConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   無線モード に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Label_WirelessMode {
            get {
                return ResourceManager.GetString("Label_WirelessMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップのタイトルを入力して下さい に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_AddNote {
            get {
                return ResourceManager.GetString("MapDialog_AddNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップ追加 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_AddTitle {
            get {
                return ResourceManager.GetString("MapDialog_AddTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   標準マップ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_DefaultSetting {
            get {
                return ResourceManager.GetString("MapDialog_DefaultSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップのタイトルを編集して下さい に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_EditNote {
            get {
                return ResourceManager.GetString("MapDialog_EditNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップ編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_EditTitle {
            get {
                return ResourceManager.GetString("MapDialog_EditTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   処理対象のマップ名と同一の名称が設定済みになっています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_Error_ConflictName {
            get {
                return ResourceManager.GetString("MapDialog_Error_ConflictName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルパス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_Error_InvalidPath {
            get {
                return ResourceManager.GetString("MapDialog_Error_InvalidPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップ名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_Name {
            get {
                return ResourceManager.GetString("MapDialog_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップ設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_Path {
            get {
                return ResourceManager.GetString("MapDialog_Path", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップファイル|*.bmp;*.jpg;*.png に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_Reference_Filter {
            get {
                return ResourceManager.GetString("MapDialog_Reference_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップファイルを選択して下さい に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapDialog_Reference_Title {
            get {
                return ResourceManager.GetString("MapDialog_Reference_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   確認 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapMode_Confirm {
            get {
                return ResourceManager.GetString("MapMode_Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   描画登録を解除しますか に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapMode_DeleteGraph {
            get {
                return ResourceManager.GetString("MapMode_DeleteGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップファイルを削除しますか に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapMode_DeleteMapfile {
            get {
                return ResourceManager.GetString("MapMode_DeleteMapfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーベイデータがありません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MapView_NoData {
            get {
                return ResourceManager.GetString("MapView_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Close {
            get {
                return ResourceManager.GetString("MenuBar_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   診断 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Diag {
            get {
                return ResourceManager.GetString("MenuBar_Diag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Display {
            get {
                return ResourceManager.GetString("MenuBar_Display", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_File {
            get {
                return ResourceManager.GetString("MenuBar_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ヘルプ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Help {
            get {
                return ResourceManager.GetString("MenuBar_Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Monitor {
            get {
                return ResourceManager.GetString("MenuBar_Monitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_MonitorSet {
            get {
                return ResourceManager.GetString("MenuBar_MonitorSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   参考設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Setting {
            get {
                return ResourceManager.GetString("MenuBar_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SSIDリスト に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_SsidList {
            get {
                return ResourceManager.GetString("MenuBar_SsidList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   更新終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Stop {
            get {
                return ResourceManager.GetString("MenuBar_Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   更新中断 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_StopUpdate {
            get {
                return ResourceManager.GetString("MenuBar_StopUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ツール に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Tools {
            get {
                return ResourceManager.GetString("MenuBar_Tools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   更新開始 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Update {
            get {
                return ResourceManager.GetString("MenuBar_Update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バージョン情報 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Version {
            get {
                return ResourceManager.GetString("MenuBar_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_View {
            get {
                return ResourceManager.GetString("MenuBar_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   2.4G帯 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_View24G {
            get {
                return ResourceManager.GetString("MenuBar_View24G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   3Dグラフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_View3D {
            get {
                return ResourceManager.GetString("MenuBar_View3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   5GHz帯 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_View5G {
            get {
                return ResourceManager.GetString("MenuBar_View5G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_ViewMap {
            get {
                return ResourceManager.GetString("MenuBar_ViewMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   線グラフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_ViewMulti {
            get {
                return ResourceManager.GetString("MenuBar_ViewMulti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   シングルグラフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_ViewSingle {
            get {
                return ResourceManager.GetString("MenuBar_ViewSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Web情報 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuBar_Web {
            get {
                return ResourceManager.GetString("MenuBar_Web", resourceCulture);
            }
        }
        
        /// <summary>
        ///   確認 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Message_Confirm {
            get {
                return ResourceManager.GetString("Message_Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現在設定されている監視の再設定を行いますか？ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Message_MonitorConfirm {
            get {
                return ResourceManager.GetString("Message_MonitorConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了日時 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_EndDate {
            get {
                return ResourceManager.GetString("MonitorDialog_EndDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視設定に失敗しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_Failed {
            get {
                return ResourceManager.GetString("MonitorDialog_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視間隔 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_Interval {
            get {
                return ResourceManager.GetString("MonitorDialog_Interval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視間隔 120分 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_LargeInterval {
            get {
                return ResourceManager.GetString("MonitorDialog_LargeInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   無線Device アドレス が選択されていません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_NoSelection {
            get {
                return ResourceManager.GetString("MonitorDialog_NoSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ※ 当日中に終了しない監視設定は行うことができません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_Note {
            get {
                return ResourceManager.GetString("MonitorDialog_Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   無線デバイスアドレスの選択を行って下さい に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_SelectDevice {
            get {
                return ResourceManager.GetString("MonitorDialog_SelectDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視間隔 が短すぎます に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_ShortageInterval {
            get {
                return ResourceManager.GetString("MonitorDialog_ShortageInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始日時 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_StartDate {
            get {
                return ResourceManager.GetString("MonitorDialog_StartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現在時刻よりも前の時刻が設定されています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_TimeBefore {
            get {
                return ResourceManager.GetString("MonitorDialog_TimeBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始時刻と終了時刻が逆になっています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_TimeError {
            get {
                return ResourceManager.GetString("MonitorDialog_TimeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorDialog_Title {
            get {
                return ResourceManager.GetString("MonitorDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   お知らせ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Notice_Finish {
            get {
                return ResourceManager.GetString("Notice_Finish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   动作するユニキャストブロードキャストがマルチキャストパケットのサーチパケットの送信が不可 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_BroadcastNote {
            get {
                return ResourceManager.GetString("OptionDialog_BroadcastNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Broadcastを使用する に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_BroadcastUse {
            get {
                return ResourceManager.GetString("OptionDialog_BroadcastUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   , に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_Comma {
            get {
                return ResourceManager.GetString("OptionDialog_Comma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   隣接チャンネル干渉 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagAdjacent {
            get {
                return ResourceManager.GetString("OptionDialog_DiagAdjacent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   2.4G隣接チャンネル干渉 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagAdjacent24 {
            get {
                return ResourceManager.GetString("OptionDialog_DiagAdjacent24", resourceCulture);
            }
        }
        
        /// <summary>
        ///   診断で確認する内容 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagConfig {
            get {
                return ResourceManager.GetString("OptionDialog_DiagConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   診断で確認するデバイスの種類 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagDevice {
            get {
                return ResourceManager.GetString("OptionDialog_DiagDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   拡張チャンネル干渉 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagExtendChannel {
            get {
                return ResourceManager.GetString("OptionDialog_DiagExtendChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   干渉一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagInterference {
            get {
                return ResourceManager.GetString("OptionDialog_DiagInterference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   自動判定する項目 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagOverlap {
            get {
                return ResourceManager.GetString("OptionDialog_DiagOverlap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   特定で確認するチャンネル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagSpecCh {
            get {
                return ResourceManager.GetString("OptionDialog_DiagSpecCh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閾値判定機能 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_DiagUseThreshold {
            get {
                return ResourceManager.GetString("OptionDialog_DiagUseThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   除外チャンネルリストが無効な値です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_InvalidChList {
            get {
                return ResourceManager.GetString("OptionDialog_InvalidChList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定可能な値は 0～4 です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_InvalidCount {
            get {
                return ResourceManager.GetString("OptionDialog_InvalidCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   警告閾値 と 異常閾値 は 0 以下の値を設定しないと編集することができません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_InvalidThresholds {
            get {
                return ResourceManager.GetString("OptionDialog_InvalidThresholds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アドレス! に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_SearchAddress {
            get {
                return ResourceManager.GetString("OptionDialog_SearchAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定したアドレスは使用できません(リストに存在します) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_SearchAddressExisted {
            get {
                return ResourceManager.GetString("OptionDialog_SearchAddressExisted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定したアドレスの形式が不正です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_SearchAddressInvalid {
            get {
                return ResourceManager.GetString("OptionDialog_SearchAddressInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リストアイテム数が、不正です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_SearchAddressOverflow {
            get {
                return ResourceManager.GetString("OptionDialog_SearchAddressOverflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リスト使用検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_SearchAddressUse {
            get {
                return ResourceManager.GetString("OptionDialog_SearchAddressUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ブロードキャスト(255.255.255.255) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_SerchAddressBroadcast {
            get {
                return ResourceManager.GetString("OptionDialog_SerchAddressBroadcast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   自デバイス情報を表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_ShowOwnInfo {
            get {
                return ResourceManager.GetString("OptionDialog_ShowOwnInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オプション設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_Title {
            get {
                return ResourceManager.GetString("OptionDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レコメンド設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_ViewConfig {
            get {
                return ResourceManager.GetString("OptionDialog_ViewConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   シングルグラフ描画設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialog_ViewPaintInside {
            get {
                return ResourceManager.GetString("OptionDialog_ViewPaintInside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択中のマップ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Single_ComboLabel {
            get {
                return ResourceManager.GetString("Single_ComboLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   でエラーが発生しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SmpService_Error {
            get {
                return ResourceManager.GetString("SmpService_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [検索したネットワーク上のデバイス 一覧] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_DeviceError {
            get {
                return ResourceManager.GetString("StatusMessage_DeviceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示データの更新を中断しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_Display {
            get {
                return ResourceManager.GetString("StatusMessage_Display", resourceCulture);
            }
        }
        
        /// <summary>
        ///     日時 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_History {
            get {
                return ResourceManager.GetString("StatusMessage_History", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視状態[開始日時 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_Monitoring {
            get {
                return ResourceManager.GetString("StatusMessage_Monitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択した帯域にはサーチデータが存在しませんでした に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_NoDataOnBand {
            get {
                return ResourceManager.GetString("StatusMessage_NoDataOnBand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示できるデバイスが存在しません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_NoDevices {
            get {
                return ResourceManager.GetString("StatusMessage_NoDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示対象データが存在しません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_NoDisplay {
            get {
                return ResourceManager.GetString("StatusMessage_NoDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   履歴がありません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_NoHistory {
            get {
                return ResourceManager.GetString("StatusMessage_NoHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [デバイス名/IPアドレス]のデバイスが
        ///
        ///ネットワーク上に見つかりませんでした に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_NotFound {
            get {
                return ResourceManager.GetString("StatusMessage_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視データがありませんでした に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_NotGetSacnData {
            get {
                return ResourceManager.GetString("StatusMessage_NotGetSacnData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定された監視設定に対するサーベイデータを取得できませんでした に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_NotGetSacnData1 {
            get {
                return ResourceManager.GetString("StatusMessage_NotGetSacnData1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視設定はありません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_NotMonitor {
            get {
                return ResourceManager.GetString("StatusMessage_NotMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [デバイス名/IPアドレス]のデバイスは、
        ///
        ///ネットワーク上に1台のみ見つかりました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_OnlyFound {
            get {
                return ResourceManager.GetString("StatusMessage_OnlyFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   更新中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_Refreshing {
            get {
                return ResourceManager.GetString("StatusMessage_Refreshing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーベイ × 指定された検索方法が不正な状態です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_ScanDate {
            get {
                return ResourceManager.GetString("StatusMessage_ScanDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーチパラメータの受信に失敗した可能性があるか、サポートしていないチャネルの使用が検出されました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_UnSupportCh {
            get {
                return ResourceManager.GetString("StatusMessage_UnSupportCh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ｢WLANを無効にする｣の機能は、AC内蔵機種、APのSTモード、IRM-ct機種では、セットを中断しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StatusMessage_WirelessOff {
            get {
                return ResourceManager.GetString("StatusMessage_WirelessOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   2.4G帯 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_24G {
            get {
                return ResourceManager.GetString("ToolTip_24G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   3Dグラフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_3D {
            get {
                return ResourceManager.GetString("ToolTip_3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   5GHz帯 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_5G {
            get {
                return ResourceManager.GetString("ToolTip_5G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グラフ追加 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_AddGraph {
            get {
                return ResourceManager.GetString("ToolTip_AddGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップを追加 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_AddMap {
            get {
                return ResourceManager.GetString("ToolTip_AddMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   前へ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Back {
            get {
                return ResourceManager.GetString("ToolTip_Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   , に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Comma {
            get {
                return ResourceManager.GetString("ToolTip_Comma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップを削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_DeleteMap {
            get {
                return ResourceManager.GetString("ToolTip_DeleteMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   デバイスリスト に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Device {
            get {
                return ResourceManager.GetString("ToolTip_Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   デバイスリストを更新 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_DevRefresh {
            get {
                return ResourceManager.GetString("ToolTip_DevRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   診断対象をクリア に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Diag {
            get {
                return ResourceManager.GetString("ToolTip_Diag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップ設定を編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_EditMap {
            get {
                return ResourceManager.GetString("ToolTip_EditMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   デバイスツリーを展開/縮小 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Expand {
            get {
                return ResourceManager.GetString("ToolTip_Expand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次へ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Front {
            get {
                return ResourceManager.GetString("ToolTip_Front", resourceCulture);
            }
        }
        
        /// <summary>
        ///   描画解除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_GraphDel {
            get {
                return ResourceManager.GetString("ToolTip_GraphDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   描画位置変更を開始 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_GraphEdit {
            get {
                return ResourceManager.GetString("ToolTip_GraphEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   描画位置変更を終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_GraphEditEnd {
            get {
                return ResourceManager.GetString("ToolTip_GraphEditEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   拡張 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_GraphExp {
            get {
                return ResourceManager.GetString("ToolTip_GraphExp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   縮小 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_GraphRed {
            get {
                return ResourceManager.GetString("ToolTip_GraphRed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グラフ再表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_GraphRefresh {
            get {
                return ResourceManager.GetString("ToolTip_GraphRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マップ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Map {
            get {
                return ResourceManager.GetString("ToolTip_Map", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Monitor {
            get {
                return ResourceManager.GetString("ToolTip_Monitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   線グラフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Multi {
            get {
                return ResourceManager.GetString("ToolTip_Multi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Next {
            get {
                return ResourceManager.GetString("ToolTip_Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オプション設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Option {
            get {
                return ResourceManager.GetString("ToolTip_Option", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プレビュー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Preview {
            get {
                return ResourceManager.GetString("ToolTip_Preview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視データ削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Reduction {
            get {
                return ResourceManager.GetString("ToolTip_Reduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最新の情報を更新 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Refresh {
            get {
                return ResourceManager.GetString("ToolTip_Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   シングルグラフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Single {
            get {
                return ResourceManager.GetString("ToolTip_Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SSIDリスト に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Ssid {
            get {
                return ResourceManager.GetString("ToolTip_Ssid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_Stop {
            get {
                return ResourceManager.GetString("ToolTip_Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   更新中断 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_StopUpdate {
            get {
                return ResourceManager.GetString("ToolTip_StopUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_View {
            get {
                return ResourceManager.GetString("ToolTip_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グラフ表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolTip_ViewGraph {
            get {
                return ResourceManager.GetString("ToolTip_ViewGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SurveyAssistantは現在シリアル機種をサポートしていません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Version_Reserved {
            get {
                return ResourceManager.GetString("Version_Reserved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SurveyAssistant に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Version_Title {
            get {
                return ResourceManager.GetString("Version_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   製品情報ページの URL を表すローカライズされた文字列を検索します。
        /// </summary>
        public static string Web_URL {
            get {
                return ResourceManager.GetString("Web_URL", resourceCulture);
            }
        }
    }
}
