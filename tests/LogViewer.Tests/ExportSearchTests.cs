/*
 * Tests exporting rows and reading them back: each test builds LogInfo rows with Row, writes them
 * through Export and reads them back with LogFileManager through Read, which fails the test unless
 * the header check passes. Each test instance gets its own temp directory, which Dispose deletes.
 * Dispose also switches Emodel off, because LogBytes.Set_Emodel changes a static field that every
 * test shares. The detail search test writes two day files with Write_Day and runs DetailSearchLog
 * over them. The history test works on ApplicationSettings in memory and through BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using LogViewer;
using LogViewer.Log;
using Xunit;

namespace LogViewer.Tests
{
    /// <summary>
    /// Export (AMEL, AMELX, CSV) read back by LogFileManager, the detail search over files, and the
    /// file history of ApplicationSettings.
    /// </summary>
    public class ExportSearchTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance its own directory, so tests that run in
        /// parallel never share files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lv_export_" + Guid.NewGuid().ToString("N"));

        public ExportSearchTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // This reset runs before the directory is deleted, so a test that turned Emodel on
            // does not leave it on for later tests.
            LogBytes.Set_Emodel(false);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Builds a row dated 2024-03-day at hour:00. The model and MAC have defaults, so most
        /// tests vary only the level, event and host. Level and event go through the integer
        /// setters, as they would for a parsed record.
        /// </summary>
        private static LogInfo Row(int day, int hour, Level level, EventNumber ev, string host, string model = "AP-100", string mac = "00:11:22:AA:BB:CC")
        {
            LogInfo row = new LogInfo { TimeStamp = new DateTime(2024, 3, day, hour, 0, 0), HostName = host, Model = model, EthernetAddress = mac };
            row.Set_Level((int)level);
            row.Set_EventType((int)ev);
            return row;
        }

        /// <summary>
        /// Joins every displayed column with "|", so two rows compare equal only when all their
        /// visible texts match. The CSV test splits this string on "|" to build its expected line.
        /// </summary>
        private static string Text(LogInfo r)
        {
            return string.Join("|", r.GetString_Level(), r.GetString_TimeStamp(), r.GetString_EventType(), r.GetString_Model(),
                r.GetString_EthernetAddr(), r.GetString_HostName(), r.GetString_Message());
        }

        private static List<LogInfo> Read(LogFileInfo info)
        {
            // The header must check as Complete before Analyze_LogData parses the records.
            // Check_FileHeader also fills Date on the info it is given, which the no-date case
            // below relies on.
            Assert.Equal(Result.Complete, new LogFileManager().Check_FileHeader(info));
            return new LogFileManager().Analyze_LogData(info);
        }

        private LogFileInfo Write_Day(int day, params LogInfo[] rows)
        {
            // For day 5 the path ends in amcevt_20240305.log and Date is "20240305". Name is set
            // only after the export, to the 2024/03/DD form that the detail search copies into
            // each row's FileName.
            LogFileInfo info = new LogFileInfo { FilePath = Path.Combine(_dir, string.Format("amcevt_202403{0:00}.log", day)), Date = string.Format("202403{0:00}", day) };
            Assert.True(Export.Output_LogViewer(info.FilePath, rows, info));
            info.Name = string.Format("2024/03/{0:00}", day);
            return info;
        }

        [Fact]
        public void LogViewerExport_ReadsBackSameRowsAndDate()
        {
            LogInfo[] rows = { Row(5, 9, Level.Error, EventNumber.Restart_Failed, "ホスト1"), Row(5, 10, Level.Information, EventNumber.Node_Online, "host2", "", "01:02:03:04:05:06") };
            LogFileInfo info = Write_Day(5, rows);

            // The fresh LogFileInfo carries only the path, so the rows compared here come from the
            // file alone.
            List<LogInfo> back = Read(new LogFileInfo { FilePath = info.FilePath, Name = "x" });
            Assert.Equal(rows.Select(Text), back.Select(Text));

            // A search result has no date: the header gets zeros.
            string noDate = Path.Combine(_dir, "result.log");
            Assert.True(Export.Output_LogViewer(noDate, rows, new LogFileInfo()));
            LogFileInfo noDateInfo = new LogFileInfo { FilePath = noDate };
            // Read fills Date on this same object, which is why noDateInfo itself is checked next.
            Read(noDateInfo);
            Assert.Equal("00000000", noDateInfo.Date);
        }

        [Fact]
        public void LogViewerExExport_KeepsSyslogMessage()
        {
            // Records in the extended format are parsed only with Emodel on; LogFileTests shows
            // Analyze_LogData returning null for them when it is off.
            LogBytes.Set_Emodel(true);
            LogInfo syslog = Row(5, 11, Level.SyslogWarning, EventNumber.FirmwareSyslog, "ap1");
            syslog.Pri = 132;
            syslog.SyslogDate = "Mar  5 11:00:00";  // the day padded with a blank, as the service sends it
            syslog.Tag = "dcctrld:";
            syslog.Content = "link down on port 2";
            LogInfo[] rows = { Row(5, 9, Level.Warning, EventNumber.Config_Failed, "host1"), syslog };
            string path = Path.Combine(_dir, "day.alog");
            Assert.True(Export.Output_LogViewerEx(path, rows, new LogFileInfo { Date = "20240305" }));

            List<LogInfo> back = Read(new LogFileInfo { FilePath = path });
            Assert.Equal(rows.Select(Text), back.Select(Text));
            // The date comes back with its double space collapsed, so "Mar  5" becomes "Mar 5",
            // while Pri, Tag and Content come back as written. Pri is boxed as ushort because
            // object equality needs matching boxed types.
            Assert.Equal(new object[] { (ushort)132, "Mar 5 11:00:00", "dcctrld:", "link down on port 2" },
                new object[] { back[1].Pri, back[1].SyslogDate, back[1].Tag, back[1].Content });
        }

        [Fact]
        public void CsvExport_WritesHeaderAndQuotedRows()
        {
            // The first host holds a comma and double quotes, which tests the CSV quoting.
            LogInfo[] rows = { Row(5, 9, Level.Error, EventNumber.Restart_Failed, "a,\"b\""), Row(6, 9, Level.Warning, EventNumber.Watch_Start, "host1") };
            string path = Path.Combine(_dir, "out.csv");
            Assert.True(Export.Output_CSV(path, rows));

            string[] lines = File.ReadAllLines(path);
            // One header line plus one line per row.
            Assert.Equal(3, lines.Length);
            // Splitting on the quote-comma-quote separator must give seven columns, the same count
            // that Text joins.
            Assert.Equal(7, lines[0].Split(new[] { "\",\"" }, StringSplitOptions.None).Length);
            // Every field gets its quotes doubled, is wrapped in quotes and is joined with ",";
            // the host a,"b" becomes "a,""b""".
            string expected = "\"" + string.Join("\",\"", Text(rows[0]).Split('|').Select(s => s.Replace("\"", "\"\""))) + "\"";
            Assert.Equal(expected, lines[1]);
            Assert.Contains("\"a,\"\"b\"\"\"", lines[1]);
        }

        [Fact]
        public void Export_ReturnsFalseWhenFileCantBeWritten()
        {
            // The "missing" subdirectory is never created, so opening the file fails and both
            // writers must return false rather than throw.
            string path = Path.Combine(_dir, "missing", "out");
            LogInfo[] rows = { Row(5, 9, Level.Error, EventNumber.Restart_Failed, "host1") };
            Assert.False(Export.Output_LogViewer(path, rows, new LogFileInfo()));
            Assert.False(Export.Output_CSV(path, rows));
        }

        [Fact]
        public void DetailSearch_OverTwoFiles_KeepsMatchingRowsAndCapsNewest()
        {
            // Day 5 has two host1 rows, but only one is an Error; day 6 has one Error row for
            // host1. With the Error level and host1, each file gives one match, 2 in all.
            LogFileInfo day5 = Write_Day(5, Row(5, 9, Level.Error, EventNumber.Restart_Failed, "host1"),
                Row(5, 10, Level.Warning, EventNumber.Restart_Failed, "host1"), Row(5, 11, Level.Error, EventNumber.Restart_Failed, "host2"));
            LogFileInfo day6 = Write_Day(6, Row(6, 9, Level.Error, EventNumber.FWUp_Failed, "host1"),
                Row(6, 10, Level.Information, EventNumber.FWUp_Success, "host1"));

            DetailSearchLog log = new DetailSearchLog();
            log.FileList = new List<LogFileInfo> { day6, day5 };  // newest first, as Dialog_DetailSearch builds it
            // The level filter is keyed by display text, so a throwaway Error row supplies that
            // text.
            log.InnerFilter.LevelFilter.SetCheckState(Row(5, 0, Level.Error, EventNumber.None, "").GetString_Level(), true);
            log.InnerFilter.LevelFilter.Enabled = true;
            log.InnerFilter.HostNameFilter.Text = "HOST1";  // wildcard text, any case
            log.InnerFilter.HostNameFilter.Enabled = true;
            log.InnerFilter.ModelFilter.Text = "no-such-model";  // disabled: not applied

            int total = 0, found = 0;
            // The first argument caps how many rows are kept. The second call below leaves total 2
            // and found 1, not 4 and 3, so the call sets both counters rather than adding to them.
            log.Set_LogInfo(10000, ref total, ref found);
            Assert.Equal(new[] { 2, 2 }, new[] { total, found });
            // Each row takes its file's Name as FileName, and the rows follow FileList order, day
            // 6 first.
            Assert.Equal(new[] { "2024/03/06", "2024/03/05" }, log.LogList.Select(r => r.FileName));
            Assert.All(log.LogList, r => Assert.Equal(Level.Error, r.Level));
            Assert.All(log.LogList, r => Assert.Equal("host1", r.HostName));

            // Once the cap is reached later files add nothing; total still counts every match.
            log.Set_LogInfo(1, ref total, ref found);
            Assert.Equal(new[] { 2, 1 }, new[] { total, found });
            // With a cap of 1, the kept row comes from the first listed file: day 6 at 09:00.
            Assert.Equal(new DateTime(2024, 3, 6, 9, 0, 0), log.LogList[0].TimeStamp);
        }

        [Fact]
        public void History_KeepsFiveNewestFirst_RemovesAndSurvivesSerialization()
        {
            ApplicationSettings settings = new ApplicationSettings();
            // Six adds, then f3 again. Only five entries stay, f1 as the oldest is dropped, and
            // re-adding f3 moves it to the front without a duplicate.
            for (int i = 1; i <= 6; i++)
            {
                settings.Add_FileHistory(new LogFileInfo { FilePath = "/logs/f" + i + ".log", Name = "f" + i + ".log", Date = "2024030" + i });
            }
            settings.Add_FileHistory(new LogFileInfo { FilePath = "/logs/f3.log", Name = "f3.log" });
            Assert.Equal(new[] { "f3.log", "f6.log", "f5.log", "f4.log", "f2.log" }, settings.FileHistory.Select(f => f.Name));

            // Removal is keyed by FilePath; the others keep their order.
            settings.Remove_FileHistory("/logs/f5.log");
            Assert.Equal(new[] { "f3.log", "f6.log", "f4.log", "f2.log" }, settings.FileHistory.Select(f => f.Name));

            // RegistryManager stores the settings with BinaryFormatter.
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, settings);
            stream.Position = 0;
            ApplicationSettings back = (ApplicationSettings)new BinaryFormatter().Deserialize(stream);
            // FilePath and Date of every entry survive the round trip in order.
            Assert.Equal(settings.FileHistory.Select(f => f.FilePath + f.Date), back.FileHistory.Select(f => f.FilePath + f.Date));
            // Each deserialized entry still has a filter manager.
            Assert.NotNull(back.FileHistory[0].FilterMgr);
        }
    }
}
