using System;
using System.Globalization;
using LogViewer.Properties;

namespace LogViewer
{
    /// <summary>
    /// One row of a log: an event of a log file or a syslog record of the service. The GetString_*
    /// methods give the text of each list column; sorting, filters and export use the same text.
    /// </summary>
    public class LogInfo
    {
        /// <summary>syslog PRI (facility * 8 + severity); a field because the parser fills it by out</summary>
        public ushort Pri;

        /// <summary>syslog date text, "Mon DD HH:MM:SS"</summary>
        public string SyslogDate { get; set; }
        public string HostName { get; set; }
        /// <summary>syslog tag, e.g. "dcctrld:"</summary>
        public string Tag { get; set; }
        public byte[] HostId { get; set; }
        /// <summary>"XX:XX:XX:XX:XX:XX", or Resources.NullSetting for events without a device</summary>
        public string EthernetAddress { get; set; }
        public string Model { get; set; }
        /// <summary>syslog message text (AMELX and service rows only)</summary>
        public string Content { get; set; }
        public uint IpAddress { get; set; }
        /// <summary>
        /// Seconds since 1970 as written by the server, i.e. UTC. File rows have Kind Unspecified,
        /// service rows Kind Utc; both are shown as local time.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        public EventNumber EventType { get; set; }
        /// <summary>LogFileInfo.Name of the source, e.g. "2024/03/05"</summary>
        public string FileName { get; set; }
        public Level Level { get; private set; }

        /// <summary>
        /// A new entry holds no event (NotExists), so a list shows its cells blank.
        /// </summary>
        public LogInfo()
        {
            SyslogDate = HostName = Tag = EthernetAddress = Model = Content = FileName = string.Empty;
            EventType = EventNumber.NotExists;
            Level = Level.None;
        }

        /// <summary>
        /// A number that is no Level gives Level.None.
        /// </summary>
        public void Set_Level(int level)
        {
            Level = Enum.IsDefined(typeof(Level), level) ? (Level)level : Level.None;
        }

        /// <summary>
        /// An event number the enum doesn't name gives EventNumber.None (shown as "other").
        /// </summary>
        public void Set_EventType(int eventNumber)
        {
            EventType = (eventNumber >= 0 && Enum.IsDefined(typeof(EventNumber), eventNumber)) ? (EventNumber)eventNumber : EventNumber.None;
        }

        public string GetString_Level()
        {
            switch (Level)
            {
                case Level.Error:               return Resources.Level_Error;
                case Level.Warning:             return Resources.Level_Warning;
                case Level.Information:         return Resources.Level_Information;
                case Level.SyslogEmergency:     return Resources.Level_SyslogEmergency;
                case Level.SyslogAlert:         return Resources.Level_SyslogAlert;
                case Level.SyslogCritical:      return Resources.Level_SyslogCritical;
                case Level.SyslogError:         return Resources.Level_SyslogError;
                case Level.SyslogWarning:       return Resources.Level_SyslogWarning;
                case Level.SyslogNotice:        return Resources.Level_SyslogNotice;
                case Level.SyslogInformation:   return Resources.Level_SyslogInformation;
                case Level.SyslogDebug:         return Resources.Level_SyslogDebug;
                default:                        return Resources.Unknown;
            }
        }

        public string GetString_TimeStamp()
        {
            return TimeStamp.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string GetString_EventType()
        {
            switch (EventType)
            {
                case EventNumber.IPSet_Success:
                case EventNumber.IPSet_Failed:          return Resources.EventT_IPSet;
                case EventNumber.Config_Success:
                case EventNumber.Config_Failed:
                case EventNumber.Config_Detected:       return Resources.EventT_Config;
                case EventNumber.Initialize_Success:
                case EventNumber.Initialize_Failed:
                case EventNumber.Initialize_Detected:   return Resources.EventT_Initialize;
                case EventNumber.Restart_Success:
                case EventNumber.Restart_Failed:        return Resources.EventT_Restart;
                case EventNumber.FWUp_Success:
                case EventNumber.FWUp_Failed:
                case EventNumber.FWUp_Detected:         return Resources.EventT_FWUp;
                case EventNumber.GetSyslog_Success:
                case EventNumber.GetSyslog_Failed:      return Resources.EventT_GetSyslog;
                case EventNumber.EmailAlert_Success:
                case EventNumber.EmailAlert_Failed:     return Resources.EventT_EmailAlert;
                case EventNumber.Watch_Start:           return Resources.EventT_WatchStart;
                case EventNumber.Watch_Stop:            return Resources.EventT_WatchStop;
                case EventNumber.Find_NewNode:          return Resources.EventT_Found;
                case EventNumber.Node_Online:           return Resources.EventT_ReFound;
                case EventNumber.Node_Offline:          return Resources.EventT_Lost;
                case EventNumber.Application_Start:     return Resources.EventT_ApplicationStart;
                case EventNumber.Application_Close:     return Resources.EventT_ApplicationClose;
                case EventNumber.FirmwareSyslog:        return Resources.EventT_FirmwareSyslog;
                default:                                return Resources.EventT_Other;
            }
        }

        public string GetString_Model()
        {
            return Model ?? string.Empty;
        }

        public string GetString_EthernetAddr()
        {
            return EthernetAddress ?? string.Empty;
        }

        public string GetString_HostName()
        {
            return HostName ?? string.Empty;
        }

        /// <summary>
        /// The fixed text of the event; a syslog record shows its tag and message.
        /// </summary>
        public string GetString_Message()
        {
            switch (EventType)
            {
                case EventNumber.IPSet_Success:         return Resources.EventM_IPSet_Success;
                case EventNumber.IPSet_Failed:          return Resources.EventM_IPSet_Failed;
                case EventNumber.Config_Success:        return Resources.EventM_Config_Success;
                case EventNumber.Config_Failed:         return Resources.EventM_Config_Failed;
                case EventNumber.Config_Detected:       return Resources.EventM_Config_Detected;
                case EventNumber.Initialize_Success:    return Resources.EventM_Init_Success;
                case EventNumber.Initialize_Failed:     return Resources.EventM_Init_Failed;
                case EventNumber.Initialize_Detected:   return Resources.EventM_Initialize_Detected;
                case EventNumber.Restart_Success:       return Resources.EventM_Restart_Success;
                case EventNumber.Restart_Failed:        return Resources.EventM_Restart_Failed;
                case EventNumber.FWUp_Success:          return Resources.EventM_FWUp_Success;
                case EventNumber.FWUp_Failed:           return Resources.EventM_FWUp_Failed;
                case EventNumber.FWUp_Detected:         return Resources.EventM_FWUp_Detected;
                case EventNumber.GetSyslog_Success:     return Resources.EventM_GetSyslog_Success;
                case EventNumber.GetSyslog_Failed:      return Resources.EventM_GetSyslog_Failed;
                case EventNumber.EmailAlert_Success:    return Resources.EventM_EmailAlertSuccess;
                case EventNumber.EmailAlert_Failed:     return Resources.EventM_EmailAlertFailed;
                case EventNumber.Watch_Start:           return Resources.EventM_Watch_Start;
                case EventNumber.Watch_Stop:            return Resources.EventM_Watch_Stop;
                case EventNumber.Find_NewNode:          return Resources.EventM_Find_NewNode;
                case EventNumber.Node_Online:           return Resources.EventM_Node_Online;
                case EventNumber.Node_Offline:          return Resources.EventM_Node_Offline;
                // An application record names no application, so {0} stays empty.
                case EventNumber.Application_Start:     return string.Format(Resources.EventM_Application_Start, "").Trim();
                case EventNumber.Application_Close:     return string.Format(Resources.EventM_Application_Close, "").Trim();
                case EventNumber.FirmwareSyslog:
                    return string.IsNullOrEmpty(Tag) ? (Content ?? string.Empty) : Tag + " " + Content;
                default:                                return string.Empty;
            }
        }
    }
}
