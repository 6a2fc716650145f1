/*
 * Numbered implicitly from Date 0 to File 3, so an inserted member renumbers later ones.
 */
namespace LogViewer
{
    public enum TreeIconNum
    {
        Date,
        Day,
        Files,
        File
    }   
}
