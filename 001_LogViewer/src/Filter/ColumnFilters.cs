using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace LogViewer.LogForm
{
    /// <summary>
    /// Level column: one item per level text, all levels listed from the start.
    /// </summary>
    public class LevelFilter : CheckListFilter
    {
        public LevelFilter()
        {
            // Level.None (shown as unknown) comes last.
            foreach (Level level in Enum.GetValues(typeof(Level)).Cast<Level>().OrderBy(l => l == Level.None))
            {
                LogInfo info = new LogInfo();
                info.Set_Level((int)level);
                SetCheckState(info.GetString_Level(), true);
            }
        }

        public override string GetText(LogInfo info)
        {
            return info.GetString_Level();
        }
    }

    /// <summary>
    /// Event type column: one item per event type text (success and failure of one kind share it).
    /// </summary>
    public class EventTypeFilter : CheckListFilter
    {
        public EventTypeFilter()
        {
            // EventNumber.None (shown as other) comes last.
            foreach (EventNumber number in Enum.GetValues(typeof(EventNumber)).Cast<EventNumber>().OrderBy(n => n == EventNumber.None))
            {
                if (number == EventNumber.NotExists) { continue; }
                LogInfo info = new LogInfo();
                info.EventType = number;
                SetCheckState(info.GetString_EventType(), true);
            }
        }

        public override string GetText(LogInfo info)
        {
            return info.GetString_EventType();
        }
    }

    public class ModelFilter : ValueListFilter
    {
        public override string GetText(LogInfo info)
        {
            return info.GetString_Model();
        }
    }

    public class EthernetAddressFilter : ValueListFilter
    {
        public override string GetText(LogInfo info)
        {
            return info.GetString_EthernetAddr();
        }
    }

    public class HostNameFilter : ValueListFilter
    {
        public override string GetText(LogInfo info)
        {
            return info.GetString_HostName();
        }
    }

    /// <summary>
    /// File name column of the detail search result.
    /// </summary>
    public class FileNameFilter : ValueListFilter
    {
        public override string GetText(LogInfo info)
        {
            return info.FileName;
        }
    }

    /// <summary>
    /// Message column: wildcard pattern (* and ?) over the whole message; empty filters nothing.
    /// </summary>
    public class MessageFilter : FilterBase
    {
        private string _text = "";
        private Regex _regex;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                _regex = (_text.Length == 0) ? null : Create_WildCard(_text);
            }
        }

        public override bool Filtering
        {
            get { return _regex != null; }
        }

        public override bool IsPass(LogInfo info)
        {
            return _regex == null || _regex.IsMatch(info.GetString_Message() ?? "");
        }

        public override void Clear()
        {
            Text = "";
        }
    }

    /// <summary>
    /// Time stamp column: rows from StartTime and up to EndTime (the whole second), each bound
    /// only while its Enable flag is set. Both times are kept even while unticked. They are local
    /// times, compared with the row's time as the list shows it (LogInfo.GetString_TimeStamp).
    /// </summary>
    public class TimeStampFilter : FilterBase
    {
        public bool EnableStartTime { get; set; }
        public DateTime StartTime { get; set; }
        public bool EnableEndTime { get; set; }
        public DateTime EndTime { get; set; }

        public override bool Filtering
        {
            get { return EnableStartTime || EnableEndTime; }
        }

        public override bool IsPass(LogInfo info)
        {
            DateTime time = info.TimeStamp.ToLocalTime();
            return (!EnableStartTime || time >= StartTime)
                && (!EnableEndTime || time < EndTime.AddSeconds(1));
        }

        public override void Clear()
        {
            EnableStartTime = false;
            EnableEndTime = false;
        }

        public void CopyFrom(TimeStampFilter other)
        {
            EnableStartTime = other.EnableStartTime;
            StartTime = other.StartTime;
            EnableEndTime = other.EnableEndTime;
            EndTime = other.EndTime;
        }
    }
}
