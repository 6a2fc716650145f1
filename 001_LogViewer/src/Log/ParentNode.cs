namespace LogViewer.Log
{
    /// <summary>
    /// 親ノード
    /// </summary>
    public enum ParentNode
    {
        /// <summary>
        /// None is 0 and so the default value.
        /// </summary>
        None,
        Date,
        File
    }
}
