/*
 * Holds the settings and results of a detail search over a set of dated log files. The caller
 * fills FileList and sets the search conditions on InnerFilter, then calls Set_LogInfo. For each
 * file, Set_LogInfo merges the entries that LogFileManager parses from the file with the entries
 * PipeClient returns for that file. It filters them through InnerFilter and keeps a capped list in
 * LogList. InnerFilter starts with all six of its filters disabled and with every level and
 * event-type item unchecked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LogViewer.Filter;

namespace LogViewer.Log
{
    public class DetailSearchLog
    {
        /// <summary>
        /// 検索に使うかフラグ
        /// </summary>
        public bool Used;
        /// <summary>
        /// 日付検索の有効フラグ
        /// </summary>
        public bool Checked_Date;
        /// <summary>
        /// ファイル検索の有効フラグ
        /// </summary>
        public bool Checked_File;
        /// <summary>
        /// ファイル検索情報
        /// </summary>
        public LogFileInfo FileInfo;

        /// <summary>
        /// 詳細検索リストを保持する
        /// </summary>
        public List<LogInfo> LogList;
        /// <summary>
        /// 期間の全ファイルを保持する
        /// </summary>
        public List<LogFileInfo> FileList;
        /// <summary>
        /// 内部保持している期間でフィルタをする
        /// </summary>
        public FilterManager InnerFilter;

        /// <summary>
        /// LogList stays null until Set_LogInfo has run once.
        /// </summary>
        public DetailSearchLog()
        {
            Used = false;
            Checked_Date = false;
            Checked_File = false;
            FileList = new List<LogFileInfo>();
            FileInfo = new LogFileInfo();
            InnerFilter = new FilterManager();
            //詳細検索では、検索条件と個々に設定する
            InnerFilter.LevelFilter.CheckStateChange_AllItem(false);
            InnerFilter.EventTypeFilter.CheckStateChange_AllItem(false);
            //フィルタを無効に
            FilterDisable();
        }
        /// <summary>
        /// フィルタを無効化する
        /// </summary>
        private void FilterDisable()
        {
            InnerFilter.LevelFilter.Enabled = false;
            InnerFilter.TimeStampFilter.Enabled = false;
            InnerFilter.EventTypeFilter.Enabled = false;
            InnerFilter.ModelFilter.Enabled = false;
            InnerFilter.EthernetAddressFilter.Enabled = false;
            InnerFilter.HostNameFilter.Enabled = false;
        }

        /// <summary>
        /// バッファ量だけ、検索詳細リストに設定する。
        /// </summary>
        public void Set_LogInfo(int maxCount, ref int totalCount, ref int foundCount)
        {
            // Both counts are reset here. totalCount ends as the number of filtered matches across
            // all files in FileList, while foundCount is how many of them were kept, never more
            // than maxCount.
            LogFileManager logMgr = new LogFileManager();
            List<LogInfo> retList = new List<LogInfo>();

            foundCount = 0;
            totalCount = 0;

            //該当ファイルすべてループ
            foreach (var fileInfo in FileList)
            {
                //ログリストにより検索フィルタをかける
                List<LogInfo> logList = new List<LogInfo>();
                List<LogInfo> filteredList = null;

                //ファイルからフィルタをかける
                var fileLogs = logMgr.Analyze_LogData(fileInfo);
                if (fileLogs != null)
                {
                    logList.AddRange(fileLogs);
                }

                //pipeから取得したデータにフィルタをかける
                var pipe = new PipeClient();
                // The pipe entries for a file are appended after that file's own entries. A null
                // from either source counts as no entries, so the file still takes part in the
                // search.
                var pipeLogs = pipe.GetDataOfDate(fileInfo);
                if (pipeLogs != null)
                {
                    logList.AddRange(pipeLogs);
                }

                filteredList = InnerFilter.Filtering_Log_ToDetailSearch(logList);

                //検索したカウント、かかったかウント、両方とも保存
                totalCount += filteredList.Count;
                //検索した量がバッファ量に到達していたらループを終わる
                if (retList.Count < maxCount)
                {
                    // Once retList has reached maxCount, later files are still read and filtered
                    // so that totalCount stays complete, but their entries are dropped.
                    retList.AddRange(filteredList);
                    if (retList.Count > maxCount)
                    {
                        // Trimming happens only when the cap is passed. With maxCount 100, a first
                        // file giving 60 matches and a second giving 70 make 130; these are sorted
                        // newest first and the 30 oldest are cut. A list that stays under the cap
                        // keeps file order, unsorted.
                        retList = retList.OrderByDescending((item) =>
                        {
                            return item.TimeStamp;
                        })
                        .ToList()
                        .GetRange(0, maxCount);
                    }
                }
            }
            //今回の検索結果を保存しておく
            LogList = retList;
            foundCount = LogList.Count;
            //ファイル情報を設定する
            FileInfo.Name = Properties.Resources.SearchResult;
        }
    }
}
