/*
 * Runs the SyslogService executable as a child process on a records file written in the
 * constructor, then checks what PipeClient decodes from it. Each PipeClient method is called by
 * reflection on a new instance. The constructor blocks on the process's first output line, so no
 * test connects before the socket is bound. Dispose kills the process if it is still running and
 * deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LogViewer;
using LogViewer.Log;
using Xunit;

namespace LogViewer.Tests
{
    /// <summary>
    /// PipeClient against the syslog service stand-in (stubs/SyslogService), started here on a
    /// records file of its own. A stand-in takes the pipe's socket path when it starts, so one
    /// that runs by hand doesn't answer these tests (start it again after them, or run them with
    /// their own TMPDIR).
    /// </summary>
    public class PipeClientTests : IDisposable
    {
        private readonly string _records = Path.Combine(Path.GetTempPath(), "lv_syslog_" + Guid.NewGuid().ToString("N") + ".txt");
        private Process _service;

        public PipeClientTests()
        {
            // Each line holds a local time, PRI, host, tag, Ethernet address, model, IPv4 address
            // and message; two of them fall on 2024-03-06 and are written out of time order.
            File.WriteAllLines(_records, new[]
            {
                "2024-03-06T12:05:30 11 cam01 appd 00:1A:2B:3C:4D:5E AMX-100 127.0.0.10 Disk error: sector 42",
                "2023-12-31T23:59:59 14 cam02 kernel 00:1A:2B:3C:4D:5F AMX-200 127.0.0.11 Link up",
                "2024-03-06T08:00:00 134 cam02 kernel 00:1A:2B:3C:4D:5F AMX-200 127.0.0.11 Link down",
            });
            // The stand-in says "Listening" once its socket is bound.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SyslogService.exe");
            // On Mono the executable runs through the mono command; the paths are quoted so spaces
            // survive.
            bool mono = Type.GetType("Mono.Runtime") != null;
            _service = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "\"" + _records + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Assert.StartsWith("Listening", _service.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            StopService();
            File.Delete(_records);
        }

        private void StopService()
        {
            // The check lets Dispose run after a test that has already stopped the process.
            if (!_service.HasExited)
            {
                _service.Kill();
                _service.WaitForExit();
            }
        }

        private static object Call(string method, params object[] args)
        {
            Type type = typeof(LogFileInfo).Assembly.GetType("LogViewer.Log.PipeClient");
            // An exception thrown inside the method arrives wrapped in TargetInvocationException.
            return type.GetMethod(method).Invoke(Activator.CreateInstance(type), args);
        }

        [Fact]
        public void GetDateList_ListsEachRecordDate()
        {
            var dates = (List<LogFileInfo>)Call("GetDateList");

            // There is one entry per distinct date, oldest first, and Name is the slashed form of
            // Date.
            Assert.Equal(new[] { "20231231", "20240306" }, dates.Select(d => d.Date));
            Assert.Equal(new[] { "2023/12/31", "2024/03/06" }, dates.Select(d => d.Name));
            Assert.All(dates, d => Assert.True(d.HasSyslog && d.Parent == ParentNode.Date));
        }

        [Fact]
        public void GetDataOfDate_DecodesTheDaysRecords()
        {
            var rows = (List<LogInfo>)Call("GetDataOfDate", new LogFileInfo { Date = "20240306", Name = "2024/03/06", HasSyslog = true });

            // The day's rows come back in time order, 08:00 before 12:05.
            Assert.Equal(new[] { "Link down", "Disk error: sector 42" }, rows.Select(r => r.Content));
            LogInfo row = rows[1];
            Assert.Equal(11, row.Pri);
            // Severity is PRI modulo 8: 11 gives 3, an error, while 134 gives 6, informational.
            Assert.Equal(Level.SyslogError, row.Level);
            // The time is rendered in BSD syslog form, with the day padded by a space.
            Assert.Equal("Mar  6 12:05:30", row.SyslogDate);
            Assert.Equal("cam01", row.HostName);
            Assert.Equal("appd", row.Tag);
            Assert.Equal("00:1A:2B:3C:4D:5E", row.EthernetAddress);
            Assert.Equal("AMX-100", row.Model);
            Assert.Equal(0x7F00000Au, row.IpAddress);
            // The record's local time is stored converted to UTC.
            Assert.Equal(new DateTime(2024, 3, 6, 12, 5, 30, DateTimeKind.Local).ToUniversalTime(), row.TimeStamp);
            Assert.Equal(DateTimeKind.Utc, row.TimeStamp.Kind);
            Assert.Equal(EventNumber.FirmwareSyslog, row.EventType);
            Assert.Equal("2024/03/06", row.FileName);
            Assert.Equal(Level.SyslogInformation, rows[0].Level);
        }

        [Fact]
        public void GetDataOfDate_AsksForFurtherPagesPastTheLimit()
        {
            // 100001 records: a full page of 100000 (some MB, more than one socket read) and one more.
            File.AppendAllLines(_records, Enumerable.Range(0, 100001).Select(i => string.Format(
                "2024-03-09T{0:d2}:{1:d2}:{2:d2} 14 cam01 appd 00:1A:2B:3C:4D:5E AMX-100 127.0.0.10 m{3}", i / 3600 % 24, i / 60 % 60, i % 60, i)));

            // The time of day cycles (i = 3661 gives 01:01:01), but the messages m0 to m100000 are
            // all distinct, so a lost or repeated page lowers the count below.
            var rows = (List<LogInfo>)Call("GetDataOfDate", new LogFileInfo { Date = "20240309", Name = "2024/03/09", HasSyslog = true });

            Assert.Equal(100001, rows.Select(r => r.Content).Distinct().Count());
        }

        [Fact]
        public void SetLogMode_ReturnsTheResultByte()
        {
            Assert.True((bool)Call("SetLogMode", (byte)1));
            Assert.False((bool)Call("SetLogMode", (byte)2));
        }

        [Fact]
        public void Request_CarriesItsDataSizeInNetworkOrder()
        {
            byte[] frame = new PipeRequestData(PipeDefinition.CommandId.GetSyslog, new byte[] { 1, 2, 3, 4, 5 }).GetBytes();

            // The data length 5 is written as four big-endian bytes at the header's size offset.
            Assert.Equal(new byte[] { 0, 0, 0, 5 }, frame.Skip(PipeDefinition.HEADERINDEX_DATASIZE).Take(4));
        }

        [Fact]
        public void NoService_GivesNoDatesAndNoRows()
        {
            StopService();

            // With no service, the date list is null, while the rows of a date come back as an
            // empty list.
            Assert.Null(Call("GetDateList"));
            Assert.Empty((List<LogInfo>)Call("GetDataOfDate", new LogFileInfo { Date = "20240306", Name = "2024/03/06" }));
        }
    }
}
