using System;
using System.Globalization;
using System.IO;
using System.Text;
using LogViewer.Log;
using LogViewer.Properties;

namespace LogViewer
{
    /// <summary>
    /// Writes shown rows as a LogViewer file (AMEL "al" / AMELX "am", the layout LogFileManager reads)
    /// or as CSV. Every method returns false when the file can't be written.
    /// </summary>
    public static class Export
    {
        /// <summary>
        /// AMEL file: no message field, so the syslog text of a row is not kept.
        /// </summary>
        public static bool Output_LogViewer(string path, LogInfo[] rows, LogFileInfo info)
        {
            return Output_Binary(path, rows, info, false);
        }

        /// <summary>
        /// AMELX file: size prefix and message; syslog rows are written as "&lt;PRI&gt;Mon DD HH:MM:SS HOST TAG MSG".
        /// </summary>
        public static bool Output_LogViewerEx(string path, LogInfo[] rows, LogFileInfo info)
        {
            return Output_Binary(path, rows, info, true);
        }

        /// <summary>
        /// CSV_Header with the seven column captions, then one quoted line per row (UTF-8 with BOM).
        /// </summary>
        public static bool Output_CSV(string path, LogInfo[] rows)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(path, false, new UTF8Encoding(true)))
                {
                    writer.WriteLine(string.Format(Resources.CSV_Header,
                        Quote(Resources.Column_Level), Quote(Resources.Column_TimeStamp), Quote(Resources.Column_EventType),
                        Quote(Resources.Column_Model), Quote(Resources.Column_EthernetAddr), Quote(Resources.Column_HostName),
                        Quote(Resources.Column_Message)));
                    foreach (LogInfo row in rows)
                    {
                        writer.WriteLine(string.Format(Resources.CSV_Header,
                            Quote(row.GetString_Level()), Quote(row.GetString_TimeStamp()), Quote(row.GetString_EventType()),
                            Quote(row.GetString_Model()), Quote(row.GetString_EthernetAddr()), Quote(row.GetString_HostName()),
                            Quote(row.GetString_Message())));
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                DebugLog.Output("Output_CSV : {0}", e.Message);
                return false;
            }
        }

        private static string Quote(string s)
        {
            return "\"" + (s ?? "").Replace("\"", "\"\"") + "\"";
        }

        private static bool Output_Binary(string path, LogInfo[] rows, LogFileInfo info, bool extended)
        {
            try
            {
                Encoding sjis = Encoding.GetEncoding("Shift_JIS");
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // Header: magic, host id (unused), date of info.Date (zeros when it has none), record count.
                    DateTime date = Utilities.Check_DateString(info == null ? null : info.Date);
                    bool hasDate = date != default(DateTime);
                    writer.Write(new byte[] { (byte)'a', (byte)(extended ? 'm' : 'l'), 0, 0, 0, 0, 0, 0 });
                    WriteBigEndian(writer, hasDate ? date.Year : 0, 2);
                    writer.Write((byte)(hasDate ? date.Month : 0));
                    writer.Write((byte)(hasDate ? date.Day : 0));
                    WriteBigEndian(writer, rows.Length, 4);

                    foreach (LogInfo row in rows)
                    {
                        byte[] record = Build_Record(row, sjis, extended);
                        if (extended)
                        {
                            WriteBigEndian(writer, record.Length, 2);
                        }
                        writer.Write(record);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                DebugLog.Output("Output_LogViewer : {0}", e.Message);
                return false;
            }
        }

        private static byte[] Build_Record(LogInfo row, Encoding sjis, bool extended)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                WriteBigEndian(writer, (long)(row.TimeStamp - new DateTime(1970, 1, 1)).TotalSeconds, 8);
                writer.Write((byte)row.Level);
                writer.Write((byte)row.EventType);
                byte[] mac = new byte[LogFileManager.ETHERNET_LEN];
                new MacAddress(row.EthernetAddress ?? "").ConvertToByteArray(mac, 0);
                writer.Write(mac);
                // The reader turns an empty host name into NullSetting.
                string host = row.HostName == Resources.NullSetting ? "" : row.HostName;
                writer.Write(Terminated(sjis.GetBytes(host ?? ""), LogFileManager.HOSTNAME_LEN));
                writer.Write(Terminated(sjis.GetBytes(row.Model ?? ""), LogFileManager.MACHINENAME_LEN));
                if (extended)
                {
                    string message = "";
                    if (row.EventType == EventNumber.FirmwareSyslog)
                    {
                        // The reader splits the message at single blanks, so a day padded with a
                        // blank ("Mar  6") is written unpadded.
                        string syslogDate = string.IsNullOrEmpty(row.SyslogDate)
                            ? row.TimeStamp.ToString("MMM dd HH:mm:ss", CultureInfo.InvariantCulture) : row.SyslogDate.Replace("  ", " ");
                        message = string.Format("<{0}>{1} {2} {3} {4}", row.Pri, syslogDate, host, row.Tag, row.Content);
                    }
                    writer.Write(Terminated(Encoding.ASCII.GetBytes(message), LogFileManager.CONTENT_LEN));
                }
                writer.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Cuts the text to max - 1 bytes and ends it with a NUL, as LogFileManager reads it.
        /// </summary>
        private static byte[] Terminated(byte[] text, int max)
        {
            int length = Math.Min(text.Length, max - 1);
            byte[] field = new byte[length + 1];
            Array.Copy(text, field, length);
            return field;
        }

        private static void WriteBigEndian(BinaryWriter writer, long value, int size)
        {
            for (int i = size - 1; i >= 0; i--)
            {
                writer.Write((byte)((value >> (8 * i)) & 0xFF));
            }
        }
    }
}
