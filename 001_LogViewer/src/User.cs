/*
 * None is 0, and History and TreeView follow implicitly as 1 and 2.
 */
namespace LogViewer
{
    public enum User
    {
        None    = 0,
        History,
        TreeView
    }
}
