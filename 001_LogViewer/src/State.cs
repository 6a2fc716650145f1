/*
 * Three values, with None at 0 and True and False after it.
 */
namespace LogViewer
{
    public enum State
    {
        None    = 0,
        True    = 1,
        False   = 2
    }
}
