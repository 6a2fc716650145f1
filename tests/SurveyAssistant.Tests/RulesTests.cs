using System;
using System.Collections.Generic;
using System.Linq;
using garlatix.SurveyAssistant;
using garlatix.SurveyAssistant.Data;
using Xunit;

namespace SurveyAssistant.Tests
{
	/// <summary>
	/// Rules of the survey data that need no WPF type: ScanData channels and decoding, the Device
	/// AP list and status, and the colour search. DiagnosisManager and GraphColorManager work on
	/// WPF colours and graph data, so they are not run here.
	/// </summary>
	public class RulesTests
	{
		private static ScanData Ap(string bssid, string ssid, uint frequency, int signal, ushort wMode = 3, uint auth = 0)
		{
			return new ScanData(bssid, ssid, wMode, 1, frequency, signal, -95, auth, new ushort[0]);
		}

		[Theory]
		[InlineData(2412u, 1)]
		[InlineData(2484u, 14)]
		[InlineData(2400u, 0)]
		[InlineData(5180u, 36)]
		public void ScanDataChannelFollowsFrequency(uint frequency, int channel)
		{
			var ap = Ap("AA", "net", frequency, -50);
			Assert.Equal(channel, ap.Channel);

			// The setter is the inverse for every real channel.
			if (channel > 0 && channel < 200)
			{
				ap.Channel = channel;
				Assert.Equal(channel, ap.Channel);
			}
		}

		[Fact]
		public void ScanDataDecodesModeAuthAndDfs()
		{
			var ht40minus = Ap("AA", "n", 2437, -40, wMode: 35);
			Assert.Equal(ScanData.WirelessMode.IEEE80211ng, ht40minus.Mode);
			Assert.Equal(ScanData.ChWidth.Band40MHzMinus, ht40minus.ChannelWidth);

			var unknown = Ap("AA", "n", 5180, -40, wMode: 99);
			Assert.Equal(ScanData.WirelessMode.Unknown, unknown.Mode);
			Assert.Equal(ScanData.ChWidth.Band20MHz, unknown.ChannelWidth);

			// An auth code the enum does not name is kept as its number.
			Assert.Equal(5u, (uint)Ap("AA", "n", 2412, -40, auth: 5).Auth);

			Assert.True(ScanData.IsCheckDFSChanel(52, "JP"));
			Assert.True(ScanData.IsCheckDFSChanel(140, "XX"));
			Assert.False(ScanData.IsCheckDFSChanel(36, "JP"));
			Assert.False(ScanData.IsCheckDFSChanel(100, "CN"));
		}

		[Fact]
		public void DeviceScannedStatusIsNarrowedByBand()
		{
			var dev = new Device("00:11:22:33:44:55");
			Assert.Equal(Device.DeviceStatus.WaitScan, dev.Status);

			dev.SetApList(new List<ScanData> { Ap("A", "a", 2412, -50), Ap("B", "b", 2484, -60) }, DateTime.Now);
			dev.Status = Device.DeviceStatus.Scanned;
			Assert.Equal(Device.DeviceStatus.ScannedBand24, dev.Status);
			Assert.True(dev.IsScanned);

			dev.Status = Device.DeviceStatus.Updating;
			dev.SetApList(new List<ScanData> { Ap("C", "c", 5180, -50) }, DateTime.Now);
			dev.Status = Device.DeviceStatus.Scanned;
			Assert.Equal(Device.DeviceStatus.ScannedBand5, dev.Status);

			dev.Status = Device.DeviceStatus.Updating;
			dev.SetApList(new List<ScanData> { Ap("A", "a", 2412, -50), Ap("C", "c", 5180, -50) }, DateTime.Now);
			dev.Status = Device.DeviceStatus.Scanned;
			Assert.Equal(Device.DeviceStatus.Scanned, dev.Status);

			dev.Status = Device.DeviceStatus.NoData;
			Assert.False(dev.IsScanned);
		}

		[Fact]
		public void DeviceMergeKeepsStrongestPerBssidAndSsid()
		{
			var dev = new Device(new byte[] { 0, 0x11, 0x22, 0x33, 0x44, 0x55 });
			var utc = new DateTime(2024, 5, 1, 3, 0, 0, DateTimeKind.Utc);
			dev.SetApList(new List<ScanData> { Ap("A", "a", 2412, -70), Ap("B", "b", 2437, -40) }, utc);

			Assert.Equal(1, dev.ScanCount);
			// A UTC scan time is kept as local time.
			Assert.Equal(utc.ToLocalTime(), dev.LastModified);
			Assert.Equal(DateTimeKind.Local, dev.LastModified.Value.Kind);

			dev.MergeApList(new List<ScanData> { Ap("A", "a", 2412, -55), Ap("B", "b", 2437, -80), Ap("A", "other", 2412, -90) });
			dev.MergeApList(new List<ScanData>());
			dev.MergeApList(null);

			Assert.Equal(4, dev.ScanCount);
			var list = dev.ScanData.Value.Value;
			Assert.Equal(3, list.Count);
			Assert.Equal(-55, list.Single(s => s.Bssid == "A" && s.Ssid == "a").Rssi);
			Assert.Equal(-40, list.Single(s => s.Bssid == "B").Rssi);
			Assert.Equal(-90, list.Single(s => s.Ssid == "other").Rssi);

			// A new survey replaces the list; a null list leaves the device without data.
			dev.SetApList(null, utc);
			Assert.Null(dev.ScanData);
			Assert.Equal(1, dev.ScanCount);
		}

		[Fact]
		public void GeneticAlgorithmGivesEveryNodeOneColourAndAvoidsSharing()
		{
			// Four nodes that all weigh on each other and five colours: the best answer gives each
			// node exactly one colour, all of them different.
			const int nodes = 4, colours = 5;
			var weight = new double[nodes, nodes];
			for (int i = 0; i < nodes; i++)
				for (int j = 0; j < nodes; j++)
					weight[i, j] = i == j ? 0 : 1;

			var best = GeneticAlgorithm.Run(60, 40, new bool[nodes, colours], weight, Enumerable.Repeat(true, nodes).ToArray());

			var chosen = new int[nodes];
			for (int i = 0; i < nodes; i++)
			{
				var set = Enumerable.Range(0, colours).Where(k => best[i, k]).ToList();
				Assert.Single(set);
				chosen[i] = set[0];
			}
			Assert.Equal(nodes, chosen.Distinct().Count());
		}

		[Fact]
		public void GeneticAlgorithmKeepsTheColourOfFixedNodes()
		{
			// Node 0 is fixed on colour 0 and weighs on the others; a child that dropped its colour
			// would cost less, so it would win if crossover lost fixed rows.
			var gene = new bool[3, 2];
			gene[0, 0] = true;
			var weight = new double[3, 3];
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					weight[i, j] = i == j ? 0 : 1;

			var best = GeneticAlgorithm.Run(10, 40, gene, weight, new[] { false, true, true });

			Assert.True(best[0, 0]);
			Assert.False(best[0, 1]);
		}

		[Fact]
		public void DevicePointKeepsItsPositionUnderACommaDecimalCulture()
		{
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			try
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				var saved = new DevicePoint { PointString = "1.5,2.25" };
				var loaded = new DevicePoint { PointString = saved.PointString };
				Assert.Equal("1.5,2.25", loaded.PointString);
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void DeviceSetScannedWithoutAnApListStaysScanned()
		{
			var dev = new Device("00:11:22:33:44:55");
			dev.Status = Device.DeviceStatus.Scanned;
			Assert.Equal(Device.DeviceStatus.Scanned, dev.Status);
		}

		[Fact]
		public void DeviceMergeIntoAStoredListWithADuplicateKeepsTheStrongest()
		{
			var dev = new Device("00:11:22:33:44:55");
			dev.SetApList(new List<ScanData> { Ap("A", "a", 2412, -70), Ap("A", "a", 2412, -50) }, DateTime.Now);
			dev.MergeApList(new List<ScanData> { Ap("B", "b", 2437, -60) });

			Assert.Equal(2, dev.ScanCount);
			Assert.Equal(-50, dev.ScanData.Value.Value.Single(s => s.Bssid == "A").Rssi);
		}
	}
}
