/*
 * Holds the application's user settings in one static SettingData object. The static constructor
 * loads that object from an XML file under the APPDATA folder, and Save writes it back to the same
 * path. The nested data classes set out the XML layout through XmlSerializer attributes, one class
 * per section: window, SSID list, device list and display. Each static property reads or writes
 * one field of a section directly, so changes live only in memory until Save runs. A missing or
 * unreadable file yields a full set of defaults, and a file missing a whole section gets that
 * section's defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using garlatix.SurveyAssistant.Data;
using System.IO;
using System.Configuration;

namespace garlatix.SurveyAssistant.Data {
    public class AmcSettings {
        /// <summary>
        /// Serialized as the settings root element with one child element per section. The element
        /// names in the attributes are the file format, so renaming one makes existing files lose
        /// that value on the next load.
        /// </summary>
        [XmlRoot( "settings" )]
        public class SettingData {
            [XmlElement( "window" )]
            public WindowSettingData MainWindow { get; set; }

            [XmlElement( "ssid_list" )]
            public SsidSettingData SsidList { get; set; }

            [XmlElement( "device_list" )]
            public DeviceSettingData DeviceList { get; set; }

            [XmlElement( "display" )]
            public DisplaySettingData Display { get; set; }

            /// <summary>
            /// XmlSerializer calls this parameterless constructor; it leaves every section null,
            /// and the static constructor fills in any section the file did not supply.
            /// </summary>
            public SettingData() {

            }
            /// <summary>
            /// Passing true builds every section with its defaults; false gives the same empty
            /// object as the parameterless constructor.
            /// </summary>
            public SettingData( bool needDefault ) {
                if( needDefault ) {
                    MainWindow = new WindowSettingData( true );
                    SsidList = new SsidSettingData( true );
                    DeviceList = new DeviceSettingData( true );
                    Display = new DisplaySettingData( true );
                }
            }

            /// <summary>
            /// Window placement plus the band, mode and SSID-display choices. BandId and ModeId are
            /// plain ints that SelectedBand and SelectedMode pass through unchanged.
            /// </summary>
            public class WindowSettingData {
                [XmlElement( "x" )]
                public double X { get; set; }
                [XmlElement( "y" )]
                public double Y { get; set; }
                [XmlElement( "height" )]
                public double Height { get; set; }
                [XmlElement( "width" )]
                public double Width { get; set; }
                [XmlElement( "miximize" )]
                public bool IsMaximize { get; set; }
                [XmlElement( "bandid" )]
                public int BandId { get; set; }
                [XmlElement( "modeid" )]
                public int ModeId { get; set; }
                [XmlElement( "ssid" )]
                public bool ShowSsid { get; set; }

                /// <summary>
                /// XmlSerializer uses this constructor, so an element missing from the file keeps
                /// its type's zero value rather than the bool constructor's default. A window
                /// section without an ssid element therefore loads ShowSsid as false, although the
                /// default is true.
                /// </summary>
                public WindowSettingData() {

                }
                /// <summary>
                /// Defaults to zero position and size and a window that is not maximized, with
                /// ShowSsid on.
                /// </summary>
                public WindowSettingData( bool needDefault ) {
                    if( needDefault ) {
                        X = 0;
                        Y = 0;
                        Height = 0;
                        Width = 0;
                        BandId = 0;
                        ModeId = 0;
                        ShowSsid = true;
                        IsMaximize = false;
                    }
                }
            }

            public class SsidSettingData {
                /// <summary>
                /// Written as an invidible element holding one bssid element per list entry.
                /// </summary>
                [XmlArrayItem( "bssid" )]
                [XmlArray( "invidible" )]
                public List<string> InvisibleList { get; set; }

                /// <summary>
                /// ListSortDirection is written by its member name, for example Ascending.
                /// </summary>
                [XmlElement( "sort_dirction" )]
                public ListSortDirection SortDirection { get; set; }

                [XmlElement( "sort_column" )]
                public int SortColumnId { get; set; }

                public SsidSettingData() {

                }
                /// <summary>
                /// Defaults to an empty hidden list, sorted ascending on column id 1.
                /// </summary>
                public SsidSettingData( bool needDefault ) {
                    if( needDefault ) {
                        InvisibleList = new List<string>();
                        SortDirection = ListSortDirection.Ascending;
                        SortColumnId = 1;
                    }
                }
            }

            /// <summary>
            /// Device-list sort order, keyed by a column path string rather than the integer column
            /// id the SSID section uses.
            /// </summary>
            public class DeviceSettingData {
                [XmlElement( "sort_dirction" )]
                public ListSortDirection SortDirection { get; set; }

                [XmlElement( "sort_column" )]
                public string SortColumnPath { get; set; }


                public DeviceSettingData() {

                }
                public DeviceSettingData( bool needDefault ) {
                    if( needDefault ) {
                        SortDirection = ListSortDirection.Ascending;
                        SortColumnPath = "MachineName";
                    }
                }
            }

            /// <summary>
            /// Options for channel recommendation and chart painting. Clone and Equals cover the
            /// same fourteen properties, so a property added here must be added to both, or copies
            /// and comparisons will skip it.
            /// </summary>
            public class DisplaySettingData : ICloneable {
                [XmlElement( "painted" )]
                public bool IsPaintedInside { get; set; }

                [XmlElement( "owninfo" )]
                public bool ShowApSetting { get; set; }

                [XmlElement( "spec_ch" )]
                public bool UseSpecificCh { get; set; }

                [XmlElement( "spec_ch_list" )]
                public string SafeChList { get; set; }

                [XmlElement( "interfere" )]
                public bool UseInterference { get; set; }

                [XmlElement( "overlap" )]
                public bool UseOverlapped { get; set; }

                [XmlElement( "overlap_num" )]
                public int WarnChNum { get; set; }
                [XmlElement( "overlap_num_ex" )]
                public int AlertChNum { get; set; }

                [XmlElement( "adjacent_5" )]
                public bool UseAdjacent_5 { get; set; }
                [XmlElement( "adjacent_24" )]
                public bool UseAdjacent_24 { get; set; }

                [XmlElement( "chk_exch" )]
                public bool CheckExCh { get; set; }

                [XmlElement( "threshold" )]
                public bool UseThreshold { get; set; }
                [XmlElement( "threshold_val" )]
                public int ThresholdValue { get; set; }

                [XmlElement( "dev_interfere" )]
                public bool UseDeviceInterference { get; set; }

                public DisplaySettingData() {

                }
                /// <summary>
                /// Every flag starts on except UseAdjacent_24 and UseAdjacent_5; SafeChList starts
                /// as a comma-separated list string.
                /// </summary>
                public DisplaySettingData( bool needDefault ) {
                    if( needDefault ) {
                        IsPaintedInside = true;
                        ShowApSetting = true;
                        UseSpecificCh = true;
                        SafeChList = "1,6,11";
                        UseInterference = true;
                        UseOverlapped = true;
                        CheckExCh = true;
                        WarnChNum = 8;
                        AlertChNum = 20;
                        UseThreshold = true;
                        ThresholdValue = -90;
                        UseDeviceInterference = true;
                        UseAdjacent_24 = false;
                        UseAdjacent_5 = false;
                    }
                }

                /// <summary>
                /// Copies each of the fourteen properties into a new object. The SafeChList string
                /// reference is shared between the copies, and a string cannot be changed in place.
                /// </summary>
                public object Clone() {
                    return new DisplaySettingData() {
                        IsPaintedInside = this.IsPaintedInside,
                        ShowApSetting = this.ShowApSetting,
                        UseSpecificCh = this.UseSpecificCh,
                        SafeChList = this.SafeChList,
                        UseInterference = this.UseInterference,
                        UseOverlapped = this.UseOverlapped,
                        WarnChNum = this.WarnChNum,
                        AlertChNum = this.AlertChNum,
                        UseAdjacent_24 = this.UseAdjacent_24,
                        UseAdjacent_5 = this.UseAdjacent_5,
                        CheckExCh = this.CheckExCh,
                        UseThreshold = this.UseThreshold,
                        ThresholdValue = this.ThresholdValue,
                        UseDeviceInterference = this.UseDeviceInterference
                    };
                }

                /// <summary>
                /// Value equality over the same fourteen properties; null or any object that is not
                /// a DisplaySettingData compares unequal.
                /// </summary>
                public override bool Equals( object obj ) {
                    var data = obj as DisplaySettingData;
                    if( data == null ) {
                        return false;
                    }

                    // string.Compare treats two null channel lists as equal and a null list as
                    // different from any non-null one.
                    if( this.IsPaintedInside != data.IsPaintedInside ||
                        this.ShowApSetting != data.ShowApSetting ||
                        this.UseSpecificCh != data.UseSpecificCh ||
                        string.Compare( this.SafeChList, data.SafeChList ) != 0 ||
                        this.UseInterference != data.UseInterference ||
                        this.UseOverlapped != data.UseOverlapped ||
                        this.WarnChNum != data.WarnChNum ||
                        this.AlertChNum != data.AlertChNum ||
                        this.UseAdjacent_24 != data.UseAdjacent_24 ||
                        this.UseAdjacent_5 != data.UseAdjacent_5 ||
                        this.CheckExCh != data.CheckExCh ||
                        this.UseThreshold != data.UseThreshold ||
                        this.ThresholdValue != data.ThresholdValue ||
                        this.UseDeviceInterference != data.UseDeviceInterference
                        ) {
                        return false;
                    }
                    return true;
                }

                public override int GetHashCode() {
                    return base.GetHashCode();
                }
            }
        }

        /// <summary>
        /// Assigned only in the static constructor. Every path there leaves it and all four of its
        /// sections non-null, so the static properties below use them without checks.
        /// </summary>
        static SettingData _instance;

        #region チャート描画設定

        /// <summary>
        /// メインウィンドウの高さを取得・設定します。
        /// </summary>
        public static double MainWindowHeight {
            get { return _instance.MainWindow.Height; }
            set { _instance.MainWindow.Height = value; }
        }

        /// <summary>
        /// メインウィンドウの幅を取得・設定します。
        /// </summary>
        public static double MainWindowWidth {
            get { return _instance.MainWindow.Width; }
            set { _instance.MainWindow.Width = value; }
        }

        /// <summary>
        /// メインウィンドウのX座標の位置を取得・設定します。
        /// </summary>
        public static double MainWindowLeft {
            get { return _instance.MainWindow.X; }
            set { _instance.MainWindow.X = value; }
        }
        /// <summary>
        /// メインウィンドウのY座標の位置を取得・設定します。
        /// </summary>
        public static double MainWindowTop {
            get { return _instance.MainWindow.Y; }
            set { _instance.MainWindow.Y = value; }
        }

        /// <summary>
        /// ウィンドウを最大化表示状態を取得・設定します。
        /// </summary>
        public static bool IsMainWindowMaximize {
            get { return _instance.MainWindow.IsMaximize; }
            set { _instance.MainWindow.IsMaximize = value; }
        }

        /// <summary>
        /// 帯域フィルタ条件を取得・設定します。
        /// </summary>
        public static int SelectedBand {
            get { return _instance.MainWindow.BandId; }
            set { _instance.MainWindow.BandId = value; }
        }

        /// <summary>
        /// モード切り替え設定を取得・設定します。
        /// </summary>
        public static int SelectedMode {
            get { return _instance.MainWindow.ModeId; }
            set { _instance.MainWindow.ModeId = value; }
        }

        /// <summary>
        /// SSID表示／非表示設定を取得・設定します
        /// </summary>
        public static bool ShowSsid {
            get { return _instance.MainWindow.ShowSsid; }
            set { _instance.MainWindow.ShowSsid = value; }
        }

        #endregion //チャート描画設定

        #region SSIDリスト設定
        /// <summary>
        /// アドレス一覧の並び順を取得・設定します
        /// </summary>
        public static int SsidSortColumnId {
            get { return _instance.SsidList.SortColumnId; }
            set { _instance.SsidList.SortColumnId = value; }
        }
        /// <summary>
        /// アドレス一覧の並び順を取得・設定します
        /// </summary>
        public static ListSortDirection SsidSortDirection {
            get { return _instance.SsidList.SortDirection; }
            set { _instance.SsidList.SortDirection = value; }
        }

        /// <summary>
        /// BSSID一覧の非表示対象を設定する
        /// </summary>
        public static List<string> SsidInvisibleList {
            // Hands out the stored list itself, so adding or removing entries through it changes
            // the settings without calling the setter.
            get { return _instance.SsidList.InvisibleList; }
            set { _instance.SsidList.InvisibleList = value; }
        }
        #endregion // SSIDリスト設定

        #region 装置リスト

        /// <summary>
        /// 装置リストのソート列を取得・設定する
        /// </summary>
        public static string DeviceSortColmunPath {
            get { return _instance.DeviceList.SortColumnPath; }
            set { _instance.DeviceList.SortColumnPath = value; }
        }
        /// <summary>
        /// 装置リストのソート方向を取得・設定する
        /// </summary>
        public static ListSortDirection DeviceSortDirection {
            get { return _instance.DeviceList.SortDirection; }
            set { _instance.DeviceList.SortDirection = value; }
        }

        #endregion /// 装置リスト

        #region 表示モード

        /// <summary>
        /// オレンジ枠の部分に表示するかどうかを設定する
        /// </summary>
        public static bool IsGraphPaintedInside {
            get { return _instance.Display.IsPaintedInside; }
            set { _instance.Display.IsPaintedInside = value; }
        }
        /// <summary>
        /// オレンジ枠下のネットワーク情報を表示するかどうかを設定する
        /// </summary>
        public static bool ShowNetworkInfo {
            get { return _instance.Display.ShowApSetting; }
            set { _instance.Display.ShowApSetting = value; }
        }
        /// <summary>
        /// チャネル推奨方法を設定する
        /// </summary>
        public static bool UseSpecificChannel {
            get { return _instance.Display.UseSpecificCh; }
            set { _instance.Display.UseSpecificCh = value; }
        }
        /// <summary>
        /// 安全なチャネルリストを取得・設定
        /// </summary>
        public static string SafeChannelList {
            // Kept as the raw string from the file, "1,6,11" by default; no parsing or validation
            // happens here.
            get { return _instance.Display.SafeChList; }
            set { _instance.Display.SafeChList = value; }
        }
        /// <summary>
        /// 推奨方法評価の干渉を採用するかどうか
        /// </summary>
        public static bool UseInterference {
            // Any stored value is overwritten with true when the settings load. A value set here
            // is still written by Save, but it lasts only until the next start.
            get { return _instance.Display.UseInterference; }
            set { _instance.Display.UseInterference = value; }
        }
        /// <summary>
        /// 推奨方法評価の重複率を採用するかどうか
        /// </summary>
        public static bool UseOverlapped {
            get { return _instance.Display.UseOverlapped; }
            set { _instance.Display.UseOverlapped = value; }
        }
        /// <summary>
        /// 推奨方法評価の重複率警告値
        /// </summary>
        public static int WarnChNum {
            get { return _instance.Display.WarnChNum; }
            set { _instance.Display.WarnChNum = value; }
        }
        /// <summary>
        /// 推奨方法評価の重複率警戒値
        /// </summary>
        public static int AlertChNum {
            get { return _instance.Display.AlertChNum; }
            set { _instance.Display.AlertChNum = value; }
        }
        /// <summary>
        /// 推奨方法評価の 2.4GHz 帯隣接干渉を採用するかどうか
        /// </summary>
        public static bool UseAdjacent_24 {
            get { return _instance.Display.UseAdjacent_24; }
            set { _instance.Display.UseAdjacent_24 = value; }
        }
        /// <summary>
        /// 推奨方法評価の 5.0GHz 帯隣接干渉を採用するかどうか
        /// </summary>
        public static bool UseAdjacent_5 {
            get { return _instance.Display.UseAdjacent_5; }
            set { _instance.Display.UseAdjacent_5 = value; }
        }
        /// <summary>
        /// 推奨方法評価 拡張チャネルを確認するかどうか
        /// </summary>
        public static bool CheckExtendedCh {
            get { return _instance.Display.CheckExCh; }
            set { _instance.Display.CheckExCh = value; }
        }
        /// <summary>
        /// 推奨方法評価 受信信号強度を採用するかどうか
        /// </summary>
        public static bool UseThreshold {
            get { return _instance.Display.UseThreshold; }
            set { _instance.Display.UseThreshold = value; }
        }
        /// <summary>
        /// 推奨方法評価 受信強度閾値
        /// </summary>
        public static int ThresholdValue {
            // The default of -90 comes only from the bool constructor; a display section with no
            // threshold_val element loads 0.
            get { return _instance.Display.ThresholdValue; }
            set { _instance.Display.ThresholdValue = value; }
        }
        /// <summary>
        /// 推奨方法評価 装置間干渉を採用するかどうか
        /// </summary>
        public static bool UseDeviceInterference {
            get { return _instance.Display.UseDeviceInterference; }
            set { _instance.Display.UseDeviceInterference = value; }
        }

        /// <summary>
        /// デモモードかどうかを取得する
        /// </summary>
        public static bool IsDemoMode {
            get {
                // Demo モード
                string mode = System.Configuration.ConfigurationManager.AppSettings.Get( "Mode" );
                // Read from the Mode key of the application configuration on every access, not
                // from the settings file. The compare ignores case, so "demo" or "DEMO" also
                // count, while a missing key gives false.
                return (!string.IsNullOrEmpty( mode ) && string.Compare( mode, "Demo", true ) == 0);
            }
        }

        #endregion //表示モード

        /// <summary>
        /// Runs once, before any static member is first used. The path joins APPDATA,
        /// DataManager.DataDir and DataManager.SettingFile with backslashes, the same path Save
        /// writes to.
        /// </summary>
        static AmcSettings() {
            string path = string.Format( "{0}\\{1}\\{2}",
                Environment.GetEnvironmentVariable( "APPDATA" ), DataManager.DataDir, DataManager.SettingFile );
            // Any exception here, such as from a missing file, malformed XML or a null
            // deserialized result, is caught. The catch puts a complete default object in place,
            // so a bad file leaves the application running on defaults.
            try {
                var serializer = new XmlSerializer( typeof( SettingData ) );
                using( var reader = new StreamReader( path ) ) {
                    // A file lacking a section leaves that property null; such a section takes its
                    // defaults.
                    _instance = (SettingData)serializer.Deserialize( reader );
                }
                _instance.MainWindow = _instance.MainWindow ?? new SettingData.WindowSettingData( true );
                _instance.SsidList = _instance.SsidList ?? new SettingData.SsidSettingData( true );
                _instance.DeviceList = _instance.DeviceList ?? new SettingData.DeviceSettingData( true );
                _instance.Display = _instance.Display ?? new SettingData.DisplaySettingData( true );
            } catch( System.Exception e ) {
                DebugLog.Output( "LoadSettings false {0}.", e.Message );
                _instance = new SettingData( true );
            }
            // Forced on after every load, whatever the file held.
            _instance.Display.UseInterference = true;
        }

        /// <summary>
        /// Private and empty, so the class is used only through its static members.
        /// </summary>
        private AmcSettings() {

        }

        /// <summary>
        /// 設定保存
        /// </summary>
        /// <returns>true:正常, false:異常</returns>
        public static bool Save() {

            // The folder is created first because StreamWriter does not create missing
            // directories. These directory calls sit outside the try, so a failure there reaches
            // the caller as an exception rather than a false result.
            string localpath = string.Format("{0}\\{1}",
                Environment.GetEnvironmentVariable("APPDATA"), DataManager.DataDir);

            if (!Directory.Exists(localpath)) {
                Directory.CreateDirectory(localpath);
            }
            string path = string.Format("{0}\\{1}\\{2}",
                Environment.GetEnvironmentVariable("APPDATA"), DataManager.DataDir, DataManager.SettingFile);

            try {
                var serializer = new XmlSerializer( typeof( SettingData ) );
                // StreamWriter replaces any existing file, and the whole SettingData with all four
                // sections is written each time.
                using( var writer = new StreamWriter( path ) ) {
                    serializer.Serialize( writer, _instance );
                }
            } catch( System.Exception e ) {
                DebugLog.Output( "Save Setting false {0}.", e.Message );
                // A write error is logged and reported as false; _instance is left as it was, so
                // the in-memory settings stay current.
                return false;
            }
            return true;
        }
    }
}
