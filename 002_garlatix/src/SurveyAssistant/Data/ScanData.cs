/*
 * Holds one Wi-Fi scan result reported by a mobile device and normalizes its raw fields. The raw
 * wireless mode code is split into a standard and a channel width, and the frequency is kept in
 * MHz and exposed as a channel number. The auth code is turned into AuthType. A static helper
 * tells whether a channel falls in the W53 or W56 lists, which count as DFS channels for every
 * country but CN.
 */
using System;

namespace garlatix.SurveyAssistant.Data
{
    /// <summary>
    /// モバイルデバイスから取得したscanの結果格納するクラスです。
    /// </summary>
    public class ScanData
    {

        public enum ActiveMode : int
        {
            AdHoc = 0,
            AccessPoint = 1,
        }

        /// <summary>
        /// Open is 0, Shared 1, WPAPSK 16, WPA2PSK 17, WPAEnterprise 256 and WPA2Enterprise 257.
        /// </summary>
        public enum AuthType : uint
        {
            Open = 0, Shared, WPAPSK = 16, WPA2PSK, WPAEnterprise = 256, WPA2Enterprise
        }

        /// <summary>
        /// Values start at 1, so 0 matches no member.
        /// </summary>
        public enum ChWidth : byte
        {
            Band20MHz = 1,
            Band40MHzPlus,
            Band40MHzMinus,
            Band80MHz,
            Band160MHz
        }

        public enum WirelessMode : int
        {
            Unknown = 0,
            IEEE80211b,
            IEEE80211g,
            IEEE80211a,
            IEEE80211n,
            IEEE80211na,
            IEEE80211ng,
            IEEE80211ac,
            IEEE80211ax,
        }

        /// <summary>
        /// Raw codes as delivered by the device. The order differs from WirelessMode, where a and b
        /// are swapped, so the constructor maps them by name rather than casting.
        /// </summary>
        private enum WirelessModeRaw : int
        {
            Unknown = 0,
            IEEE80211a,
            IEEE80211b,
            IEEE80211g,
            IEEE80211na_HT20 = 16,
            IEEE80211ng_HT20,
            IEEE80211na_HT40Plus = 32,
            IEEE80211na_HT40Minus,
            IEEE80211ng_HT40Plus,
            IEEE80211ng_HT40Minus,
            IEEE80211ac_VHT20 = 47,
            IEEE80211ac_VHT40Plus,
            IEEE80211ac_VHT40Minus,
            IEEE80211ac_VHT80,
            IEEE80211ac_VHT160,
            IEEE80211ax_HE20 = 63,
            IEEE80211ax_HE40Plus,
            IEEE80211ax_HE40Minus,
            IEEE80211ax_HE80,
            IEEE80211ax_HE160,
        }

        public static readonly System.Collections.Generic.List<int> W53Channel = new System.Collections.Generic.List<int>() { 52, 56, 60, 64 };
        public static readonly System.Collections.Generic.List<int> W56Channel = new System.Collections.Generic.List<int>() { 100, 104, 108, 112, 116, 120, 124, 128, 132, 136, 140 };

        /// <summary>
        /// Frequency in MHz; Channel derives from it, and its setter writes it.
        /// </summary>
        private UInt32 _frequency;

        private ushort[] _bitrates;

        public string Ssid { get; private set; }
        public string Bssid { get; private set; }
        public int Rssi { get; private set; }
        public int Noise { get; private set; }
        public int Channel {
            get {
                // Worked values: 5180 gives (5180 - 5000) / 5 = 36, 2412 gives (2412 - 2407) / 5 =
                // 1, 2484 is the special case 14, and anything at or below 2400 gives 0.
                if (this._frequency > 5000) {
                    return (int)(this._frequency - 5000) / 5;
                } else if (this._frequency > 2400) {
                    if (this._frequency == 2484) {
                        return 14;
                    } else {
                        return (int)(this._frequency - 2407) / 5;
                    }
                } else {
                    return 0;
                }
            }
            set {
                // Inverse of the getter: 14 sets 2484, lower numbers use the 2.4 GHz base (6 sets
                // 2437), and higher ones use the 5 GHz base (36 sets 5180).
                if (value == 14) {
                    this._frequency = 2484;
                } else if (value < 14) {
                    this._frequency = (ushort)(value * 5 + 2407);
                } else {
                    this._frequency = (ushort)(value * 5 + 5000);
                }
            }
        }
        /// <summary>
        /// Set only by the constructor, from the raw wireless mode.
        /// </summary>
        public ChWidth ChannelWidth { get; private set; }
        public AuthType Auth { get; private set; }
        public WirelessMode Mode { get; private set; }
        public ActiveMode DeviceMode { get; private set; }



        //          bssid,      ssid,            wMode,               mode,                channel,   signal level,      noise level,    auth,      rates
        public ScanData(string bssid, string ssid, ushort wMode, byte mode, uint frequency, int signal, int noise, UInt32 auth, ushort[] rates) {
            this.Ssid = ssid;
            this.Bssid = bssid;
            this.Rssi = signal;
            this.Noise = noise;
            this._frequency = frequency;
            // Each known raw code sets both a standard and a width; for example, 50 (VHT80) gives
            // IEEE80211ac at Band80MHz. Any unlisted code, including 0, gives Unknown at
            // Band20MHz.
            WirelessModeRaw wModeRaw = (WirelessModeRaw)wMode;
            switch (wModeRaw) {
                case WirelessModeRaw.IEEE80211a: this.ChannelWidth = ChWidth.Band20MHz; this.Mode = WirelessMode.IEEE80211a; break;
                case WirelessModeRaw.IEEE80211b: this.ChannelWidth = ChWidth.Band20MHz; this.Mode = WirelessMode.IEEE80211b; break;
                case WirelessModeRaw.IEEE80211g: this.ChannelWidth = ChWidth.Band20MHz; this.Mode = WirelessMode.IEEE80211g; break;
                case WirelessModeRaw.IEEE80211na_HT20: this.ChannelWidth = ChWidth.Band20MHz; this.Mode = WirelessMode.IEEE80211na; break;
                case WirelessModeRaw.IEEE80211ng_HT20: this.ChannelWidth = ChWidth.Band20MHz; this.Mode = WirelessMode.IEEE80211ng; break;
                case WirelessModeRaw.IEEE80211na_HT40Plus: this.ChannelWidth = ChWidth.Band40MHzPlus; this.Mode = WirelessMode.IEEE80211na; break;
                case WirelessModeRaw.IEEE80211na_HT40Minus: this.ChannelWidth = ChWidth.Band40MHzMinus; this.Mode = WirelessMode.IEEE80211na; break;
                case WirelessModeRaw.IEEE80211ng_HT40Plus: this.ChannelWidth = ChWidth.Band40MHzPlus; this.Mode = WirelessMode.IEEE80211ng; break;
                case WirelessModeRaw.IEEE80211ng_HT40Minus: this.ChannelWidth = ChWidth.Band40MHzMinus; this.Mode = WirelessMode.IEEE80211ng; break;
                case WirelessModeRaw.IEEE80211ac_VHT20: this.ChannelWidth = ChWidth.Band20MHz; this.Mode = WirelessMode.IEEE80211ac; break;
                case WirelessModeRaw.IEEE80211ac_VHT40Plus: this.ChannelWidth = ChWidth.Band40MHzPlus; this.Mode = WirelessMode.IEEE80211ac; break;
                case WirelessModeRaw.IEEE80211ac_VHT40Minus: this.ChannelWidth = ChWidth.Band40MHzMinus; this.Mode = WirelessMode.IEEE80211ac; break;
                case WirelessModeRaw.IEEE80211ac_VHT80: this.ChannelWidth = ChWidth.Band80MHz; this.Mode = WirelessMode.IEEE80211ac; break;
                case WirelessModeRaw.IEEE80211ac_VHT160: this.ChannelWidth = ChWidth.Band160MHz; this.Mode = WirelessMode.IEEE80211ac; break;
                case WirelessModeRaw.IEEE80211ax_HE20: this.ChannelWidth = ChWidth.Band20MHz; this.Mode = WirelessMode.IEEE80211ax; break;
                case WirelessModeRaw.IEEE80211ax_HE40Plus: this.ChannelWidth = ChWidth.Band40MHzPlus; this.Mode = WirelessMode.IEEE80211ax; break;
                case WirelessModeRaw.IEEE80211ax_HE40Minus: this.ChannelWidth = ChWidth.Band40MHzMinus; this.Mode = WirelessMode.IEEE80211ax; break;
                case WirelessModeRaw.IEEE80211ax_HE80: this.ChannelWidth = ChWidth.Band80MHz; this.Mode = WirelessMode.IEEE80211ax; break;
                case WirelessModeRaw.IEEE80211ax_HE160: this.ChannelWidth = ChWidth.Band160MHz; this.Mode = WirelessMode.IEEE80211ax; break;
                default: this.ChannelWidth = ChWidth.Band20MHz; this.Mode = WirelessMode.Unknown; break;
            }

            // 0 is AdHoc and 1 is AccessPoint; the byte is cast directly.
            this.DeviceMode = (ActiveMode)mode;
            AuthType resultEnum;
            // The auth code is matched through its decimal text, so 17 parses to WPA2PSK.
            if (Enum.TryParse<AuthType>(auth.ToString(), out resultEnum) == true) {
                this.Auth = resultEnum;
            } else {
                this.Auth = AuthType.Open;
            }
            this._bitrates = rates;

        }

        /// <summary>
        /// JP, US, DE, CA and any unlisted country share one rule: true only for W53 (52-64) and
        /// W56 (100-140) channels, so 100 is true and 36 false. CN always returns false, so 52 is
        /// false there.
        /// </summary>
        public static bool IsCheckDFSChanel(int ch,string country)
        {
            switch (country)
            {
                case "JP":
                case "US":     
                case "DE":
                case "CA":
                    return (W53Channel.Contains(ch) || W56Channel.Contains(ch));               
                case "CN":
                    return false;
                default:
                    return (W53Channel.Contains(ch) || W56Channel.Contains(ch));
            }
        }
    }
}
