namespace LogViewer
{
    /// <summary>
    /// Syslog levels are 128 plus the syslog severity, from SyslogEmergency 128 (severity 0) to
    /// SyslogDebug 135 (severity 7).
    /// </summary>
    public enum Level
    {
        None        = 0,
        Error       = 1,
        Warning     = 2,
        Information = 3,

        /// <summary> SYSLOG EMERGENCY </summary>
        SyslogEmergency = 128,

        /// <summary> SYSLOG ALERT </summary>
        SyslogAlert,

        /// <summary> SYSLOG CRITICAL </summary>
        SyslogCritical,

        /// <summary> SYSLOG ERROR </summary>
        SyslogError,

        /// <summary> SYSLOG WARNING </summary>
        SyslogWarning,

        /// <summary> SYSLOG NOTICE </summary>
        SyslogNotice,

        /// <summary> SYSLOG INFORMATION </summary>
        SyslogInformation,

        /// <summary> SYSLOG DEBUG </summary>
        SyslogDebug
    }
}
