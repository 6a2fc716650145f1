namespace LogViewer
{
    /// <summary>
    /// Each failure code is its success code plus 64, for example IPSet_Success 1 and IPSet_Failed
    /// 65. Watch events start at 129 and application events at 193.
    /// </summary>
    public enum EventNumber
    {
        /// <summary>
        /// 0 marks no event and is the enum's default value.
        /// </summary>
        None    = 0,

        /// <summary>
        /// Marks an entry that holds no event, such as the list view's placeholder row. It lies
        /// outside the byte range a log file can give.
        /// </summary>
        NotExists = -1,

        /// <summary> ノードのIPアドレス設定を完了 </summary>
        IPSet_Success       = 1,

        /// <summary> ノードのIPアドレス設定を失敗 </summary>
        IPSet_Failed        = 65,

        /// <summary> ノード のDIO 設定ファイル書き込み(Configware)を完了 </summary>
        Config_Success      = 2,

        /// <summary> ノード のDIO 設定ファイル書き込み(Configware)を失敗 </summary>
        Config_Failed       = 66,

        /// <summary> ノード のDIO 初期値書き込み(Initialize)を完了 </summary>
        Initialize_Success  = 3,

        /// <summary> ノード のDIO 初期値書き込み(Initialize)を失敗 </summary>
        Initialize_Failed   = 67,

        /// <summary> ノード 再起動を完了 </summary>
        Restart_Success     = 4,

        /// <summary> ノード 再起動を失敗 </summary>
        Restart_Failed      = 68,

        /// <summary> ノード ファームウェア更新を完了 </summary>
        FWUp_Success        = 5,

        /// <summary> ノード ファームウェア更新を失敗 </summary>
        FWUp_Failed         = 69,

        /// <summary> ノード SyslogCoppy完了 </summary>
        GetSyslog_Success   = 6,

        /// <summary> ノード SyslogCoppy失敗 </summary>
        GetSyslog_Failed    = 70,

        /// <summary> ノード EMAILALERT送信完了 </summary>
        EmailAlert_Success  = 7,

        /// <summary> ノード EMAILALERT送信失敗 </summary>
        EmailAlert_Failed   = 71,


        /// <summary> Watch 開始 </summary>
        Watch_Start         = 129,

        /// <summary> Watch 終了 </summary>
        Watch_Stop          = 130,

        /// <summary> Watch 新規ノード発見 </summary>
        Find_NewNode        = 131,

        /// <summary> Watch ノードオンライン </summary>
        Node_Online         = 132,

        /// <summary> Watch ノードオフライン </summary>
        Node_Offline        = 133,

        /// <summary> Watch 初期値書き込み検出 </summary>
        Initialize_Detected = 134,

        /// <summary> Watch 設定ファイル書き込み検出 </summary>
        Config_Detected     = 135,

        /// <summary> Watch ファームウェア更新検出 </summary>
        FWUp_Detected       = 136,

        /// <summary> アプリケーション起動 </summary>
        Application_Start   = 193,

        /// <summary> アプリケーション終了 </summary>
        Application_Close   = 194,
        
        /// <summary> SYSLOG </summary>
        FirmwareSyslog      = 195
    }
}
