/*
 * Main window of the log viewer. It builds a tree of log sources: a group of dated logs from a
 * folder, merged with dates from a pipe client when Program.IsEmodel is set, and a group of files
 * opened in this session. Selecting a node goes through _TreeView_AfterSelect to Reload_Display,
 * which loads the entry with Set_CurrentLogFile into an unfiltered collection, sometimes inside a
 * progress dialog. Reload_ListView then filters a clone of that collection and shows it with a
 * count in the status bar. Rebuilding the tree with Set_TreeViewItem reselects the loaded entry,
 * so each rebuild can re-enter that path. Column-header dropdowns open modeless filter dialogs,
 * and window layout and file history are read from the registry at load and written back at close.
 */
using LogViewer.DetailSearch;
using LogViewer.Filter;
using LogViewer.FormItems;
using LogViewer.Log;
using LogViewer.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LogViewer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Path handed to the log file manager on every Get_LogFileList call; it does not change
        /// after construction.
        /// </summary>
        private string _filePath;

        /// <summary>
        /// Set by the Refresh command so that the AfterSelect raised by the next tree rebuild
        /// reloads the entry with force; _TreeView_AfterSelect clears it after one selection.
        /// </summary>
        private bool _fromRefresh;
        /// <summary>
        /// The entry whose load just failed, while Reload_Display rebuilds the tree. The rebuild
        /// may select it again; it is then not loaded again.
        /// </summary>
        private LogFileInfo _failedLogFile;
        /// <summary>
        /// Dated entries from the log file manager merged with pipe dates, newest first; rebuilt at
        /// load, on Refresh and after a failed load.
        /// </summary>
        private List<LogFileInfo> _logFileList;
        /// <summary>
        /// Files opened in this session through Open or the history menu, shown under the file
        /// group; unique by FilePath and pruned when one fails to load.
        /// </summary>
        private List<LogFileInfo> _historyFileList;

        /// <summary>
        /// Unfiltered entries of the loaded source. Its LogFile is what IsNeedReloadFile and
        /// Select_CurrentNode compare against, and it is replaced only when Set_CurrentLogFile
        /// succeeds.
        /// </summary>
        private LogInfoCollection _currentLogList_Origin;
        /// <summary>
        /// Result of the current filters applied to a clone of the origin list; this is what the
        /// list view shows.
        /// </summary>
        private LogInfoCollection _currentLogList_Filtering;

        /// <summary>
        /// Filter state of the shown source; Reload_Display swaps in the FilterMgr held by each
        /// LogFileInfo, so each entry keeps its own filters.
        /// </summary>
        private FilterManager _currentFilterMgr;

        /// <summary>
        /// Used for the folder listing, header checks and parsing of log files.
        /// </summary>
        private LogFileManager _logFileMgr = new LogFileManager();

        private WindowSettings _windowSettings;
        private ApplicationSettings _appSettings;
        /// <summary>
        /// The list view in the right split panel, created in the constructor and docked by
        /// Set_LogListView.
        /// </summary>
        private LogListView _LogListView;

        /// <summary>
        /// Supplies the pipe date list (only when Program.IsEmodel) and the pipe entries of any
        /// entry with HasSyslog set.
        /// </summary>
        private PipeClient _pipeClient;
        /// <summary>
        /// The list view that filter dialogs, sort tracking and exports act on; Set_LogListView
        /// points it at _LogListView.
        /// </summary>
        private LogListView _currentLogListView;

        /// <summary>
        /// Search criteria and results, passed by ref into Dialog_DetailSearch and then to the
        /// result window, so they persist between searches.
        /// </summary>
        private DetailSearchLog _detailSearchLog = new DetailSearchLog();
        /// <summary>
        /// Modeless result window, reused across searches while it is open and null after it
        /// closes.
        /// </summary>
        private Dialog_DetailSerach_Result _searchResultDialog;
        #region constructor
        public MainForm(string filePath)
        {
            _filePath = filePath;
            _logFileList = new List<LogFileInfo>();
            _historyFileList = new List<LogFileInfo>();
            _currentLogList_Origin = new LogInfoCollection();
            _currentLogList_Filtering = new LogInfoCollection();
            _currentFilterMgr = new FilterManager();
            // Placeholder settings so the fields are not null before MainForm_Load replaces them
            // with the values read from the registry.
            _windowSettings = new WindowSettings();
            _appSettings = new ApplicationSettings();

            InitializeComponent();
            FontSetter.Fix(this);

            this._TreeView.ImageList = this.imageList_TreeView;

            // The list view is created in code rather than in the designer; its header dropdown
            // opens filter dialogs and column clicks record sort state on the selected entry.
            this._LogListView = new LogListView();
            this._LogListView.HeaderDropdown += this._LogListView_HeaderDropdown;
            this._LogListView.ColumnClick += this._LogListView_ColumnClick;
            this._LogListView.SmallImageList = this.imageList1;


            this._pipeClient = new PipeClient();
            // Tests the File flag within the debug mode bits; the pipe client's log mode is set
            // back to 0 in MainForm_FormClosing.
            if ((DebugLog.CurrentMode & DebugLog.DebugMode.File) == DebugLog.DebugMode.File)
            {
                _pipeClient.SetLogMode(1);
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// The order matters: the history menu reads _appSettings and Set_LogListView reads column
        /// widths from _windowSettings, so settings come first, and the file list must exist before
        /// the tree is filled. Filling the tree can select a node, which loads the first log.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            Load_Settings();     // 設定ファイル読込み
            Set_HistoryMenu();   // 履歴メニューを設定
            Set_LogListView();   // ログリスト表示用コンポーネント
            Get_LogFileList();   // ログファイル一覧読込
            Set_TreeViewItem();  // ツリービューにアイテム追加
        }

        /// <summary>
        /// 前回表示状態読込み
        /// </summary>
        private void Load_Settings()
        {
            // A null result means nothing was saved yet, so defaults are used.
            this._appSettings = RegistryManager.Load_AppSettings();
            if (this._appSettings == null)
            {
                this._appSettings = new ApplicationSettings();
            }

            // ウィンドウ表示状態
            // Nothing is saved before the first close, so the defaults are used then.
            this._windowSettings = RegistryManager.Load_WindowSettings() ?? new WindowSettings();
            this.Size = _windowSettings.MainWindowSize;
            // A saved width below the panel's minimum is ignored and the designer split is kept.
            if (_windowSettings.TreeViewWidth >= this.splitContainer1.Panel1MinSize)
            {
                this.splitContainer1.SplitterDistance = _windowSettings.TreeViewWidth;
            }

            // MainWindowFirst stays true until Save_WindowSettings runs at close, so the first run
            // keeps the default position.
            if (!_windowSettings.MainWindowFirst)
            {
                this.Set_WindowLocation(_windowSettings);
            }
        }

        /// <summary>
        /// Pulls the saved position back inside the working area of the form's screen; negative
        /// coordinates become 0 first. The only caller passes _windowSettings, so setting and
        /// _windowSettings refer to the same settings object.
        /// </summary>
        private void Set_WindowLocation(WindowSettings setting)
        {
            // ディスプレイの範囲を超えないように調整
            if (this._windowSettings.MainWindowLocation.X < 0)
            {
                this._windowSettings.MainWindowLocation.X = 0;
            }
            if (this._windowSettings.MainWindowLocation.Y < 0)
            {
                this._windowSettings.MainWindowLocation.Y = 0;
            }

            // Example: working width 1920, form width 800, saved X 1500: 1500 + 800 exceeds 1920,
            // so X becomes 1920 - 800 = 1120 and the right edge meets the screen edge.
            if (setting.MainWindowLocation.X + this.Width > Screen.GetWorkingArea(this).Width)
            {
                setting.MainWindowLocation.X = Screen.GetWorkingArea(this).Width - this.Width;
            }

            if (setting.MainWindowLocation.Y + this.Height > Screen.GetWorkingArea(this).Height)
            {
                setting.MainWindowLocation.Y = Screen.GetWorkingArea(this).Height - this.Height;
            }

            this.Location = _windowSettings.MainWindowLocation;
        }

        /// <summary>
        /// The result window is closed first because its FormClosed handler copies its size,
        /// position and column widths into _windowSettings, which are written further down.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 結果ダイアログがあれば、閉じる
            if (this._searchResultDialog != null && !this._searchResultDialog.IsDisposed)
            {
                this._searchResultDialog.Close();
            }

            // アプリケーションレジストリに表示パスを保存
            if (this._appSettings != null)
            {
                RegistryManager.Write_AppSettings(_appSettings);
            }

            // ウィンドウサイズ
            if (this._windowSettings != null)
            {
                // The current layout is copied into the settings before they are written.
                Save_WindowSettings();
                RegistryManager.Write_WindowSettings(this._windowSettings);
            }

            // Turns the pipe client's log mode back to 0, matching the 1 set in the constructor.
            if ((DebugLog.CurrentMode & DebugLog.DebugMode.File) == DebugLog.DebugMode.File)
            {
                _pipeClient.SetLogMode(0);
            }

            DebugLog.Output("---------------end    {0}---------------",DateTime.Now);
        }

        private void Save_WindowSettings()
        {
            _windowSettings.TreeViewWidth = splitContainer1.SplitterDistance;
            // Clearing MainWindowFirst makes the next start restore this position through
            // Set_WindowLocation.
            _windowSettings.MainWindowFirst = false;
            _windowSettings.MainWindowSize = this.Size;
            _windowSettings.MainWindowLocation = this.Location;

            // listview幅
            _windowSettings.MainListColumnWidth = _LogListView.ColumnsWidth;
        }

        /// <summary>
        /// Loads the chosen file in place of the current one. On success it records the file in the
        /// saved history and in the session file list and rebuilds the tree; the rebuild reselects
        /// the now loaded entry, and that AfterSelect applies its filters and fills the list. Any
        /// other result is reported as a read failure.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                // The flag decides which file types the dialog offers.
                if (Program.IsEmodel)
                {
                    ofd.Filter = Resources.Ext_LogViewerAll;
                }
                else
                {
                    ofd.Filter = Resources.Ext_LogViewer;
                }
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    LogFileInfo info = new LogFileInfo();
                    info.FilePath = ofd.FileName;
                    info.Name = Path.GetFileName(info.FilePath);
                    // Marks the entry as belonging to the file group, which IsNeedReloadFile and
                    // Select_CurrentNode take into account.
                    info.Parent = ParentNode.File;
                    Result ret = Result.Complete;

                    Action act = () =>
                    { 
                       ret = Set_CurrentLogFile(info, false);
                    };

                    // The progress dialog is shown only when the file differs from the loaded one;
                    // otherwise Set_CurrentLogFile returns Complete at once.
                    if (IsNeedReloadFile(info))
                    {
                        new Dialog_DetailSearch_Progress(act, this)
                        {
                            Owner = this,
                            StartPosition = FormStartPosition.CenterParent
                        }.ShowDialog();
                    }
                    else
                    {
                        act.Invoke();
                    }

                    if (ret == Result.Complete)
                    {
                        _appSettings.Add_FileHistory(info);
                        Set_HistoryMenu();
                        Add_HistoryFileList(info);
                        Set_TreeViewItem();
                    }
                    else
                    {
                        MessageBox.Show(String.Format(Resources.Msg_ReadFileFailed, info.FilePath),
                                        Resources.ApplicationName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                    }
                }
            }
        }


        /// <summary>
        /// Exports the rows the list shows, with filters and sort applied, not the unfiltered
        /// entries.
        /// </summary>
        private void exportLogViewerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Export_LogViewer(this._currentLogListView.DisplayList, this._currentLogList_Origin.LogFile);
        }

        /// <summary>
        /// Shared by the main list and the search result window. The suggested file name comes from
        /// the Date of the main view's loaded source, even when logList comes from the search
        /// window.
        /// </summary>
        private void Export_LogViewer(List<LogInfo> logList, LogFileInfo fileInfo)
        {
            DialogResult ret = DialogResult.Cancel;
            string saveFilePath = null;

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                // Example: a Date equal to HeaderDateTime_Null gives an empty suffix; any other
                // Date X gives "_X", which is put into the default-name format.
                string defaultFileName = this._currentLogList_Origin.LogFile.Date;
                if (string.Compare(defaultFileName, Resources.HeaderDateTime_Null) == 0)
                    defaultFileName = "";
                else
                    defaultFileName = "_" + defaultFileName;

                // The same flag picks the extended output format together with its file name and
                // filter.
                if (Program.IsEmodel)
                {
                    sfd.FileName = String.Format(Resources.DefaultSaveFileName_AMLX, defaultFileName);
                    sfd.Filter = Resources.Ext_LogViewerEx; 
                } 
                else
                {
                    sfd.FileName = String.Format(Resources.DefaultSaveFileName_AML, defaultFileName);
                    sfd.Filter = Resources.Ext_LogViewer; 
                }

                // The chosen path is read before the using block disposes the dialog.
                ret = sfd.ShowDialog();
                saveFilePath = sfd.FileName;
            }

            if (ret == DialogResult.OK)
            {
                bool exportRet = true;

                // exportRet starts true and is overwritten by the export call, which always runs
                // under the progress dialog.
                Action act = () =>
                {
                    exportRet = 
                        Program.IsEmodel ? Export.Output_LogViewerEx(saveFilePath, logList.ToArray(), fileInfo)
                                         : Export.Output_LogViewer(saveFilePath, logList.ToArray(),fileInfo);
                };
                new Dialog_DetailSearch_Progress(act, this)
                {
                    Owner = this,
                    StartPosition = FormStartPosition.CenterParent
                }.ShowDialog();

                string msg = exportRet ? Resources.Msg_ExportSuccess : Resources.Msg_ExportFailed;
                MessageBoxIcon icon = exportRet ? MessageBoxIcon.Information : MessageBoxIcon.Error;
                MessageBox.Show(msg,Resources.ApplicationName, MessageBoxButtons.OK, icon);
            }
        }



        /// <summary>
        /// Exports the rows of the current list view.
        /// </summary>
        private void exportCSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Export_CSV(_currentLogListView);
        }

        /// <summary>
        /// Writes listView.DisplayList as CSV; the suggested name follows the same Date rule as
        /// Export_LogViewer.
        /// </summary>
        private void Export_CSV(LogListView listView)
        {
            DialogResult ret = DialogResult.Cancel;
            string saveFilePath = null;


            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                string defaultFileName = this._currentLogList_Origin.LogFile.Date;
                if (string.Compare(defaultFileName, Resources.HeaderDateTime_Null) == 0)
                    defaultFileName = "";
                else
                    defaultFileName = "_" + defaultFileName;

                sfd.FileName = String.Format(Resources.DefaultSaveFileName_CSV, defaultFileName);
                sfd.Filter = Resources.Ext_CSV;
                ret = sfd.ShowDialog();
                saveFilePath = sfd.FileName;
            }

            if (ret == DialogResult.OK)
            {
                bool exportRet = true;

                Action act = () =>
                {
                    exportRet = Export.Output_CSV(saveFilePath,
                                                  listView.DisplayList.ToArray());
                };
                new Dialog_DetailSearch_Progress(act, this)
                {
                    Owner = this,
                    StartPosition = FormStartPosition.CenterParent
                }.ShowDialog();



                string msg = exportRet ? Resources.Msg_ExportSuccess : Resources.Msg_ExportFailed;
                MessageBoxIcon icon = exportRet ? MessageBoxIcon.Information : MessageBoxIcon.Error;
                MessageBox.Show(msg, Resources.ApplicationName, MessageBoxButtons.OK, icon);
            }
        }

        /// <summary>
        /// Clears only the saved history and its menu; entries already in the tree's file group
        /// stay for the rest of the session.
        /// </summary>
        private void clearhistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _appSettings.FileHistory.Clear();
            Set_HistoryMenu();
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region view

        /// <summary>
        /// Sets _fromRefresh before the rebuild so that the AfterSelect raised when the new tree
        /// selects a node forces the entry to be read again even though it is already loaded. If
        /// the rebuilt tree selects nothing, the flag stays set until the next selection.
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DebugLog.Output("refreshToolStripMenuItem_Click");
            _fromRefresh = true;
            Get_LogFileList();   // ログファイル一覧読込
            Set_TreeViewItem();  // ツリービューにアイテム追加
        }

        /// <summary>
        /// The search dialog is given both tree lists to search in. On OK the result window is
        /// created once, wired to the export methods and shown modeless; later searches reuse it
        /// through Set_NewLog.
        /// </summary>
        private void detailSearchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (Dialog_DetailSearch dlg = new Dialog_DetailSearch(ref this._detailSearchLog, this._logFileList, this._historyFileList))
            {
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (this._searchResultDialog == null)
                    {
                        this._searchResultDialog = new Dialog_DetailSerach_Result();
                        this._searchResultDialog.SaveToCSV += this.resultDlg_SaveToCSV;
                        this._searchResultDialog.SaveToLogViewer += this.resultDlg_SaveToLogViewer;
                        this._searchResultDialog.FormClosed += _searchResultDialog_FormClosed;
                        this._searchResultDialog.Set_DisplayStatus(this, _windowSettings);
                        this._searchResultDialog.Show(this);
                    }

                    this._searchResultDialog.Set_NewLog(this._detailSearchLog);
                }
            }
        }

        /// <summary>
        /// Keeps the result window's geometry and column widths for the next one, then disposes it
        /// and clears the field so the next search creates a new window.
        /// </summary>
        private void _searchResultDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            this._windowSettings.SearchWindowFirst = false;
            this._windowSettings.SearchWindowSize = this._searchResultDialog.Size;
            this._windowSettings.SearchWindowLocation = this._searchResultDialog.Location;
            this._windowSettings.SearchListColumnWidth = _searchResultDialog.ColumnsWidthSet;
            this._searchResultDialog.Dispose();
            this._searchResultDialog = null;
        }

        /// <summary>
        /// Sends the result window's export to Export_LogViewer with the window's own rows and its
        /// search log's file info.
        /// </summary>
        private void resultDlg_SaveToLogViewer(object sender, EventArgs e)
        {
            Dialog_DetailSerach_Result dlg = (Dialog_DetailSerach_Result)sender;
            Export_LogViewer(dlg.LogListView.DisplayList, dlg.Log.FileInfo);
        }

        private void resultDlg_SaveToCSV(object sender, EventArgs e)
        {
            Dialog_DetailSerach_Result dlg = (Dialog_DetailSerach_Result)sender;
            Export_CSV(dlg.LogListView);
        }


        private void aboutLogViewerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (Dialog_VersionInfo dlg = new Dialog_VersionInfo())
            {
                dlg.ShowDialog();
            }
        }

        #endregion view

        #endregion Event Handler

        #region Load_Log

        /// <summary>
        /// Rebuilds _logFileList from the folder, and when Program.IsEmodel is set merges in the
        /// dates the pipe client reports: a date already present gets HasSyslog set, and a new date
        /// is added as the pipe's own entry.
        /// </summary>
        private void Get_LogFileList()
        {
            _logFileList = _logFileMgr.Get_LogFileList(this._filePath);

            List<LogFileInfo> pipeFileList = null;

            if (Program.IsEmodel)
            {
                pipeFileList = this._pipeClient.GetDateList();
            }

            // Date is the dictionary key, so two folder entries with equal Date make ToDictionary
            // throw.
            Dictionary<string, LogFileInfo> logFileNameDic = _logFileList.ToDictionary(info => info.Date);
            if (pipeFileList != null)
            {
                for (int i = 0; i < pipeFileList.Count; ++i)
                {
                    if (logFileNameDic.ContainsKey(pipeFileList[i].Date))
                    {
                        logFileNameDic[pipeFileList[i].Date].HasSyslog = true;
                    }
                    else
                    {
                        _logFileList.Add(pipeFileList[i]);
                    }
                }
            }

            // Sorted by Date descending with string.Compare; for example, Dates B, A, C become C,
            // B, A.
            _logFileList.Sort((file1, file2) =>
            {
                return string.Compare(file2.Date, file1.Date);
            });
        }
        #endregion Load_Log

        #region TreeView
        /// <summary>
        /// Clears and refills the tree: the date group first, then an empty spacer node when the
        /// date group exists and the saved history is not empty, then the file group.
        /// Select_CurrentNode then reselects the loaded entry, which can raise AfterSelect and run
        /// Reload_Display again; Reload_Display also calls this method after a failed load.
        /// </summary>
        private void Set_TreeViewItem()
        {
            _TreeView.Nodes.Clear();
            Set_TreeViewItem_Date();
            if (_TreeView.Nodes.Count > 0 && _appSettings.FileHistory.Count() > 0)
            {
                // The spacer has no parent, so selecting it does nothing in _TreeView_AfterSelect.
                TreeNode emptyNode = new TreeNode();
                _TreeView.Nodes.Add(emptyNode);
            }

            Set_TreeViewItem_File();
            _TreeView.ExpandAll();
            _TreeView.Refresh();
            Select_CurrentNode();
        }

        private void Set_TreeViewItem_Date()
        {
            // With no dated entries the group is left out, so when it is present it is Nodes[0].
            if (_logFileList.Count <= 0) { return; }

            TreeNode parentNode = new TreeNode();
            parentNode.Text = Resources.TreeView_Date;
            parentNode.ImageIndex = (int)TreeIconNum.Date;

            foreach (LogFileInfo info in _logFileList)
            {
                TreeNode childNode = new TreeNode();
                childNode.Text = info.Name;
                childNode.ImageIndex = (int)TreeIconNum.Day;
                // The LogFileInfo in Tag is what AfterSelect loads and what Select_CurrentNode
                // matches.
                childNode.Tag = info;
                parentNode.Nodes.Add(childNode);
            }

            _TreeView.Nodes.Add(parentNode);
        }
        /// <summary>
        /// The file group is added last, and Select_CurrentNode looks for it in the last root node.
        /// </summary>
        private void Set_TreeViewItem_File()
        {
            if (_historyFileList.Count <= 0) { return; }

            TreeNode parentNode = new TreeNode();
            parentNode.Text = Resources.TreeView_File;
            parentNode.ImageIndex = (int)TreeIconNum.Files;

            foreach (LogFileInfo info in _historyFileList)
            {
                TreeNode childNode = new TreeNode();
                childNode.Text = info.Name;
                childNode.ImageIndex = (int)TreeIconNum.File;
                childNode.Tag = info;
                childNode.ToolTipText = info.FilePath;

                parentNode.Nodes.Add(childNode);
            }

            _TreeView.Nodes.Add(parentNode);
        }

        /// <summary>
        /// Only child nodes carry an entry, so group and spacer nodes are ignored; the parent's
        /// text tells Reload_Display which group the node belongs to. _fromRefresh is used up by
        /// this one selection.
        /// </summary>
        private void _TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            DebugLog.Output("_TreeView_AfterSelect : {0}", e.Node.Name);

            if (e.Node.Parent != null)
            {
                Reload_Display(e.Node.Parent.Text, e.Node.Tag as LogFileInfo, _fromRefresh);
            }

            _fromRefresh = false;
        }

        // 日付表示したのか、履歴表示したのか
        private bool Reload_Display(string parentNodeName, LogFileInfo info, bool force)
        {
            // Returns false without loading for a node with no LogFileInfo, or for the entry whose
            // load just failed while the tree is being rebuilt, matched by Name and FilePath
            // rather than by reference.
            if (info == null) { return false; }
            if (_failedLogFile != null && String.Compare(_failedLogFile.Name, info.Name) == 0 && String.Compare(_failedLogFile.FilePath, info.FilePath) == 0) { return false; }

            string title = Resources.ApplicationName;
            Result result = Result.None;
            // Title: a date entry shows its Date; a file entry shows only its Name when its Date
            // equals HeaderDateTime_Null, otherwise its Date and Name; a node under any other
            // parent text loads nothing.
            if (String.Compare(parentNodeName, Resources.TreeView_Date) == 0)
            {
                title = String.Format(Resources.MainForm_Title, info.Date);
            }
            else if (String.Compare(parentNodeName, Resources.TreeView_File) == 0)
            {
                if (String.Compare(info.Date, Resources.HeaderDateTime_Null) == 0)
                {
                    title = String.Format(Resources.MainForm_Title, info.Name);
                }
                else
                {
                    title = String.Format(Resources.MainForm_Title_WithFileName, info.Date, info.Name);
                }
                
            }
            else
            {
                return false;
            }

            // Loads the entry, adopts its filter manager and adds the values from the loaded
            // entries to the model, Ethernet-address and host-name filters before anything is
            // shown. The list update goes through Invoke when the action runs off the UI thread.
            Action act = () =>
            {
                result = Set_CurrentLogFile(info, force);
                if (result != Result.Complete) return;

                this._currentFilterMgr = info.FilterMgr;
                _currentFilterMgr.ModelFilter.Add(_currentLogList_Origin.LogInfoList,false);
                _currentFilterMgr.EthernetAddressFilter.Add(_currentLogList_Origin.LogInfoList, false);
                _currentFilterMgr.HostNameFilter.Add(_currentLogList_Origin.LogInfoList, false);

                Action showLoadedLog = () =>
                {
                    _currentLogListView.SetColumnChekced(_currentFilterMgr);
                    // Restores the sort last chosen for this entry, as recorded by
                    // _LogListView_ColumnClick.
                    _currentLogListView.SetSortStatus(info.SortIndex,info.SortOrder);
                    Reload_ListView();

                    // タイトルバー
                    this.Text = title;
                };

                if (InvokeRequired) { Invoke(showLoadedLog);  } else { showLoadedLog.Invoke(); }

                return;
            };

            // A forced reload or a different source shows the progress dialog; reselecting the
            // entry already loaded runs directly and only reapplies filters and the view.
            if (force || this.IsNeedReloadFile(info))
            {
                new Dialog_DetailSearch_Progress(act, this)
                {
                    Owner = this,
                    StartPosition = FormStartPosition.CenterParent
                }.ShowDialog();
            }
            else
            {
                act.Invoke();
            }

            // On failure the loaded collection is unchanged, so the rebuilt tree goes back to the
            // previously shown entry; a failed file-group entry is also dropped from the session
            // list first.
            if (result != Result.Complete) 
            {
                // Rebuilding the tree here selects a node again, which fires AfterSelect and can
                // reload another entry, but not the one that just failed.
                Remove_HistoryFileList(info);
                _failedLogFile = info;
                Get_LogFileList();   // ログファイル一覧読込
                Set_TreeViewItem();  // ツリービューにアイテム追加
                _failedLogFile = null;

                String msg = "";
                // FileNotExists also covers an entry that produced no log lines at all.
                if (result == Result.FileNotExists)
                {
                    msg = Resources.Msg_FileNotExists;
                }
                else if (result == Result.InvalidFile)
                {
                    msg = Resources.Msg_InvaildFile;
                }
                else
                {
                    msg = Resources.Msg_ReadFileFailed;
                }

                MessageBox.Show(msg,
                                Resources.ApplicationName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            return (result == Result.Complete);
        }

        /// <summary>
        /// Returns false when the requested entry matches the loaded one in parent group, Name,
        /// FilePath and HasSyslog; the same test is Set_CurrentLogFile's shortcut. Example: one
        /// path loaded from the date group and then opened from the file group differs in Parent,
        /// so it is loaded again.
        /// </summary>
        private bool IsNeedReloadFile(LogFileInfo info)
        {
            LogFileInfo origin = this._currentLogList_Origin.LogFile;
            if ( origin.Parent == info.Parent &&
                 String.Compare(origin.Name,info.Name)==0 &&
                 String.Compare(origin.FilePath,info.FilePath)==0 &&
                 origin.HasSyslog == info.HasSyslog
               )
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Builds the entry list for info: pipe entries first when HasSyslog is set, then the
        /// file's own entries. Only on Complete are the origin's LogFile and list replaced, so a
        /// failure leaves the previous data in place.
        /// </summary>
        private Result Set_CurrentLogFile(LogFileInfo info, bool force)
        {
            List<LogInfo> logList = new List<LogInfo>();
            Result ret = Result.None;
            
            // Without force, an entry that is already loaded returns Complete without reading
            // anything.
            if (!force)
            {
                LogFileInfo origin = this._currentLogList_Origin.LogFile;
                if (origin.Parent == info.Parent &&
                     String.Compare(origin.Name, info.Name) == 0 &&
                     String.Compare(origin.FilePath, info.FilePath) == 0 &&
                     origin.HasSyslog == info.HasSyslog
                   )
                {
                    return Result.Complete;
                }
            }

            if (info.HasSyslog)
            {
                List<LogInfo> logPipeList = this._pipeClient.GetDataOfDate(info);
                if (logPipeList != null)
                { 
                    logList.AddRange(logPipeList);
                }
            }

            // ファイル存在チェック
            if (File.Exists(info.FilePath))
            {
                // This block runs only when the file exists; a missing file leaves just the pipe
                // entries, if any. A header result other than Complete is returned at once, before
                // any parsing.
                ret = _logFileMgr.Check_FileHeader(info);
                if (ret != Result.Complete) return ret;

                List<LogInfo> fileLogList = _logFileMgr.Analyze_LogData(info);
                if (fileLogList != null)
                {
                    logList.AddRange(fileLogList);
                }
            }

            // An empty result, such as an existing file with a valid header but no entries and no
            // pipe data, is reported as FileNotExists.
            if (logList == null || logList.Count == 0)
            {
                return Result.FileNotExists;
            }


            //入力したフィルタ設定で、一覧に表示する設定
            _currentLogList_Origin.LogFile = info;
            _currentLogList_Origin.LogInfoList = logList;

            return Result.Complete;
        }

        /// <summary>
        /// Skips a file whose FilePath is already listed; otherwise it sets Parent to the file
        /// group on the object passed in and appends it.
        /// </summary>
        private void Add_HistoryFileList(LogFileInfo info)
        {
            if (!_historyFileList.Where(history => String.Compare(info.FilePath,history.FilePath)==0).Any())
            {
                info.Parent = ParentNode.File;
                _historyFileList.Add(info);
            }
        }
        /// <summary>
        /// Removal goes through List.Contains and Remove, so it depends on LogFileInfo's equality.
        /// </summary>
        private void Remove_HistoryFileList(LogFileInfo info)
        {
            if (_historyFileList.Contains(info))
            {
                _historyFileList.Remove(info);
            }
        }

        /// <summary>
        /// Selects the tree node of the loaded source. A date entry is looked up by Name among the
        /// first root node's children, and a file entry by FilePath among the last root node's
        /// children. If nothing matched and the first root node has children, its first child is
        /// chosen, which is how the first entry gets loaded at start. With an empty tree the origin
        /// is reset to an empty collection and the list is cleared.
        /// </summary>
        private void Select_CurrentNode()
        {
            int nodeCount = _TreeView.Nodes.Count;
            if (nodeCount <= 0 || this._currentLogList_Origin == null)
            {
                Console.WriteLine("Select_CurrentNode no Origin");
                this._currentLogList_Origin = new LogInfoCollection();
                Reload_ListView();
            }
            else
            {
                // The loaded entry's Parent decides which group is searched.
                ParentNode parentNodeName = _currentLogList_Origin.LogFile.Parent;

                // 日付
                if (parentNodeName == ParentNode.Date &&
                    String.Compare(_TreeView.Nodes[0].Text, Resources.TreeView_Date) == 0)
                {
                    string currentFileName = _currentLogList_Origin.LogFile.Name;

                    for (int i = 0; i < this._TreeView.Nodes[0].Nodes.Count; i++)
                    {
                        LogFileInfo info = this._TreeView.Nodes[0].Nodes[i].Tag as LogFileInfo;
                        if (parentNodeName == ParentNode.Date &&
                            info != null &&
                            String.Compare(info.Name, currentFileName) == 0)
                        {
                            _TreeView.SelectedNode = _TreeView.Nodes[0].Nodes[i];
                            break;
                        }
                    }
                }
                // 履歴
                else if (parentNodeName == ParentNode.File &&
                         String.Compare(_TreeView.Nodes[nodeCount - 1].Text, Resources.TreeView_File) == 0)
                {
                    string currentFilePath = _currentLogList_Origin.LogFile.FilePath;

                    for (int i = 0; i < this._TreeView.Nodes[nodeCount - 1].Nodes.Count; i++)
                    {
                        LogFileInfo info = this._TreeView.Nodes[nodeCount - 1].Nodes[i].Tag as LogFileInfo;
                        if (parentNodeName == ParentNode.File &&
                            info != null &&
                            String.Compare(info.FilePath, currentFilePath) == 0)
                        {
                            _TreeView.SelectedNode = _TreeView.Nodes[nodeCount - 1].Nodes[i];
                            break;
                        }
                    }
                }
                // 未選択のときは1番目を
                if (_TreeView.SelectedNode == null && _TreeView.Nodes.Count > 0 && _TreeView.Nodes[0].Nodes.Count > 0)
                {
                    _TreeView.SelectedNode = _TreeView.Nodes[0].Nodes[0];
                }
            }
        }
        #endregion TreeView

        #region ListView

        /// <summary>
        /// Puts _LogListView alone in the right panel and restores the column widths saved at the
        /// last close.
        /// </summary>
        private void Set_LogListView()
        {
            this.splitContainer1.Panel2.Controls.Clear();

            this.splitContainer1.Panel2.Controls.Add(_LogListView);
            this._LogListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._LogListView.ColumnsWidth = _windowSettings.MainListColumnWidth;

            this._currentLogListView = this._LogListView;
        }

        /// <summary>
        /// Stores the list's sort column and order on the selected entry so Reload_Display can
        /// restore them when that entry is shown again.
        /// </summary>
        private void _LogListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            TreeNode currentNode = this._TreeView.SelectedNode;
            if (currentNode == null) { return; }
            LogFileInfo info = currentNode.Tag as LogFileInfo;
            if (info == null)
            {
                return;
            }

            info.SortIndex = this._currentLogListView.SortIndex;
            info.SortOrder = this._currentLogListView.SortOrder;
        }

        /// <summary>
        /// Filters a clone, so the origin list keeps every entry for later filter changes and for
        /// the status-bar total.
        /// </summary>
        private void Set_FilteringStatus()
        {
            this._currentLogList_Filtering.LogFile = this._currentLogList_Origin.LogFile;
            this._currentLogList_Filtering.LogInfoList = this._currentFilterMgr.Filtering_Log(this._currentLogList_Origin.Clone_LogInfoList());
        }

        /// <summary>
        /// Filters, shows and then updates the count, in that order, because the label reads the
        /// filtered list.
        /// </summary>
        private void Reload_ListView()
        {
            Set_FilteringStatus();
            _currentLogListView.Reload(_currentLogList_Filtering.LogInfoList);
            Set_StatusLabel();
        }


        #endregion  ListView


        #region Filtering



        /// <summary>
        /// Opens the filter dialog for a clicked column header at the header's screen position. The
        /// dialog gets the entries that pass every other filter, so its choices reflect the rest of
        /// the filtering. Its Tag holds an action that updates that column's check mark once the
        /// filter is applied.
        /// </summary>
        private void _LogListView_HeaderDropdown(object sender, SpritButtonListView.HeaderDropdownArgs e)
        {
            ColumnHeader column = this._currentLogListView.Columns[e.Column];


            // 一項目もない時、
            bool deleteDummy = false;
            // TopItem supplies the row bounds used below; an empty list has none, so a dummy row
            // is added and removed again after measuring.
            if (this._currentLogListView.TopItem == null)
            {
                this._currentLogListView.CreateDummyItem();
                deleteDummy = true;
            }

            // Screen X is the window's left edge plus the frame border, split margin, tree panel
            // width, splitter width, list margin, row offset and the column's left edge within the
            // list.
            int ptX = this.Location.X
                      + SystemInformation.FrameBorderSize.Width
                      + this.splitContainer1.Margin.Left
                      + this.splitContainer1.Panel1.Width
                      + this.splitContainer1.SplitterWidth
                      + this._currentLogListView.Margin.Left
                      + this._currentLogListView.TopItem.Bounds.X
                      + this._currentLogListView.Column_PointX(e.Column);
            // Screen Y is the window's top edge plus the frame border, caption height, menu height
            // and margins, which gives the top of the list header.
            int ptY = this.Location.Y
                      + SystemInformation.FrameBorderSize.Height
                      + SystemInformation.CaptionHeight
                      + this.menuStrip.Margin.Top
                      + this.menuStrip.Size.Height
                      + this.splitContainer1.Margin.Top
                      + this._currentLogListView.Margin.Top;
            Point location = new Point(ptX, ptY);
            // The first row's Y offset in the list equals the header height, so it is used as the
            // header's height.
            Size headerSize = new Size(column.Width, this._currentLogListView.TopItem.Bounds.Y);

            if (deleteDummy)
            {
                this._currentLogListView.DeleteDummyItem();
            }

            String colName = column.Text;

            FilterBaseDialog filterDlg = null;

            // Column texts are matched against resource strings; a column that matches none opens
            // no dialog.
            if (String.Compare(colName, Resources.Column_Level) == 0)
            {
                filterDlg = new FilterDialog_Level(
                    this._currentFilterMgr.Filtering_Log_WithoutMe(this._currentLogList_Origin.Clone_LogInfoList(),
                                                                   this._currentFilterMgr.LevelFilter),
                    this._currentFilterMgr.LevelFilter,
                    location, headerSize);

                filterDlg.Tag = new Action(() =>
                {
                    this._currentLogListView.SetCheckStatus(e.Column, _currentFilterMgr.LevelFilter.Filtering);
                });
            }
            else if (String.Compare(colName, Resources.Column_TimeStamp) == 0)
            {
                filterDlg = new FilterDialog_TimeStamp(
                    this._currentFilterMgr.Filtering_Log_WithoutMe(this._currentLogList_Origin.Clone_LogInfoList(),
                                                                   this._currentFilterMgr.TimeStampFilter),
                    this._currentFilterMgr.TimeStampFilter,
                    location, headerSize);

                filterDlg.Tag = new Action(() =>
                {
                    this._currentLogListView.SetCheckStatus(e.Column, _currentFilterMgr.TimeStampFilter.Filtering);
                });
            }
            else if (String.Compare(colName, Resources.Column_EventType) == 0)
            {
                filterDlg = new FilterDialog_EventType(
                    this._currentFilterMgr.Filtering_Log_WithoutMe(this._currentLogList_Origin.Clone_LogInfoList(),
                                                                   this._currentFilterMgr.EventTypeFilter),
                    this._currentFilterMgr.EventTypeFilter,
                    location, headerSize);

                filterDlg.Tag = new Action(() =>
                {
                    this._currentLogListView.SetCheckStatus(e.Column, _currentFilterMgr.EventTypeFilter.Filtering);
                });
            }
            else if (String.Compare(colName, Resources.Column_Model) == 0)
            {
                filterDlg = new FilterDialog_Model(
                    this._currentFilterMgr.Filtering_Log_WithoutMe(this._currentLogList_Origin.Clone_LogInfoList(),
                                                                   this._currentFilterMgr.ModelFilter),
                    this._currentFilterMgr.ModelFilter,
                    location, headerSize);

                filterDlg.Tag = new Action(() =>
                {
                    this._currentLogListView.SetCheckStatus(e.Column, _currentFilterMgr.ModelFilter.Filtering);
                });
            }
            else if (String.Compare(colName, Resources.Column_EthernetAddr) == 0)
            {
                filterDlg = new FilterDialog_EthernetAddr(
                    this._currentFilterMgr.Filtering_Log_WithoutMe(this._currentLogList_Origin.Clone_LogInfoList(),
                                                                   this._currentFilterMgr.EthernetAddressFilter),
                    this._currentFilterMgr.EthernetAddressFilter,
                    location, headerSize);

                filterDlg.Tag = new Action(() =>
                {
                    this._currentLogListView.SetCheckStatus(e.Column, _currentFilterMgr.EthernetAddressFilter.Filtering);
                });
            }
            else if (String.Compare(colName, Resources.Column_HostName) == 0)
            {
                filterDlg = new FilterDialog_HostName(
                    this._currentFilterMgr.Filtering_Log_WithoutMe(this._currentLogList_Origin.Clone_LogInfoList(),
                                                                   this._currentFilterMgr.HostNameFilter),
                    this._currentFilterMgr.HostNameFilter,
                    location, headerSize);

                filterDlg.Tag = new Action(() =>
                {
                    this._currentLogListView.SetCheckStatus(e.Column, _currentFilterMgr.HostNameFilter.Filtering);
                });
            }
            else if (String.Compare(colName, Resources.Column_Message) == 0)
            {
                filterDlg = new FilterDialog_Message(
                    this._currentFilterMgr.Filtering_Log_WithoutMe(this._currentLogList_Origin.Clone_LogInfoList(),
                                                                   this._currentFilterMgr.MessageFilter),
                    this._currentFilterMgr.MessageFilter,
                    location, headerSize);

                filterDlg.Tag = new Action(() =>
                {
                    this._currentLogListView.SetCheckStatus(e.Column, _currentFilterMgr.MessageFilter.Filtering);
                });
            }

            if (filterDlg != null)
            {
                filterDlg.FormClosed += this.FilterFormClosed;
                // Shown modeless; FilterFormClosed applies the result and disposes the dialog.
                filterDlg.Show();
            }
        }

        /// <summary>
        /// Only OK applies. Set_FilterStatus stores the choice first, so the Tag action then reads
        /// the new Filtering state for the column mark, and Reload_ListView filters again. Any
        /// other result just disposes the dialog.
        /// </summary>
        private void FilterFormClosed(object sender, FormClosedEventArgs e)
        {
            FilterBaseDialog dlg = (FilterBaseDialog)sender;
            if (dlg.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                Action act = dlg.Tag as Action;
                dlg.Set_FilterStatus();
                if (act != null) act.Invoke();
                Reload_ListView();
            }

            dlg.Dispose();
        }

        #endregion

        #region 履歴

        /// <summary>
        /// Rebuilds the history submenu from the saved history. Each item keeps its FilePath in Tag
        /// for historyItem_Click, and the submenu is disabled when it has no items.
        /// </summary>
        private void Set_HistoryMenu()
        {
            historyToolStripMenuItem.DropDownItems.Clear();
            historyToolStripMenuItem.Enabled = false;

            foreach (LogFileInfo info in _appSettings.FileHistory)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = info.Name;
                item.Tag = info.FilePath;
                item.ToolTipText = info.FilePath;
                item.Click += new EventHandler(historyItem_Click);
                historyToolStripMenuItem.DropDownItems.Add(item);
            }
            if (historyToolStripMenuItem.DropDownItems.Count > 0)
            {
                historyToolStripMenuItem.Enabled = true;
            }
        }


        /// <summary>
        /// Removes the path from the saved settings and its menu item, then rebuilds the whole menu
        /// from the settings.
        /// </summary>
        private void Remove_History(LogFileInfo info)
        {
            _appSettings.Remove_FileHistory(info.FilePath);

            for (int i = historyToolStripMenuItem.DropDownItems.Count - 1; i >= 0; i--)
            {
                ToolStripItem item = historyToolStripMenuItem.DropDownItems[i];
                if (item.Tag != null &&
                    String.Compare((string)item.Tag, info.FilePath) == 0)
                {
                    historyToolStripMenuItem.DropDownItems.RemoveAt(i);
                    break;
                }
            }
            Set_HistoryMenu();

        }

        /// <summary>
        /// Looks the clicked path up in the saved history, loads that entry the same way Open does
        /// and on success adds it to the tree's file group. A missing or invalid file asks whether
        /// to drop it from the history; Result.Error shows a failure message.
        /// </summary>
        private void historyItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if (item.Tag == null) { return; }
            string filePath = item.Tag.ToString();

            var matches = _appSettings.FileHistory.Where(history => String.Compare(filePath, history.FilePath) == 0);
            if (matches.Any())
            {
                LogFileInfo info = matches.First();

                Result result = Result.Complete;

                Action act = () =>
                {
                    result = Set_CurrentLogFile(info, false);
                };

                if (IsNeedReloadFile(info))
                {
                    new Dialog_DetailSearch_Progress(act, this)
                    {
                        Owner = this,
                        StartPosition = FormStartPosition.CenterParent
                    }.ShowDialog();
                }
                else
                {
                    act.Invoke();
                }

                if (result == Result.Complete)
                {
                    Add_HistoryFileList(info);
                    Set_TreeViewItem();
                }
                else if (result == Result.FileNotExists || (result == Result.InvalidFile))
                {
                    String msg = "";
                    if (result == Result.FileNotExists)
                    {
                        msg = String.Format(Resources.Msg_FileNotExists_History, info.FilePath);
                    }
                    else
                    {
                        msg = String.Format(Resources.Msg_InvaildFile_History, info.FilePath);
                    }
                    
                    if (MessageBox.Show(msg,
                        Resources.ApplicationName,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Error) == DialogResult.Yes)
                    {
                        Remove_History(info);
                    }
                }
                else if (result == Result.Error)
                {
                    MessageBox.Show(String.Format(Resources.Msg_ReadFileFailed, info.FilePath),
                        Resources.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }
        #endregion 

        #region StatusBar

        /// <summary>
        /// Blank when the origin's Date is null or empty, as for the empty collection set by
        /// Select_CurrentNode. Otherwise it shows the total, or while filters are active the total
        /// and the filtered count, for example 120 loaded and 30 shown.
        /// </summary>
        private void Set_StatusLabel()
        {
            if (string.IsNullOrEmpty(this._currentLogList_Origin.LogFile.Date))
            {
                this.statusLabel.Text = "";
            }
            else if (!this._currentFilterMgr.Filtering)
            {
                this.statusLabel.Text = String.Format(Resources.StatusBar_Text_Default,
                                                       this._currentLogList_Origin.LogInfoList.Count);

            }
            else
            {
                this.statusLabel.Text = String.Format(Resources.StatusBar_Text_Filtering,
                                                       this._currentLogList_Origin.LogInfoList.Count,
                                                       this._currentLogList_Filtering.LogInfoList.Count);
            }
        }

        /// <summary>
        /// After a splitter drag, focus moves back to the tree so the splitter does not keep
        /// keyboard input.
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // 分割バーを文字入力域から外す
            this._TreeView.Focus();
        }


        #endregion

    }
}
