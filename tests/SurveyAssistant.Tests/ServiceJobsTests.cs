/*
 * Runs DataManager, MonitorManager and ServiceController against the SmpService executable, which
 * serves the devices of a text file written by SmpServiceFixture. The fixture points APPDATA at a
 * scratch folder and writes the shown and hidden device lists to the registry before it first
 * creates the DataManager singleton. It then waits for the process to print "Listen" and sets the
 * Standard product. All ServiceJobsTests tests share that fixture, process, manager and device
 * objects through the "SmpService" collection. Tests that rewrite the file, switch the product,
 * change the host lists or stop the process restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using garlatix.SurveyAssistant.Data;
using Microsoft.Win32;
using Xunit;

namespace SurveyAssistant.Tests
{
	/// <summary>
	/// Starts the SMP stand-in (stubs/SmpService) on a device file written here, points APPDATA at a
	/// scratch folder and writes the host's selection lists, from which the program's DataManager
	/// singleton takes its devices when it is first created.
	/// </summary>
	public sealed class SmpServiceFixture : IDisposable
	{
		/// <summary>
		/// Each address ends in a distinct byte, which WriteDevices also turns into that device's
		/// IP address.
		/// </summary>
		public const string A = "00:80:92:00:00:01", B = "00:80:92:00:00:02", WlanOff = "00:80:92:00:00:03",
			NoChannel = "00:80:92:00:00:04", Education = "00:80:92:00:00:05", OtherVendor = "00:80:92:00:00:06",
			Lost = "00:80:92:00:00:07", Slow = "00:80:92:00:00:08", NoAp = "00:80:92:00:00:09";
		/// <summary>
		/// Shown and Hidden are the host's two selection lists; Education, OtherVendor and Lost are
		/// in neither.
		/// </summary>
		public static readonly string[] Shown = { A, B, WlanOff, NoChannel, NoAp }, Hidden = { Slow };
		/// <summary>
		/// Survey timeout in milliseconds; the NoData test also checks that a survey ends before
		/// it.
		/// </summary>
		public const int Timeout = 10000;
		/// <summary>
		/// At 70 characters it is longer than the decoded fields keep: the machine name reads back
		/// as 65 characters and the SSID as 33.
		/// </summary>
		public static readonly string LongName = new string('m', 70);

		/// <summary>
		/// A random folder per fixture holds the device file, the APPDATA tree and saved map
		/// images.
		/// </summary>
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "sa-service-" + Path.GetRandomFileName());
		public string DeviceFile { get { return Path.Combine(Dir, "devices.txt"); } }
		public DataManager Manager { get; private set; }
		private Process _stub;
		/// <summary>
		/// Counts "Listen" lines from the current process and is reset at each start.
		/// </summary>
		private int _listens;

		public SmpServiceFixture()
		{
			Directory.CreateDirectory(Path.Combine(Dir, "appdata"));
			// Changes APPDATA for this process only; it must be set before DataManager is first
			// created, because the manager reads its data from there.
			Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Dir, "appdata"));
			WriteDevices(lostErrno: 0);
			WriteHostLists(Shown, Hidden);
			StartStub();
			Manager = DataManager.GetInstance();
			// Waits for the output handler to count the first "Listen" before the tests use the
			// notice channel.
			Assert.True(WaitUntil(() => _listens > 0, 15000), "the notice channel did not connect");
			Manager.SetProductId((uint)DataManager.ProductId.Standard);
		}

		/// <summary>The host's lists of shown and hidden devices: a count and the packed 6-byte addresses.</summary>
		public static void WriteHostLists(string[] shown, string[] hidden)
		{
			using (var key = Registry.CurrentUser.CreateSubKey(@"Software\garlatix\AMC Manager\Plugin\{25D2F551-FE57-48a8-AC1C-C44B67E7E33C}"))
			{
				Action<string, string, string[]> write = (count, list, macs) =>
				{
					key.SetValue(count, macs.Length, RegistryValueKind.DWord);
					// Each address becomes six bytes, concatenated: two addresses give a 12-byte
					// value, and an empty list gives an empty value with count 0.
					key.SetValue(list, macs.SelectMany(m => m.Split(':').Select(b => Convert.ToByte(b, 16))).ToArray(), RegistryValueKind.Binary);
				};
				write("SelectCount", "SelectList", shown);
				write("NonselectCount", "NonselectList", hidden);
			}
		}

		/// <summary>
		/// With lostErrno 0 the lost line is left out; a nonzero value adds it to the Lost block,
		/// which the discovery test expects to turn into a network error.
		/// </summary>
		public void WriteDevices(int lostErrno)
		{
			// The IP's last octet is the address's last byte plus 20, so A, ending in 01, gets
			// 127.0.0.21. The vid is written as four hex digits, for example 0x0801.
			Func<string, string, int, string> dev = (mac, name, vid) => string.Format(
				"device {0}\nip 127.0.0.{1}\nhost {2}\nmachine WLX-313\nvid 0x{3:X4}\ncategory 8\nmonitored 1\n",
				mac, int.Parse(mac.Substring(15), System.Globalization.NumberStyles.HexNumber) + 20, name, vid);
			// Fields are split by " | ": BSSID, SSID, frequency in MHz, RSSI, noise, then codes
			// the decoder maps. The codes 50 and 257, as in the 5180 entry, read back as an 80 MHz
			// width and WPA2 Enterprise.
			const string ap24 = "ap 12:34:56:00:00:01 | guest | 2412 | -55 | -92 | 17 | 1 | 17 | 2,4,11,22\n"
				+ "ap 12:34:56:00:00:02 | shop | 2462 | -70 | -92 | 3 | 1 | 0 | 2,4\n";
			const string ap5 = "ap 12:34:56:00:00:03 | lab | 5180 | -60 | -95 | 50 | 1 | 257 | 12,24,48\n";
			// Radio lines describe a device's own radios, read back as WirelessInfo24/5 and
			// own-radio history; ap lines are the access points it sees. Slow's scantime keeps its
			// survey running long enough to cancel. NoAp's block comes last, which one test needs
			// in order to cut the file before it.
			File.WriteAllText(DeviceFile, "# devices for ServiceJobsTests\n"
				+ dev(A, "ap-office", 1) + "radio 00:80:92:AA:00:01 | office | 2437 | -30 | -95 | 17 | 1 | 17 | 2,4\n"
					+ "radio 00:80:92:AA:00:02 | office5 | 5200 | -30 | -95 | 47 | 1 | 17 | 12\n" + ap24 + ap5
				+ dev(B, "ap-lab", 1) + ap5
				+ dev(WlanOff, "ap-off", 1) + "error 0x401\n" + ap24
				+ dev(NoChannel, "ap-w53", 1) + "error 0x402\n"
				+ dev(Education, "ap-school", 0x0801) + ap24
				+ dev(OtherVendor, "other", 2) + "machine " + LongName + "\ncategory 4\ncountry JP\n"
					+ "radio 00:80:92:AA:00:06 | own | 2412 | -30 | -95 | 3 | 1 | 0 | 2\n"
					+ "ap 12:34:56:00:00:06 | " + LongName + " | 5180 | -60 | -95 | 50 | 1 | 257 | 12,24,48\n"
				+ dev(Lost, "ap-gone", 1) + (lostErrno != 0 ? "lost " + lostErrno + "\n" : "") + ap24
				+ dev(Slow, "ap-slow", 1) + "scantime 3000\n" + ap24
				+ dev(NoAp, "ap-quiet", 1) + "radio 00:80:92:AA:00:09 | quiet | 2412 | -30 | -95 | 17 | 1 | 17 | 2\n");
		}

		public void StartStub()
		{
			// On Mono the executable runs through the mono command.
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmpService.exe");
			var mono = Type.GetType("Mono.Runtime") != null;
			_stub = new Process
			{
				StartInfo = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "\"" + DeviceFile + "\"")
				{
					UseShellExecute = false,
					RedirectStandardOutput = true,
				}
			};
			// Output events arrive on another thread, so the count is raised with Interlocked and
			// read by WaitUntil.
			_stub.OutputDataReceived += (s, e) => { if (e.Data == "Listen") Interlocked.Increment(ref _listens); };
			// The count is reset before the start, so after a restart the wait sees only the new
			// process's "Listen".
			_listens = 0;
			_stub.Start();
			// Without BeginOutputReadLine, no OutputDataReceived events are raised.
			_stub.BeginOutputReadLine();
		}

		public void StopStub()
		{
			_stub.Kill();
			_stub.WaitForExit();
		}

		public void RestartStub()
		{
			StartStub();
			// Waits until the new process listens before the pause below.
			Assert.True(WaitUntil(() => _listens > 0, 15000));
			Thread.Sleep(4000);    // every listener reconnects within its retry interval
		}

		/// <summary>Device search as DataManager runs it; ends when the collection completes.</summary>
		public void Discover()
		{
			// The handler is attached before UpdateDeviceList so a quick completion is not missed,
			// and removed after, because every test shares the manager.
			var done = new ManualResetEventSlim();
			SurveyCollectionCompletedEventHandler handler = () => done.Set();
			Manager.SurveyCollectionCompleted += handler;
			Assert.True(Manager.UpdateDeviceList(500));
			Assert.True(done.Wait(15000));
			Manager.SurveyCollectionCompleted -= handler;
			Thread.Sleep(300);
		}

		public async Task<List<Device>> Survey(IEnumerable<Device> devices, bool refresh)
		{
			var updated = new List<Device>();
			var done = new ManualResetEventSlim();
			SurveyCollectionCompletedEventHandler completed = () => done.Set();
			// Devices are collected under a lock because DeviceUpdated may be raised on other
			// threads; the same device can be added more than once.
			DeviceUpdatedHandler onUpdate = d => { lock (updated) updated.Add(d); };
			Manager.SurveyCollectionCompleted += completed;
			Manager.DeviceUpdated += onUpdate;
			try
			{
				// RequestSurvey's result only says the request went out; the completion event
				// marks the end of the survey.
				Assert.True(await Manager.RequestSurvey(devices.ToList(), Timeout, refresh));
				Assert.True(done.Wait(60000), "survey did not complete");
				return updated;
			}
			finally
			{
				// The handlers come off in finally, so a failed test leaves none on the shared
				// manager.
				Manager.SurveyCollectionCompleted -= completed;
				Manager.DeviceUpdated -= onUpdate;
			}
		}

		public Device Get(string mac)
		{
			// Returns null for a device the manager does not list, which several tests assert.
			return Manager.DeviceList.FirstOrDefault(d => d.EthernetAddress == mac);
		}

		public static bool WaitUntil(Func<bool> condition, int ms)
		{
			var watch = Stopwatch.StartNew();
			// Polls every 50 ms and returns false once more than ms have passed, so a 15000 ms
			// wait checks about 300 times.
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > ms)
				{
					return false;
				}
				Thread.Sleep(50);
			}
			return true;
		}

		public void Dispose()
		{
			// Stops the process, empties both host lists, and ignores a folder that cannot be
			// deleted yet.
			StopStub();
			WriteHostLists(new string[0], new string[0]);
			try { Directory.Delete(Dir, true); } catch (IOException) { }
		}
	}

	/// <summary>
	/// Every class in the "SmpService" collection shares one fixture instance, and xUnit runs the
	/// tests of one collection one at a time.
	/// </summary>
	[CollectionDefinition("SmpService")]
	public class SmpServiceCollection : ICollectionFixture<SmpServiceFixture> { }

	/// <summary>
	/// The survey jobs through DataManager and MonitorManager, with the SMP stand-in serving the
	/// devices of the fixture's file over the ServiceController pipe.
	/// </summary>
	[Collection("SmpService")]
	public class ServiceJobsTests
	{
		private readonly SmpServiceFixture _f;

		public ServiceJobsTests(SmpServiceFixture fixture)
		{
			_f = fixture;
		}

		[Fact]
		public async Task RefreshAllAndSelectedMergeRoundsIntoScannedDevices()
		{
			// With refresh set to true, every listed device is surveyed.
			var updated = await _f.Survey(_f.Manager.DeviceList, true);

			var a = _f.Get(SmpServiceFixture.A);
			var b = _f.Get(SmpServiceFixture.B);
			// Scanned means APs on both bands. B sees only the 5180 MHz AP, so its status narrows
			// to ScannedBand5.
			Assert.Equal(Device.DeviceStatus.Scanned, a.Status);        // APs on both bands
			Assert.Equal(Device.DeviceStatus.ScannedBand5, b.Status);
			// ScanCount counts merged survey rounds, not APs: A sees three APs, and the quiet
			// device, which sees none, also reaches 3.
			Assert.Equal(3, a.ScanCount);
			Assert.Equal(new[] { "guest", "lab", "shop" }, a.ScanData.Value.Value.Select(s => s.Ssid).OrderBy(s => s));
			Assert.Equal(-55, a.ScanData.Value.Value.Single(s => s.Ssid == "guest").Rssi);
			Assert.Equal("office", a.WirelessInfo24.Ssid);
			// The 5 GHz radio at 5200 MHz is channel (5200 - 5000) / 5 = 40.
			Assert.Equal(40, a.WirelessInfo5.Channel);
			Assert.Contains(a, updated);
			Assert.Contains(b, updated);

			// Refresh selected: only B gets a new scan.
			var aTime = a.LastModified;
			// The pause puts B's new scan time clearly after A's.
			Thread.Sleep(1100);
			updated = await _f.Survey(new[] { b }, false);
			// Only B is reported, and only B's scan time moves.
			Assert.Equal(new[] { b }, updated.Distinct());
			Assert.True(b.LastModified > aTime);
			Assert.Equal(aTime, a.LastModified);
			Assert.Equal(Device.DeviceStatus.ScannedBand5, b.Status);
		}

		[Fact]
		public async Task ErrorTagsBecomeWirelessOffAndUnSupportChannel()
		{
			var off = _f.Get(SmpServiceFixture.WlanOff);
			var noChannel = _f.Get(SmpServiceFixture.NoChannel);
			await _f.Survey(new[] { off, noChannel }, false);

			Assert.Equal(Device.DeviceStatus.WirelessOff, off.Status);
			Assert.Equal(Device.DeviceStatus.UnSupportChannel, noChannel.Status);
			// The WlanOff block lists access points, but a device in WirelessOff keeps no scan
			// data.
			Assert.Null(off.ScanData);
		}

		[Fact]
		public async Task ADeviceThatSeesNoAccessPointEndsAsNoDataOnceItAnswers()
		{
			var quiet = _f.Get(SmpServiceFixture.NoAp);
			var watch = Stopwatch.StartNew();
			Assert.Contains(quiet, await _f.Survey(new[] { quiet }, false));

			// A device that answers with no APs ends the survey well before the 10 s timeout.
			Assert.True(watch.ElapsedMilliseconds < SmpServiceFixture.Timeout, "the survey waited for its timeout");
			Assert.Equal(Device.DeviceStatus.NoData, quiet.Status);
			// Three rounds ran and the radio info was read, yet with no AP the scan data stays
			// null and the status is NoData.
			Assert.Equal(3, quiet.ScanCount);
			Assert.Null(quiet.ScanData);
			Assert.Equal("quiet", quiet.WirelessInfo24.Ssid);
		}

		[Fact]
		public async Task CancelSurveyCompletes()
		{
			var slow = _f.Get(SmpServiceFixture.Slow);
			var done = new ManualResetEventSlim();
			SurveyCollectionCompletedEventHandler completed = () => done.Set();
			_f.Manager.SurveyCollectionCompleted += completed;
			try
			{
				// Slow's scantime keeps it updating after RequestSurvey returns, which gives the
				// cancel something to stop.
				Assert.True(await _f.Manager.RequestSurvey(new[] { slow }, SmpServiceFixture.Timeout, false));
				Assert.True(_f.Manager.IsUpdating);
				Assert.True(_f.Manager.CancelSurvey());
				// Cancelling raises the completion within 2 s and leaves no device in Updating.
				Assert.True(done.Wait(2000));
			}
			finally
			{
				_f.Manager.SurveyCollectionCompleted -= completed;
			}
			Assert.False(_f.Manager.IsUpdating);
			Assert.NotEqual(Device.DeviceStatus.Updating, slow.Status);
		}

		[Fact]
		public void FoundAndLostNoticesFollowEditionAndVendorRules()
		{
			// Standard: education devices and other vendors are not listed.
			_f.Discover();
			Assert.NotNull(_f.Get(SmpServiceFixture.A));
			// Under Standard, the device written with vid 0x0801 and the one with vid 2 are not
			// listed.
			Assert.Null(_f.Get(SmpServiceFixture.Education));
			Assert.Null(_f.Get(SmpServiceFixture.OtherVendor));
			var a = _f.Get(SmpServiceFixture.A);
			Assert.Equal("ap-office", a.HostName);
			Assert.Equal("WLX-313", a.MachineName);
			Assert.Equal("127.0.0.21", a.IpAddress);
			Assert.Equal(SmpProductCategory.AccessPoint, a.Category);

			var updated = new List<Device>();
			DeviceUpdatedHandler onUpdate = d => { lock (updated) updated.Add(d); };
			_f.Manager.DeviceUpdated += onUpdate;
			try
			{
				// Lost: the listed device is noticed with an error.
				_f.WriteDevices(lostErrno: 110);
				// The Lost block now has "lost 110"; discovery turns it into NetworkError, clears
				// the IP and raises DeviceUpdated.
				_f.Discover();
				var lost = _f.Get(SmpServiceFixture.Lost);
				Assert.Equal(Device.DeviceStatus.NetworkError, lost.Status);
				Assert.Null(lost.IpAddress);
				Assert.Contains(lost, updated);

				// Professional lists education devices too, never another vendor's.
				_f.WriteDevices(lostErrno: 0);
				// With the lost line gone and Professional set, the next search lists the
				// education device and clears Lost's error.
				_f.Manager.SetProductId((uint)DataManager.ProductId.Professional);
				_f.Discover();
				Assert.NotNull(_f.Get(SmpServiceFixture.Education));
				Assert.Null(_f.Get(SmpServiceFixture.OtherVendor));
				Assert.NotEqual(Device.DeviceStatus.NetworkError, _f.Get(SmpServiceFixture.Lost).Status);
			}
			finally
			{
				_f.Manager.DeviceUpdated -= onUpdate;
				// Restores the file and the edition for the tests that follow on the shared
				// manager.
				_f.WriteDevices(lostErrno: 0);
				_f.Manager.SetProductId((uint)DataManager.ProductId.Standard);
			}
		}

		[Fact]
		public async Task SurveyHistoryGivesNewestScansUpToTheLimit()
		{
			var a = _f.Get(SmpServiceFixture.A);
			// Two more surveys of A, each more than a second after the last, give the history
			// several scan times.
			for (int i = 0; i < 2; i++)
			{
				Thread.Sleep(1100);
				await _f.Survey(new[] { a }, false);
			}

			IDictionary<DateTime, ScanData> own24, own5;
			// A limit of 1 returns only the newest scan, keyed by the same local time as
			// LastModified.
			var history = _f.Manager.GetSurveyHistory(a, 1, out own24, out own5);
			// Keyed as the live scans are (local time), so the 3D view merges the two.
			Assert.Equal(new[] { a.LastModified.Value }, history.Keys);
			Assert.Equal(history.Keys, own24.Keys);
			Assert.Equal("office5", own5.Values.Single().Ssid);
			// That scan holds A's three APs, and the 5 GHz own-radio entry is office5.
			Assert.Equal(3, history.Values.Single().Count);

			// A larger limit returns at least the two surveys just run.
			Assert.True(_f.Manager.GetSurveyHistory(a, 100, out own24, out own5).Count >= 2);
		}

		[Fact]
		public void MonitoringSurveysOnScheduleAndStopsAtTheEnd()
		{
			var a = _f.Get(SmpServiceFixture.A);
			var before = a.LastModified;
			var monitor = MonitorManager.GetInstance();
			var completed = new ManualResetEventSlim();
			var surveyed = new ManualResetEventSlim();
			MonitoringCompletedEventHandler handler = () => completed.Set();
			SurveyCollectionCompletedEventHandler onSurveyed = () => surveyed.Set();
			monitor.Completed += handler;
			_f.Manager.SurveyCollectionCompleted += onSurveyed;
			try
			{
				// The pause makes this survey's scan time differ from any earlier one.
				Thread.Sleep(1100);
				// A start in the past runs at once; the next tick (10 min) lies after the end.
				Assert.True(monitor.StartMonitoring(new[] { a }, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5), 10));
				Assert.True(monitor.MonitorRunning);
				Assert.True(completed.Wait(30000), "monitoring did not end");
				Assert.True(surveyed.Wait(30000), "no survey ran");
			}
			finally
			{
				monitor.Completed -= handler;
				_f.Manager.SurveyCollectionCompleted -= onSurveyed;
			}
			Assert.False(monitor.MonitorRunning);
			// before is null when no earlier test in this run has surveyed A.
			Assert.True(a.LastModified > before || before == null);
			Assert.True(a.IsScanned);
		}

		[Fact]
		public void MonitoringRejectsBadIntervalsEmptyTargetsAndASecondStart()
		{
			var monitor = MonitorManager.GetInstance();
			var a = new Device(SmpServiceFixture.A);
			var start = DateTime.Now.AddHours(1);
			// Intervals one below the minimum or one above the maximum are rejected, as is an
			// empty device list; an interval equal to the maximum is accepted.
			Assert.False(monitor.StartMonitoring(new[] { a }, start, start.AddHours(1), MonitorManager.MIN_INTERVAL_TIME - 1));
			Assert.False(monitor.StartMonitoring(new[] { a }, start, start.AddHours(1), MonitorManager.MAX_INTERVAL_TIME + 1));
			Assert.False(monitor.StartMonitoring(new Device[0], start, start.AddHours(1), 60));
			// The start lies an hour ahead, so no survey runs before StopMonitoring.
			Assert.True(monitor.StartMonitoring(new[] { a }, start, start.AddHours(1), MonitorManager.MAX_INTERVAL_TIME));
			try
			{
				// A second start while monitoring runs is rejected and keeps the first run's end
				// time.
				Assert.False(monitor.StartMonitoring(new[] { a }, start, start.AddHours(1), 60));
				Assert.Equal(start.AddHours(1), monitor.MonitorEnd);
			}
			finally
			{
				Assert.True(monitor.StopMonitoring());
			}
			// Stopping again returns false, since nothing is running.
			Assert.False(monitor.StopMonitoring());
		}

		[Fact]
		public void SavedMapsAndImagesAreReadBackAtTheNextStart()
		{
			var image = Path.Combine(_f.Dir, "floor1.bmp");
			File.WriteAllBytes(image, new byte[] { 0x42, 0x4D, 1, 2, 3 });
			var map = new MapInfo("Floor1", image)
			{
				DeviceList = new List<DevicePoint> { new DevicePoint { DeviceAddress = SmpServiceFixture.Lost, DeviceName = "ap-gone", DeviceType = "WLX-313", Scale = 0.3, PointString = "120.5,40" } }
			};

			// Saving copies the image into the program's data, keeps only its file name and points
			// ImagePath at the copy.
			Assert.True(_f.Manager.SaveMap(new Dictionary<string, MapInfo> { { map.Name, map } }));
			Assert.Equal("floor1.bmp", map.ImageFileName);
			Assert.Equal(new byte[] { 0x42, 0x4D, 1, 2, 3 }, File.ReadAllBytes(map.ImagePath));

			// The next start builds a new DataManager, whose constructor loads the map list.
			var next = (DataManager)Activator.CreateInstance(typeof(DataManager), true);
			// The non-public constructor, invoked as a new start would run it, has read the saved
			// map list.
			var loaded = next.MapList["Floor1"];
			Assert.Equal(map.ImagePath, loaded.ImagePath);
			// The map's graph scale is read back from its device point's scale, 0.3.
			Assert.Equal(0.3, loaded.GraphScale);
			var point = loaded.DeviceList.Single();
			Assert.Equal(SmpServiceFixture.Lost, point.DeviceAddress);
			Assert.Equal("120.5,40", point.PointString);
			// Lost is in neither host list, but being placed on a map adds it to the new manager's
			// devices.
			Assert.Contains(next.DeviceList, d => d.EthernetAddress == SmpServiceFixture.Lost && d.RegistedToMap);
		}

		[Fact]
		public void DeviceAndScanRecordsDecodeAndSearchAddressesAreChecked()
		{
			// A controller of its own, separate from the shared manager's.
			var service = new ServiceController();
			var ready = new ManualResetEventSlim();
			// Only an error-free survey notice releases the wait below.
			service.SurveyDataReceived += (mac, err, tag) => { if (err == 0) ready.Set(); };
			Thread.Sleep(500);      // its notice channel connects
			var dev = new Device(SmpServiceFixture.OtherVendor);
			Assert.True(service.GetDeviceInfo(dev));
			Assert.Equal(new string('m', 65), dev.MachineName);     // full length, no terminator
			Assert.Equal("JP", dev.CountryCode);
			// An address the service does not know gives false.
			Assert.False(service.GetDeviceInfo(new Device("00:00:00:00:00:09")));

			// The request carries 10 and the current UTC time; the notice then signals that data
			// is ready.
			Assert.True(service.RequestSurvey(dev, 10, DateTime.UtcNow));
			Assert.True(ready.Wait(5000));
			IDictionary<DateTime, IList<ScanData>> aps;
			IDictionary<DateTime, ScanData> own24, own5;
			// A limit of 1 returns the newest scan, holding OtherVendor's one AP.
			Assert.True(service.GetSurveyData(dev, 1, out aps, out own24, out own5));
			var ap = aps.Values.Single().Single();
			Assert.Equal(new string('m', 33), ap.Ssid);
			Assert.Equal("12:34:56:00:00:06", ap.Bssid);
			Assert.Equal(-95, ap.Noise);
			Assert.Equal(ScanData.ChWidth.Band80MHz, ap.ChannelWidth);
			Assert.Equal(ScanData.AuthType.WPA2Enterprise, ap.Auth);

			var option = new OptionData();
			Assert.Equal(OptionData.ResultCode.Invalid, option.AddAddress(0));
			Assert.Equal(OptionData.ResultCode.Broadcast, option.AddAddress(0xFFFFFFFF));
			Assert.Equal(OptionData.ResultCode.NoError, option.AddAddress(0x7F00001E));
			Assert.Equal(OptionData.ResultCode.NoError, option.AddAddress(0x7F00000A));
			Assert.Equal(OptionData.ResultCode.Existed, option.AddAddress(0x7F00001E));
			Assert.Equal(new uint[] { 0x7F00000A, 0x7F00001E }, option.AddressList);
		}

		[Fact]
		public void AServiceDownAtStartIsReportedOnceToTheWindow()
		{
			var reports = 0;
			_f.StopStub();
			// With the service down and only A listed, the new manager's start asks about A and
			// fails.
			SmpServiceFixture.WriteHostLists(new[] { SmpServiceFixture.A }, new string[0]);
			try
			{
				// The next start: the constructor asks the service about the listed device while the
				// notice channel finds no service; the main window subscribes after that.
				var next = (DataManager)Activator.CreateInstance(typeof(DataManager), true);
				Thread.Sleep(1000);
				// The handler is attached a second after the failure yet sees one report, so the
				// failure still reaches a later subscriber.
				next.ServiceErrorOccurred += () => Interlocked.Increment(ref reports);
				Assert.Equal(1, reports);
				Thread.Sleep(9000);     // a reconnect attempt fails too
				// The failed reconnect attempt adds no second report.
				Assert.Equal(1, reports);
			}
			finally
			{
				// Restores the host lists and the running service for the other tests.
				SmpServiceFixture.WriteHostLists(SmpServiceFixture.Shown, SmpServiceFixture.Hidden);
				_f.RestartStub();
			}
		}

		[Fact]
		public void LosingTheServiceIsReported()
		{
			var lost = new ManualResetEventSlim();
			ServiceErrorOccurredEventHandler handler = () => lost.Set();
			_f.Manager.ServiceErrorOccurred += handler;
			try
			{
				_f.StopStub();
				// Stopping the service is reported on the shared manager within 10 s.
				Assert.True(lost.Wait(10000));
			}
			finally
			{
				_f.Manager.ServiceErrorOccurred -= handler;
				_f.RestartStub();
			}
		}

		[Fact]
		public void DeviceSearchAndSurveyCollectionSettleEveryListedDevice()
		{
			// A listed device that the search no longer finds ends as a network error.
			var full = File.ReadAllText(_f.DeviceFile);
			// NoAp's block is last in the file, so cutting before its "device" line drops only
			// that device.
			File.WriteAllText(_f.DeviceFile, full.Substring(0, full.IndexOf("device " + SmpServiceFixture.NoAp)));
			try
			{
				_f.Discover();
				var gone = _f.Get(SmpServiceFixture.NoAp);
				Assert.Equal(Device.DeviceStatus.NetworkError, gone.Status);
				Assert.Null(gone.IpAddress);
			}
			finally
			{
				// Rewriting the file and searching again brings NoAp back before the next part
				// runs.
				_f.WriteDevices(lostErrno: 0);
				_f.Discover();
			}
			Assert.NotEqual(Device.DeviceStatus.NetworkError, _f.Get(SmpServiceFixture.NoAp).Status);

			// A collection that gets no survey data leaves no device updating at its timeout.
			var done = new ManualResetEventSlim();
			SurveyCollectionCompletedEventHandler completed = () => done.Set();
			_f.Manager.SurveyCollectionCompleted += completed;
			try
			{
				// A collection started directly, with no survey requested, still completes at its
				// 500 ms timeout.
				Assert.True(_f.Manager.StartSurveyCollection(500));
				Assert.True(done.Wait(15000));
			}
			finally
			{
				_f.Manager.SurveyCollectionCompleted -= completed;
			}
			Assert.DoesNotContain(_f.Manager.DeviceList, d => d.Status == Device.DeviceStatus.Updating);
		}

		[Fact]
		public async Task ASurveyThatTimesOutBeforeItsLastRequestFailsAndCompletesOnce()
		{
			// A answers its rounds at once; the timeout (twice 1 s) passes in the 5 s pause before B.
			var completions = 0;
			// Counted with Interlocked because the completion may be raised on another thread.
			SurveyCollectionCompletedEventHandler completed = () => Interlocked.Increment(ref completions);
			_f.Manager.SurveyCollectionCompleted += completed;
			try
			{
				Assert.False(await _f.Manager.RequestSurvey(new[] { _f.Get(SmpServiceFixture.A), _f.Get(SmpServiceFixture.B) }, 1000, false));
				Thread.Sleep(500);
			}
			finally
			{
				_f.Manager.SurveyCollectionCompleted -= completed;
			}
			// The failed request still completes exactly once and leaves the manager idle.
			Assert.Equal(1, completions);
			Assert.False(_f.Manager.IsUpdating);
		}

		[Fact]
		public async Task ASurveyWithNothingToRequestFailsAndCompletes()
		{
			// An unlisted device is neither found nor monitored, so nothing is requested and the
			// watcher is cancelled at once.
			var done = new SemaphoreSlim(0);
			// The semaphore counts each completion, so a missing one fails that round's wait
			// instead of being covered by an earlier signal.
			SurveyCollectionCompletedEventHandler completed = () => done.Release();
			_f.Manager.SurveyCollectionCompleted += completed;
			try
			{
				// Twenty rounds check that every failed request completes.
				for (int i = 0; i < 20; i++)
				{
					Assert.False(await _f.Manager.RequestSurvey(new[] { new Device("00:80:92:00:00:7F") }, 1000, false));
					Assert.True(done.Wait(3000));
				}
			}
			finally
			{
				_f.Manager.SurveyCollectionCompleted -= completed;
			}
		}

		[Fact]
		public void ASettingsFileWithoutTheDisplaySectionTakesItsDefaults()
		{
			// Runs the static constructor first, so the later TypeInitializer calls are reruns and
			// not the first load.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AmcSettings).TypeHandle);
			// The settings file lies under the APPDATA the fixture set, in the manager's data
			// folder.
			var path = string.Format("{0}\\{1}\\{2}", Environment.GetEnvironmentVariable("APPDATA"), DataManager.DataDir, DataManager.SettingFile);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// The file holds only the window width and no display section.
			File.WriteAllText(path, "<settings><window><width>800</width></window></settings>");
			try
			{
				// The next start reads the file.
				typeof(AmcSettings).TypeInitializer.Invoke(null, null);
				// The rerun static constructor has read the width and kept the defaults for the
				// missing section.
				Assert.Equal(800, AmcSettings.MainWindowWidth);
				Assert.True(AmcSettings.IsGraphPaintedInside);
				Assert.Equal("1,6,11", AmcSettings.SafeChannelList);
			}
			finally
			{
				File.Delete(path);
				// Rerunning the static constructor after the delete puts the defaults back for
				// later tests.
				typeof(AmcSettings).TypeInitializer.Invoke(null, null);
			}
		}
	}
}
