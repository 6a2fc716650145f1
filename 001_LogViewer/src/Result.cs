namespace LogViewer
{
    /// <summary>
    /// The members after None are numbered implicitly, Complete 1 to Error 4, so an inserted member
    /// renumbers those after it.
    /// </summary>
    public enum Result
    {
        None    = 0,
        Complete,
        FileNotExists,
        InvalidFile,
        Error
    }
}
