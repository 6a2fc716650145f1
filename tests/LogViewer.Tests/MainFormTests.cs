/*
 * Drives MainForm over a temporary folder of dated event log files and reads its private controls
 * by reflection to check the date tree, the shown rows, sorting, refresh, error reporting and
 * saved window settings. Start shows a form and pumps messages so its handlers have filled the
 * controls before the asserts. Each test closes its forms in a finally block, and that close
 * writes the window settings a later form reads back. Check_Args calls the program's private
 * argument parser, whose switches change process-wide state that Dispose and the tests put back.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LogViewer.FormItems;
using Microsoft.Win32;
using Xunit;

// The tests switch process-wide state (Program.IsEmodel, the saved settings, cultures) and open
// windows, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LogViewer.Tests
{
    /// <summary>
    /// The jobs of the main window as a user runs them: a MainForm on a folder of dated logs, read
    /// through LogFileManager. Needs a display (xvfb-run). The saved settings of this user are put
    /// aside for each test and put back afterwards.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Registry subkey under the current user where the window keeps the two values in VALUES;
        /// the constructor reads and clears them and Dispose puts them back, so each test starts
        /// with no saved history or layout.
        /// </summary>
        private const string KEY = @"Software\garlatix\AMC Manager\Plugin\{EC1C23F8-9699-4556-A453-8D8B32C1363B}";
        private static readonly string[] VALUES = { "History", "WindowSettings" };
        /// <summary>
        /// Holds the value read for VALUES at the same index, null where the value did not exist,
        /// which Dispose takes as "delete it again".
        /// </summary>
        private readonly object[] _saved;
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own uniquely named folder,
        /// removed with its contents in Dispose.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lv_main_" + Guid.NewGuid().ToString("N"))).FullName;

        public MainFormTests()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
            {
                _saved = VALUES.Select(v => key.GetValue(v)).ToArray();
                // Passing false makes DeleteValue skip an absent value instead of throwing.
                foreach (string v in VALUES) key.DeleteValue(v, false);
            }
            // March 5 gets records for hosts ap-b, ap-a and ap-c at 01:00, 02:00 and 03:00; the
            // tests expect them shown in reverse, ap-c first.
            Write_Day(5, LogBytes.Amel(Hour(5, 1), 1, 65, "ap-b", "APG32-P"), LogBytes.Amel(Hour(5, 2), 3, 132, "ap-a", "APG32-P"), LogBytes.Amel(Hour(5, 3), 2, 133, "ap-c", "APG258-P"));
            Write_Day(4, LogBytes.Amel(Hour(4, 1), 3, 129, "ap-d", "APG32-P"));
            // A March 3 file with a header and no records; the first test expects it to stay out
            // of the date list.
            LogBytes.Write(_dir, "amcevt_20240303.log", LogBytes.Header("al", 2024, 3, 3));
            // The March 6 file has a different header and an Amelx record carrying a syslog line;
            // only the product switch test expects it listed.
            LogBytes.Write(_dir, "amcevt_20240306.log", LogBytes.Header("am", 2024, 3, 6),
                LogBytes.Amelx(Hour(6, 1), 3, 195, "rec", "APG258-P", "<134>Mar 06 01:00:00 ap-05 dcctrld: DCC Receiving..."));
        }

        public void Dispose()
        {
            // The -P461 argument turns this switch on, and the state outlives the form, so it is
            // turned off here.
            LogBytes.Set_Emodel(false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
            {
                for (int i = 0; i < VALUES.Length; i++)
                {
                    // Puts back a value that existed before the test, or removes one the test's
                    // forms wrote.
                    if (_saved[i] != null) key.SetValue(VALUES[i], _saved[i]);
                    else key.DeleteValue(VALUES[i], false);
                }
            }
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Every record falls in March 2024; for example Hour(5, 2) is 2024-03-05 02:00.
        /// </summary>
        private static DateTime Hour(int day, int hour)
        {
            return new DateTime(2024, 3, day, hour, 0, 0);
        }

        private void Write_Day(int day, params byte[][] records)
        {
            // The file name carries the date, so day 4 gives amcevt_20240304.log; the header goes
            // before the records.
            LogBytes.Write(_dir, string.Format("amcevt_202403{0:00}.log", day), new[] { LogBytes.Header("al", 2024, 3, day) }.Concat(records).ToArray());
        }

        private static T Get<T>(object o, string field)
        {
            // Reads a private instance field by its exact name; if the field is renamed, GetField
            // returns null and the call fails.
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static bool Check_Args(params string[] args)
        {
            string path = "";
            object[] parameters = { args, path };
            // Invokes the program's private static parser with the arguments and a second slot set
            // to an empty string; only the returned flag is checked.
            return (bool)typeof(LogInfo).Assembly.GetType("LogViewer.Program")
                .GetMethod("Check_Args", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, parameters);
        }

        private MainForm Start()
        {
            MainForm form = new MainForm(_dir);
            form.Show();
            // Pumping messages once lets the load and show handlers fill the tree and list.
            Application.DoEvents();
            return form;
        }

        private static void Close(MainForm form)
        {
            // Closing runs the form's closing handlers before Dispose frees its handles; the
            // restart test needs the settings written during this close.
            form.Close();
            form.Dispose();
        }

        private static string[] Dates(MainForm form)
        {
            // Node 0 is the root date node, and its children are the dates in display order.
            return Get<ORTreeView>(form, "_TreeView").Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        private static void Select(MainForm form, string date)
        {
            ORTreeView tree = Get<ORTreeView>(form, "_TreeView");
            // Setting SelectedNode raises the tree's selection events, which load that date into
            // the list; First throws if the date is not listed.
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == date);
            Application.DoEvents();
        }

        private static string[] Hosts(MainForm form)
        {
            return Get<LogListView>(form, "_LogListView").DisplayList.Select(r => r.HostName).ToArray();
        }

        [Fact]
        public void Start_ListsValidDatesNewestFirst_ShowsNewestRowsWithIcons_AndCountsThem()
        {
            // The parser rejects a folder that does not exist and, given alone, "-P826". It
            // accepts an existing folder given with -R.
            Assert.False(Check_Args("-R" + Path.Combine(_dir, "missing")));
            Assert.False(Check_Args("-P826"));
            Assert.True(Check_Args("-R" + _dir));

            MainForm form = Start();
            try
            {
                Assert.Equal(LogBytes.Res.GetString("TreeView_Date"), Get<ORTreeView>(form, "_TreeView").Nodes[0].Text);
                // Only the two files with readable records are listed, newest date first.
                Assert.Equal(new[] { "2024/03/05", "2024/03/04" }, Dates(form));
                Assert.Equal("2024/03/05", Get<ORTreeView>(form, "_TreeView").SelectedNode.Text);
                Assert.Equal(new[] { "ap-c", "ap-a", "ap-b" }, Hosts(form));
                LogListView list = Get<LogListView>(form, "_LogListView");
                // Each row's icon follows the second argument its record was written with: ap-c
                // (2) shows image 1, ap-a (3) shows 2 and ap-b (1) shows 0.
                Assert.Equal(new[] { 1, 2, 0 }, Enumerable.Range(0, 3).Select(i => list.Items[i].ImageIndex));
                // The status text formats the number of shown rows into the resource string: 3
                // here, 1 after moving to March 4.
                Assert.Equal(string.Format(LogBytes.Res.GetString("StatusBar_Text_Default"), 3), Get<ToolStripStatusLabel>(form, "statusLabel").Text);

                Select(form, "2024/03/04");
                Assert.Equal(new[] { "ap-d" }, Hosts(form));
                Assert.Equal(string.Format(LogBytes.Res.GetString("StatusBar_Text_Default"), 1), Get<ToolStripStatusLabel>(form, "statusLabel").Text);
            }
            finally { Close(form); }
        }

        [Fact]
        public void ColumnClick_SortsAndReverses_AndTheOrderIsKeptPerDate()
        {
            MainForm form = Start();
            try
            {
                LogListView list = Get<LogListView>(form, "_LogListView");
                // The host column is found by its resource header text, so the test does not
                // depend on column order.
                int host = list.Columns.Cast<ColumnHeader>().First(c => c.Text == LogBytes.Res.GetString("Column_HostName")).Index;
                MethodInfo click = typeof(LogListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);

                click.Invoke(list, new object[] { new ColumnClickEventArgs(host) });
                // The first click on a column sorts it ascending, and a second click reverses it.
                Assert.Equal(new[] { "ap-a", "ap-b", "ap-c" }, Hosts(form));
                click.Invoke(list, new object[] { new ColumnClickEventArgs(host) });
                Assert.Equal(new[] { "ap-c", "ap-b", "ap-a" }, Hosts(form));

                Select(form, "2024/03/04");
                Select(form, "2024/03/05");
                // After moving to another date and back, the host order is still descending, and
                // the list still reports that column and direction.
                Assert.Equal(new[] { "ap-c", "ap-b", "ap-a" }, Hosts(form));
                Assert.Equal(SortOrder.Descending, list.SortOrder);
                Assert.Equal(host, list.SortIndex);
            }
            finally { Close(form); }
        }

        [Fact]
        public void ColumnClick_WithAPlaceholderRowOrAfterItsRemoval_KeepsTheRowCountInStep()
        {
            MainForm form = Start();
            try
            {
                LogListView list = Get<LogListView>(form, "_LogListView");
                MethodInfo click = typeof(LogListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);

                // A placeholder row is added before sorting; after the sort, the virtual list size
                // must still match the shown rows.
                list.CreateDummyItem();
                click.Invoke(list, new object[] { new ColumnClickEventArgs(0) });
                Assert.Equal(list.DisplayList.Count, list.VirtualListSize);

                list.CreateDummyItem();
                list.DeleteDummyItem();
                click.Invoke(list, new object[] { new ColumnClickEventArgs(0) });
                // Once the placeholder is removed, a sort leaves exactly the three real March 5
                // rows.
                Assert.Equal(3, list.VirtualListSize);
                Assert.Equal(3, list.DisplayList.Count);
            }
            finally { Close(form); }
        }

        [Fact]
        public void Refresh_OfTheShownDateThatLostItsRecords_ReportsItOnceWithoutReloadingItAgain()
        {
            MainForm form = Start();
            int selections = 0, messages = 0;
            // Counting starts after Start, so the first selection is not included. From the fourth
            // selection on, BeforeSelect cancels it, which keeps a repeated reload from going on
            // while the test expects two.
            Get<ORTreeView>(form, "_TreeView").BeforeSelect += (s, e) => e.Cancel = ++selections > 3;
            // Closes each error message box as it opens.
            Timer timer = new Timer { Interval = 200 };
            // The timer ticks on the UI thread inside the message box's own loop, so it can close
            // the box. ToArray takes a snapshot because closing changes OpenForms.
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    messages++;
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                // Overwrites the shown March 5 file with its header and three zero bytes, so its
                // records are gone when the refresh reads it.
                LogBytes.Write(_dir, "amcevt_20240305.log", LogBytes.Header("al", 2024, 3, 5), new byte[] { 0, 0, 0 });
                // PerformClick raises the menu item's Click as a user's choice would.
                Get<ToolStripMenuItem>(form, "Menu_Refresh").PerformClick();
                Application.DoEvents();

                // Two selections and one message show that the emptied date is reported once and
                // is not reloaded over and over.
                Assert.Equal(2, selections);
                Assert.Equal(1, messages);
            }
            finally
            {
                timer.Dispose();
                Close(form);
            }
        }

        [Fact]
        public void Args_ShorterThanASwitch_AreIgnored()
        {
            // Arguments too short to hold a switch are not accepted. A lone "-" is skipped, so the
            // following -R still counts.
            Assert.False(Check_Args("x"));
            Assert.False(Check_Args(""));
            Assert.True(Check_Args("-", "-R" + _dir));
        }

        [Fact]
        public void CellPaint_WithoutASmallImageList_DrawsTheText()
        {
            using (Win7_ListView list = new Win7_ListView())
            using (Bitmap bitmap = new Bitmap(100, 20))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                list.Columns.Add("Host", 100);
                ListViewItem item = list.Items.Add("ap-05");
                // Calls the drawing override directly on a list with no small image list, drawing
                // with a Graphics on an in-memory bitmap.
                MethodInfo paint = typeof(Win7_ListView).GetMethod("OnDrawSubItem", BindingFlags.NonPublic | BindingFlags.Instance);

                // Record.Exception gives null when nothing is thrown; an exception from the
                // override would arrive wrapped by Invoke.
                Assert.Null(Record.Exception(() => paint.Invoke(list, new object[] { new DrawListViewSubItemEventArgs(graphics, new Rectangle(0, 0, 100, 20), item, item.SubItems[0], 0, 0, list.Columns[0], 0) })));
            }
        }

        [Fact]
        public void Refresh_ListsAFileAddedToTheFolder()
        {
            MainForm form = Start();
            try
            {
                // A March 7 file is added after the form has loaded the folder.
                Write_Day(7, LogBytes.Amel(Hour(7, 1), 3, 131, "ap-e", "APG32-P"));
                Get<ToolStripMenuItem>(form, "Menu_Refresh").PerformClick();
                Application.DoEvents();
                // Refresh reads the folder again, and the new date comes first.
                Assert.Equal(new[] { "2024/03/07", "2024/03/05", "2024/03/04" }, Dates(form));
            }
            finally { Close(form); }
        }

        [Fact]
        public void Restart_RestoresWindowSizePositionSplitterAndColumnWidths()
        {
            MainForm form = Start();
            // Size, position, splitter and the second column's width are changed, then the close
            // stores them in the cleared settings value.
            form.Size = new Size(700, 450);
            form.Location = new Point(40, 50);
            Get<SplitContainer>(form, "splitContainer1").SplitterDistance = 200;
            Get<LogListView>(form, "_LogListView").Columns[1].Width = 222;
            Close(form);

            form = Start();
            try
            {
                Assert.Equal(new Size(700, 450), form.Size);
                Assert.Equal(new Point(40, 50), form.Location);
                Assert.Equal(200, Get<SplitContainer>(form, "splitContainer1").SplitterDistance);
                Assert.Equal(222, Get<LogListView>(form, "_LogListView").Columns[1].Width);
            }
            finally { Close(form); }
        }

        [Fact]
        public void ProductSwitch_ListsAmelxFiles_WithSyslogSplit_AndLanguageAndDebugSwitchesApply()
        {
            // -L changes the process-wide default UI culture, so the old value is kept to put
            // back.
            CultureInfo culture = CultureInfo.DefaultThreadCurrentUICulture;
            try
            {
                // -P461 turns on the product switch, which stays on until Dispose, and -Lja-JP
                // sets the default UI culture.
                Assert.True(Check_Args("-R" + _dir, "-P461", "-Lja-JP"));
                Assert.Equal("ja-JP", CultureInfo.DefaultThreadCurrentUICulture.Name);
            }
            finally
            {
                // Both defaults are set to the saved UI culture, which covers a parser that
                // changed either one.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
            // The -D switch maps its text to debug flags: "log" gives File, "LOGOUT" gives File
            // and Debugger, and unknown text gives None.
            Assert.Equal(garlatix.DebugLog.DebugMode.File, garlatix.DebugLog.CheckArgument("-Dlog"));
            Assert.Equal(garlatix.DebugLog.DebugMode.File | garlatix.DebugLog.DebugMode.Debugger, garlatix.DebugLog.CheckArgument("-DLOGOUT"));
            Assert.Equal(garlatix.DebugLog.DebugMode.None, garlatix.DebugLog.CheckArgument("-Dx"));

            MainForm form = Start();
            try
            {
                // A running syslog service may add dates and rows of its own.
                Assert.Contains("2024/03/06", Dates(form));
                Select(form, "2024/03/06");
                // Host and message come from the syslog text inside the record: ap-05 and the text
                // after it, with the PRI and timestamp dropped, not the record's own host name
                // "rec".
                Assert.Contains("ap-05|dcctrld: DCC Receiving...", Get<LogListView>(form, "_LogListView").DisplayList.Select(r => r.GetString_HostName() + "|" + r.GetString_Message()));
            }
            finally { Close(form); }
        }
    }
}
