// Stand-in for the SMP service that SurveyAssistant's ServiceController talks to over the named pipe
// "garlatix\AMC SMP Service" (under Mono a Unix socket $TMPDIR/CoreFxPipe_<name>). The real service
// and the survey devices it commands can't be had; this one plays the devices described in a text
// file, speaking the protocol of SmpPipeDefinition (frames as LogViewer's PipeDefinition). Not part
// of SurveyAssistant.
//
// Start:  mono SmpService.exe <device-file>
//
// Device file, read again for every request; '#' starts a comment line. "device <MAC>" starts a
// device, the lines after it describe it as "<key> <value>":
//   device 00:80:92:00:00:01
//   ip 127.0.0.21             host ap-office          machine WLX-313
//   vid 0x0001               category 8              monitored 1
//   country JP               (optional, sent for category 4)
//   scantime 200             (optional, ms a survey takes; default 200)
//   error 0x401              (optional, every survey is answered with this error tag)
//   lost 110                 (optional, the device is unreachable: noticed lost with this errno,
//                            no device info, surveys never answered)
//   radio 00:80:92:AA:00:01 | office | 2437 | -30 | -95 | 17 | 1 | 17 | 2,4,11,22
//   ap    12:34:56:78:9A:BC | guest  | 2412 | -55 | -92 | 17 | 1 | 17 | 2,4,11,22
// radio = one of the device's own radios, ap = an access point it sees, each:
//   BSSID | SSID | frequency MHz | signal dBm | noise dBm | wMode | mode (0 ad hoc, 1 AP) | auth | rates
// A radio line may add "| exchannel | width" for its WHal record.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using garlatix.SurveyAssistant.Data;
using LogViewer.Log;
using Cmd = garlatix.SurveyAssistant.Data.SmpPipeDefinition.CommandId;

namespace SmpService
{
    class DeviceEntry
    {
        public byte[] Mac, Ip = new byte[4];
        public string Host = "", Machine = "", Country = "";
        public ushort Vid;
        public uint Category;
        public bool Monitored;
        public int ScanTime = 200, ErrorTag, LostErrno;
        public List<string[]> Radios = new List<string[]>(), Aps = new List<string[]>();
    }

    class Scan
    {
        public uint Time;
        public byte[] Aps, Radios, Hals;
    }

    class Program
    {
        static string devicePath;
        static readonly object sync = new object();
        static readonly Dictionary<string, List<Scan>> scans = new Dictionary<string, List<Scan>>();
        static readonly HashSet<string> pending = new HashSet<string>();
        static readonly List<Stream> listeners = new List<Stream>();
        static byte[] option = new byte[276];

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: SmpService.exe <device-file>");
                return 2;
            }
            devicePath = Path.GetFullPath(args[0]);
            Console.WriteLine("Listening on pipe \"{0}\", {1} devices from {2}", SmpPipeDefinition.SMP_PIPENAME, LoadDevices().Count, devicePath);
            var server = NewServer();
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
            return new NamedPipeServerStream(SmpPipeDefinition.SMP_PIPENAME, PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances);
        }

        static void Serve(NamedPipeServerStream pipe)
        {
            try
            {
                var header = new byte[PipeDefinition.HEADER_LENGTH];
                while (ReadFully(pipe, header, header.Length))
                {
                    if ((header[0] << 8 | header[1]) != PipeDefinition.HEADER_MAGICID)
                    {
                        break;
                    }
                    // requests carry the size big-endian (PipeRequestData.GetBytes), like the replies
                    var payload = new byte[(uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, PipeDefinition.HEADERINDEX_DATASIZE))];
                    if (!ReadFully(pipe, payload, payload.Length))
                    {
                        break;
                    }
                    var command = (Cmd)header[PipeDefinition.HEADERINDEX_COMMAND];
                    if (command == Cmd.Disconnect)
                    {
                        break;
                    }
                    if (command == Cmd.Listen)
                    {
                        Console.WriteLine("Listen");
                        lock (sync)
                        {
                            WriteFrame(pipe, Cmd.Listen, true, null);
                            listeners.Add(pipe);
                        }
                        continue;
                    }
                    byte[] reply = null;
                    bool ok;
                    try
                    {
                        ok = Handle(command, payload, out reply);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("{0}: {1}", command, e.Message);
                        ok = false;
                    }
                    lock (pipe)
                    {
                        WriteFrame(pipe, command, ok, reply);
                    }
                }
            }
            catch (IOException)
            {
            }
            lock (sync)
            {
                listeners.Remove(pipe);
            }
            pipe.Dispose();
        }

        static bool Handle(Cmd command, byte[] req, out byte[] reply)
        {
            reply = null;
            var devices = LoadDevices();
            var mac = req.Length >= 6 ? MacText(req.Take(6)) : null;
            var dev = devices.FirstOrDefault(d => MacText(d.Mac) == mac);
            Console.WriteLine("{0} {1}", command, mac);
            switch (command)
            {
                case Cmd.GetDeviceInfo:
                    if (dev == null || dev.LostErrno != 0)
                    {
                        return false;
                    }
                    reply = DeviceInfo(dev);
                    return true;
                case Cmd.RequestSurvey:
                    if (dev == null)
                    {
                        return false;
                    }
                    if (dev.LostErrno != 0)
                    {
                        return true;   // sent, but an unreachable device never answers
                    }
                    var stamp = BitConverter.ToUInt32(req, 10);
                    var key = mac + "@" + stamp;
                    lock (sync)
                    {
                        pending.Add(key);
                    }
                    Task.Delay(dev.ScanTime).ContinueWith(t => CompleteSurvey(mac, key, stamp));
                    return true;
                case Cmd.CancelSurvey:
                    lock (sync)
                    {
                        pending.Remove(mac + "@" + BitConverter.ToUInt32(req, 6));
                    }
                    return true;
                case Cmd.GetSurveyData:
                    if (dev == null)
                    {
                        return false;
                    }
                    reply = SurveyData(mac, BitConverter.ToUInt16(req, 6));
                    return true;
                case Cmd.UpdateDeviceList:
                    Task.Run(() => devices.ForEach(d => Notice(d.LostErrno == 0 ? Cmd.DeviceFound : Cmd.DeviceError, d.Mac, d.LostErrno)));
                    return true;
                case Cmd.GetOptionData:
                    lock (sync)
                    {
                        reply = (byte[])option.Clone();
                    }
                    return true;
                case Cmd.SetOptionData:
                    if (req.Length != option.Length)
                    {
                        return false;
                    }
                    lock (sync)
                    {
                        option = req;
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The device's survey ends: a cancelled one is dropped, an error-tagged device answers with
        /// its tag, otherwise the scan is recorded under the request's time (replacing one of the
        /// same time) and "survey data ready" is noticed.
        /// </summary>
        static void CompleteSurvey(string mac, string key, uint stamp)
        {
            var dev = LoadDevices().FirstOrDefault(d => MacText(d.Mac) == mac);
            lock (sync)
            {
                if (!pending.Remove(key) || dev == null)
                {
                    return;
                }
                if (dev.ErrorTag == 0)
                {
                    if (!scans.ContainsKey(mac))
                    {
                        scans[mac] = new List<Scan>();
                    }
                    scans[mac].RemoveAll(s => s.Time == stamp);
                    scans[mac].Add(new Scan
                    {
                        Time = stamp,
                        Aps = ScanInfoList(dev.Aps, stamp),
                        Radios = ScanInfoList(dev.Radios, stamp),
                        Hals = dev.Radios.SelectMany(WHalInfo).ToArray(),
                    });
                }
            }
            Notice(Cmd.SurveyDataReady, dev.Mac, dev.ErrorTag == 0 ? 0 : 1, dev.ErrorTag);
        }

        static byte[] SurveyData(string mac, ushort limit)
        {
            var body = new List<byte>();
            lock (sync)
            {
                var list = scans.ContainsKey(mac) ? scans[mac].OrderByDescending(s => s.Time).Take(limit).ToList() : new List<Scan>();
                body.AddRange(BitConverter.GetBytes((ushort)list.Count));
                foreach (var scan in list)
                {
                    body.AddRange(BitConverter.GetBytes(scan.Time));
                    foreach (var block in new[] { scan.Aps, scan.Radios, scan.Hals })
                    {
                        body.AddRange(BitConverter.GetBytes(block.Length));
                        body.AddRange(block);
                    }
                }
            }
            return body.ToArray();
        }

        static void Notice(Cmd command, byte[] mac, params int[] values)
        {
            var payload = mac.Concat(values.SelectMany(BitConverter.GetBytes)).ToArray();
            lock (sync)
            {
                foreach (var listener in listeners.ToList())
                {
                    try
                    {
                        lock (listener)
                        {
                            WriteFrame(listener, command, true, payload);
                        }
                    }
                    catch (Exception)
                    {
                        listeners.Remove(listener);
                    }
                }
            }
        }

        #region records (the layouts SmpProtocolAnalyzer reads)

        static byte[] DeviceInfo(DeviceEntry dev)
        {
            var buf = new byte[dev.Category == 4 ? 566 : 560];
            Buffer.BlockCopy(dev.Mac, 0, buf, 0, 6);
            Buffer.BlockCopy(dev.Ip, 0, buf, 6, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dev.Vid), 0, buf, 10, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(dev.Monitored ? 1 : 0), 0, buf, 14, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dev.Category), 0, buf, 30, 4);
            PutUtf16(buf, 35, dev.Machine, 65);
            PutUtf16(buf, 430, dev.Host, 65);
            if (dev.Category == 4)
            {
                PutUtf16(buf, 560, dev.Country, 2);
            }
            return buf;
        }

        static void PutUtf16(byte[] buf, int offset, string text, int max)
        {
            var bytes = Encoding.Unicode.GetBytes(text);
            Buffer.BlockCopy(bytes, 0, buf, offset, Math.Min(bytes.Length, max * 2));
        }

        static byte[] ScanInfoList(List<string[]> entries, uint stamp)
        {
            var body = new List<byte>(BitConverter.GetBytes((ushort)entries.Count));
            foreach (var f in entries)
            {
                var rec = new byte[119];
                Buffer.BlockCopy(ParseMac(f[0]), 0, rec, 0, 6);
                var ssid = Encoding.UTF8.GetBytes(f[1]);
                rec[6] = (byte)Math.Min(ssid.Length, 33);
                Buffer.BlockCopy(ssid, 0, rec, 7, rec[6]);
                Buffer.BlockCopy(BitConverter.GetBytes(ushort.Parse(f[5])), 0, rec, 40, 2);
                rec[42] = byte.Parse(f[6]);
                Buffer.BlockCopy(BitConverter.GetBytes(ushort.Parse(f[2])), 0, rec, 43, 2);
                rec[45] = (byte)sbyte.Parse(f[3]);
                rec[46] = (byte)sbyte.Parse(f[4]);
                Buffer.BlockCopy(BitConverter.GetBytes(ushort.Parse(f[7])), 0, rec, 47, 2);
                var rates = f[8].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(ushort.Parse).Take(32).ToArray();
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)rates.Length), 0, rec, 49, 2);
                for (int i = 0; i < rates.Length; i++)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes(rates[i]), 0, rec, 51 + i * 2, 2);
                }
                Buffer.BlockCopy(BitConverter.GetBytes(stamp), 0, rec, 115, 4);
                body.AddRange(rec);
            }
            return body.ToArray();
        }

        static byte[] WHalInfo(string[] radio)
        {
            var rec = new byte[71];
            int freq = int.Parse(radio[2]);
            rec[16] = (byte)(freq > 5000 ? (freq - 5000) / 5 : freq == 2484 ? 14 : (freq - 2407) / 5);
            if (radio.Length > 10)
            {
                rec[18] = byte.Parse(radio[9]);
                Buffer.BlockCopy(BitConverter.GetBytes(ushort.Parse(radio[10])), 0, rec, 20, 2);
            }
            return rec;
        }

        #endregion

        static List<DeviceEntry> LoadDevices()
        {
            var devices = new List<DeviceEntry>();
            DeviceEntry dev = null;
            foreach (var raw in File.ReadAllLines(devicePath))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                var sp = line.IndexOfAny(new[] { ' ', '\t' });
                var key = sp < 0 ? line : line.Substring(0, sp);
                var value = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                if (key == "device")
                {
                    devices.Add(dev = new DeviceEntry { Mac = ParseMac(value) });
                    continue;
                }
                if (dev == null)
                {
                    throw new FormatException("\"device\" expected: " + line);
                }
                switch (key)
                {
                    case "ip": dev.Ip = IPAddress.Parse(value).GetAddressBytes(); break;
                    case "host": dev.Host = value; break;
                    case "machine": dev.Machine = value; break;
                    case "country": dev.Country = value; break;
                    case "vid": dev.Vid = (ushort)ParseNumber(value); break;
                    case "category": dev.Category = (uint)ParseNumber(value); break;
                    case "monitored": dev.Monitored = ParseNumber(value) != 0; break;
                    case "scantime": dev.ScanTime = ParseNumber(value); break;
                    case "error": dev.ErrorTag = ParseNumber(value); break;
                    case "lost": dev.LostErrno = ParseNumber(value); break;
                    case "radio":
                    case "ap":
                        var fields = value.Split('|').Select(f => f.Trim()).ToArray();
                        if (fields.Length < 9)
                        {
                            throw new FormatException("9 fields expected: " + line);
                        }
                        (key == "ap" ? dev.Aps : dev.Radios).Add(fields);
                        break;
                    default: throw new FormatException("unknown key: " + line);
                }
            }
            return devices;
        }

        static int ParseNumber(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? int.Parse(text.Substring(2), NumberStyles.HexNumber) : int.Parse(text);
        }

        static byte[] ParseMac(string text)
        {
            var bytes = text.Split(':', '-').Select(b => Convert.ToByte(b, 16)).ToArray();
            if (bytes.Length != 6)
            {
                throw new FormatException("MAC expected: " + text);
            }
            return bytes;
        }

        static string MacText(IEnumerable<byte> mac)
        {
            return string.Join(":", mac.Select(b => b.ToString("X2")));
        }

        static bool ReadFully(Stream pipe, byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int read = pipe.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    return false;
                }
                offset += read;
            }
            return true;
        }

        /// <summary>
        /// Response and notice frames: magic and version big-endian, command, result, size
        /// big-endian (as PipeResponseData reads them), payload.
        /// </summary>
        static void WriteFrame(Stream pipe, Cmd command, bool ok, byte[] payload)
        {
            payload = payload ?? new byte[0];
            var frame = new byte[PipeDefinition.HEADER_LENGTH + payload.Length];
            frame[0] = PipeDefinition.HEADER_MAGICID >> 8;
            frame[1] = PipeDefinition.HEADER_MAGICID & 0xFF;
            frame[3] = (byte)PipeDefinition.HEADER_PROTOCOLVERSION;
            frame[PipeDefinition.HEADERINDEX_COMMAND] = (byte)command;
            frame[PipeDefinition.HEADERINDEX_RESERVED] = (byte)(ok ? PipeDefinition.ResponseResult.Success : PipeDefinition.ResponseResult.Failed);
            Buffer.BlockCopy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(payload.Length)), 0, frame, PipeDefinition.HEADERINDEX_DATASIZE, 4);
            Buffer.BlockCopy(payload, 0, frame, PipeDefinition.HEADER_LENGTH, payload.Length);
            pipe.Write(frame, 0, frame.Length);
            pipe.Flush();
        }
    }
}
