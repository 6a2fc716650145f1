/*
 * Turns each public call into one request on a fresh pipe connection and decodes the reply into
 * the Device it was given, into OptionData, or into survey dictionaries keyed by time. No
 * connection is shared between calls, so calls need no set order. The constructor starts a
 * listener thread that holds a Listen connection, turns each notice into a DeviceFound,
 * DeviceError or SurveyDataReceived event, and reconnects every ReconnectInterval after a loss.
 * All events are raised on that listener thread, not on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Threading;
using LogViewer.Log;

namespace garlatix.SurveyAssistant.Data
{
    /// <summary>
    /// Client of the SMP service over the named pipe SmpPipeDefinition.SMP_PIPENAME. Every call is
    /// one request/response exchange on its own connection, through the syslog pipe's PipeHandle
    /// and frames (PipeRequestData / PipeResponseData). A second connection, kept open by a
    /// background thread, carries the service's notices, which are raised as events; losing it
    /// raises ErrorOccurred.
    /// </summary>
    public class ServiceController
    {
        /// <summary>
        /// Passed to PipeHandle.Open for every connection, both exchanges and the notice channel.
        /// </summary>
        private const int ConnectTimeout = 5000;
        /// <summary>
        /// Milliseconds the listener sleeps after a connection ends or fails, before it tries
        /// again.
        /// </summary>
        private const int ReconnectInterval = 3000;
        /// <summary>
        /// The survey record times from the service and the times sent by ToSeconds both count
        /// seconds from this UTC instant.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public event SurveyDataReceivedEventHandler SurveyDataReceived;
        public event DeviceFoundEventHandler DeviceFound;
        public event DeviceErrorEventHandler DeviceError;
        public event ErrorOccurredEventHandler ErrorOccurred;

        /// <summary>
        /// The service was lost or could not be reached, ErrorOccurred was raised for it, and it
        /// has not answered since.
        /// </summary>
        public bool IsLost { get; private set; }

        public ServiceController()
        {
            // Each instance starts its own listener; the loop has no exit, and IsBackground keeps
            // it from holding the process open.
            var listener = new Thread(ListenNotices) { IsBackground = true, Name = "SmpServiceNotices" };
            listener.Start();
        }

        /// <summary>
        /// 機器情報の取得
        /// </summary>
        public bool GetDeviceInfo(Device device)
        {
            // The device's Ethernet address bytes are the whole payload.
            var response = Exchange(SmpPipeDefinition.CommandId.GetDeviceInfo, device.EthernetAddressBytes);
            if (response == null)
            {
                return false;
            }
            var info = SmpProtocolAnalyzer.AnalyzeDeviceInfo(SmpPipeDefinition.DEVICEINFO_LEVEL, response.Data);
            // A reply without a host id counts as failure, and the device is left untouched,
            // because its fields are only set after this check.
            if (info.hostId == null)
            {
                return false;
            }
            device.HostName = info.hostName;
            device.MachineName = info.machineName;
            device.IpAddress = new IPAddress(info.ipAddress).ToString();
            device.IsMonitored = info.isMonitored;
            device.VenderId = info.vid;
            device.Category = (SmpProductCategory)info.category;
            device.CountryCode = info.country;
            return true;
        }

        /// <summary>
        /// サーベイ要求 (結果は SurveyDataReceived で通知される)
        /// </summary>
        public bool RequestSurvey(Device dev, int timeoutSeconds, DateTime startUtc)
        {
            // Payload is the address, then two uints (timeout seconds and start time in seconds
            // since Epoch) in BitConverter's machine byte order.
            var payload = Concat(dev.EthernetAddressBytes, BitConverter.GetBytes((uint)timeoutSeconds), BitConverter.GetBytes(ToSeconds(startUtc)));
            return Exchange(SmpPipeDefinition.CommandId.RequestSurvey, payload) != null;
        }

        /// <summary>
        /// サーベイ中止
        /// </summary>
        public bool CancelSurvey(Device dev, int timeoutMs, DateTime surveyStarted)
        {
            // Only the address and the start time in seconds are sent.
            var payload = Concat(dev.EthernetAddressBytes, BitConverter.GetBytes(ToSeconds(surveyStarted)));
            return Exchange(SmpPipeDefinition.CommandId.CancelSurvey, payload) != null;
        }

        /// <summary>
        /// 保存されているサーベイ結果を新しい順に limit 件まで取得 (キーはローカル時刻: 画面の履歴と同じ)
        /// </summary>
        public bool GetSurveyData(Device dev, ushort limit, out IDictionary<DateTime, IList<ScanData>> apList, out IDictionary<DateTime, ScanData> own24, out IDictionary<DateTime, ScanData> own5)
        {
            apList = null;
            own24 = null;
            own5 = null;

            // Payload is the address followed by the ushort limit.
            var response = Exchange(SmpPipeDefinition.CommandId.GetSurveyData, Concat(dev.EthernetAddressBytes, BitConverter.GetBytes(limit)));
            if (response == null)
            {
                return false;
            }

            apList = new Dictionary<DateTime, IList<ScanData>>();
            own24 = new Dictionary<DateTime, ScanData>();
            own5 = new Dictionary<DateTime, ScanData>();

            var data = response.Data;
            // Reply layout: a ushort record count, then for each record a uint time and three
            // length-prefixed blocks (APs, own radios, radio channels).
            int offset = 2;
            int count = BitConverter.ToUInt16(data, 0);
            for (int i = 0; i < count; i++)
            {
                // Records with the same second map to one key, so a later record overwrites an
                // earlier one.
                var time = Epoch.AddSeconds(BitConverter.ToUInt32(data, offset)).ToLocalTime();
                offset += 4;
                // The three NextBlock calls must stay in this order, since each moves offset past
                // the block it reads.
                var aps = SmpProtocolAnalyzer.AnalyzeScanInfo(NextBlock(data, ref offset));
                var radios = SmpProtocolAnalyzer.AnalyzeScanInfo(NextBlock(data, ref offset));
                var hals = SmpProtocolAnalyzer.AnalyzeWHalInfo(SmpPipeDefinition.DEVICEINFO_LEVEL, NextBlock(data, ref offset));

                apList[time] = aps.Select(ToScanData).ToList();

                // 自機の無線: 名前は ScanInfo、チャンネルは WHalInfo から
                for (int j = 0; j < radios.Count && j < hals.Count; j++)
                {
                    var own = ToScanData(radios[j]);
                    own.Channel = hals[j].Channel;
                    // Channels up to 14 go to the 2.4 GHz map, the rest to 5 GHz; with several 5
                    // GHz radios or records, the last one processed sets both own5 and
                    // IsSettingDFS.
                    if (own.Channel <= 14)
                    {
                        own24[time] = own;
                    }
                    else
                    {
                        own5[time] = own;
                        dev.IsSettingDFS = ScanData.IsCheckDFSChanel(own.Channel, dev.CountryCode);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 機器検索の開始 (結果は DeviceFound / DeviceError で通知される)
        /// </summary>
        public bool UpdateDeviceList()
        {
            // No payload; found devices arrive later as notices on the listener thread.
            return Exchange(SmpPipeDefinition.CommandId.UpdateDeviceList, null) != null;
        }

        public bool GetOptionData(out OptionData option)
        {
            var response = Exchange(SmpPipeDefinition.CommandId.GetOptionData, null);
            // A reply shorter than 276 bytes gives a null option and false.
            option = (response != null && response.Data.Length >= 276) ? new OptionData(response.Data) : null;
            return option != null;
        }

        public bool SetOptionData(OptionData option)
        {
            return Exchange(SmpPipeDefinition.CommandId.SetOptionData, option.GetBytes()) != null;
        }

        #region 通知の受信

        private void ListenNotices()
        {
            while (true)
            {
                using (var pipe = NewPipe())
                {
                    var handle = new PipeHandle(pipe);
                    try
                    {
                        // Notices are read only after the Listen request gets a Success reply, and
                        // only then is IsLost cleared.
                        if (handle.Open(ConnectTimeout) && handle.Write(Request(SmpPipeDefinition.CommandId.Listen, null)))
                        {
                            var ack = handle.Read();
                            if (ack != null && ack.Result == PipeDefinition.ResponseResult.Success)
                            {
                                IsLost = false;
                                PipeResponseData notice;
                                // A null Read ends the connection and falls through to the lost
                                // handling below.
                                while ((notice = handle.Read()) != null)
                                {
                                    RaiseNotice(notice);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        DebugLog.Output("SMP service notice channel: {0}", e.Message);
                    }
                    finally
                    {
                        handle.Close();
                    }
                }

                // サービスとの接続が切れた (または接続できない) ことを一度だけ通知し、再接続を待つ
                if (!IsLost)
                {
                    IsLost = true;
                    if (ErrorOccurred != null)
                    {
                        ErrorOccurred();
                    }
                }
                Thread.Sleep(ReconnectInterval);
            }
        }

        private void RaiseNotice(PipeResponseData notice)
        {
            var data = notice.Data;
            // The first 6 bytes are the device address; a shorter notice is dropped.
            if (data.Length < 6)
            {
                return;
            }
            var mac = data.Take(6).ToArray();
            try
            {
                // DeviceError needs 10 bytes and SurveyDataReady 14; a shorter one makes
                // BitConverter throw, which is caught below, as are exceptions from handlers.
                // Unknown commands are ignored.
                switch ((SmpPipeDefinition.CommandId)notice.Command)
                {
                    case SmpPipeDefinition.CommandId.DeviceFound:
                        if (DeviceFound != null)
                        {
                            DeviceFound(mac);
                        }
                        break;
                    case SmpPipeDefinition.CommandId.DeviceError:
                        if (DeviceError != null)
                        {
                            DeviceError(mac, BitConverter.ToInt32(data, 6));
                        }
                        break;
                    case SmpPipeDefinition.CommandId.SurveyDataReady:
                        if (SurveyDataReceived != null)
                        {
                            SurveyDataReceived(mac, BitConverter.ToInt32(data, 6), BitConverter.ToInt32(data, 10));
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                DebugLog.Output("SMP notice {0} failed: {1}", notice.Command, e);
            }
        }

        #endregion

        #region フレーム送受信

        /// <summary>
        /// One exchange on its own connection; null when the service can't be reached or answers
        /// Failed.
        /// </summary>
        private PipeResponseData Exchange(SmpPipeDefinition.CommandId command, byte[] payload)
        {
            using (var pipe = NewPipe())
            {
                var handle = new PipeHandle(pipe);
                try
                {
                    // Read is only attempted when both Open and Write succeed.
                    var response = handle.Open(ConnectTimeout) && handle.Write(Request(command, payload)) ? handle.Read() : null;
                    // No reply and a Failed reply both give null, so callers can't tell the two
                    // apart.
                    if (response == null || response.Result != PipeDefinition.ResponseResult.Success)
                    {
                        DebugLog.Output("SMP {0} failed", command);
                        return null;
                    }
                    return response;
                }
                catch (Exception e)
                {
                    DebugLog.Output("SMP {0} error: {1}", command, e.Message);
                    return null;
                }
                finally
                {
                    handle.Close();
                }
            }
        }

        private static NamedPipeClientStream NewPipe()
        {
            return new NamedPipeClientStream(".", SmpPipeDefinition.SMP_PIPENAME, PipeDirection.InOut);
        }

        private static PipeRequestData Request(SmpPipeDefinition.CommandId command, byte[] payload)
        {
            // The SMP command is cast to the syslog pipe's CommandId, so it is carried in the
            // frame by its number.
            return new PipeRequestData((PipeDefinition.CommandId)command, payload);
        }

        #endregion

        /// <summary>
        /// Reads an int length, then that many bytes; e.g. length 3 at offset 6 copies data[10..12]
        /// and leaves offset at 13.
        /// </summary>
        private static byte[] NextBlock(byte[] data, ref int offset)
        {
            int length = BitConverter.ToInt32(data, offset);
            var block = new byte[length];
            Buffer.BlockCopy(data, offset + 4, block, 0, length);
            offset += 4 + length;
            return block;
        }

        private static ScanData ToScanData(SmpProtocolAnalyzer.ScanInfo info)
        {
            // Each BSSID byte becomes two uppercase hex digits joined by colons, e.g.
            // "0A:1B:2C:3D:4E:5F".
            var bssid = string.Join(":", info.bssid.Select(b => b.ToString("X2")));
            return new ScanData(bssid, info.ssid, info.wMode, info.mode, info.frequency, info.signalLevel, info.noiseLevel, info.authType, info.bitRates);
        }

        private static uint ToSeconds(DateTime time)
        {
            // Local and Unspecified times are converted to UTC first; the cast drops fractions, so
            // 1970-01-01 00:01:40.9 UTC gives 100.
            return (uint)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        private static byte[] Concat(params byte[][] parts)
        {
            // Parts are joined in argument order, which sets the field layout of each payload.
            return parts.SelectMany(p => p).ToArray();
        }
    }
}
