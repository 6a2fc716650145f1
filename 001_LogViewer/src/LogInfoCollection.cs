using System.Collections.Generic;
using LogViewer.Log;

namespace LogViewer
{
    /// <summary>
    /// A loaded log: the file it came from and its rows. A new collection holds an empty
    /// LogFileInfo (no date, so nothing counts as loaded) and an empty list.
    /// </summary>
    public class LogInfoCollection
    {
        public LogFileInfo LogFile { get; set; }
        public List<LogInfo> LogInfoList { get; set; }

        public LogInfoCollection()
        {
            LogFile = new LogFileInfo();
            LogInfoList = new List<LogInfo>();
        }

        /// <summary>
        /// A new list of the same rows, so that filtering and sorting never change this one.
        /// </summary>
        public List<LogInfo> Clone_LogInfoList()
        {
            return Get_CloneLogList(LogInfoList);
        }

        /// <summary>
        /// A new list of the rows of list; null gives an empty list.
        /// </summary>
        public static List<LogInfo> Get_CloneLogList(List<LogInfo> list)
        {
            return (list == null) ? new List<LogInfo>() : new List<LogInfo>(list);
        }
    }
}
