// Stand-in for the "AMC Syslog Server Service" that LogViewer reads over the named pipe
// "garlatix\AMC Syslog Server Service" (under Mono a Unix socket $TMPDIR/CoreFxPipe_<name>).
// The real service can't be had; this one serves the records of a text file, speaking the
// protocol as LogViewer's PipeClient/PipeHandle write and parse it. Not part of LogViewer.
//
// Start:  mono SyslogService.exe <records-file>
//
// Records file: one record a line, fields separated by blanks, the message is the rest of the line;
// empty lines and lines starting with '#' are skipped. The file is read again for every request.
//   <local time yyyy-MM-ddTHH:mm:ss> <priority 0-191> <host> <tag> <MAC> <model> <IPv4> <message...>
//   2024-03-06T12:00:00 14 cam01 appd 00:1A:2B:3C:4D:5E AMX-100 127.0.0.10 Service started
// The MAC is also sent as the record's 6-byte host ID; the syslog date string ("Mar  6 12:00:00")
// and the UTC time stamp are made from the time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LogViewer.Log;

namespace SyslogService
{
    class Record
    {
        public DateTime Time;
        public byte Pri;
        public string Host, Tag, Model, Message;
        public byte[] Mac, Ip;
    }

    class Program
    {
        static string recordsPath;

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: SyslogService.exe <records-file>");
                return 2;
            }
            recordsPath = Path.GetFullPath(args[0]);
            var server = NewServer();
            Console.WriteLine("Listening on pipe \"{0}\", records from {1}", PipeDefinition.SYSLOG_PIPENAME, recordsPath);
            while (true)
            {
                server.WaitForConnection();
                var connected = server;
                server = NewServer();
                new Thread(() => Serve(connected)) { IsBackground = true }.Start();
            }
        }

        static NamedPipeServerStream NewServer()
        {
            return new NamedPipeServerStream(PipeDefinition.SYSLOG_PIPENAME, PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances);
        }

        // One connection: requests until Disconnect or end of stream.
        static void Serve(NamedPipeServerStream pipe)
        {
            using (pipe)
            {
                try
                {
                    byte[] header;
                    while ((header = ReadFull(pipe, PipeDefinition.HEADER_LENGTH)) != null)
                    {
                        if (header[0] != (PipeDefinition.HEADER_MAGICID >> 8) || header[1] != (PipeDefinition.HEADER_MAGICID & 0xFF))
                        {
                            Log("wrong magic {0:X2}{1:X2}, closing", header[0], header[1]);
                            return;
                        }
                        // The request size is big-endian, like the reply's.
                        int size = (int)ReadUInt32(header, PipeDefinition.HEADERINDEX_DATASIZE);
                        byte[] data = size > 0 ? ReadFull(pipe, size) : new byte[0];
                        if (data == null)
                        {
                            return;
                        }
                        var command = (PipeDefinition.CommandId)header[PipeDefinition.HEADERINDEX_COMMAND];
                        if (command == PipeDefinition.CommandId.Disconnect)
                        {
                            Log("Disconnect");
                            return;
                        }
                        byte[] reply = Handle(command, data);
                        pipe.Write(reply, 0, reply.Length);
                        pipe.Flush();
                    }
                }
                catch (Exception e)
                {
                    Log("connection error: {0}", e.Message);
                }
            }
        }

        static byte[] Handle(PipeDefinition.CommandId command, byte[] data)
        {
            switch (command)
            {
                case PipeDefinition.CommandId.GetDateList:
                {
                    var dates = LoadRecords().Select(r => r.Time.Date).Distinct().OrderBy(d => d).ToList();
                    var payload = new List<byte>();
                    foreach (var d in dates)
                    {
                        payload.AddRange(new byte[] { (byte)(d.Year >> 8), (byte)d.Year, (byte)d.Month, (byte)d.Day });
                    }
                    Log("GetDateList -> {0} dates", dates.Count);
                    return Reply(command, true, payload.ToArray());
                }
                case PipeDefinition.CommandId.GetSyslog:
                    return GetSyslog(data);
                case PipeDefinition.CommandId.SetDebugMode:
                {
                    bool ok = data.Length == 1 && data[0] <= 1;
                    Log("SetDebugMode {0} -> {1}", data.Length == 1 ? data[0].ToString() : "?", ok ? "Success" : "Failed");
                    return Reply(command, ok, new byte[0]);
                }
                default:
                    Log("unknown command 0x{0:X2} -> Failed", (byte)command);
                    return Reply(command, false, new byte[0]);
            }
        }

        static byte[] GetSyslog(byte[] data)
        {
            DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
            long limit = long.MaxValue, offset = 0;
            // Filter entries: [kind][length][value]; dates are year (big-endian), month, day.
            for (int i = 0; i + 2 <= data.Length && i + 2 + data[i + 1] <= data.Length; i += 2 + data[i + 1])
            {
                int v = i + 2;
                switch ((SyslogDefinition.FilterKinds)data[i])
                {
                    case SyslogDefinition.FilterKinds.FromYear:
                        from = new DateTime((data[v] << 8) | data[v + 1], data[v + 2], data[v + 3]);
                        break;
                    case SyslogDefinition.FilterKinds.ToYear:
                        to = new DateTime((data[v] << 8) | data[v + 1], data[v + 2], data[v + 3]);
                        break;
                    case SyslogDefinition.FilterKinds.GetLimit:
                        limit = ReadUInt32(data, v);
                        break;
                    case SyslogDefinition.FilterKinds.GetOffset:
                        offset = ReadUInt32(data, v);
                        break;
                    default:
                        Log("GetSyslog: unknown filter kind {0} ignored", data[i]);
                        break;
                }
            }
            var page = LoadRecords().Where(r => r.Time.Date >= from && r.Time.Date <= to).OrderBy(r => r.Time)
                .Skip((int)Math.Min(offset, int.MaxValue)).Take((int)Math.Min(limit, int.MaxValue)).ToList();

            var payload = new MemoryStream();
            WriteUInt32(payload, (uint)page.Count);
            foreach (var r in page)
            {
                payload.WriteByte(r.Pri);
                WriteString(payload, string.Format(CultureInfo.InvariantCulture, "{0:MMM} {1,2} {0:HH:mm:ss}", r.Time, r.Time.Day));
                WriteString(payload, r.Host);
                WriteString(payload, r.Tag);
                payload.Write(r.Mac, 0, 6);
                payload.Write(r.Mac, 0, 6);
                WriteString(payload, r.Model);
                WriteString(payload, r.Message);
                payload.Write(r.Ip, 0, 4);
                ulong seconds = (ulong)(r.Time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                WriteUInt32(payload, (uint)(seconds >> 32));
                WriteUInt32(payload, (uint)seconds);
            }
            Log("GetSyslog {0:yyyy/MM/dd}-{1:yyyy/MM/dd} limit {2} offset {3} -> {4} records", from, to, limit, offset, page.Count);
            return Reply(PipeDefinition.CommandId.GetSyslog, true, payload.ToArray());
        }

        // Header (result byte at HEADERINDEX_RESERVED, size big-endian) and payload in one buffer,
        // so the reply goes out in one write.
        static byte[] Reply(PipeDefinition.CommandId command, bool success, byte[] payload)
        {
            var reply = new MemoryStream();
            reply.WriteByte(PipeDefinition.HEADER_MAGICID >> 8);
            reply.WriteByte(PipeDefinition.HEADER_MAGICID & 0xFF);
            reply.WriteByte(PipeDefinition.HEADER_PROTOCOLVERSION >> 8);
            reply.WriteByte(PipeDefinition.HEADER_PROTOCOLVERSION & 0xFF);
            reply.WriteByte((byte)command);
            reply.WriteByte((byte)(success ? PipeDefinition.ResponseResult.Success : PipeDefinition.ResponseResult.Failed));
            reply.Write(new byte[2], 0, 2);
            WriteUInt32(reply, (uint)payload.Length);
            reply.Write(payload, 0, payload.Length);
            return reply.ToArray();
        }

        static List<Record> LoadRecords()
        {
            var records = new List<Record>();
            string[] lines;
            try
            {
                lines = File.ReadAllLines(recordsPath, Encoding.UTF8);
            }
            catch (IOException e)
            {
                Log("cannot read records: {0}", e.Message);
                return records;
            }
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] f = line.Split((char[])null, 8, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (f.Length < 7)
                    {
                        throw new FormatException("too few fields");
                    }
                    var mac = f[4].Split(':', '-').Select(h => Convert.ToByte(h, 16)).ToArray();
                    var ip = IPAddress.Parse(f[6]).GetAddressBytes();
                    if (mac.Length != 6 || ip.Length != 4)
                    {
                        throw new FormatException("bad MAC or IPv4 address");
                    }
                    records.Add(new Record
                    {
                        Time = DateTime.ParseExact(f[0], "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal),
                        Pri = byte.Parse(f[1], CultureInfo.InvariantCulture),
                        Host = f[2], Tag = f[3], Mac = mac, Model = f[5], Ip = ip,
                        Message = f.Length > 7 ? f[7].Trim() : ""
                    });
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                    Log("records line {0} skipped: {1}", n + 1, e.Message);
                }
            }
            return records;
        }

        static byte[] ReadFull(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int got = 0, n; got < count; got += n)
            {
                if ((n = stream.Read(buffer, got, count - got)) == 0)
                {
                    return null;
                }
            }
            return buffer;
        }

        static uint ReadUInt32(byte[] data, int index)
        {
            return (uint)((data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3]);
        }

        static void WriteUInt32(Stream stream, uint value)
        {
            stream.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        static void WriteString(Stream stream, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value + "\0");
            stream.Write(bytes, 0, bytes.Length);
        }

        static void Log(string format, params object[] args)
        {
            Console.WriteLine("{0:HH:mm:ss} {1}", DateTime.Now, string.Format(format, args));
        }
    }
}
