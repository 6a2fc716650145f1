/*
 * Holds the data that is serialized for the viewer's windows and recent files. WindowSettings
 * keeps the size and location of the main and search windows, the tree view width, and one
 * ColumnsWidth per list, with one width per column. ApplicationSettings keeps a list of opened log
 * files, newest first, capped at five entries. Check_MyMember replaces null column-width objects,
 * so calling it after loading a stored WindowSettings lets callers read both widths without null
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;

namespace LogViewer
{
    /// <summary>
    /// 画面の情報を格納するクラス
    /// </summary>
    [Serializable]
    public class WindowSettings
    {
        // window は first を True とし、終了時の window の大きさを用いて、小さい場合に大きくサイズを変更する必要があるため.
        public bool MainWindowFirst = true;
        public int TreeViewWidth = 0;
        public Size MainWindowSize;
        public Point MainWindowLocation;
        public ColumnsWidth MainListColumnWidth;

        public bool SearchWindowFirst = true;
        public Size SearchWindowSize;
        public Point SearchWindowLocation;
        public ColumnsWidth SearchListColumnWidth;

        public WindowSettings()
        {
            // The constructor runs after the field initializer, so a new instance starts with a
            // tree view width of 145, not 0.
            TreeViewWidth = 145;
            MainWindowSize = new Size(930, 520);
            MainWindowLocation = new Point(0, 0);
            MainListColumnWidth = new ColumnsWidth();

            SearchWindowSize = new Size(850, 530);
            SearchWindowLocation = new Point(0, 0);
            SearchListColumnWidth = new ColumnsWidth();
        }

        public void Check_MyMember()
        {
            // size情報はnullは返ってこないはず,(型がそもそもSizeのため) サイズ情報が
            // 問題となる場合はクラスを保存する場合をデバッグして調査したほうがよい
            var s = MainWindowSize;
            var l = MainWindowLocation;
            s = SearchWindowSize;
            l = SearchWindowLocation;
            // シリアライズの関係上、以下の条件を追加
            if (MainListColumnWidth == null)
            {
                // A stored object can come back with these left null. Replacing them with new
                // ColumnsWidth instances puts every column width back to -1.
                MainListColumnWidth = new ColumnsWidth();
            }
            if (SearchListColumnWidth == null)
            {
                SearchListColumnWidth = new ColumnsWidth();
            }
        }
    }

    [Serializable]
    public class ColumnsWidth
    {
        public int ColumnWidth_Path;
        public int ColumnWidth_Level;
        public int ColumnWidth_TimeStamp;
        public int ColumnWidth_EventType;
        public int ColumnWidth_HostName;
        public int ColumnWidth_EthernetAddress;
        public int ColumnWidth_Model;
        public int ColumnWidth_Message;

        public ColumnsWidth()
        {
            ColumnWidth_Path = -1;
            ColumnWidth_Level = -1;
            ColumnWidth_TimeStamp = -1;
            ColumnWidth_EventType = -1;
            ColumnWidth_Model = -1;
            ColumnWidth_EthernetAddress = -1;
            ColumnWidth_HostName = -1;
            ColumnWidth_Message = -1;

        }
    }

    /// <summary>
    /// アプリケーション設定をシリアライズするためのデータクラス
    /// </summary>
    [Serializable()]
    public class ApplicationSettings
    {
        /// <summary>
        /// Add_FileHistory enforces this cap on the length of FileHistory.
        /// </summary>
        const int HISTORY_MAX_NUM = 5;
        public List<Log.LogFileInfo> FileHistory = null;

        public ApplicationSettings()
        {
            this.FileHistory = new List<Log.LogFileInfo>();
        }

        /// <summary>
        /// ファイル履歴 の追加メソッド
        /// </summary>
        /// <param name="info"></param>
        public void Add_FileHistory(Log.LogFileInfo info)
        {
            // 同じ名前を削除し、先頭に格納する
            for (int i = this.FileHistory.Count - 1; i >= 0; i--)
            {
                // Paths are compared case-sensitively using the current culture, so a path that
                // differs only in case counts as a new file. On a match, the old entry is dropped
                // and the new info goes to the front with no trimming: history A,B,C,D,E plus C
                // becomes C,A,B,D,E, still five entries. Only the first match found from the end
                // is removed.
                if (string.Compare(this.FileHistory[i].FilePath, info.FilePath) == 0)
                {
                    this.FileHistory.RemoveAt(i);
                    this.FileHistory.Insert(0, info);
                    return;
                }
            }

            // 最大数を超える場合は末尾の履歴を削除
            if (this.FileHistory.Count >= HISTORY_MAX_NUM)
            {
                // History A,B,C,D,E plus a new F drops E, then inserts F at the front, giving
                // F,A,B,C,D.
                this.FileHistory.RemoveAt(this.FileHistory.Count - 1);
            }

            // 先頭に履歴を追加する(新規に開いたログファイル)
            this.FileHistory.Insert(0, info);
        }

        /// <summary>
        /// ファイル履歴 の削除メソッド
        /// </summary>
        /// <param name="filePath"></param>
        public void Remove_FileHistory(string filePath)
        {
            // Walking backwards keeps the indexes of unvisited entries valid after RemoveAt.
            // Unlike Add_FileHistory, the loop keeps going after a match, so every entry with that
            // path is removed.
            for (int i = this.FileHistory.Count - 1; i >= 0; i--)
            {
                if (string.Compare(this.FileHistory[i].FilePath, filePath) == 0)
                {
                    this.FileHistory.RemoveAt(i);
                }
            }
        }
    }
}
