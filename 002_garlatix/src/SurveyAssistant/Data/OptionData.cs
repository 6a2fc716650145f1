/*
 * Holds monitoring options and converts them to and from a fixed 276-byte buffer. The options are
 * a polling interval, broadcast and search-address flags, auto-monitoring, and up to 64 search
 * addresses. The flags are kept as uint so each maps straight to a four-byte slot, and addresses
 * are byte-reversed on writing and reversed back on reading. AddAddress guards and sorts the list,
 * Equals compares settings regardless of address order, and Clone round-trips through GetBytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace garlatix.SurveyAssistant.Data
{
    public class OptionData : ICloneable
    {
        public enum ResultCode
        {
            NoError,
            Existed,
            Invalid,
            Overflow,
            Broadcast,
        }
        /// <summary>
        /// This limit also fixes the buffer layout: GetBytes always writes 64 address slots,
        /// whatever the count.
        /// </summary>
        public const int MaxSearchAddressCount = 64;

        public UInt32 PollingInterval { get; set; }
        public bool UseBroadcast 
        {
            get { return _useBroadcast != 0;}
            set { _useBroadcast = (uint) ( value ? 1 : 0 );}
        }
        public bool UseSearchAddress
        {
            get { return _useSearchAddr != 0;}
            set { _useSearchAddr = (uint) (value ? 1 : 0);}
        }
        /// <summary>
        /// Returns a copy, so changes must go through AddAddress, RemoveAddress or
        /// ClearAddressList.
        /// </summary>
        public IList<uint> AddressList
        {
            get
            {
                // copy
                return new List<uint>(this.addressList);
            }
        }
        public int AddressCount
        {
            get { return this.addressList.Count; }
        }
        public bool AutoMonitoring
        {
            get { return _autoMonitor != 0; }
            set { _autoMonitor = (uint) (value ? 1 : 0); }
        }
        /// <summary>
        /// Reads the layout GetBytes writes. The interval, broadcast flag, search flag and count
        /// sit at offsets 0, 4, 8 and 12, address slots start at 16, and the auto-monitor flag is
        /// at 272. The count is capped at 64, and the buffer must hold at least 276 bytes.
        /// </summary>
        public OptionData(Byte[] buffer)
            : this()
        {
            this.PollingInterval = BitConverter.ToUInt32(buffer, 0 * 4);
            this._useBroadcast = BitConverter.ToUInt32(buffer, 1 * 4);
            this._useSearchAddr = BitConverter.ToUInt32(buffer, 2 * 4);
            uint addrNum = Math.Min(BitConverter.ToUInt32(buffer, 3 * 4), (uint)OptionData.MaxSearchAddressCount);
            for (uint pos = 0; pos < addrNum; ++pos)
            {
                // Reverses the four bytes in place in the caller's buffer, undoing the reversal
                // GetBytes applied.
                Array.Reverse(buffer, 4 * 4 + 4 * (int)pos, 4);
                UInt32 addr = BitConverter.ToUInt32(buffer, 4 * 4 + 4 * (int)pos);
                this.addressList.Add(addr);
            }
            this._autoMonitor = BitConverter.ToUInt32(buffer, 4 * 4 + 4 * MaxSearchAddressCount);
        }
        public OptionData()
        {
            this.addressList = new List<uint>();
            this.PollingInterval = 0;
            this.UseBroadcast = false;
            this.UseSearchAddress = false;
            this.AutoMonitoring = false;
        }

        /// <summary>
        /// Checks run in this order, so a duplicate offered to a full list reports Overflow rather
        /// than Existed. The list is re-sorted after each add, keeping addresses in ascending
        /// numeric order.
        /// </summary>
        public ResultCode AddAddress(UInt32 address)
        {
            if (address == 0)
            {
                return ResultCode.Invalid;
            }
            if (address == 0xFFFFFFFF)
            {
                return ResultCode.Broadcast;
            }
            if (this.addressList.Count == OptionData.MaxSearchAddressCount)
            {
                return ResultCode.Overflow;
            }
            if (this.addressList.Contains(address) == true)
            {
                return ResultCode.Existed;
            }
            this.addressList.Add(address);
            this.addressList.Sort();
            return ResultCode.NoError;
        }
        /// <summary>
        /// Returns false when the address isn't held; otherwise removes its first occurrence.
        /// </summary>
        public bool RemoveAddress(UInt32 address)
        {
            if (this.addressList.Contains(address) == false)
            {
                return false;
            }
            this.addressList.Remove(address);
            return true;
        }
        public void ClearAddressList()
        {
            this.addressList.Clear();
        }

        /// <summary>
        /// Example: with two addresses, the buffer holds 16 header bytes, then 256 slot bytes with
        /// the two addresses first and zeros after, then 4 flag bytes, 276 in all.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte> retBytes = new List<byte>();

            retBytes.AddRange(BitConverter.GetBytes(this.PollingInterval));
            retBytes.AddRange(BitConverter.GetBytes(_useBroadcast));
            retBytes.AddRange(BitConverter.GetBytes(_useSearchAddr));
            retBytes.AddRange(BitConverter.GetBytes(this.addressList.Count));
            int offset = retBytes.Count;
            // 64 slots of four bytes each; unused slots stay zero.
            retBytes.AddRange(new byte[256]);
            Parallel.For(0, OptionData.MaxSearchAddressCount, i =>
            {
                int start = offset + 4 * i;
                Byte[] bytes = BitConverter.GetBytes( i < this.AddressCount ? this.addressList[i] : 0);
                Array.Reverse(bytes);
                Parallel.For (0, 4, j =>
                {
                    retBytes[start + j] = bytes[j];
                });
            });
            retBytes.AddRange(BitConverter.GetBytes(_autoMonitor));
            return retBytes.ToArray();
        }

        /// <summary>
        /// Addresses are matched by membership rather than position, so the same addresses in a
        /// different order compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            OptionData other = obj as OptionData;
            if (other == null)
            {
                return false;
            }
            if (this.PollingInterval != other.PollingInterval ||
                this.UseBroadcast != other.UseBroadcast ||
                this.UseSearchAddress != other.UseSearchAddress ||
                this.AutoMonitoring != other.AutoMonitoring ||
                this.AddressCount != other.AddressCount)
            {
                return false;
            }
            IList<uint> otherAddrList = other.AddressList;
            for (int i = 0; i < this.AddressCount; ++i)
            {
                if (!otherAddrList.Contains(this.addressList[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        private List<UInt32> addressList;
        private uint _useBroadcast;
        private uint _useSearchAddr;
        private uint _autoMonitor;

        #region ICloneable インターフェイスの実装

        /// <summary>
        /// Makes a deep copy by writing to bytes and parsing them back, so only what GetBytes
        /// writes is carried over.
        /// </summary>
        public object Clone()
        {
            return new OptionData(this.GetBytes());
        }

        #endregion
    }
}
