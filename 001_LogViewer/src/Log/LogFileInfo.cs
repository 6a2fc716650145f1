/*
 * Describes one log file: its path, its slash-formatted display name and the creation date read
 * from its header, plus per-view state (parent node, sort index and order, syslog flag,
 * FilterManager). Only FilePath, Name and Date are serialized.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using LogViewer.Filter;

namespace LogViewer.Log
{
    [Serializable]
    public class LogFileInfo
    {
        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath;
        /// <summary>
        /// ファイル名(日付)
        /// </summary>
        public string Name;
        /// <summary>
        /// 作成日付
        /// </summary>
        public string Date;
        /// <summary>
        /// ログファイルの中身にsyslogのパース結果を含まれいるか？
        /// </summary>
        [NonSerialized]
        public bool HasSyslog;
        /// <summary>
        /// 親ノードのタイプ
        /// </summary>
        [NonSerialized]
        public ParentNode Parent;

        /// <summary>
        /// ソート順
        /// </summary>
        [NonSerialized]
        public int SortIndex;
        /// <summary>
        /// ソート種別
        /// </summary>
        [NonSerialized]
        public SortOrder SortOrder;

        [NonSerialized]
        public FilterManager FilterMgr;

        public LogFileInfo()
        {
            FilePath = "";
            Name = "";
            Parent = ParentNode.None;
            SortIndex = -1;
            SortOrder = SortOrder.None;
            HasSyslog = false;
            FilterMgr = new FilterManager();
        }

        /// <summary>
        /// Runs before the stored fields are restored. NonSerialized fields would otherwise come
        /// back as defaults, with FilterMgr null and SortIndex 0 instead of -1. Parent is not reset
        /// here.
        /// </summary>
        [OnDeserializing]
        public void defaultDeserializing(StreamingContext sc)
        {
            SortIndex = -1;
            SortOrder = SortOrder.None;
            HasSyslog = false;
            FilterMgr = new FilterManager();
        }

    }
}
