namespace LogViewer.Log
{
    /// <summary>
    /// Syslog service definitions shared by the client and the service
    /// </summary>
    public class SyslogDefinition
    {
        /// <summary>
        /// Kinds of the filter entries ([kind][length][value]) in a GetSyslog request
        /// </summary>
        public enum FilterKinds : byte
        {
            FromYear      = 0x00,
            ToYear        = 0x01,
            GetLimit      = 0x02,
            GetOffset     = 0x03
        }
    }
}
