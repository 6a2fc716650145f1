/*
 * Tests FilterManager and its column filters against four fixed rows, one per hour from 1 to 4, so
 * each assertion reads as the sorted hours that pass. Loaded fills the value-list filters for
 * model, MAC, host and file name from the rows. After that, unticking a value or setting wildcard
 * text narrows Filtering_Log, and ClearFilter resets the manager between steps. Other tests check
 * which filters Filtering_Log_WithoutMe and Filtering_Log_ToDetailSearch leave out. The last test
 * drives the real MainForm through reflection: it loads rows into private fields, opens the Level
 * window from the header drop-down handler and clicks OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LogViewer;
using LogViewer.Filter;
using LogViewer.LogForm;
using Xunit;

namespace LogViewer.Tests
{
    /// <summary>
    /// The column filters (FilterManager) and a filter window opened from the main window.
    /// </summary>
    public class FilterTests
    {
        /// <summary>
        /// Every row has the tag "dcctrld:", so message patterns see the tag before the content.
        /// The local DateTimeKind keeps the hour that Hours reads back.
        /// </summary>
        private static LogInfo Row(int hour, Level level, EventNumber ev, string model, string host, string mac, string file = "2024/03/05", string content = "")
        {
            LogInfo row = new LogInfo { TimeStamp = new DateTime(2024, 3, 5, hour, 0, 0, DateTimeKind.Local), Model = model, HostName = host, EthernetAddress = mac, FileName = file, Tag = "dcctrld:", Content = content };
            row.Set_Level((int)level);
            row.Set_EventType((int)ev);
            return row;
        }

        /// <summary>
        /// Hours 3 and 4 are the only syslog rows and the only rows with content, which the message
        /// tests rely on. Hours 1 and 3 share AP-100 and a MAC, and hours 2 and 3 share hostB and
        /// the file 2024/03/06.
        /// </summary>
        private static readonly List<LogInfo> Rows = new List<LogInfo>
        {
            Row(1, Level.Error, EventNumber.Node_Offline, "AP-100", "hostA", "00:11:22:33:44:55"),
            Row(2, Level.Warning, EventNumber.Node_Online, "AP-200", "hostB", "00:11:22:33:44:66", "2024/03/06"),
            Row(3, Level.SyslogInformation, EventNumber.FirmwareSyslog, "AP-100", "hostB", "00:11:22:33:44:55", "2024/03/06", "link up on port 3"),
            Row(4, Level.SyslogNotice, EventNumber.FirmwareSyslog, "AP-300", "hostC", "AA:BB:CC:DD:EE:FF", "2024/03/07", "link down"),
        };

        /// <summary>
        /// Add with false fills each value list from the rows. The level and event-type filters are
        /// not loaded here; the tests use them with text taken from a row.
        /// </summary>
        private static FilterManager Loaded()
        {
            FilterManager mgr = new FilterManager();
            mgr.ModelFilter.Add(Rows, false);
            mgr.EthernetAddressFilter.Add(Rows, false);
            mgr.HostNameFilter.Add(Rows, false);
            mgr.FileNameFilter.Add(Rows, false);
            return mgr;
        }

        /// <summary>
        /// Sorting makes the assertions independent of the order rows come out.
        /// </summary>
        private static int[] Hours(List<LogInfo> rows)
        {
            return rows.Select(r => r.TimeStamp.Hour).OrderBy(h => h).ToArray();
        }

        [Fact]
        public void Each_filter_kind_keeps_the_rows_it_passes()
        {
            FilterManager mgr = Loaded();
            Assert.False(mgr.Filtering_To_Grep);
            Assert.Equal(new[] { 1, 2, 3, 4 }, Hours(mgr.Filtering_Log(Rows)));

            // Unticking row 1's level text (Error) drops hour 1 only.
            mgr.LevelFilter.SetCheckState(Rows[0].GetString_Level(), false);
            Assert.True(mgr.LevelFilter.Filtering);
            Assert.Equal(new[] { 2, 3, 4 }, Hours(mgr.Filtering_Log(Rows)));
            mgr.ClearFilter();

            // Unticking the FirmwareSyslog type drops both syslog rows, hours 3 and 4.
            mgr.EventTypeFilter.SetCheckState(Rows[2].GetString_EventType(), false);
            Assert.Equal(new[] { 1, 2 }, Hours(mgr.Filtering_Log(Rows)));
            mgr.ClearFilter();

            // Neither end ticked: the stored times don't filter.
            mgr.TimeStampFilter.StartTime = new DateTime(2024, 3, 5, 2, 0, 0);
            mgr.TimeStampFilter.EndTime = new DateTime(2024, 3, 5, 3, 0, 0);
            Assert.False(mgr.TimeStampFilter.Filtering);
            Assert.Equal(4, mgr.Filtering_Log(Rows).Count);
            // The start time 02:00 alone keeps 2, 3 and 4, so the start bound is inclusive. Adding
            // the end time 03:00 drops 4 but keeps 3, so the end bound is inclusive too.
            mgr.TimeStampFilter.EnableStartTime = true;
            Assert.Equal(new[] { 2, 3, 4 }, Hours(mgr.Filtering_Log(Rows)));
            mgr.TimeStampFilter.EnableEndTime = true;
            Assert.Equal(new[] { 2, 3 }, Hours(mgr.Filtering_Log(Rows)));
            mgr.ClearFilter();

            // Unticking AP-100 drops hours 1 and 3. Then hostC's MAC removes 4 and hostB removes
            // 2, leaving nothing: filters on different columns combine.
            mgr.ModelFilter.SetCheckState("AP-100", false);
            Assert.Equal(new[] { 2, 4 }, Hours(mgr.Filtering_Log(Rows)));
            mgr.EthernetAddressFilter.SetCheckState("AA:BB:CC:DD:EE:FF", false);
            mgr.HostNameFilter.SetCheckState("hostB", false);
            Assert.Empty(mgr.Filtering_Log(Rows));
            mgr.ClearFilter();

            // The file name column counts only for the result window's status (Filtering_To_Grep).
            mgr.FileNameFilter.Add(Rows, false);
            mgr.FileNameFilter.SetCheckState("2024/03/06", false);
            // Filtering stays false, yet Filtering_Log still drops the 2024/03/06 rows, hours 2
            // and 3.
            Assert.False(mgr.Filtering);
            Assert.True(mgr.Filtering_To_Grep);
            Assert.Equal(new[] { 1, 4 }, Hours(mgr.Filtering_Log(Rows)));
        }

        [Fact]
        public void Value_lists_keep_choices_when_rows_are_added_again()
        {
            FilterManager mgr = Loaded();
            mgr.ModelFilter.SetCheckState("AP-200", false);
            List<LogInfo> more = new List<LogInfo>(Rows) { Row(5, Level.Error, EventNumber.Node_Online, "AP-900", "hostD", "00:00:00:00:00:01") };
            // Adding rows again keeps AP-200 unticked. The new value AP-900 joins the list, and
            // hour 5 passes, so the new value starts ticked.
            mgr.ModelFilter.Add(more, false);
            Assert.Equal(new[] { "AP-100", "AP-200", "AP-300", "AP-900" }, mgr.ModelFilter.Items.ToArray());
            Assert.False(mgr.ModelFilter.IsChecked("AP-200"));
            Assert.Equal(new[] { 1, 3, 4, 5 }, Hours(mgr.Filtering_Log(more)));
            // With true as the second argument, the filter is no longer filtering afterwards, so
            // the earlier unticking of AP-200 is gone.
            mgr.ModelFilter.Add(Rows, true);
            Assert.False(mgr.ModelFilter.Filtering);
        }

        [Fact]
        public void Filters_combine_and_WithoutMe_leaves_out_only_the_given_one()
        {
            FilterManager mgr = Loaded();
            mgr.HostNameFilter.SetCheckState("hostA", false);
            // The hostA row has no content, so "*link*" together with the unticked hostA leaves
            // hours 3 and 4. Unticking hour 4's level then leaves 3.
            mgr.MessageFilter.Text = "*link*";
            Assert.Equal(new[] { 3, 4 }, Hours(mgr.Filtering_Log(Rows)));
            mgr.LevelFilter.SetCheckState(Rows[3].GetString_Level(), false);
            Assert.Equal(new[] { 3 }, Hours(mgr.Filtering_Log(Rows)));

            // The candidates of the host window: every other filter applies, its own doesn't.
            Assert.Equal(new[] { 3 }, Hours(mgr.Filtering_Log_WithoutMe(Rows, mgr.HostNameFilter)));
            // Leaving out the level filter brings back hour 4. Leaving out the message filter
            // brings back hour 2 (hostB), but hour 1 stays out because hostA is unticked.
            Assert.Equal(new[] { 3, 4 }, Hours(mgr.Filtering_Log_WithoutMe(Rows, mgr.LevelFilter)));
            Assert.Equal(new[] { 2, 3 }, Hours(mgr.Filtering_Log_WithoutMe(Rows, mgr.MessageFilter)));
        }

        [Fact]
        public void ToDetailSearch_applies_only_enabled_filters_and_ClearFilter_resets_all()
        {
            FilterManager mgr = new FilterManager();
            // Every level is unticked, then only Error is ticked. With both filters disabled,
            // ToDetailSearch keeps all four rows, so only enabled filters count there.
            mgr.LevelFilter.CheckStateChange_AllItem(false);
            mgr.LevelFilter.SetCheckState(Rows[0].GetString_Level(), true);
            mgr.LevelFilter.Enabled = false;
            mgr.ModelFilter.Text = "AP-?00";
            mgr.ModelFilter.Enabled = false;
            Assert.Equal(4, mgr.Filtering_Log_ToDetailSearch(Rows).Count);

            mgr.LevelFilter.Enabled = true;
            Assert.Equal(new[] { 1 }, Hours(mgr.Filtering_Log_ToDetailSearch(Rows)));
            mgr.LevelFilter.SetCheckState(Rows[3].GetString_Level(), true);
            mgr.ModelFilter.Enabled = true;
            // "?" stands for one character, so "AP-?00" matches every model. Ticking row 4's level
            // as well gives hours 1 and 4.
            Assert.Equal(new[] { 1, 4 }, Hours(mgr.Filtering_Log_ToDetailSearch(Rows)));
            mgr.EthernetAddressFilter.Text = "AA?BB?CC?DD?EE?FF";
            // A "?" in place of each colon matches only hour 4's MAC. The MAC filter applies here
            // although this test never sets its Enabled.
            Assert.Equal(new[] { 4 }, Hours(mgr.Filtering_Log_ToDetailSearch(Rows)));

            mgr.TimeStampFilter.EnableEndTime = true;
            mgr.MessageFilter.Text = "x";
            // ClearFilter also drops the time flags and the message text: nothing filters
            // afterwards and the model list is empty, while the level list keeps its texts.
            mgr.ClearFilter();
            Assert.False(mgr.Filtering_To_Grep);
            Assert.Equal(4, mgr.Filtering_Log(Rows).Count);
            Assert.Empty(mgr.ModelFilter.Items);
            Assert.Contains(Rows[0].GetString_Level(), mgr.LevelFilter.Items);
        }

        [Theory]
        [InlineData("", true)]
        [InlineData("dcctrld: link*", true)]
        [InlineData("*LINK UP*", true)]
        [InlineData("*port ?", true)]
        [InlineData("*port ??", false)]
        [InlineData("link", false)]
        [InlineData("*link.up*", false)]
        public void Message_pattern_uses_wildcards_over_the_whole_message(string pattern, bool pass)
        {
            // Filtering is true only when the pattern is not empty.
            MessageFilter filter = new MessageFilter { Text = pattern };
            Assert.Equal(pattern.Length > 0, filter.Filtering);
            // The pattern must cover the whole message "dcctrld: link up on port 3", in any case.
            // So "link" alone fails, "*port ?" matches the single "3" while "*port ??" needs two
            // characters, and "." is a literal character, so "*link.up*" fails.
            Assert.Equal(pass, filter.IsPass(Rows[2]));
        }

        /// <summary>
        /// The main window's header drop-down handler opens the Level window with the loaded rows;
        /// unticking a level and OK filters the list and marks the status bar.
        /// </summary>
        [Fact]
        public void Level_window_from_the_main_window_filters_on_OK()
        {
            // The temp directory is the folder MainForm opens; the finally block deletes it.
            string dir = Path.Combine(Path.GetTempPath(), "lv_filter_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            MainForm form = new MainForm(dir);
            try
            {
                form.Show();
                // DoEvents runs the pending window messages so the shown form finishes loading
                // before its fields are read.
                Application.DoEvents();
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                // The rows go straight into the private original collection, then Reload_ListView
                // builds the view from it.
                LogInfoCollection origin = (LogInfoCollection)typeof(MainForm).GetField("_currentLogList_Origin", flags).GetValue(form);
                origin.LogFile = new LogViewer.Log.LogFileInfo { Name = "2024/03/05", Date = "20240305" };
                origin.LogInfoList = new List<LogInfo>(Rows);
                typeof(MainForm).GetMethod("Reload_ListView", flags).Invoke(form, null);

                // The drop-down of column 0 opens the Level window, and exactly one must be open.
                typeof(MainForm).GetMethod("_LogListView_HeaderDropdown", flags)
                    .Invoke(form, new object[] { form, new SpritButtonListView.HeaderDropdownArgs(0) });
                FilterDialog_Level dialog = Application.OpenForms.OfType<FilterDialog_Level>().Single();
                CheckedListBox list = (CheckedListBox)typeof(FilterBaseDialog).GetField("_checkList", flags).GetValue(dialog);
                // Unticking Error in the dialog's private checked list, then clicking OK, applies
                // the filter.
                list.SetItemChecked(list.Items.IndexOf(Rows[0].GetString_Level()), false);
                ((Button)typeof(FilterBaseDialog).GetField("Button_OK", flags).GetValue(dialog)).PerformClick();

                // OK disposes the dialog; the filtered collection then holds hours 2, 3 and 4, and
                // the manager reports Filtering.
                Assert.True(dialog.IsDisposed);
                LogInfoCollection shown = (LogInfoCollection)typeof(MainForm).GetField("_currentLogList_Filtering", flags).GetValue(form);
                Assert.Equal(new[] { 2, 3, 4 }, Hours(shown.LogInfoList));
                Assert.True(((FilterManager)typeof(MainForm).GetField("_currentFilterMgr", flags).GetValue(form)).Filtering);
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }
}
