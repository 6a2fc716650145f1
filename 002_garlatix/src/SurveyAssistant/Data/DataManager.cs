/*
 * Keeps one shared DataManager that holds the displayed device list and the map list stored as XML
 * under APPDATA, and runs survey and update passes through a ServiceController. The constructor
 * writes registry entries, loads the map file, subscribes to the service's callbacks and seeds the
 * device list from the registry's display and hide lists. A pass, started by RequestSurvey,
 * StartSurveyCollection or UpdateDeviceList, sets _observeWatch, fills _observedList and starts
 * ObserveThread on a pool task. The callbacks then update devices, and OnSurveyDataReceived
 * removes them from _observedList as each one finishes. A pass ends when the token is cancelled or
 * the watch passes twice the timeout; ObserveThread then settles the remaining devices and calls
 * SurveyProcessCompleted, which clears the state and raises SurveyCollectionCompleted. Every entry
 * point refuses to start while _observeWatch is set, so only one pass runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace garlatix.SurveyAssistant.Data
{
    /// <summary>
    /// The static constructor creates the one instance and GetInstance hands it out; the lists and
    /// flags below are shared between the caller and the tasks each pass starts.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Survey timeout in milliseconds, 120 s by default (MainWindowPresenter.SurveyTimeout).
        /// </summary>
        public static int SurveyTimeout = 120 * 1000;

        /// <summary>
        /// アプリケーションデータ使用フォルダ
        /// </summary>
        public static string DataDir = @"garlatix\Survey Assistant";

        /// <summary>
        /// マップ情報格納ファイル名
        /// </summary>
        public static string MapFile = "maplist.xml";

        /// <summary>
        /// 動作・オプション情報格納ファイル名
        /// </summary>
        public static string SettingFile = "settings.xml";
        
        /// <summary>
        /// DataManager シングルトンインスタンス
        /// </summary>
        private static DataManager _instance;

        /// <summary>
        /// serviceController 通信シングルトンインスタンス
        /// </summary>
        private ServiceController _service;

        /// <summary>
        /// 表示中機器リスト
        /// </summary>
        private List<Device> _deviceList;

        /// <summary>
        /// マップ情報のリスト
        /// </summary>
        private List<MapInfo> _mapList;

        /// <summary>
        /// マップ情報に登録されている機器リスト
        /// </summary>
        private List<Device> _mapDeviceList;

        /// <summary>
        /// 機種判定用PID
        /// </summary>
        private ProductId _productId;

        /// <summary>
        /// 最大台数制限
        /// </summary>
        private int _maxDeviceNum;


        /// <summary>
        /// サーベイ結果が確定したイベント
        /// </summary>
        public event SurveyCollectionCompletedEventHandler SurveyCollectionCompleted;

        /// <summary>
        /// サーベイ収集開始イベント
        /// </summary>
        public event SurveyCollectionStartEventHandler SurveyCollectionStarted;

        /// <summary>
        /// 機器情報が更新されたイベント
        /// </summary>
        public event DeviceUpdatedHandler DeviceUpdated;

        /// <summary>
        /// サービスが停止したイベント
        /// A handler that subscribes while the service is lost, as when it could not be reached at
        /// start, is told at once.
        /// </summary>
        public event ServiceErrorOccurredEventHandler ServiceErrorOccurred
        {
            add
            {
                _serviceErrorOccurred += value;
                // A handler added while the service is lost is invoked at once, inside the add, on
                // the subscribing thread, and stays subscribed for later errors.
                if (_service.IsLost)
                {
                    value();
                }
            }
            remove { _serviceErrorOccurred -= value; }
        }
        /// <summary>
        /// Raised from the handler the constructor attaches to _service.ErrorOccurred, after any
        /// running pass has been cancelled.
        /// </summary>
        private ServiceErrorOccurredEventHandler _serviceErrorOccurred;

        /// <summary>
        /// モニタリング機器リスト
        /// </summary>
        public ReadOnlyCollection<Device> DeviceList
        {
            get
            {
                // Works on a copy, so callers never see or change _deviceList itself. ToDictionary
                // throws ArgumentException if two devices in _deviceList share an EthernetAddress.
                // Example: live A and B with map devices A and C gives A, B and C, where C is the
                // unreachable map placeholder.
                var list = new List<Device>(_deviceList);

                //機器リスト内の機器のキー生成
                var devDic = list.ToDictionary(d => d.EthernetAddress);

                //マップに登録されていてリストにない機器を取得
                var devs = _mapDeviceList.Where((dev) => { return !devDic.ContainsKey(dev.EthernetAddress); });
                // Map placeholders go after the live devices, and a live device always hides the
                // placeholder with the same address.
                list.AddRange(devs);

                return new ReadOnlyCollection<Device>(list);
            }
        }

        /// <summary>
        /// マップ情報リスト(変更不可)
        /// </summary>
        public IDictionary<string, MapInfo> MapList
        {
            get
            {
                // Built fresh on each call, so adding or removing keys leaves _mapList alone,
                // though the MapInfo objects are shared. Add throws ArgumentException when two
                // maps have the same Name, so map names must be unique.
                var dict = new Dictionary<string, MapInfo>();

                _mapList.ForEach((map) => { dict.Add(map.Name, map); });

                return dict;
            }
        }

        /// <summary>
        /// インスタンスの取得
        /// </summary>
        /// <returns>インスタンス</returns>
        public static DataManager GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Runs once, before the type is first used, so GetInstance returns the built instance; an
        /// exception in the private constructor surfaces as TypeInitializationException at that
        /// first use.
        /// </summary>
        static DataManager()
        {
            _instance = new DataManager();
        }

        /// <summary>
        /// シングルトンコンストラクタ<br/>略
        /// </summary>
        private DataManager() 
        {
            // Registry values are written first, on every start, before any file or service work.
            RegistrySetting();

            _productId = ProductId.None;
            _maxDeviceNum = 0;

            // The lists must exist before LoadMapData, because LoadMapData calls
            // UpdateMapDeviceList, which clears and fills _mapDeviceList.
            _deviceList = new List<Device>();
            _mapDeviceList = new List<Device>();
            _observedList = new List<Device>();

            //マップ情報の読み込み
            if (!LoadMapData())
            {
                // A missing or unreadable map file leaves an empty map list and no placeholders,
                // and the constructor carries on.
                _mapList = new List<MapInfo>();
            }

            // The service is created only after the map data, and its events are wired before the
            // filter lists query it through GetDeviceInfo.
            _service = new ServiceController();

            _service.SurveyDataReceived += new SurveyDataReceivedEventHandler(OnSurveyDataReceived);
            _service.DeviceFound += new DeviceFoundEventHandler(OnDeviceFound);
            _service.DeviceError += new DeviceErrorEventHandler(OnDeviceErrorReceived);
            // On a service error, a running pass is cancelled so ObserveThread settles its devices
            // and raises completion, and the error is then passed on to subscribers.
            _service.ErrorOccurred += () => 
            {
                if (_observeWatch != null)
                {
                    _cancelTokenSource.Cancel();
                }

                if (_serviceErrorOccurred != null)
                {
                    _serviceErrorOccurred();
                }
            };

            // Each address string becomes a Device already flagged as found, and it is added to
            // _deviceList only if the service returns its details with a host name; addresses the
            // service can't answer for are dropped.
            Action<List<string>>filterList = (list) =>
                {
                    bool res = true;

                    for (var i = 0; i < list.Count; i++)
                    {
                        DebugLog.Output("Filter:{0}", list[i]);

                        var dev = new Device(list[i]) { IsFound = true };

                        res = GetDeviceInfo(dev);

                        if (res)
                        {
                            _deviceList.Add(dev);
                        }
                    }
                };

            //表示対象が登録されていたら
            var filter = GetHostFilter();
            // The display list and the hide list both go through the same routine, so a device
            // named in either is added once the service answers for it.
            if (filter != null && filter.Count > 0)
            {
                DebugLog.Output("Display Filter");

                filterList(filter);
            }

            //非表示対象が登録されていたら
            var unfilter = GetHostUnFilter();
            if (unfilter != null && unfilter.Count > 0)
            {
                DebugLog.Output("UnDisplay Filter");

                filterList(unfilter);
            }

            DebugLog.Output("DataManager prepared.");
        }

#region 通信セットアップ

        /// <summary>
        /// The number of survey rounds per device: OnSurveyDataReceived asks for another round
        /// while dev.ScanCount is below this and the device is found.
        /// </summary>
        private const int MergeCount = 3;
		#region Ver1.05/Ver1.05の途中でインクリメント変換追加 2010/8/30
        /// <summary>
        /// The wait in milliseconds between requests to consecutive devices in RequestSurvey; a
        /// device with IsSettingDFS set uses the 60000 ms interval instead. Both are polled in 100
        /// ms steps, so 5000 ms gives 50 chances to notice a cancel.
        /// </summary>
        private const int SurveyInterval = 5000;
        //AMC Ver2.8 DFS設定時は1min間隔  2010.12.9
        private const int SurveyIntervalForDFS = 60000;
		#endregion


        /// <summary>
        /// Key under HKEY_CURRENT_USER that GetHostFilter and GetHostUnFilter read; RegistrySetting
        /// writes to a literal with the same text.
        /// </summary>
        public static string RegistPath = @"Software\garlatix\AMC Manager\Plugin\{25D2F551-FE57-48a8-AC1C-C44B67E7E33C}";
        /// <summary>
        /// "{0:00}" pads the index to two digits, giving value names such as DeleteDirectory00 and
        /// DeleteDirectory01.
        /// </summary>
        public static string EntryFormatDirectory = "DeleteDirectory{0:00}";
        public static string EntryFormatFile = "DeleteFile{0:00}";
        public static string EntryHostCount = "SelectCount";
        public static string EntryHostList = "SelectList";
        public static string UnEntryHostCount = "NonselectCount";
        public static string UnEntryHostList = "NonselectList";

        /// <summary>
        /// For each level of DataDir it writes a DeleteDirectoryNN value holding APPDATA plus the
        /// segments up to that level. With two segments, index 00 gets APPDATA and the first
        /// segment and index 01 gets APPDATA and both; DeleteFile00 then holds the full folder with
        /// a *.* pattern.
        /// </summary>
        private void RegistrySetting()
        {
            var keyName = @"Software\garlatix\AMC Manager\Plugin\{25D2F551-FE57-48a8-AC1C-C44B67E7E33C}";
            // CreateSubKey opens the key or creates it, so every start overwrites the same values
            // instead of failing.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyName);

            var subDir = DataDir.Split('\\');

            for (int i = 0; i < subDir.Length; i++)
            {
                var val = string.Format("{0}\\{1}", Environment.GetEnvironmentVariable("APPDATA"), string.Join("\\", subDir, 0, i + 1));

                key.SetValue(string.Format(EntryFormatDirectory, i), val);
            }

            var file = string.Format("{0}\\{1}\\*.*", Environment.GetEnvironmentVariable("APPDATA"), DataDir);

            key.SetValue(string.Format(EntryFormatFile, 0), file);
            key.Close();
        }
#endregion

#region マップ情報によるゴミ機器情報の設定

        /// <summary>
        /// マップ情報より未使用・ゴミ機器情報を作成
        /// </summary>
        private void UpdateMapDeviceList()
        {
            // Rebuilds the placeholders from scratch, so maps that were removed take their devices
            // with them. A device placed on several maps appears once, and the first DevicePoint
            // seen for an address supplies its name and type.
            _mapDeviceList.Clear();

            var mapDevices = new Dictionary<string, DevicePoint>();

            // MapList builds a new dictionary from _mapList, so this throws if two maps share a
            // name.
            foreach (MapInfo map in MapList.Values)
            {
                if (map.DeviceList != null)
                {
                    map.DeviceList.ForEach((dev) => 
                    {
                        if(!mapDevices.ContainsKey(dev.DeviceAddress))
                        {
                            mapDevices.Add(dev.DeviceAddress, dev);
                        }
                    });
                }
            }

            foreach (DevicePoint dev in mapDevices.Values)
            {
                // Placeholders are monitored and registered to a map, but they are not found and
                // are in NetworkError, so they show as unreachable until a live device with the
                // same address takes their place in DeviceList.
                var device = new Device(dev.DeviceAddress);

                device.HostName = dev.DeviceName;
                device.IsFound = false;
                device.Status = Device.DeviceStatus.NetworkError;
                device.RegistedToMap = true;
                device.MachineName = dev.DeviceType;
                device.IsMonitored = true;

                _mapDeviceList.Add(device);
            }
        }
#endregion

#region マップ情報登録処理
        /// <summary>
        /// マップ情報格納フォルダ内のリストを読み込んで_mapList.mapListに格納
        /// </summary>
        private bool LoadMapData()
        {
            //Ver1.05/ファイル出力先をプラグインフォルダからアプリデータフォルダに変更 2010/9/27
			string path = string.Format(@"{0}\{1}\{2}", Environment.GetEnvironmentVariable("APPDATA"), DataDir, MapFile);
            // The path is printed to the console and not to DebugLog.
            Console.WriteLine("Open from {0}", path);

            // Any failure, whether a missing file, malformed XML or a null MapList (which makes
            // the List constructor throw), returns false and leaves _mapList unassigned for the
            // constructor to fill.
            try 
            {
                var serializer = new XmlSerializer(typeof(MapListXml));

                using (var sr = new StreamReader(path))
                {
                    //XMLファイルから読み込み、逆シリアル化する
                    var mapListData = (MapListXml)serializer.Deserialize(sr);

                    _mapList = new List<MapInfo>(mapListData.MapList);

                    UpdateMapDeviceList();
                }
            }
            catch (Exception ex)
            {
                DebugLog.Output("LoadMapData false {0}.", ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// マップ情報格納フォルダにリストをXML出力
        /// </summary>
        private bool SaveMapData(List<MapInfo> mapInfo)
        {
            //Ver1.05/ファイル出力先をプラグインフォルダからアプリデータフォルダに変更 2010/9/27
            var path = string.Format(@"{0}\{1}\{2}", Environment.GetEnvironmentVariable("APPDATA"), DataDir, MapFile);

            // The file is written first; _mapList and the placeholders change only once the write
            // succeeds, so a failed save leaves memory as it was.
            var mapListData = new MapListXml();
            mapListData.MapList = mapInfo;

            try 
            {
                var serializer = new XmlSerializer(typeof(MapListXml));

                // StreamWriter replaces any existing file, and it throws if the folder is missing,
                // which SaveMap creates beforehand.
                using (var sw = new StreamWriter(path))
                {
                    //シリアル化してXMLファイルに保存する
                    serializer.Serialize(sw, mapListData);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Output("SaveMapData false {0}.", ex.Message);
                return false;
            }

            //マップ情報リストの登録
            _mapList.Clear();
            // The existing list object is refilled rather than replaced, so MapList and
            // UpdateMapDeviceList read the new maps at once.
            _mapList.AddRange(mapInfo);

            UpdateMapDeviceList();

            return true;
        }
#endregion

        /// <summary>
        /// 調査中機器リスト
        /// </summary>
        private List<Device> _observedList;

        /// <summary>
        /// スキャン中リストを監視する時間計測用ストップウォッチ
        /// </summary>
        private Stopwatch _observeWatch;

        /// <summary>
        /// サーベイ結果回収スレッドをキャンセルするトークン
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;

        /// <summary>
        /// サーベイ結果のタイムアウト時間(ms)
        /// </summary>
        private int _collectTimeout;

        /// <summary>
        /// 結果取得時間（ローカルタイム）
        /// </summary>
        private DateTime _surveyStarted;

        /// <summary>
        /// サーベイ調査中かどうか
        /// </summary>
        private bool _doSurvey;

        /// <summary>
        /// サーベイ中調査中リストを監視するThread処理
        /// </summary>
        /// <param name="token"></param>
        private void ObserveThread(CancellationToken token)
        {
            //結果回収スレッドが生きているかどうか
            //タイムアウトはサーベイ確定からの経過時間調査で行うため結果回収スレッドの生死で調査中リストの監視スレッドも落とす
            System.Console.WriteLine("ObserveThread start {0}", _observeWatch);
           // Polls every 100 ms. It leaves on a cancel or once the watch passes twice
           // _collectTimeout; for example, 120000 ms allows 240000 ms since the last Restart,
           // which RequestSurvey and OnSurveyDataReceived push back with each accepted request.
           while (_observeWatch != null)
            {
                // Only this thread clears _observeWatch while it runs: every other end of the
                // survey cancels the token, and SurveyProcessCompleted runs here after the loop.
                if (token.IsCancellationRequested || (_observeWatch != null && _observeWatch.ElapsedMilliseconds > (_collectTimeout * 2)))
                {
                    // Only a cancel is logged, with the number of devices still waiting; a plain
                    // timeout passes silently.
                    if(token.IsCancellationRequested)
                    {
                        DebugLog.Output("Suvey Canceled : remain {0}", _observedList.Count);
                    }
                    
                    // A timeout cancels too, so RequestSurvey sends no further request and
                    // restarts no stopwatch.
                    _cancelTokenSource.Cancel();

                    //ストップウォッチを止めて調査リストを破棄
                    _observeWatch.Stop();
                    // With the watch cleared, IsUpdating turns false, new passes may start, and
                    // OnSurveyDataReceived ignores late results, while _doSurvey stays set until
                    // SurveyProcessCompleted.
                    _observeWatch = null;

                    // All is used as a loop over every waiting device, because the lambda always
                    // returns true.
                    _observedList.All((dev) => 
                    { 
                        //スキャン中、セットアップ中のものはサーベイ停止処理を行う
                        bool doneAct = false;
                        // In a survey pass each waiting device gets a cancel request; a thrown
                        // exception is printed and swallowed, so the remaining devices still
                        // settle.
                        if (_doSurvey)
                        {
                            try
                            {
                                _service.CancelSurvey(dev, _collectTimeout, _surveyStarted);
                            }
                            catch (Exception e)
                            {
                                System.Console.WriteLine(e.ToString());
                                System.Console.WriteLine(e.StackTrace);
                            }
                        }

                        //対象が捜索中だった正常に情報を閲覧しなかったパターンについてエラーにする
                        if (_doSurvey && dev.Status != Device.DeviceStatus.Updating)
                        {
                            // In a survey pass a device that already left Updating is only
                            // reported, with its status kept. In an update pass, a device that was
                            // found keeps its state and isn't reported.
                            doneAct = true;
                        }
                        else if (dev.Status == Device.DeviceStatus.Updating)
                        {
                            // A device still Updating at timeout becomes Scanned if it holds at least
                            // one AP entry, NoData if it was found without data, and NetworkError
                            // if it was never found.
                            dev.Status = (dev.ScanData != null && dev.ScanData.Value.Value.Count > 0) ? Device.DeviceStatus.Scanned : (dev.IsFound) ? Device.DeviceStatus.NoData : Device.DeviceStatus.NetworkError;

                            // A device left without scan results gets an empty AP list dated by
                            // its LastModified, when it has no ScanData yet, and a console note.
                            if (!dev.IsScanned)
                            {
                                if (dev.ScanData == null)
                                {
                                    dev.SetApList(null, dev.LastModified);
                                }
                                System.Console.WriteLine("device[{0}] cannot survey", dev.HostName);
                            }

                            doneAct = true;
                        }
                        else if (!_doSurvey && !dev.IsFound)
                        {
                            // In an update pass, a device that no discovery reply marked as found
                            // is taken to be unreachable.
                            dev.Status = Device.DeviceStatus.NetworkError;
                            doneAct = true;
                        }

                        if (doneAct)
                        {
                            // An unreachable device loses its IP address, so the view doesn't show
                            // a stale one.
                            if (dev.Status == Device.DeviceStatus.NetworkError)
                            {
                                dev.IpAddress = null;
                            }

                            if (DeviceUpdated != null)
                            {
                                DeviceUpdated(dev);
                            }
                        }

                        return true;
                    });

                    // Devices are forgotten only after every one has been settled and reported.
                    _observedList.Clear();

                    break;
                }

                Thread.Sleep(100);
            }
            
            // Reached after the break and also when _observeWatch turns null elsewhere, so
            // completion is raised once per watcher.
            SurveyProcessCompleted();
        }

        /// <summary>
        /// サーベイ中終了時の後処理
        /// </summary>
        private void SurveyProcessCompleted()
        {
            // Clears the survey flag, stops the watch if it is still set and raises
            // SurveyCollectionCompleted. This runs on the watcher's task, except when
            // RequestSurvey gets no devices and calls it directly on the caller's thread.
            _doSurvey = false;

            if (_observeWatch != null)
            {
                _observeWatch.Stop();
                _observeWatch = null;
            }

            if (SurveyCollectionCompleted != null)
            {
                SurveyCollectionCompleted();
            }
        }

        /// <summary>
        /// 機器情報を取得
        /// </summary>
        /// <returns></returns>
        private bool GetDeviceInfo(Device device)
        {
            // The service fills in the device's details. Failure, or a reply without a host name,
            // clears IsFound and returns false.
            bool res = false;

            res = _service.GetDeviceInfo(device);

            
            if (!res || device.HostName == null)
            {
                device.IsFound = false;
                DebugLog.Output("{0} cannot get device info", device.EthernetAddress);
                return false;
            }
            
            // On success a device that isn't monitored becomes NotMonitor. A monitored device
            // coming out of NetworkError or NotMonitor becomes WaitScan without scan data, or
            // Scanned with it; any other status is kept, so an Updating device stays Updating.
            if (!device.IsMonitored)
            {
                device.Status = Device.DeviceStatus.NotMonitor;
            }
            else if (device.Status == Device.DeviceStatus.NetworkError || device.Status == Device.DeviceStatus.NotMonitor)
            {
                device.Status = (device.ScanData == null) ? Device.DeviceStatus.WaitScan : Device.DeviceStatus.Scanned;
            }

            return res;
        }

        /// <summary>
        /// サチー結果が確定したデータが取れたらしいときに
        /// 対象の機器をリストから取り出して
        /// サーベイ結果取得APIを呼び出し、取得した内容を設定し
        /// 取得回数がMergeCountに満たなければ再度サーベイ確定を行う
        /// </summary>
        /// <param name="ethAddr"></param>
        private void OnSurveyDataReceived(byte[] ethAddr, int errCode, int tagCode)
        {
           // The whole handler is wrapped, so any exception is printed and swallowed; a device
           // that fails here stays in _observedList until the pass is cancelled or times out.
           try
           {
            // Results that arrive when no pass is running are dropped.
            if (_observeWatch == null)
            {
                return;
            }
            DebugLog.Output("Receive Survey Data from {0} err {1} tags {2}", string.Join(":", ethAddr.Select((b) => { return b.ToString("X2"); })), errCode, tagCode);
            // Only devices waiting in _observedList are handled; replies from other addresses do
            // nothing.
            var dev = _observedList.Find((d) => { return d.CompareAddress(ethAddr) == 0; });

            if (dev != null)
            {
                //一回目の取得だったらリセット
                if (dev.ScanCount == 0)
                {
                    // Wireless details are cleared only on the first round, so later rounds add to
                    // the first round's data.
                    dev.ClearWirelessInfo();
                }

                IDictionary<DateTime, IList<ScanData>> apList = null;
                IDictionary<DateTime, ScanData> wirelessList24 = null;
                IDictionary<DateTime, ScanData> wirelessList5 = null;

                // errCode 0 means the device sent results to fetch; any other value goes to the
                // error branch, where tagCode picks the status.
                if (errCode == 0)
                {
                    //スキャン結果取得処理
                    var isGetData = _service.GetSurveyData(dev, 1, out apList, out wirelessList24, out wirelessList5);
                    
                    // A failed fetch cancels the whole pass, not just this device, and the watcher
                    // settles whatever is still waiting.
                    if (!isGetData)
                    {
                        _cancelTokenSource.Cancel();
                        return;
                    }

                    // Counts as results only when the first timestamp holds at least one AP entry;
                    // an empty list goes to the else branch.
                    if (apList != null && apList.Count > 0 && apList.Values.Count > 0 && apList.Values.First().Count > 0)
                    {
                        //取得したデータにスキャン結果があったら対象有りとする
                        dev.IsFound = true;

                        //１回目だったら初期化
                        if (dev.ScanCount == 0)
                        {
                            // The first round sets the list with its own timestamp; later rounds
                            // merge their entries into it.
                            dev.SetApList(apList.Values.First(), apList.Keys.First());
                        }
                        else
                        {
                            //情報をマージ
                            dev.MergeApList(apList.Values.First());
                        }


                        //とりあえずディスカバリ
                        if (!_deviceList.Contains(dev))
                        {
                            // A device that answers a survey is added to _deviceList if it isn't
                            // there yet, without the product or cap checks of OnDeviceFound.
                            _deviceList.Add(dev);
                        }

                        Console.WriteLine("Get APList count {0}", apList.Values.Count);
                    }
                    else
                    {
                        //無線情報が空なら記録しない
                        if (dev.ScanCount == 0)
                        {
                            // An empty first round is recorded as an empty list dated at the
                            // survey start; later empty rounds merge nothing.
                            dev.SetApList(null, this._surveyStarted);
                        }
                        else
                        {
                            dev.MergeApList(null);
                        }

                        //発見している場合
                        DebugLog.Output("Cannot get survey data : isFound {0}", dev.IsFound);
                    }

                    //無線情報24
                    if (wirelessList24 != null && wirelessList24.Count > 0 && wirelessList24.Values.Count > 0)
                    {
                        // Wireless details alone, for either band, are also enough to mark the
                        // device as found.
                        dev.IsFound = true;
                        dev.WirelessInfo24 = wirelessList24.Values.First();
                    }
                    //無線情報5
                    if (wirelessList5 != null && wirelessList5.Count > 0 && wirelessList5.Values.Count > 0)
                    {
                        dev.IsFound = true;
                        dev.WirelessInfo5 = wirelessList5.Values.First();
                    }

                    // While rounds remain and the device is found, another survey is requested.
                    // The timeout is sent in whole seconds, 120000 ms as 120, and the start time
                    // is LastModified in UTC. The device stays waiting.
                    if (dev.ScanCount < MergeCount)
                    {
                        //結果が取れている事の時のみ追加調査
                        if (dev.IsFound)
                        {
                            isGetData = _service.RequestSurvey(dev, _collectTimeout / 1000, dev.LastModified.Value.ToUniversalTime());

                            if (isGetData)
                            {
                                // Restarting the watch measures the double-timeout window from
                                // this request, so long multi-round surveys aren't cut off.
                                _observeWatch.Restart();
                                Console.WriteLine("Restart Survey {0} {1} times", dev.HostName, dev.ScanCount);
                            }
                            else
                            {
                                // A request that fails cancels the pass; the watcher then settles
                                // this device and any others.
                                _cancelTokenSource.Cancel();
                            }

                            //再取得を試みる 取得対象外になった機器含め
                            if (DeviceUpdated != null)
                            {
                                DeviceUpdated(dev);
                            }

                            // The device stays in _observedList, waiting for its next round of
                            // data.
                            return;
                        }
                    }

                    // Reached on the final round, or when the device returned nothing; a device
                    // that holds no AP entry after its rounds is found without data.
                    if (apList == null || apList.Count == 0 || dev.ScanData == null)
                    {
                        dev.Status = (dev.IsFound) ? Device.DeviceStatus.NoData : Device.DeviceStatus.NetworkError;
                    }
                    else
                    {
                        // Scanned needs both an AP list from this last round and ScanData held on
                        // the device.
                        dev.Status = Device.DeviceStatus.Scanned;
                    }
                }
                else
                {
                    //取得失敗時は１回目だったら今日
                    //２回目以降だったら前回の日付を流用する
                    //中間の記録は処理を継続する
                    if (!dev.LastModified.HasValue)
                    {
                        // A device that errors with no earlier result is dated at the survey
                        // start, and one with history keeps its last date, so its timeline doesn't
                        // jump.
                        dev.SetApList(null, this._surveyStarted);
                    }
                    else
                    {
                        dev.SetApList(null, dev.LastModified);
                    }
                    // An error reply proves the device is reachable, so it is marked found even
                    // without data.
                    dev.IsFound = true;

                    // 0x401 gives WirelessOff and 0x402 gives UnSupportChannel; any other tag
                    // gives DeviceError.
                    switch (tagCode)
                    {
                        //ワイヤレスがオフ
                        case 0x401:
                            dev.Status = Device.DeviceStatus.WirelessOff;
                            break;
                        //チャンネル未対応
                        case 0x402:
                            dev.Status = Device.DeviceStatus.UnSupportChannel;
                            break;
                        //エラー
                        default:
                            dev.Status = Device.DeviceStatus.DeviceError;
                            break;
                    }

                }



                //Disocver情報をもとに調査リストから機器を外す
                _observedList.Remove(dev);

                // Listeners are told only after the device has left the waiting list.
                if (DeviceUpdated != null)
                {
                    DeviceUpdated(dev);
                }

                Console.WriteLine("onservedList remain {0}", _observedList.Count);

                //対象が調査中リストに無かったら調査終了

                if (_observedList.Count == 0)
                {
                    // Once the last waiting device has answered, the cancel lets the watcher
                    // finish within one 100 ms poll instead of waiting for the timeout; it then
                    // finds the list empty.
                    _cancelTokenSource.Cancel();
                }
            }
           }
           catch(Exception ex)
           {
            Console.WriteLine(ex.ToString());
            Console.WriteLine(ex.StackTrace);
           }
        }

        /// <summary>
        /// 機器情報更新
        /// </summary>
        /// <returns></returns>
        private bool UpdateDevices(int timeout, bool doSurvey)
        {
            // Unreachable devices are dropped into a new list object before the pass, so a pass
            // starts from devices that answered last time.
            var res = true;

            //ネットワークエラーになっている機器をリストから排除
            //監視機器リストから消す
            _deviceList = new List<Device>(_deviceList.Where((dev) => { return (dev.Status != Device.DeviceStatus.NetworkError); }));
           
            // Set before any callback can arrive, because OnDeviceFound and OnDeviceErrorReceived
            // check _doSurvey to leave surveyed devices alone.
            _doSurvey = doSurvey;
            _collectTimeout = timeout;

            //サーベイ調査時間計測
            _observeWatch = System.Diagnostics.Stopwatch.StartNew();

            //サーベイの場合はサーベイ開始のイベント発火
            if (doSurvey && SurveyCollectionStarted != null)
            {
                SurveyCollectionStarted();
            }

            //調査状態監視スレッドを並行して起動
            _cancelTokenSource = new CancellationTokenSource();
            var token = _cancelTokenSource.Token;
            // The watcher is started before any device is touched, and without the token, so a
            // failure in UpdateDeviceList can cancel it, even before it runs, and still reach
            // SurveyProcessCompleted through ObserveThread.
            Task.Factory.StartNew(() => { ObserveThread(token); });

            if (doSurvey)
            {
                // A survey pass marks every device as Updating and not found; an update pass only
                // clears the found flag. Both put every device under observation.
                _deviceList.ForEach((dev) =>
                {
                    dev.IsFound = false;
                    dev.Status = Device.DeviceStatus.Updating;
                    _observedList.Add(dev);
                });
            }
            else
            {
                _deviceList.ForEach((dev) => { dev.IsFound = false; _observedList.Add(dev); });
            }

            // Replies come back through OnDeviceFound and OnDeviceErrorReceived, which leave
            // _observedList as it is. An update pass therefore lasts until the watcher's timeout
            // or a cancel, and only survey results remove devices early.
            res = _service.UpdateDeviceList();

            if (!res)
            {
                Console.WriteLine("Start Survey Collection is failed");
                // A failed start cancels at once and returns false; the watcher still settles the
                // devices and raises completion.
                _cancelTokenSource.Cancel();
            }

            return res;
        }
#region 通信コールバック

        /// <summary>
        /// 機器検索からのイベント
        /// </summary>
        /// <param name="devEth"></param>
        private void OnDeviceFound(byte[] ethAddr)
        {
            // Looks for the device in the displayed list, then in the waiting list, and otherwise
            // creates a new device from the address.
            DebugLog.Output("OnDeviceFound {0}", string.Join(":", ethAddr.Select((b) => { return b.ToString("X2"); })));
            //検索中のリストと検索対象リストから対象のイーサネットアドレスが含まれている機器を取得
            var dev = _deviceList.Find((d) => { return d.CompareAddress(ethAddr) == 0; });
            if (dev == null)
            {
                dev = _observedList.Find((d) => { return d.CompareAddress(ethAddr) == 0; });
                //リストに無かったらマニュアル入力機器として生成
                if (dev == null)
                {
                    dev = new Device(ethAddr);
                }
            }

            //発見したのでフラグを立てる
            dev.IsFound = true;

            // A device being surveyed in a survey pass is only flagged as found; its status is
            // left to the survey results.
            if (IsUpdating && _doSurvey && _observedList.Contains(dev))
            {
                return;
            }

            // Devices that already hold scan results are only flagged as found and aren't queried
            // again.
            if (dev.IsScanned)
            {
                return;
            }
            
            //機器情報取得して、とれなかったら検索対象外
            var isGetData = GetDeviceInfo(dev);

            // A device the service can't describe is removed from the displayed list.
            // GetDeviceInfo has already cleared its found flag.
            if (!isGetData)
            {
                DebugLog.Output("Device {0} cannot survey.", string.Join(":", ethAddr.Select((b) => { return b.ToString("X2"); })));

                if (_deviceList.Contains(dev))
                {
                    _deviceList.Remove(dev);
                }
                return;
            }

            // Demo mode skips both the vendor check and the edition filter.
            if(!AmcSettings.IsDemoMode)
            {
                    Console.WriteLine(string.Format("Device {0} is {1} : PID {2} VID {3}", dev.HostName, dev.Category, _productId, dev.VenderId));
                    // Only the low 11 bits of VenderId are compared with 1: 0x0801 passes because
                    // 0x0801 & 0x7FF is 1, while 0x0002 is dropped.
                    if((dev.VenderId & 0x000007FF) != 1)
                    {
                        return;
                    }

                    //機種別フィルター
                    switch (_productId)
                    {
                        // World e-MODEL 専用
                        case ProductId.WorldEmodel: 
                            // WorldEmodel, Professional and Education break out of the switch and
                            // let every device through.
                            break;



                        //Standardはデバイス種別が教育向け機器ならSAに表示しない(AMCPlus(=Professional)は表示する)
                        case ProductId.Professional:
                            break;
                        case ProductId.Education: 
                            break;
                        case ProductId.Standard:
                            // Standard skips a device whose VenderId has the EducationGroupVid
                            // bit. Editions not listed, including None, show nothing.
                            if ((dev.VenderId & Device.EducationGroupVid) == 0)
                            {
                                break;
                            }
                            return;
                        default:
                            return;
                    }
            }

            //機種別フィルターによって格納されなかったらリストに登録しない
            if (!_deviceList.Contains(dev))
            {

                // The cap applies only to devices not yet listed; a device already in the list is
                // still reported when the list is full.
                if (_maxDeviceNum > 0 && _deviceList.Count >= _maxDeviceNum)
                {
                    return;
                }

                _deviceList.Add(dev);
                
            }

            //機器情報の更新を通知
            if (DeviceUpdated != null)
            {
                // Reported whether it was just added or was already listed.
                DeviceUpdated(dev);
            }
            return;
        }

        /// <summary>
        /// 機器検索でエラーが返ってきたときの通知
        /// </summary>
        /// <param name="ethAddr"></param>
        private void OnDeviceErrorReceived(byte[] ethAddr, int errno)
        {
            // Only devices in the displayed list are handled. An error for an address found only
            // in the waiting list, or for an unknown address, changes nothing.
            DebugLog.Output("OnDeviceErrorReceived {0} Error {1}", string.Join(":", ethAddr.Select((b) => { return b.ToString("X2"); })), errno);
            //検索中のリストと検索対象リストから対象のイーサネットアドレスが含まれている機器を取得
            var dev = _deviceList.Find((d) => { return d.CompareAddress(ethAddr) == 0; });

            //機器リストに登録されていなかったらなにもしない
            if (dev != null)
            {
                DebugLog.Output("{0} set found false. status is {1}", dev.HostName, dev.Status);
                //発見フラグを落とす
                dev.IsFound = false;

                //Ver1.05/デバイス検索中(ただし、SAが「更新」を押下していない状態)に、デバイス情報の更新が行われ、Statusが上書きされる不具合対処 2010/8/16
                //SAが更新を押下していない -> _doSurveyがfalse はず
                if (IsUpdating && _doSurvey && _observedList.Contains(dev))
                {
                    // During a survey pass a device under observation keeps the status the survey
                    // gives it, even though its found flag was cleared.
                    return;
                }

                //スキャン済みの場合は状態を変更しない
                if (dev.IsScanned)
                {
                    // A device with scan results keeps its status and only loses its found flag.
                    return;
                }

                //検索しなかった場合
                dev.Status = Device.DeviceStatus.NetworkError;
                // Cleared together with the NetworkError status, as ObserveThread does, so
                // unreachable devices carry no address.
                dev.IpAddress = null;

                //監視機器リストに書き込んで変更を通知？
                if (DeviceUpdated != null)
                {
                    DeviceUpdated(dev);
                }
            }
        }
        #endregion
        #region public

        /// <summary>
        /// プロダクト別表示制御対応
        /// プロダクトキー確認後に呼び出し側からセットアップ
        /// </summary>
        /// <param name="pid"></param>
        public bool SetProductId(uint pid)
        {
            // Passing a uint matches the enum's underlying type, which Enum.IsDefined requires. An
            // undefined value returns false and keeps the previous id; 0 stores None and returns
            // false, so outside demo mode every device is hidden.
            if (Enum.IsDefined(typeof(ProductId), pid))
            {
                _productId = (ProductId)pid;

                return (_productId == ProductId.None) ? false : true;
            }
            return false;
        }

        /// <summary>
        /// デバイス表示上限処理
        /// 0以下は無制限
        /// </summary>
        /// <param name="max"></param>
        public void SetMaxDeviceNum(int max)
        {
            // Stored as given; a negative value acts like 0 because OnDeviceFound tests for a
            // value above 0.
            _maxDeviceNum = max;
        }

        /// <summary>
        /// 該当機器リストの強制サーベイ
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="timeout"></param>
        /// <param name="refresh"></param>
        public async Task<bool> RequestSurvey(IEnumerable<Device> devices, int timeout, bool refresh)
        {
            // Returns true only when every request was sent; the results arrive later through
            // OnSurveyDataReceived, and SurveyCollectionCompleted marks the real end of the pass.
            bool isGetData = true;

            //スキャン、情報取得中は中止
            if (_observeWatch != null)
            {
                DebugLog.Output("RequestSurvey was already started.");
                // A call made while a pass runs is refused without raising completion, so the
                // running pass keeps its own events.
                return false;
            }

            // Count() enumerates the sequence, and the loop below enumerates it again, so it must
            // give the same devices both times.
            if (devices == null || devices.Count() == 0)
            {
                DebugLog.Output("RequestSurvey arg error.");
               
                // An empty request still raises SurveyCollectionCompleted, so callers waiting on
                // that event are released.
                SurveyProcessCompleted();
                
                return false;
            }

            //調査状態にする
            _doSurvey = true;

            // In milliseconds; it sets the watcher's window and is sent to the service in seconds.
            _collectTimeout = timeout;

            //サーベイ調査時間計測
            _observeWatch = System.Diagnostics.Stopwatch.StartNew();

            //調査状態監視スレッドを並行して起動
            _cancelTokenSource = new CancellationTokenSource();
            var token = _cancelTokenSource.Token;
            // The watcher starts before the devices are listed, so cancels issued while the list
            // is built are still handled by it.
            Task.Factory.StartNew(() => 
            { 
                ObserveThread(token); 
            });

            var surveyList = new List<Device>();

            _surveyStarted = DateTime.Now;
            // Drops the fraction of a second and keeps local time: 10:15:30.742 becomes 10:15:30.
            // This value dates empty results and goes to each request in UTC.
            _surveyStarted = new DateTime(_surveyStarted.Year, 
                                          _surveyStarted.Month, 
                                          _surveyStarted.Day,
                                          _surveyStarted.Hour,
                                          _surveyStarted.Minute,
                                          _surveyStarted.Second,
                                          DateTimeKind.Local);


            // GetDeviceInfo is called only for devices already flagged as found, because the ||
            // stops at the first true. A device not found, or found but not answering, is removed
            // from the displayed list when refresh is set and it is in NetworkError.
            foreach (var dev in devices)
            {
                //サーベイ確定の通知ができなかったものは最新でないリストなので情報を取りに行く
                if (!dev.IsFound || !GetDeviceInfo(dev))
                {
					//２回目以降エラーになっていたものは除外
					//外から見て変化が無かった場合認知しないのが現状
					if (refresh && dev.Status == Device.DeviceStatus.NetworkError)
					{
						// Removal touches only the displayed list; a monitored device removed here
						// still goes on to be surveyed below.
						if (_deviceList.Contains(dev))
						{
							_deviceList.Remove(dev);
						}
					}
					
				}


				//対象外機器は更新したことを通知して次の機器を処理
				if (!dev.IsMonitored)
				{
					// Unmonitored devices aren't surveyed; listeners hear about them only if they
					// are in the displayed list.
					if ((_deviceList.Contains(dev)))
					{
						if (DeviceUpdated != null)
						{
							DeviceUpdated(dev);
						}
					}
				}
				else//捜索対象機器は正常カウントとして登録
				{
					// Monitored devices wait in the observed list, join the request list and show
					// as Updating until their results arrive.
					_observedList.Add(dev);

					surveyList.Add(dev);

					dev.Status = Device.DeviceStatus.Updating;
				}
            }


            // If nothing can be surveyed, the call ends at once and reports failure; the cancelled
            // watcher finishes the collection.
            if (surveyList.Count == 0)
            {
                DebugLog.Output("RequestSurvey no devices can survey.");
                _cancelTokenSource.Cancel();

                // With nothing to survey, the start event isn't raised and the request task is
                // skipped.
                isGetData = false;
            }

            //サーベイの場合はサーベイ開始のイベント発火
            if (isGetData && SurveyCollectionStarted != null)
            {
                // The start event comes after the device states are set, so listeners see Updating
                // devices.
                DebugLog.Output("RequestSurvey started.");

                SurveyCollectionStarted();
            }

            // The && skips Task.Run when there is nothing to survey. The requests run on a pool
            // thread, and the await resumes in the caller's context.
            isGetData = isGetData && await Task.Run(() => 
                {
                    bool result = true;

                    for (int i = 0; i < surveyList.Count; i++)
                    {
                        Device dev = surveyList[i];
                        // Each device's round count starts from zero, so every device gets up to
                        // MergeCount rounds in this pass.
                        dev.ResetScanCount();

                        // Whole seconds by integer division: 120000 ms sends 120 and 1500 ms sends
                        // 1. Every device gets the same truncated start time.
                        result = _service.RequestSurvey(dev, _collectTimeout / 1000, _surveyStarted.ToUniversalTime());
                        // The watch restarts only while the pass is live; once the watcher has
                        // cancelled, its watch is no longer touched.
                        if (result && !_cancelTokenSource.IsCancellationRequested)
                        {
                            _observeWatch.Restart();
                        }

                        // One failed request ends the loop; later devices are still waiting and
                        // are settled by the watcher.
                        if (!result)
                        {
                            DebugLog.Output("RequestSurvey request failed.");

                            // The cancelled watcher settles the devices and finishes the collection.
                            _cancelTokenSource.Cancel();

                            break;
                        }

                        // The last device returns at once, with no wait after its request.
                        if ((i + 1) == surveyList.Count)
                        {
                            return true;
                        }

                        int total = 0;
						#region Ver1.05/Ver1.05の途中でインクリメント変換追加 2010/8/30
                        // The wait follows the device just asked: for example, a DFS device first
                        // means 60 s before the second request, and a non-DFS second device means
                        // 5 s before the third.
                        int timeInterval = (dev.IsSettingDFS) ? SurveyIntervalForDFS : SurveyInterval;
						#endregion

                        while (total < timeInterval)
                        {
                            Thread.Sleep(100);
                            total += 100;

                            // A cancel during the wait ends the task with false; the remaining
                            // devices are never asked.
                            if (_cancelTokenSource.IsCancellationRequested)
                            {
                                return false;
                            }
                        }
                    }
                    // Reached only after a failed request breaks the loop, so the value here is
                    // false.
                    return result;
                });

            return isGetData;
        }
        /// <summary>
        /// サーベイ確定を行って一定時間おきに結果を回収するタスクを開始します。
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool StartSurveyCollection(int timeout) 
        {
            // Refused while any pass runs; otherwise a survey pass over the displayed list begins.
            if (_observeWatch != null)
            {
                DebugLog.Output("SurveyCollection was already started.");
                return false;
            }
            return UpdateDevices(timeout, true);
        }

        /// <summary>
        /// "サーベイ確定を行わず機器情報のみ更新します。
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool UpdateDeviceList(int timeout)
        {
            // Same guard as StartSurveyCollection, for a pass that only refreshes device details.
            if (_observeWatch != null)
            {
                DebugLog.Output("SurveyCollection was already started.");
                return false;
            }
            return UpdateDevices(timeout, false);
        }

        /// <summary>
        /// サーベイ結果回収タスクを中止します。
        /// </summary>
        /// <returns></returns>
        public bool CancelSurvey()
        {
            // Returns false before any pass and after a pass has been settled, because the watcher
            // cancels the source on both of its exit paths. A second call within the same pass
            // also returns false.
            if (_cancelTokenSource == null || _cancelTokenSource.IsCancellationRequested)
            {
                return false;
            }

            _cancelTokenSource.Cancel();
            
            return true;
        }

        /// <summary>
        /// サーベイ調査中状態であるかどうか
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                // True from the start of a pass until the watcher clears the watch, which also
                // covers the wait between a cancel and the watcher's next poll.
                return (_observeWatch != null);
            }
        }

        /// <summary>
        /// サーベイデータの取得
        /// 取得対象数は取得したうちの新しいものから指定する
        /// </summary>
        /// <param name="device"></param>
        /// <param name="limit"></param>
        /// <param name="ownList24"></param>
        /// <param name="ownList5"></param>
        /// <returns></returns>
        public IDictionary<DateTime, IList<ScanData>> GetSurveyHistory(Device device, ushort limit, out IDictionary<DateTime, ScanData> ownList24, out IDictionary<DateTime, ScanData> ownList5)
        {
            // Asks the service for three times the limit, cast to ushort; 5 asks for 15, and 30000
            // becomes 24464 after the cast wraps.
            IDictionary<DateTime, IList<ScanData>> apList = null;
            IDictionary<DateTime, ScanData> wirelessList24 = null;
            IDictionary<DateTime, ScanData> wirelessList5 = null;

            var bSucceeded = _service.GetSurveyData(device, (ushort)(limit * 3), out apList, out wirelessList24, out wirelessList5);

            if (bSucceeded)
            {
                // The wireless lists are handed out as returned and are replaced below only when
                // the history is trimmed.
                ownList24 = wirelessList24;
                ownList5 = wirelessList5;

                // Trimming happens only above the limit. For example, 8 timestamps with a limit of
                // 5 keep the 5 newest; 5 or fewer are returned unchanged. A limit of 0 with any
                // entries returns empty dictionaries.
                if (apList != null && apList.Keys.Count > limit)
                {
                    //新しい順に並べ替える
                    var newestFirst = from a in apList.Keys orderby a descending select a;

                    var ret = new Dictionary<DateTime, IList<ScanData>>();
                    var ret24 = new Dictionary<DateTime, ScanData>();
                    var ret5 = new Dictionary<DateTime, ScanData>();

                    var times = newestFirst.ToList();

                    //取得上限以上保存していたらそれを破棄する
                    for (int i = 0; i < limit; i++)
                    {
                        ret.Add(times[i], apList[times[i]]);

                        if (wirelessList24 != null)
                        {
                            if (wirelessList24.ContainsKey(times[i]))
                            {
                                ret24.Add(times[i], wirelessList24[times[i]]);
                            }
                            else
                            {
                                // A null entry keeps every wireless dictionary keyed by the same
                                // timestamps as the AP history.
                                ret24.Add(times[i], null);
                            }
                        }

                        if (wirelessList5 != null)
                        {
                            if (wirelessList5.ContainsKey(times[i]))
                            {
                                ret5.Add(times[i], wirelessList5[times[i]]);
                            }
                            else
                            {
                                ret5.Add(times[i], null);
                            }
                        }
                    }

                    apList = ret;

                    if (wirelessList24 != null)
                    {
                        ownList24 = ret24;
                    }

                    if (wirelessList5 != null)
                    {
                        ownList5 = ret5;
                    }
                }
            }
            else
            {
                ownList24 = null;
                ownList5 = null;
            }

            // On failure both out values and the result are null; callers must check the return
            // before using the out values.
            return (bSucceeded) ? apList : null;
        }

        /// <summary>
        /// オプションデータの取得
        /// </summary>
        /// <returns></returns>
        public OptionData LoadOption()
        {
            // Returns null when the service reports failure, rather than a partly filled option.
            Data.OptionData option = null;
            var result = _service.GetOptionData(out option);

            if (!result)
            {
                return null;
            }

            return option;
        }

        /// <summary>
        /// オプションデータの保存
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool SaveOption(OptionData option)
        {
            // The service's result is passed straight back; nothing is cached here.
            return _service.SetOptionData(option);
        }

        /// <summary>
        /// マップ情報をXMLで保存
        /// </summary>
        public bool SaveMap(Dictionary<string, MapInfo> mapDict)
        {
            // Flipped to false by any failed image copy; it only ever moves from true to false.
            bool copy = true;

            //Ver1.05/ファイル出力先をプラグインフォルダからアプリデータフォルダに変更 2010/9/27
            var storeDir = string.Format(@"{0}\{1}", Environment.GetEnvironmentVariable("APPDATA"), DataDir);

            // Created here, before the image listing and the XML write, which both need the
            // folder.
            if (!Directory.Exists(storeDir))
            {
        		Directory.CreateDirectory(storeDir);
            }

            //チェック対象生成
            var mapList = new List<MapInfo>(mapDict.Values);

            // Full paths of the .bmp files already in the folder, read before any copying, so
            // images copied below aren't in it.
            var fileList = Directory.GetFiles(storeDir, "*.bmp");

            var storedDict = new Dictionary<string, bool>();

            if (mapList != null)
            {
                //各ファイルごとに保存されているかどうかのフラグ付きの辞書を作成
                foreach (string file in fileList)
                {
                    // Every existing image starts as unused; one is kept only if a map's ImagePath
                    // equals its path exactly.
                    storedDict.Add(file, false);
                }
            }

            // Maps are handled in parallel, so images are copied in no fixed order.
            Parallel.ForEach(mapList, (map) =>
            {
                var path = map.ImagePath;

                // A substring test: any path that contains the folder text counts as already
                // stored.
                if (!path.Contains(storeDir))
                {
                    //保存フォルダに無いものは保存しに行く
                    var file = Path.GetFileName(path);
                    var store = string.Format(@"{0}\{1}\{2}", Environment.GetEnvironmentVariable("APPDATA"), DataDir, file);

                    try
                    {
                        // File.Copy without overwrite throws when the target file already exists,
                        // and that counts as a failed copy.
                        File.Copy(path, store);
                    }
                    catch
                    {
                        copy = false;
                    }

                    // The map now refers to its image by file name alone, even when the copy
                    // failed.
                    map.ImagePath = file;
                }

                //コピー対象にあったらライフフラグを立てる
                if (storedDict.ContainsKey(map.ImagePath))
                {
                    storedDict[map.ImagePath] = true;
                }
            });

            //コピーに失敗していたらエラー
            if (!copy)
            {
                // A failed copy stops before anything is deleted or saved, so the XML and _mapList
                // stay as they were, though the maps' ImagePath values have already changed.
                return false;
            }

            //最後に不要でもリストにあったファイルを削除する
            var unusedFiles = from pair in storedDict where pair.Value == false select pair.Key;

            // Images left unmarked by every map are deleted before the new map list is written.
            foreach (string file in unusedFiles)
            {
                File.Delete(file);
            }

            // Returns false if the XML can't be written, after unused images are already gone.
            return SaveMapData(mapList);
        }
#endregion

#region ホスト書き込みフィルター取得処理

        /// <summary>
        /// モニタリング対象データをERから取得
        /// </summary>
        /// <returns></returns>
        public List<string> GetHostFilter()
        {
            // No key returns an empty list, which the constructor treats the same as no filter.
            string[] ethList = null;

            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistPath);

            if (key == null)
            {
                return new List<string>();
            }

            try
            {
                // SelectCount must be a DWORD: another type fails the int cast and a missing value
                // fails the unboxing, and both are caught below as an empty list; a negative count
                // fails the array creation the same way.
                var count = (int)key.GetValue(EntryHostCount);
                ethList = new string[count];

                if (count > 0)
                {
                    // SelectList holds 6 bytes per address, one after another; a list shorter than
                    // count times 6 makes Array.Copy throw inside Parallel.For, which becomes an
                    // empty result.
                    var hostList = (byte[])key.GetValue(EntryHostList);

                    Parallel.For(0, count, (index) =>
                    {
                        var eth = new byte[6];
                        Array.Copy(hostList, index * 6, eth, 0, 6);
                        // Each address becomes uppercase hex pairs joined by colons; bytes 00 1A
                        // 2B 3C 4D 5E give "00:1A:2B:3C:4D:5E".
                        var addr = string.Join(":", eth.Select((b) => { return b.ToString("X2"); }));

                        // Each parallel step writes its own index, so the list keeps the registry
                        // order.
                        ethList[index] = addr;
                    });
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("GetHostFilter {0} {1}", e.ToString(), e.StackTrace);
                return new List<string>();
            }
            finally
            {
                // The key is closed on every path, including the early return from the catch.
                key.Close();
            }

            // A count of 0 gives an empty list without reading SelectList.
            return ethList.ToList();
        }

        /// <summary>
        /// 非表示対象データをERから取得
        /// </summary>
        /// <returns></returns>
        public List<string> GetHostUnFilter()
        {
            // Same as GetHostFilter, reading the NonselectCount and NonselectList values, with the
            // same empty result on any failure.
            string[] ethList = null;

            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistPath);

            if (key == null)
            {
                return new List<string>();
            }

            try
            {
                // Must be a DWORD, as in GetHostFilter; any failure here is caught as an empty
                // list.
                var count = (int)key.GetValue(UnEntryHostCount);
                ethList = new string[count];

                if (count > 0)
                {
                    var hostList = (byte[])key.GetValue(UnEntryHostList);

                    Parallel.For(0, count, (index) =>
                    {
                        var eth = new byte[6];
                        Array.Copy(hostList, index * 6, eth, 0, 6);
                        // Same colon-joined uppercase hex form as the display list.
                        var addr = string.Join(":", eth.Select((b) => { return b.ToString("X2"); }));

                        ethList[index] = addr;
                    });
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("GetHostUnFilter {0} {1}", e.ToString(), e.StackTrace);
                return new List<string>();
            }
            finally
            {
                key.Close();
            }

            return ethList.ToList();
        }
#endregion

        /// <summary>
        /// マップ情報リスト格納用のクラス
        /// </summary>
        [XmlRoot("maplist")]
        public class MapListXml
        {
            /// <summary>
            /// The root element is "maplist" and each MapInfo is a "map" element inside it; the
            /// file that LoadMapData reads must follow this layout.
            /// </summary>
            [XmlElement("map", typeof(MapInfo))]
            public List<MapInfo> MapList { get; set; }
        }

        /// <summary>
        /// 製品ID
        /// </summary>
        public enum ProductId : uint
        {
            /// <summary>
            /// SetProductId accepts only the values listed here. Outside demo mode, OnDeviceFound
            /// shows devices only for WorldEmodel, Professional, Education and Standard.
            /// </summary>
            None = 0,
            Standard = 826,
            Professional = 728,
            Education = 461,
            Free = 504,
            MeshMonitor = 376,
            Belvovia = 660,
            Plus = 729,
            Developer = 781,
            WorldEmodel = 476,
        }
    }
}
