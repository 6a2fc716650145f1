namespace LogViewer
{
    /// <summary>
    /// Outcome of loading a log. Only Complete counts as success: callers show an error for every
    /// other value, and Reload_Display also removes the entry from the history tree.
    /// The members after None are numbered implicitly, Complete 1 to Error 4, so an inserted member
    /// renumbers those after it.
    /// </summary>
    public enum Result
    {
        None    = 0,
        Complete,
        /// <summary>
        /// Returned when neither the system log service nor the file gives any entries, even if the
        /// date itself is listed.
        /// </summary>
        FileNotExists, // 日付情報はあるが、ファイルデータなし
        /// <summary>
        /// Returned when the file exists but Check_FileHeader rejects its header. No entries are
        /// loaded and the current view is kept.
        /// </summary>
        InvalidFile,   // ロード可能だが、ファイルデータではない
        Error
    }
}
