/*
 * LogBytes builds log files byte by byte so the tests control every field LogFileManager parses.
 * Header writes the two-letter magic and the date, Amel writes one record, Amelx adds a message
 * and a length prefix, and Write joins the parts into a file. Set_Emodel flips a static flag in
 * the program through reflection. LogFileTests resets that flag in Dispose, because it changes
 * which files are listed and whether "am" records parse. The tests cover file listing, record
 * parsing, the syslog split, a MacAddress XML round trip and the level and event texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Xml.Serialization;
using LogViewer.Log;
using Xunit;

namespace LogViewer.Tests
{
    /// <summary>
    /// Writes amcevt_YYYYMMDD.log files in the layout LogFileManager reads: AMEL ("al") and AMELX ("am").
    /// </summary>
    internal static class LogBytes
    {
        /// <summary>
        /// Expected texts come from the application's own resources, so assertions follow whatever
        /// the current UI culture selects.
        /// </summary>
        public static readonly ResourceManager Res = new ResourceManager("LogViewer.Properties.Resources", typeof(LogInfo).Assembly);

        public static byte[] Header(string magic, int y, int m, int d)
        {
            // The year goes big-endian in two bytes after six fixed bytes, then the month and the
            // day; 2024-03-05 gives 0x07, 0xE8, 3, 5.
            return Encoding.ASCII.GetBytes(magic).Concat(new byte[] { 1, 2, 3, 4, 5, 6, (byte)(y >> 8), (byte)y, (byte)m, (byte)d, 0, 0, 0, 1 }).ToArray();
        }

        public static byte[] Amel(DateTime utc, byte level, byte ev, string host, string model)
        {
            // The time becomes seconds since 1970 with no time-zone conversion. Reversing the
            // BitConverter bytes makes the 8-byte value big-endian on a little-endian machine.
            long t = (long)(utc - new DateTime(1970, 1, 1)).TotalSeconds;
            Encoding sjis = Encoding.GetEncoding("Shift_JIS");
            // Record layout: time, level byte, event byte, the six MAC bytes of 00:11:22:AA:BB:CC,
            // then the host and model as zero-terminated Shift_JIS.
            return Enumerable.Reverse(BitConverter.GetBytes(t)).Concat(new byte[] { level, ev, 0x00, 0x11, 0x22, 0xAA, 0xBB, 0xCC })
                .Concat(sjis.GetBytes(host + "\0")).Concat(sjis.GetBytes(model + "\0")).ToArray();
        }

        public static byte[] Amelx(DateTime utc, byte level, byte ev, string host, string model, string message)
        {
            byte[] body = Amel(utc, level, ev, host, model).Concat(Encoding.ASCII.GetBytes(message + "\0")).ToArray();
            // The prefix is the body length as two big-endian bytes; a 300-byte body gives 0x01,
            // 0x2C.
            return new byte[] { (byte)(body.Length >> 8), (byte)body.Length }.Concat(body).ToArray();
        }

        public static string Write(string dir, string name, params byte[][] parts)
        {
            string path = Path.Combine(dir, name);
            // The parts are joined in order, so a header alone gives a file with no records.
            File.WriteAllBytes(path, parts.SelectMany(p => p).ToArray());
            return path;
        }

        public static void Set_Emodel(bool on)
        {
            // The field is looked up by name because the Program type is fetched by name from the
            // application's assembly.
            typeof(LogInfo).Assembly.GetType("LogViewer.Program").GetField("IsEmodel").SetValue(null, on);
        }
    }

    /// <summary>
    /// The rules the jobs rest on: which files are listed, the AMEL and AMELX records, the syslog
    /// split and the level and event-type texts.
    /// </summary>
    public class LogFileTests : IDisposable
    {
        /// <summary>
        /// CreateDirectory returns the DirectoryInfo, whose full path the tests use.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lv_core_" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            LogBytes.Set_Emodel(false);
            Directory.Delete(_dir, true);
        }

        private static string Res(string name)
        {
            return LogBytes.Res.GetString(name);
        }

        [Fact]
        public void FileList_KeepsValidNamesAndHeaders_NewestFirst()
        {
            // Only the 0304 and 0305 files pass in the first check. Among the rest: other prefix,
            // seven-digit date, header with no records, magic "xx", and an upper-case ".LOG"
            // extension. The "am" file waits for Emodel.
            byte[] rec = LogBytes.Amel(new DateTime(2024, 3, 5, 1, 0, 0), 3, 1, "ap", "m");
            LogBytes.Write(_dir, "amcevt_20240304.log", LogBytes.Header("al", 2024, 3, 14), rec);
            LogBytes.Write(_dir, "amcevt_20240305.log", LogBytes.Header("al", 2024, 3, 5), rec);
            LogBytes.Write(_dir, "amcevt_20240306.log", LogBytes.Header("am", 2024, 3, 6), rec);
            LogBytes.Write(_dir, "other_20240301.log", LogBytes.Header("al", 2024, 3, 1), rec);
            LogBytes.Write(_dir, "amcevt_2024030.log", LogBytes.Header("al", 2024, 3, 1), rec);
            LogBytes.Write(_dir, "amcevt_20240302.log", LogBytes.Header("al", 2024, 3, 2));
            LogBytes.Write(_dir, "amcevt_20240303.log", LogBytes.Header("xx", 2024, 3, 3), rec);
            LogBytes.Write(_dir, "amcevt_20240307.LOG", LogBytes.Header("al", 2024, 3, 7), rec);

            List<LogFileInfo> files = new LogFileManager().Get_LogFileList(_dir);
            Assert.Equal(new[] { "2024/03/05", "2024/03/04" }, files.Select(f => f.Name));
            // The Name comes from the file name and the Date from the header, so the 0304 file,
            // whose header says the 14th, carries "20240314".
            Assert.Equal("20240314", files[1].Date);
            // Every listed file gets the Date parent node.
            Assert.All(files, f => Assert.Equal(ParentNode.Date, f.Parent));

            LogBytes.Set_Emodel(true);
            Assert.Equal(new[] { "2024/03/06", "2024/03/05", "2024/03/04" }, new LogFileManager().Get_LogFileList(_dir).Select(f => f.Name));

            Assert.Equal(Result.FileNotExists, new LogFileManager().Check_FileHeader(new LogFileInfo { FilePath = Path.Combine(_dir, "amcevt_20240308.log") }));
            // A missing directory gives an empty list rather than an exception.
            Assert.Empty(new LogFileManager().Get_LogFileList(Path.Combine(_dir, "missing")));
        }

        [Fact]
        public void AmelRecords_AreParsed_AndDeviceFieldsOfApplicationEventsAreBlank()
        {
            // Three trailing bytes follow the two records; only two rows come back, so a tail too
            // short for a record is ignored.
            string path = LogBytes.Write(_dir, "amcevt_20240305.log", LogBytes.Header("al", 2024, 3, 5),
                LogBytes.Amel(new DateTime(2024, 3, 5, 1, 2, 3), 1, 65, "アクセス01", "APG32-P"),
                LogBytes.Amel(new DateTime(2024, 3, 5, 4, 0, 0), 3, 193, "ignored", "ignored"),
                new byte[] { 0, 0, 0 });

            List<LogInfo> rows = new LogFileManager().Analyze_LogData(new LogFileInfo { FilePath = path, Name = "2024/03/05" });

            Assert.Equal(2, rows.Count);
            // DateTime equality ignores Kind, so this checks only the clock value read back from
            // the UTC seconds.
            Assert.Equal(new DateTime(2024, 3, 5, 1, 2, 3), rows[0].TimeStamp);
            Assert.Equal(Level.Error, rows[0].Level);
            Assert.Equal(EventNumber.IPSet_Failed, rows[0].EventType);
            Assert.Equal("アクセス01", rows[0].HostName);
            Assert.Equal("APG32-P", rows[0].Model);
            Assert.Equal("00:11:22:AA:BB:CC", rows[0].EthernetAddress);
            Assert.Equal("2024/03/05", rows[0].FileName);
            // For the second record's event, the host and MAC show the NullSetting text. Its
            // message is the Application_Start text with "{0}" removed and trimmed.
            Assert.Equal(Res("NullSetting"), rows[1].HostName);
            Assert.Equal(Res("NullSetting"), rows[1].EthernetAddress);
            Assert.Equal(Res("EventM_Application_Start").Replace("{0}", "").Trim(), rows[1].GetString_Message());
        }

        [Fact]
        public void AmelxRecords_SplitSyslogMessages_OnlyInEmodel()
        {
            DateTime t = new DateTime(2024, 3, 6, 0, 1, 40);
            string path = LogBytes.Write(_dir, "amcevt_20240306.log", LogBytes.Header("am", 2024, 3, 6),
                LogBytes.Amelx(t, 135, 195, "rec-host", "APG258-P", "<134>Mar 06 00:01:40 ap-05 dcctrld: DCC Receiving..."),
                LogBytes.Amelx(t, 3, 195, "rec-host", "APG258-P", "garbage"),
                LogBytes.Amelx(t, 3, 5, "ap-06", "APG258-P", "ignored"));
            LogFileInfo info = new LogFileInfo { FilePath = path, Name = "2024/03/06" };

            // With Emodel off, an "am" file gives null rather than rows.
            Assert.Null(new LogFileManager().Analyze_LogData(info));

            LogBytes.Set_Emodel(true);
            List<LogInfo> rows = new LogFileManager().Analyze_LogData(info);

            Assert.Equal(3, rows.Count);
            // Pri comes from the "<134>" in the message, not from the level byte 135, which sets
            // the level text below.
            Assert.Equal(134, rows[0].Pri);
            Assert.Equal("Mar 06 00:01:40", rows[0].SyslogDate);
            // The host named in the syslog line replaces the record's host.
            Assert.Equal("ap-05", rows[0].HostName);
            Assert.Equal("dcctrld:", rows[0].Tag);
            Assert.Equal("DCC Receiving...", rows[0].Content);
            Assert.Equal("dcctrld: DCC Receiving...", rows[0].GetString_Message());
            Assert.Equal(Res("Level_SyslogDebug"), rows[0].GetString_Level());
            Assert.Equal(Res("EventT_FirmwareSyslog"), rows[0].GetString_EventType());
            // A message that is not syslog text keeps the record's host and leaves Tag and Content
            // empty.
            Assert.Equal(new[] { "rec-host", "", "" }, new[] { rows[1].HostName, rows[1].Tag, rows[1].Content });
            Assert.Equal("", rows[2].Content);
            // For a record of another event type, Content stays empty and the message is that
            // event's text.
            Assert.Equal(Res("EventM_FWUp_Success"), rows[2].GetString_Message());
        }

        [Fact]
        public void AmelxSyslog_WithADayPaddedByASecondSpace_KeepsEachField()
        {
            LogBytes.Set_Emodel(true);
            string path = LogBytes.Write(_dir, "amcevt_20240306.log", LogBytes.Header("am", 2024, 3, 6),
                LogBytes.Amelx(new DateTime(2024, 3, 6, 0, 1, 40), 135, 195, "rec-host", "APG258-P", "<134>Mar  6 00:01:40 ap-05 dcctrld: DCC Receiving..."));

            LogInfo row = new LogFileManager().Analyze_LogData(new LogFileInfo { FilePath = path, Name = "2024/03/06" }).Single();

            // The split keeps the double space inside SyslogDate, so the host, tag and content are
            // not shifted by one field.
            Assert.Equal(new[] { "Mar  6 00:01:40", "ap-05", "dcctrld:", "DCC Receiving..." }, new[] { row.SyslogDate, row.HostName, row.Tag, row.Content });
        }

        /// <summary>
        /// Name follows the MacAddress so the test shows that reading the MAC from XML leaves the
        /// reader positioned to read Name.
        /// </summary>
        public class MacHolder
        {
            public MacAddress Mac;
            public string Name;
        }

        [Fact]
        public void MacAddress_ReadFromXml_LeavesTheFollowingMembersReadable()
        {
            XmlSerializer xml = new XmlSerializer(typeof(MacHolder));
            StringWriter text = new StringWriter();
            xml.Serialize(text, new MacHolder { Mac = new MacAddress("00:1A:2B:3C:4D:5E"), Name = "ap-05" });

            MacHolder back = (MacHolder)xml.Deserialize(new StringReader(text.ToString()));

            Assert.Equal("00:1A:2B:3C:4D:5E", back.Mac.ToString());
            Assert.Equal("ap-05", back.Name);
        }

        [Fact]
        public void LevelAndEventTypeTexts_FollowTheNumbers()
        {
            LogInfo row = new LogInfo();
            row.Set_Level(2);
            Assert.Equal(Res("Level_Warning"), row.GetString_Level());
            // 0x80 + 3 is 131; the test expects the SyslogError text for it, while an unmapped 99
            // gives Level.None and the Unknown text.
            row.Set_Level(0x80 + 3);
            Assert.Equal(Res("Level_SyslogError"), row.GetString_Level());
            row.Set_Level(99);
            Assert.Equal(Level.None, row.Level);
            Assert.Equal(Res("Unknown"), row.GetString_Level());

            row.Set_EventType(68);
            Assert.Equal(Res("EventT_Restart"), row.GetString_EventType());
            Assert.Equal(Res("EventM_Restart_Failed"), row.GetString_Message());
            // Event 134 must give the Initialize type and message, and the NotEqual guards against
            // the Restart text carried over from 68.
            row.Set_EventType(134);
            Assert.Equal(Res("EventT_Initialize"), row.GetString_EventType());
            Assert.Equal(Res("EventM_Initialize_Detected"), row.GetString_Message());
            Assert.NotEqual(Res("EventT_Restart"), row.GetString_EventType());
            // An unmapped event gives EventNumber.None, the Other type text and an empty message.
            row.Set_EventType(250);
            Assert.Equal(EventNumber.None, row.EventType);
            Assert.Equal(Res("EventT_Other"), row.GetString_EventType());
            Assert.Equal("", row.GetString_Message());

            row.TimeStamp = new DateTime(2024, 3, 5, 1, 2, 3, DateTimeKind.Utc);
            // The text is the local time in yyyy/MM/dd HH:mm:ss, formatted with the invariant
            // culture.
            Assert.Equal(row.TimeStamp.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), row.GetString_TimeStamp());
        }
    }
}
