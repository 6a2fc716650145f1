namespace LogViewer.Log
{
    /// <summary>
    /// エラーハンドラ
    /// </summary>
    public delegate void ErrorOccurredEventHandler();
}
