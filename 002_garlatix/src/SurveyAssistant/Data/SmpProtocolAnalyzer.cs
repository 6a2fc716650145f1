/*
 * Decodes fixed-layout binary replies into plain structs: one device record, a list of 71-byte
 * channel records, and a count-prefixed list of scan records. Each method walks one running offset
 * through the buffer. It reads integers and UTF-16 characters with BitConverter in the machine's
 * byte order, and skips reserved spans by advancing the offset alone. The methods share no state,
 * so they can be called independently in any order. Name fields are fixed-width and cut at the
 * first NUL.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace garlatix.SurveyAssistant.Data
{
    class SmpProtocolAnalyzer
    {
        /// <summary>
        /// Width in UTF-16 characters of the machine and host name fields, so each field takes 130
        /// bytes.
        /// </summary>
        private const int SXSMP_TAGDATA_NAME_MAX = 65;
        /// <summary>
        /// Width in bytes of the SSID field; the SSID length byte is clamped to this.
        /// </summary>
        private const int SXSMP_TAGDATA_SSID_MAX = 33;
        private const int SXSMP_TAGDATA_MAX_RATES = 32;

        public struct DeviceInfo
        {
            public byte[] hostId;
            public ushort vid;
            public uint ipAddress;
            public bool isMonitored;
            public bool isSupportSurvey;
            public string hostName;
            public string machineName;
            public uint category;
            public string country;
        }

        public struct ScanInfo
        {
            public byte[] bssid;        //BSSIDs
            public string ssid;         //ESSIDs
            public ushort wMode;        //Mode
            public byte mode;           //Mode
            public ushort frequency;    //CHANNEL or FREQUENCY
            public sbyte signalLevel;   //Signal Level
            public sbyte noiseLevel;    //Noise Level
            public ushort authType;     //Auth
            public ushort[] bitRates;    //Bit Rates
            public uint updateTime;     //Update time
        }

        public struct WHalInfo
        {
            public byte Channel;
            public byte ExChannel;
            public ushort ChWidth;

        }

        public static DeviceInfo AnalyzeDeviceInfo(int level, byte[] buffer)
        {
            DeviceInfo device = new DeviceInfo();
            int offset = 0;
            // Bytes consumed through the end of the host name field: 556, or 560 when level is 2
            // or more, because that adds the feature word. The optional country field that follows
            // is checked separately.
            int required = 6 + 4 + 2 + 2 + 4 + 4 + (level >= 2 ? 4 : 0) + 4 + 5
                         + SXSMP_TAGDATA_NAME_MAX * 2 + 265 + SXSMP_TAGDATA_NAME_MAX * 2;
            if (buffer == null || buffer.Length < required)
            {
                // A null or short buffer yields a default DeviceInfo, with null hostId and strings
                // and false flags.
                return device;
            }

            //host id
            device.hostId = new byte[6];
            Array.Copy(buffer, offset, device.hostId, 0, 6);
            offset += 6;

            //ip
            device.ipAddress = BitConverter.ToUInt32(buffer, offset);
            offset += 4;

            //vid
            device.vid = BitConverter.ToUInt16(buffer, offset);
            offset += 2;

            //reserve "0000"
            offset += 2;

            //monitored
            device.isMonitored = (0 != BitConverter.ToInt32(buffer, offset)) ? true : false;
            offset += 4;

            //reserve "0000000000000000"
            offset += 4;

            //isSupportSurvey
            device.isSupportSurvey = false;
            if (level >= 2)
            {
                var feature = BitConverter.ToUInt32(buffer, offset);
                // Survey support is bit 1 of the feature word: 0x2 or 0x3 gives true, and 0x1
                // gives false.
                device.isSupportSurvey = ((feature & (1 << 1)) != 0);
                offset += 4;
            }

            //reserve"0000000000000000"
            //reserve"00"
            offset += 4;

            //category
            device.category = BitConverter.ToUInt32(buffer, offset);
            // The category is read as four bytes, but the field spans five, so the offset moves
            // past one extra byte.
            offset += 5;

            //machineName
            char[] machin_name = new char[SXSMP_TAGDATA_NAME_MAX];
            // Each iteration writes only its own slot from its own two bytes, so the parallel loop
            // needs no locking; offset is not changed until the loop has finished.
            Parallel.For(0, SXSMP_TAGDATA_NAME_MAX, i =>
                {
                    machin_name[i] = BitConverter.ToChar(buffer, offset + (i * 2));
                });
            // The name is cut at the first NUL; when none is found, all 65 characters are kept.
            var nullIndex = Array.FindIndex(machin_name, ch => ch == '\0');
            if (nullIndex < 0)
                nullIndex = SXSMP_TAGDATA_NAME_MAX;
            device.machineName = new string(machin_name, 0, nullIndex);
            offset += SXSMP_TAGDATA_NAME_MAX * 2;

            //reserve"0000000000000000000000000000000000000000000000000000000000000000"
            //reserve"0000000000000000000000000000"
            offset += 265;

            //hostname
            char[] host_name = new char[SXSMP_TAGDATA_NAME_MAX];
            Parallel.For(0, SXSMP_TAGDATA_NAME_MAX, i =>
                {
                    host_name[i] = BitConverter.ToChar(buffer, offset + (i * 2));
                });
            nullIndex = Array.FindIndex(host_name, ch => ch == '\0');
            if (nullIndex < 0)
                nullIndex = SXSMP_TAGDATA_NAME_MAX;
            device.hostName = new string(host_name, 0, nullIndex);
            offset += SXSMP_TAGDATA_NAME_MAX * 2;

            //reserve"0000000000000000000000000000000000000000000000000000000000000000"
            //reserve"00000000000000000000000000000000"
            //reserve"0000000000000000000000000000"
            //reserve"00"

            //country
            device.country = "";
            // The country field is read directly after the host name, only for category 4, and
            // only when six more bytes exist.
            if (device.category == 4 && offset + 3 * 2 <= buffer.Length) // 4:Windows7 Wireless Client
            {
                char[] country = new char[3];
                Parallel.For(0, 3, i =>
           {
               country[i] = BitConverter.ToChar(buffer, offset + i * 2);
           });
                nullIndex = Array.FindIndex(country, ch => ch == '\0');
                // A code is kept only when a NUL ends it within the three slots and at least one
                // character comes first. Three non-NUL characters or a leading NUL leave country
                // empty; 'A','B','\0' gives "AB".
                if (nullIndex > 0)
                    device.country = new string(country, 0, nullIndex);
                offset += 3 * 2;
            }
            return device;
        }

        public static List<WHalInfo> AnalyzeWHalInfo(int level, byte[] buffer)
        {
            var listWHalInfo = new List<WHalInfo>();
            const int WHAL_INFO_PACKET_SIZE = 71;

            // Integer division drops any trailing partial record, so a 150-byte buffer yields two
            // records.
            int ListSize = buffer.Length / WHAL_INFO_PACKET_SIZE;

            for (int i = 0; i < ListSize; i++)
            {
                WHalInfo wHalInfo = new WHalInfo();
                int offset = 0;
                offset += 16;
                // Record i starts at i * 71, with Channel at byte 16, ExChannel at byte 18 and the
                // two-byte ChWidth at byte 20; for i = 2, Channel comes from byte 158.
                wHalInfo.Channel = buffer[offset + i * WHAL_INFO_PACKET_SIZE];
                offset += 2;
                wHalInfo.ExChannel = buffer[offset + i * WHAL_INFO_PACKET_SIZE];
                offset += 2;
                wHalInfo.ChWidth = BitConverter.ToUInt16(buffer, offset + i * WHAL_INFO_PACKET_SIZE);
                offset += 3;
                listWHalInfo.Add(wHalInfo);
            }

            return listWHalInfo;
        }

        public static List<ScanInfo> AnalyzeScanInfo(byte[] buffer)
        {
            int offset = 0;
            int count = 0;

            var scanInfo = new List<ScanInfo>();
            if (buffer == null || buffer.Length < 2)
                return scanInfo;

            // The first two bytes hold the declared record count; the loop may return fewer
            // records if the buffer ends early.
            count = BitConverter.ToUInt16(buffer, offset);
            offset += 2;

            // 119 bytes per record, matching the fields read below, including all 32 rate slots
            // whether they are used or not.
            const int SCAN_RECORD_SIZE = 6 + 1 + SXSMP_TAGDATA_SSID_MAX + 2 + 1 + 2 + 1 + 1 + 2 + 2
                                       + SXSMP_TAGDATA_MAX_RATES * 2 + 4;

            for (int i = 0; i < count; i++)
            {
                // A record that would run past the end stops parsing: a 240-byte buffer declaring
                // 3 records gives 2, since 2 + 2 * 119 = 240 leaves no room for the third.
                if (offset + SCAN_RECORD_SIZE > buffer.Length)
                    break;

                ScanInfo scan = new ScanInfo();

                //Bssid
                scan.bssid = new byte[6];
                Array.Copy(buffer, offset, scan.bssid, 0, 6);
                offset += 6;

                //Ssid
                sbyte ssidLength = (sbyte)buffer[offset];
                offset += 1;
                // The length byte is read signed and clamped to 0..33, so 0xFF (−1) gives an empty
                // SSID and 40 gives 33 bytes; the offset still skips the full 33-byte field.
                int ssidCount = Math.Max(0, Math.Min((int)ssidLength, SXSMP_TAGDATA_SSID_MAX));
                scan.ssid = Encoding.UTF8.GetString(buffer, offset, ssidCount);
                offset += SXSMP_TAGDATA_SSID_MAX;

                scan.wMode = BitConverter.ToUInt16(buffer, offset);
                offset += 2;

                scan.mode = buffer[offset];
                offset += 1;

                scan.frequency = BitConverter.ToUInt16(buffer, offset);
                offset += 2;
                scan.signalLevel = (sbyte)buffer[offset];
                offset += 1;
                scan.noiseLevel = (sbyte)buffer[offset];
                offset += 1;
                scan.authType = BitConverter.ToUInt16(buffer, offset);
                offset += 2;

                var rate_num = BitConverter.ToUInt16(buffer, offset);
                offset += 2;
                // The array is sized by the declared count, but the loop walks all 32 slots so the
                // offset stays aligned. With 3 rates only slots 0..2 are copied, and a count above
                // 32 leaves the extra entries zero.
                scan.bitRates = new ushort[rate_num];

                for (int ii = 0; ii < SXSMP_TAGDATA_MAX_RATES; ii++)
                {
                    if (ii < rate_num)
                    {
                        scan.bitRates[ii] = BitConverter.ToUInt16(buffer, offset);
                    }
                    offset += 2;
                }

                scan.updateTime = BitConverter.ToUInt32(buffer, offset);
                offset += 4;

                scanInfo.Add(scan);
            }

            return scanInfo;
        }
    }
}
