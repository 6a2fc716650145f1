using System.Collections.Generic;
using System.Linq;
using LogViewer.LogForm;

namespace LogViewer.Filter
{
    /// <summary>
    /// The column filters of one log (each LogFileInfo owns one, so the choices stay with their
    /// date). A row is shown when every filter passes it.
    /// </summary>
    public class FilterManager
    {
        public LevelFilter LevelFilter { get; private set; }
        public TimeStampFilter TimeStampFilter { get; private set; }
        public EventTypeFilter EventTypeFilter { get; private set; }
        public ModelFilter ModelFilter { get; private set; }
        public EthernetAddressFilter EthernetAddressFilter { get; private set; }
        public HostNameFilter HostNameFilter { get; private set; }
        public MessageFilter MessageFilter { get; private set; }
        public FileNameFilter FileNameFilter { get; private set; }

        public FilterManager()
        {
            LevelFilter = new LevelFilter();
            TimeStampFilter = new TimeStampFilter();
            EventTypeFilter = new EventTypeFilter();
            ModelFilter = new ModelFilter();
            EthernetAddressFilter = new EthernetAddressFilter();
            HostNameFilter = new HostNameFilter();
            MessageFilter = new MessageFilter();
            FileNameFilter = new FileNameFilter();
        }

        private IEnumerable<FilterBase> AllFilters
        {
            get
            {
                return new FilterBase[] { LevelFilter, TimeStampFilter, EventTypeFilter, ModelFilter,
                    EthernetAddressFilter, HostNameFilter, MessageFilter, FileNameFilter };
            }
        }

        /// <summary>
        /// Any filter of the main list's seven columns removes rows.
        /// </summary>
        public bool Filtering
        {
            get
            {
                return LevelFilter.Filtering || TimeStampFilter.Filtering || EventTypeFilter.Filtering
                    || ModelFilter.Filtering || EthernetAddressFilter.Filtering || HostNameFilter.Filtering
                    || MessageFilter.Filtering;
            }
        }

        /// <summary>
        /// As Filtering, plus the file name column of the detail search result.
        /// </summary>
        public bool Filtering_To_Grep
        {
            get { return Filtering || FileNameFilter.Filtering; }
        }

        public List<LogInfo> Filtering_Log(List<LogInfo> logs)
        {
            return Filter(logs, AllFilters);
        }

        /// <summary>
        /// The rows every other filter passes: the candidates a filter window offers.
        /// </summary>
        public List<LogInfo> Filtering_Log_WithoutMe(List<LogInfo> logs, FilterBase me)
        {
            return Filter(logs, AllFilters.Where(f => f != me));
        }

        /// <summary>
        /// Applies only the filters the detail search enabled.
        /// </summary>
        public List<LogInfo> Filtering_Log_ToDetailSearch(List<LogInfo> logs)
        {
            return Filter(logs, AllFilters.Where(f => f.Enabled));
        }

        public void ClearFilter()
        {
            foreach (FilterBase filter in AllFilters)
            {
                filter.Clear();
            }
        }

        private static List<LogInfo> Filter(List<LogInfo> logs, IEnumerable<FilterBase> filters)
        {
            if (logs == null) { return new List<LogInfo>(); }
            FilterBase[] active = filters.Where(f => f.Filtering).ToArray();
            return logs.Where(info => active.All(f => f.IsPass(info))).ToList();
        }
    }
}
