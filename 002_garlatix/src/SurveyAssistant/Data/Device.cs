/*
 * Holds one network device, identified by a six-byte Ethernet address, and gathers the
 * access-point scan results reported for it. SetApList replaces the stored scan list and restarts
 * ScanCount at 1. MergeApList folds later scans in, keeping the strongest entry per BSSID and SSID
 * pair and counting each call. The Status setter reads that same list to turn Scanned into a
 * band-specific state, so the list must be set before the status. Readers get copies of the
 * address bytes and the scan list, not the stored ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace garlatix.SurveyAssistant.Data
{
    public class Device
    {
        public enum DeviceStatus
        {
            Default,
            Scanned,
            Updating,
            NoData,
            DeviceError,
            NetworkError,
            WirelessOff,
            NotMonitor,
            WaitScan,
            UnSupportChannel,
            ScannedBand24,
            ScannedBand5,
        }

        /// <summary>
        /// Both constructors assign this value to VenderId, so every new device starts with it.
        /// </summary>
        public static readonly ushort EducationGroupVid = 0x0800;

        public ushort VenderId { get; set; }
        public bool RegistedToMap { get; set; }

        private DeviceStatus _status;
        public DeviceStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                // The band check runs only on a change. Assigning Scanned while the status is
                // already Scanned leaves it as is, but assigning Scanned over ScannedBand24
                // re-evaluates the current list.
                if (this._status != value)
                {
                    this._status = value;

                    // Scanned is narrowed by band from the list held right now, so set the AP list
                    // before the status. If every channel is 14 or lower it becomes ScannedBand24,
                    // if none is it becomes ScannedBand5, and a mix stays Scanned. An empty list
                    // counts as all 2.4 GHz; with no list at all it stays Scanned.
                    if (this._status == DeviceStatus.Scanned && this.internalScanDataList != null)
                    {

                        // Example: channels 1, 6 and 36 give a count of 2 out of 3, so the status
                        // stays Scanned. Channels 1 and 11 give 2 out of 2, which yields
                        // ScannedBand24.
                        var count = this.internalScanDataList.Count(scanData => scanData.Channel <= 14);
                        if (this.internalScanDataList.Count == count)
                        {
                            this._status = DeviceStatus.ScannedBand24;
                        }
                        else if (count == 0)
                        {
                            this._status = DeviceStatus.ScannedBand5;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True for plain Scanned and for both band-specific results, so callers need not check the
        /// bands separately.
        /// </summary>
        public bool IsScanned
        {
            get { return _status == DeviceStatus.Scanned 
                || _status == DeviceStatus.ScannedBand24 || _status == DeviceStatus.ScannedBand5; }
        }
        public bool IsMonitored { get; set; }
        public bool DoMonitor { get; set; }
        public string EthernetAddress
        {
            // Formats the six stored bytes as uppercase two-digit hex joined by colons, for
            // example 00:1A:2B:3C:4D:5E. CompareAddress relies on this same form.
            get { return string.Join(":", ethernetAddr.Select(b => b.ToString("X2"))); }
        }
        public Byte[] EthernetAddressBytes
        {
            get
            {
                // Returns a fresh copy, so callers can't alter the stored address.
                Byte[] copy = new Byte[6];
                System.Buffer.BlockCopy(this.ethernetAddr, 0, copy, 0, 6);
                return copy;
            }
        }
        public SmpProductCategory Category { get; set; }
        public string HostName { get; set; }

        public string MachineName { get; set; }

        public string IpAddress { get; set; }
        public uint IpAddressValue
        {
            get { return ExpandedFunctions.IpAddressToUint32(this.IpAddress); }
        }
        public DateTime? LastModified { get; private set; }
        /// <summary>
        /// Null unless both a scan date and a list are held. Otherwise it pairs the date with a
        /// copy of the list.
        /// </summary>
        public KeyValuePair<DateTime, IList<ScanData>>? ScanData
        {
            get
            {
                if (this.LastModified != null && this.internalScanDataList != null)
                {
                    return new KeyValuePair<DateTime, IList<ScanData>>(this.LastModified.Value, new List<ScanData>(this.internalScanDataList));
                }
                return null;
            }
        }
        public bool IsFound { get; set; }

        public ScanData WirelessInfo24 { get; set; }
        public ScanData WirelessInfo5 { get; set; }
        public int ScanCount { get; private set; }

        public bool IsSettingDFS { get; set; }
        public string CountryCode { get; set; }

        /// <summary>
        /// Copies the first six bytes of ethAddr, and BlockCopy throws if the array is shorter.
        /// Status goes through the setter, which moves it from Default to WaitScan with no band
        /// check.
        /// </summary>
        public Device(byte[] ethAddr)
        {
            this.IsFound = false;
            this.HostName = null;
            this.ethernetAddr = new byte[6];
            this.IpAddress = null;
            System.Buffer.BlockCopy(ethAddr, 0, this.ethernetAddr, 0, 6);
            this.LastModified = null;
            this.Status = DeviceStatus.WaitScan;
            this.VenderId = EducationGroupVid;
        }
        /// <summary>
        /// Expects colon-separated hex parts such as 00:1A:2B:3C:4D:5E. The first six parts are
        /// each parsed in base 16, and any further parts are ignored.
        /// </summary>
        public Device(string ethAddr)
        {
            this.IsFound = false;
            this.HostName = null;
            this.ethernetAddr = new byte[6];
            this.IpAddress = null;
            string[] eth = ethAddr.Split(':');
            Parallel.For(0, 6, i =>
            {
                this.ethernetAddr[i] = Convert.ToByte(eth[i], 16);
            });
            this.LastModified = null;
            this.Status = DeviceStatus.WaitScan;
            this.VenderId = EducationGroupVid;
        }

        public void ClearWirelessInfo()
        {
            this.WirelessInfo24 = null;
            this.WirelessInfo5 = null;
        }

        /// <summary>
        /// Formats ethAddr the same way as EthernetAddress and compares the two strings. Zero means
        /// the addresses are equal, and the sign gives an ordering.
        /// </summary>
        public int CompareAddress(byte[] ethAddr)
        {
            string thatAddr = string.Join(":", ethAddr.Select(b => b.ToString("X2")));
            return string.Compare(this.EthernetAddress, thatAddr);
        }

        public void ResetScanCount()
        {
            this.ScanCount = 0;
        }

        /// <summary>
        /// Replaces rather than merges: the list is copied, ScanCount restarts at 1 and the date
        /// becomes LastModified. Status is left untouched, so a caller that sets Scanned afterwards
        /// gets the band check on this list.
        /// </summary>
        public void SetApList(IList<ScanData> apList, DateTime? scanDate)
        {
            this.internalScanDataList = null;
            this.ScanCount = 1;
            if (apList != null)
            {
                this.internalScanDataList = new List<ScanData>(apList);
            }
            // UTC dates are converted to local time. Local or Unspecified dates, and null, are
            // stored as given.
            if (scanDate != null && scanDate.Value.Kind == DateTimeKind.Utc)
            {
                this.LastModified = TimeZoneInfo.ConvertTimeFromUtc(scanDate.Value, TimeZoneInfo.Local);
                return;
            }
            this.LastModified = scanDate;
        }
        /// <summary>
        /// Counts every call as one scan, even when there is nothing to merge, and never changes
        /// LastModified.
        /// </summary>
        public void MergeApList(IList<ScanData> apList)
        {
            if (apList == null || apList.Count == 0)
            {
                ++this.ScanCount;
                return;
            }
            if (this.internalScanDataList == null || this.internalScanDataList.Count == 0)
            {
                this.internalScanDataList = new List<ScanData>(apList);
                ++this.ScanCount;
                return;
            }
            // Entries of the stored list that share a key are first narrowed to the strongest.
            var keyValues = this.internalScanDataList.GroupBy(scan => string.Format("{0},{1}", scan.Bssid, scan.Ssid)).ToDictionary(group => group.Key, group => group.OrderByDescending(scan => scan.Rssi).First());
            foreach (var scanData in apList)
            {
                var uniqueKey = string.Format("{0},{1}", scanData.Bssid, scanData.Ssid);
                if (keyValues.ContainsKey(uniqueKey))
                {
                    var oldData = keyValues[uniqueKey];
                    // A new entry replaces the held one only when its Rssi is strictly higher, so
                    // a tie keeps the older entry. Example: held (X, Y, -70) and new (X, Y, -60)
                    // keeps the new one, while a new (X, Y, -70) is dropped.
                    if (oldData.Rssi < scanData.Rssi)
                    {
                        keyValues[uniqueKey] = scanData;
                    }
                }
                else
                {
                    keyValues.Add(uniqueKey, scanData);
                }
            }
            // The merged list holds one entry per Bssid and Ssid pair, in the dictionary's
            // enumeration order rather than the order received.
            this.internalScanDataList = keyValues.Values.ToList();
            ++this.ScanCount;
        }

        /// <summary>
        /// Always six bytes, filled by a constructor and never replaced.
        /// </summary>
        private Byte[] ethernetAddr;
        private List<ScanData> internalScanDataList;
    }
}
