namespace LogViewer.Properties {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して ResGen
    // を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LogViewer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource lookup に対する
        ///   CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Logviewer すべてのファイルに対するルックアップ システム文字列。
        /// </summary>
        internal static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   AtomLogo に類似した System.Drawing.Icon のルックアップを行います。
        /// </summary>
        internal static global::System.Drawing.Icon AtomLogo {
            get {
                object obj = ResourceManager.GetObject("AtomLogo", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ethernet Address に類似したルックアップ文字列。
        /// </summary>
        internal static string Column_EthernetAddr {
            get {
                return ResourceManager.GetString("Column_EthernetAddr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Event Type に類似したルックアップ文字列。
        /// </summary>
        internal static string Column_EventType {
            get {
                return ResourceManager.GetString("Column_EventType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File Name に類似したルックアップ文字列。
        /// </summary>
        internal static string Column_FileName {
            get {
                return ResourceManager.GetString("Column_FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Host Name に類似したルックアップ文字列。
        /// </summary>
        internal static string Column_HostName {
            get {
                return ResourceManager.GetString("Column_HostName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Level に類似したルックアップ文字列。
        /// </summary>
        internal static string Column_Level {
            get {
                return ResourceManager.GetString("Column_Level", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Message に類似したルックアップ文字列。
        /// </summary>
        internal static string Column_Message {
            get {
                return ResourceManager.GetString("Column_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Model Number に類似したルックアップ文字列。
        /// </summary>
        internal static string Column_Model {
            get {
                return ResourceManager.GetString("Column_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Time Stamp に類似したルックアップ文字列。
        /// </summary>
        internal static string Column_TimeStamp {
            get {
                return ResourceManager.GetString("Column_TimeStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Company に類似した System.Drawing.Icon のルックアップを行います。
        /// </summary>
        internal static global::System.Drawing.Icon Company {
            get {
                object obj = ResourceManager.GetObject("Company", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Company1 に類似した System.Drawing.Bitmap のルックアップを行います。
        /// </summary>
        internal static global::System.Drawing.Bitmap Company1 {
            get {
                object obj = ResourceManager.GetObject("Company1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   {0},{1},{2},{3},{4},{5},{6} に類似したルックアップ文字列。
        /// </summary>
        internal static string CSV_Header {
            get {
                return ResourceManager.GetString("CSV_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   syslog{0}.log に類似したルックアップ文字列。
        /// </summary>
        internal static string DefaultSaveFileName_AML {
            get {
                return ResourceManager.GetString("DefaultSaveFileName_AML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   syslog{0}.alog に類似したルックアップ文字列。
        /// </summary>
        internal static string DefaultSaveFileName_AMLX {
            get {
                return ResourceManager.GetString("DefaultSaveFileName_AMLX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   syslog{0}.csv に類似したルックアップ文字列。
        /// </summary>
        internal static string DefaultSaveFileName_CSV {
            get {
                return ResourceManager.GetString("DefaultSaveFileName_CSV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DaldalinLogo に類似した System.Drawing.Icon のルックアップを行います。
        /// </summary>
        internal static global::System.Drawing.Icon DaldalinLogo {
            get {
                object obj = ResourceManager.GetObject("DaldalinLogo", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Error に類似した System.Drawing.Bitmap のルックアップを行います。
        /// </summary>
        internal static global::System.Drawing.Bitmap Error {
            get {
                object obj = ResourceManager.GetObject("Error", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   {0} アプリケーションを終了しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Application_Close {
            get {
                return ResourceManager.GetString("EventM_Application_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} アプリケーションを開始しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Application_Start {
            get {
                return ResourceManager.GetString("EventM_Application_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} アプリケーションを終了しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_AWS_Application_Close {
            get {
                return ResourceManager.GetString("EventM_AWS_Application_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} アプリケーションを開始しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_AWS_Application_Start {
            get {
                return ResourceManager.GetString("EventM_AWS_Application_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントの設定変更を検出しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Config_Detected {
            get {
                return ResourceManager.GetString("EventM_Config_Detected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントの設定変更に失敗しました(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Config_Failed {
            get {
                return ResourceManager.GetString("EventM_Config_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントの設定変更を完了しました(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Config_Success {
            get {
                return ResourceManager.GetString("EventM_Config_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラートメール送信に失敗しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_EmailAlertFailed {
            get {
                return ResourceManager.GetString("EventM_EmailAlertFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラートメールを送信しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_EmailAlertSuccess {
            get {
                return ResourceManager.GetString("EventM_EmailAlertSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   新規にアクセスポイントが見つかりました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Find_NewNode {
            get {
                return ResourceManager.GetString("EventM_Find_NewNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} アプリケーションを終了しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_FWAS_Application_Close {
            get {
                return ResourceManager.GetString("EventM_FWAS_Application_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} アプリケーションを開始しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_FWAS_Application_Start {
            get {
                return ResourceManager.GetString("EventM_FWAS_Application_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントのバージョンアップを検出しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_FWUp_Detected {
            get {
                return ResourceManager.GetString("EventM_FWUp_Detected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントのバージョンアップに失敗しました(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_FWUp_Failed {
            get {
                return ResourceManager.GetString("EventM_FWUp_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントのバージョンアップを完了しました(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_FWUp_Success {
            get {
                return ResourceManager.GetString("EventM_FWUp_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントより syslog を取得できませんでした に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_GetSyslog_Failed {
            get {
                return ResourceManager.GetString("EventM_GetSyslog_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントより syslog を取得しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_GetSyslog_Success {
            get {
                return ResourceManager.GetString("EventM_GetSyslog_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントの初期化に失敗しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Init_Failed {
            get {
                return ResourceManager.GetString("EventM_Init_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントを初期化しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Init_Success {
            get {
                return ResourceManager.GetString("EventM_Init_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントが管理者パスワードを受付ませんでした(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Initialize_Detected {
            get {
                return ResourceManager.GetString("EventM_Initialize_Detected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントの管理者パスワードの要求に失敗しました(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_IPSet_Failed {
            get {
                return ResourceManager.GetString("EventM_IPSet_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントの管理者パスワードの要求を完了しました(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_IPSet_Success {
            get {
                return ResourceManager.GetString("EventM_IPSet_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} アプリケーションを終了しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_LSL_Application_Close {
            get {
                return ResourceManager.GetString("EventM_LSL_Application_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} アプリケーションを開始しました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_LSL_Application_Start {
            get {
                return ResourceManager.GetString("EventM_LSL_Application_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントがオフラインになりました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Node_Offline {
            get {
                return ResourceManager.GetString("EventM_Node_Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントがオンラインになりました に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Node_Online {
            get {
                return ResourceManager.GetString("EventM_Node_Online", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントの再起動に失敗しました(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Restart_Failed {
            get {
                return ResourceManager.GetString("EventM_Restart_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスポイントの再起動を完了しました(機器より syslog 取得) に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Restart_Success {
            get {
                return ResourceManager.GetString("EventM_Restart_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索対象アドレスの取得を開始します に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Watch_Start {
            get {
                return ResourceManager.GetString("EventM_Watch_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索対象アドレスの取得を停止します に類似したルックアップ文字列。
        /// </summary>
        internal static string EventM_Watch_Stop {
            get {
                return ResourceManager.GetString("EventM_Watch_Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーション終了 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_ApplicationClose {
            get {
                return ResourceManager.GetString("EventT_ApplicationClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーション開始 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_ApplicationStart {
            get {
                return ResourceManager.GetString("EventT_ApplicationStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   設定変更 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_Config {
            get {
                return ResourceManager.GetString("EventT_Config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラートメール に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_EmailAlert {
            get {
                return ResourceManager.GetString("EventT_EmailAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   syslog に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_FirmwareSyslog {
            get {
                return ResourceManager.GetString("EventT_FirmwareSyslog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   新規検出 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_Found {
            get {
                return ResourceManager.GetString("EventT_Found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バージョンアップ に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_FWUp {
            get {
                return ResourceManager.GetString("EventT_FWUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   syslog 取得 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_GetSyslog {
            get {
                return ResourceManager.GetString("EventT_GetSyslog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   初期化 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_Initialize {
            get {
                return ResourceManager.GetString("EventT_Initialize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パスワード要求 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_IPSet {
            get {
                return ResourceManager.GetString("EventT_IPSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オフライン に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_Lost {
            get {
                return ResourceManager.GetString("EventT_Lost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   その他 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_Other {
            get {
                return ResourceManager.GetString("EventT_Other", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オンライン に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_ReFound {
            get {
                return ResourceManager.GetString("EventT_ReFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再起動 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_Restart {
            get {
                return ResourceManager.GetString("EventT_Restart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視開始 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_WatchStart {
            get {
                return ResourceManager.GetString("EventT_WatchStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   監視停止 に類似したルックアップ文字列。
        /// </summary>
        internal static string EventT_WatchStop {
            get {
                return ResourceManager.GetString("EventT_WatchStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CSV File(*.csv)|*.csv に類似したルックアップ文字列。
        /// </summary>
        internal static string Ext_CSV {
            get {
                return ResourceManager.GetString("Ext_CSV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LogViewer File(*.log)|*.log に類似したルックアップ文字列。
        /// </summary>
        internal static string Ext_LogViewer {
            get {
                return ResourceManager.GetString("Ext_LogViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LogViewer Files(*.alog; *.log) |*.alog;*.log に類似したルックアップ文字列。
        /// </summary>
        internal static string Ext_LogViewerAll {
            get {
                return ResourceManager.GetString("Ext_LogViewerAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LogViewer File(*.alog)|*.alog に類似したルックアップ文字列。
        /// </summary>
        internal static string Ext_LogViewerEx {
            get {
                return ResourceManager.GetString("Ext_LogViewerEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   設定されていない に類似したルックアップ文字列。
        /// </summary>
        internal static string HeaderDateTime_Null {
            get {
                return ResourceManager.GetString("HeaderDateTime_Null", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Information に類似した System.Drawing.Bitmap のルックアップを行います。
        /// </summary>
        internal static global::System.Drawing.Bitmap Information {
            get {
                object obj = ResourceManager.GetObject("Information", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   IxtelinLogo に類似した System.Drawing.Icon のルックアップを行います。
        /// </summary>
        internal static global::System.Drawing.Icon IxtelinLogo {
            get {
                object obj = ResourceManager.GetObject("IxtelinLogo", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   エラー に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_Error {
            get {
                return ResourceManager.GetString("Level_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   情報 に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_Information {
            get {
                return ResourceManager.GetString("Level_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラート に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_SyslogAlert {
            get {
                return ResourceManager.GetString("Level_SyslogAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   クリティカル に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_SyslogCritical {
            get {
                return ResourceManager.GetString("Level_SyslogCritical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   デバック に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_SyslogDebug {
            get {
                return ResourceManager.GetString("Level_SyslogDebug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   緊急事態 に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_SyslogEmergency {
            get {
                return ResourceManager.GetString("Level_SyslogEmergency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラー に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_SyslogError {
            get {
                return ResourceManager.GetString("Level_SyslogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   情報 に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_SyslogInformation {
            get {
                return ResourceManager.GetString("Level_SyslogInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   通知 に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_SyslogNotice {
            get {
                return ResourceManager.GetString("Level_SyslogNotice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   警告 に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_SyslogWarning {
            get {
                return ResourceManager.GetString("Level_SyslogWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   警告 に類似したルックアップ文字列。
        /// </summary>
        internal static string Level_Warning {
            get {
                return ResourceManager.GetString("Level_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   .log に類似したルックアップ文字列。
        /// </summary>
        internal static string LogFile_Extension {
            get {
                return ResourceManager.GetString("LogFile_Extension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Internet Access Point syslog Browser - {0} に類似したルックアップ文字列。
        /// </summary>
        internal static string MainForm_Title {
            get {
                return ResourceManager.GetString("MainForm_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Internet Access Point syslog Browser - {0} - {1} に類似したルックアップ文字列。
        /// </summary>
        internal static string MainForm_Title_WithFileName {
            get {
                return ResourceManager.GetString("MainForm_Title_WithFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   詳細ログの上限に達しました に類似したルックアップ文字列。
        /// </summary>
        internal static string Msg_DetailLogOver {
            get {
                return ResourceManager.GetString("Msg_DetailLogOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルの出力に失敗しました に類似したルックアップ文字列。
        /// </summary>
        internal static string Msg_ExportFailed {
            get {
                return ResourceManager.GetString("Msg_ExportFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルを出力しました に類似したルックアップ文字列。
        /// </summary>
        internal static string Msg_ExportSuccess {
            get {
                return ResourceManager.GetString("Msg_ExportSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定されたファイルが存在しません に類似したルックアップ文字列。
        /// </summary>
        internal static string Msg_FileNotExists {
            get {
                return ResourceManager.GetString("Msg_FileNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}
        ///ファイルは表示に失敗した履歴から削除されました に類似したルックアップ文字列。
        /// </summary>
        internal static string Msg_FileNotExists_History {
            get {
                return ResourceManager.GetString("Msg_FileNotExists_History", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定されたファイルは汎用 syslog サーバ用のログファイルです に類似したルックアップ文字列。
        /// </summary>
        internal static string Msg_InvaildFile {
            get {
                return ResourceManager.GetString("Msg_InvaildFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}
        ///ファイルは汎用 syslog サーバ用のログファイルのため、履歴から削除されました に類似したルックアップ文字列。
        /// </summary>
        internal static string Msg_InvaildFile_History {
            get {
                return ResourceManager.GetString("Msg_InvaildFile_History", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルの読み込みに失敗しました に類似したルックアップ文字列。
        /// </summary>
        internal static string Msg_ReadFileFailed {
            get {
                return ResourceManager.GetString("Msg_ReadFileFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No Setting に類似したルックアップ文字列。
        /// </summary>
        internal static string NullSetting {
            get {
                return ResourceManager.GetString("NullSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SearchResult に類似したルックアップ文字列。
        /// </summary>
        internal static string SearchResult {
            get {
                return ResourceManager.GetString("SearchResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} 件の表示中 に類似したルックアップ文字列。
        /// </summary>
        internal static string StatusBar_Text_Default {
            get {
                return ResourceManager.GetString("StatusBar_Text_Default", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {1}/{0} のフィルタリング中 に類似したルックアップ文字列。
        /// </summary>
        internal static string StatusBar_Text_Filtering {
            get {
                return ResourceManager.GetString("StatusBar_Text_Filtering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付 に類似したルックアップ文字列。
        /// </summary>
        internal static string TreeView_Date {
            get {
                return ResourceManager.GetString("TreeView_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル名 に類似したルックアップ文字列。
        /// </summary>
        internal static string TreeView_File {
            get {
                return ResourceManager.GetString("TreeView_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不明 に類似したルックアップ文字列。
        /// </summary>
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Warining に類似した System.Drawing.Bitmap のルックアップを行います。
        /// </summary>
        internal static global::System.Drawing.Bitmap Warining {
            get {
                object obj = ResourceManager.GetObject("Warining", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   wildcard character:*, ? に類似したルックアップ文字列。
        /// </summary>
        internal static string WildCard {
            get {
                return ResourceManager.GetString("WildCard", resourceCulture);
            }
        }
    }
}
