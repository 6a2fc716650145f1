namespace garlatix.SurveyAssistant.Data
{
    /// <summary>
    /// Pipe name and command ids of the SMP service. Frames follow LogViewer.Log.PipeDefinition:
    /// 12-byte header (magic, version, command, result, size) and a payload. Multi-byte payload
    /// fields are little-endian, like the records SmpProtocolAnalyzer reads; times are uint32
    /// seconds since 1970-01-01 UTC.
    /// </summary>
    public static class SmpPipeDefinition
    {
        // 名前付きパイプ名
        public const string SMP_PIPENAME = @"garlatix\AMC SMP Service";

        public enum CommandId : byte
        {
            Disconnect       = 0x00,
            /// <summary>MAC(6) → DeviceInfo record (level 2, 560 bytes, + country)</summary>
            GetDeviceInfo    = 0x10,
            /// <summary>MAC(6), timeout seconds u32, start time u32 → result only</summary>
            RequestSurvey    = 0x11,
            /// <summary>MAC(6), limit u16 → u16 count, then per scan newest first: time u32,
            /// then three blocks each led by its u32 length: ScanInfo list of the access points,
            /// ScanInfo list of the device's own radios, WHalInfo list of the same radios</summary>
            GetSurveyData    = 0x12,
            /// <summary>MAC(6), start time u32 → result only</summary>
            CancelSurvey     = 0x13,
            /// <summary>no payload → result; the devices are then noticed as found or lost</summary>
            UpdateDeviceList = 0x14,
            /// <summary>no payload → OptionData block (276 bytes)</summary>
            GetOptionData    = 0x15,
            /// <summary>OptionData block (276 bytes) → result only</summary>
            SetOptionData    = 0x16,
            /// <summary>no payload → result; the connection then carries the notices below</summary>
            Listen           = 0x20,
            /// <summary>notice: MAC(6)</summary>
            DeviceFound      = 0x30,
            /// <summary>notice: MAC(6), errno i32</summary>
            DeviceError      = 0x31,
            /// <summary>notice: MAC(6), errCode i32, tagCode i32</summary>
            SurveyDataReady  = 0x32,
        }

        public const int DEVICEINFO_LEVEL = 2;
    }
}
