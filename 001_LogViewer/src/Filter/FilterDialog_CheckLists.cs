using System.Collections.Generic;
using System.Drawing;
using LogViewer.LogForm;

namespace LogViewer.Filter
{
    /// <summary>
    /// Level column: every level as a check list.
    /// </summary>
    public class FilterDialog_Level : FilterBaseDialog
    {
        public FilterDialog_Level(List<LogInfo> candidates, LevelFilter filter, Point location, Size headerSize)
            : base(location, headerSize)
        {
            Create_CheckList(candidates, filter, false);
        }
    }

    /// <summary>
    /// Event type column: every event type as a check list.
    /// </summary>
    public class FilterDialog_EventType : FilterBaseDialog
    {
        public FilterDialog_EventType(List<LogInfo> candidates, EventTypeFilter filter, Point location, Size headerSize)
            : base(location, headerSize)
        {
            Create_CheckList(candidates, filter, false);
        }
    }

    /// <summary>
    /// Model column: the models of the candidate rows.
    /// </summary>
    public class FilterDialog_Model : FilterBaseDialog
    {
        public FilterDialog_Model(List<LogInfo> candidates, ModelFilter filter, Point location, Size headerSize)
            : base(location, headerSize)
        {
            Create_CheckList(candidates, filter, true);
        }
    }

    /// <summary>
    /// Ethernet address column: the addresses of the candidate rows.
    /// </summary>
    public class FilterDialog_EthernetAddr : FilterBaseDialog
    {
        public FilterDialog_EthernetAddr(List<LogInfo> candidates, EthernetAddressFilter filter, Point location, Size headerSize)
            : base(location, headerSize)
        {
            Create_CheckList(candidates, filter, true);
        }
    }

    /// <summary>
    /// Host name column: the host names of the candidate rows.
    /// </summary>
    public class FilterDialog_HostName : FilterBaseDialog
    {
        public FilterDialog_HostName(List<LogInfo> candidates, HostNameFilter filter, Point location, Size headerSize)
            : base(location, headerSize)
        {
            Create_CheckList(candidates, filter, true);
        }
    }

    /// <summary>
    /// File name column of the detail search result: the files of the candidate rows.
    /// </summary>
    public class FilterDialog_Filename : FilterBaseDialog
    {
        public FilterDialog_Filename(List<LogInfo> candidates, FileNameFilter filter, Point location, Size headerSize)
            : base(location, headerSize)
        {
            Create_CheckList(candidates, filter, true);
        }
    }
}
