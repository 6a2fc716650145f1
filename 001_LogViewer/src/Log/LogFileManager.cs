/*
 * Lists log files in a folder, checks their headers and parses their binary records into LogInfo
 * entries. Get_LogFileList keeps a file only if its name is the prefix plus an eight-character
 * part that parses as a date plus the resource extension, and Check_FileHeader accepts it.
 * Analyze_LogData reopens a file, skips the 16-byte header and picks Analyze_AmelData or
 * Analyze_AmelxData from the two magic bytes. Both read records until a field read returns no
 * bytes. For firmware syslog events in the extended layout, ParseContentAsSyslog splits the
 * message text into syslog fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace LogViewer.Log
{
    /// <summary>
    /// AMC Syslog Serverで作成するログファイルを管理するクラス
    /// </summary>
    public class LogFileManager
    {
        /// <summary>ログファイルのヘッダーサイズ</summary>
        public const int HEADER_SIZE    = 16;
        /// <summary>ログファイルの中身サイズ</summary>
        public const int DATA_SIZE      = 48;
        /// <summary>ログファイルのマジックナンバーのサイズ</summary>
        public const int MAGIC_NUM_LEN  = 2;
        /// <summary>ログファイルのホストIDのサイズ</summary>
        public const int HOST_ID_LEN    = 6;
        /// <summary>ログファイルの作成年のサイズ</summary>
        public const int CREATE_DATA_Y_LEN = 2;
        /// <summary>ログファイルの作成月のサイズ</summary>
        public const int CREATE_DATA_M_LEN = 1;
        /// <summary>ログファイルの作成日のサイズ</summary>
        public const int CREATE_DATA_D_LEN = 1;
        /// <summary>ログファイルのデータカウントのサイズ</summary>
        public const int DATA_COUNT_LEN = 4;

        /// <summary>ログファイルの日時サイズ</summary>
        public const int DATETIME_LEN   = 8;
        /// <summary>ログファイルのレベルサイズ</summary>
        public const int LEVEL_LEN      = 1;
        /// <summary>ログファイルのイベントサイズ</summary>
        public const int EVENT_LEN      = 1;
        /// <summary>ログファイルのイーサマックアドレスのサイズ</summary>
        public const int ETHERNET_LEN   = 6;
        /// <summary>ログファイルのホスト名のサイズ</summary>
        public const int HOSTNAME_LEN   = 65;
        /// <summary>ログファイルのマシン名のサイズ</summary>
        public const int MACHINENAME_LEN = 65;
        /// <summary>ログファイルのメッセージ用サイズ</summary>
        public const int CONTENT_LEN     = 1024;
        /// <summary>ランダムアクセス時用のファイルサイズ</summary>
        public const int LOGSIZE_LEN     = 2;

        public const int ERROR_SHARING_VIOLATION    = 0x20;
        public const int ERROR_LOCK_VIOLATION       = 0x21;

        /// <summary>ログファイルの先頭につくもの</summary>
        private const string LOG_FILE_NAME_HEAD = "amcevt_";
        /// <summary>ログファイルの拡張子</summary>
        private string LOG_FILE_NAME_EXTENSION = Properties.Resources.LogFile_Extension;

        public LogFileManager()
        {
        }

        /// <summary>
        /// ログファイルのリストを成果
        /// </summary>
        /// <param name="folderPath">条件を指定したフォルダパス</param>
        /// <returns></returns>
        public List<LogFileInfo> Get_LogFileList(string folderPath)
        {
            // A missing folder yields an empty list, not null.
            List<LogFileInfo> logFiles = new List<LogFileInfo>();

            //フォルダが無い場合は、returns
            if (!Directory.Exists(folderPath))
            {
                return logFiles;
            }

            //フォルダからファイルを取得
            foreach (string filePath in Directory.GetFiles(folderPath, "*"))
            {
                // A fresh LogFileInfo is made for every directory entry, and rejected ones are
                // discarded.
                LogFileInfo logFile = new LogFileInfo();

                // ファイル名条件と一致するか
                string filename = Path.GetFileName(filePath);
                // The prefix test is case-sensitive, as is the extension comparison below.
                if (!filename.StartsWith(LOG_FILE_NAME_HEAD))
                {
                    DebugLog.Output("ChkFileName : Invalid file name header {0}", filename);
                    continue;
                }

                // ログファイルの拡張子と一致するか
                if (string.Compare(Path.GetExtension(filePath), LOG_FILE_NAME_EXTENSION) != 0)
                {
                    DebugLog.Output("ChkFileName : Invalid file extension {0}", filename);
                    continue;
                }
                // For a name of the form prefix + YYYYMMDD + extension, removing the extension and
                // then the prefix leaves YYYYMMDD.
                string date = Path.GetFileNameWithoutExtension(filename);
                date = date.Remove(0, LOG_FILE_NAME_HEAD.Length);

                //フォーマットチェック
                logFile.Name = Check_FileNameDate(date);

                // Check_FileNameDate returns an empty string for any name part that is not eight
                // characters or not a valid date.
                if (string.IsNullOrEmpty(logFile.Name))
                {
                    DebugLog.Output("ChkFileName : Invalid file name {0}", filename);
                    continue;
                }
                logFile.FilePath = filePath;

                // ファイル先頭チェック
                if (Check_FileHeader(logFile) == Result.Complete)
                {
                    // Only files whose header check returns Complete are listed, each marked as a
                    // child of a date node. Files that give InvalidFile, FileNotExists or Error
                    // are dropped without notice.
                    logFile.Parent = ParentNode.Date;
                    logFiles.Add(logFile);
                }
            }

            // ソート
            logFiles.Sort(delegate(LogFileInfo file1, LogFileInfo file2)
            {
                // file2 is compared to file1, so paths sort descending. Because all paths share
                // the folder and prefix and end in YYYYMMDD, the newest date comes first.
                return string.Compare(file2.FilePath, file1.FilePath);
            });

            return logFiles;
        }

        /// <summary>
        /// ログファイルの名前をチェックする
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string Check_FileNameDate(string str)
        {
            // Names with any length other than eight characters are rejected before any parsing.
            if (str.Length != 8)
            {
                return "";
            }
            //YYYYMMDD.amclを
            //YYYY/MM/DDに変更する。
            str = str.Insert(str.Length - 2, "/");
            str = str.Insert(str.Length - 5, "/");

            DateTime dt = new DateTime();
            //文字列が、日付としてフォーマット出来なかったら、パスをしない
            if (!DateTime.TryParse(str, out dt))
            {
                return "";
            }
            return str;
        }

        /// <summary>
        /// ログファイルの先頭をチェックする
        /// </summary>
        /// <param name="logFileInfo"></param>
        /// <returns></returns>
        public Result Check_FileHeader(LogFileInfo logFileInfo)
        {
            // Starting from InvalidFile makes both early returns below report an invalid file.
            Result ret = Result.InvalidFile;
            FileStream stream = null;

            try
            {
                //リードのみでオープン
                stream = new FileStream(logFileInfo.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                // マジックナンバー
                byte[] magicNumber = new byte[MAGIC_NUM_LEN];
                // The buffer starts zeroed, so a file shorter than two bytes leaves zeros, and
                // these fail the magic check.
                ReadBinary(stream, magicNumber, MAGIC_NUM_LEN);
                // マジックナンバを確認する
                if (!IsValidMagicNumber(magicNumber))
                {
                    DebugLog.Output("ChkFileHeader : Invalid magic number {0}", logFileInfo.Name);
                    return ret;
                }
                //ホストIDは使用しない、スキップする
                stream.Seek(HOST_ID_LEN, SeekOrigin.Current);
                //作成日、年（2byte）
                byte[] create_year = new byte[CREATE_DATA_Y_LEN];
                ReadBinary(stream, create_year, CREATE_DATA_Y_LEN);
                //2Byteのエンディアン変更
                Array.Reverse(create_year);
                //作成日、月（1byte） * マジックナンバーチェックに使ったので、バイト配列変える必要無し
                byte[] create_month = new byte[CREATE_DATA_M_LEN];
                ReadBinary(stream, create_month, CREATE_DATA_M_LEN);
                byte[] create_day = new byte[CREATE_DATA_D_LEN];
                ReadBinary(stream, create_day, CREATE_DATA_D_LEN);
                //年月日の表示は、ファイルに記載されているのは優先する。
                logFileInfo.Date = Get_Date_String(create_year, create_month, create_day);

                // A file of exactly 16 bytes has a header but no records, so it is rejected as
                // well.
                FileInfo fInfo = new FileInfo(logFileInfo.FilePath);
                if (fInfo.Length <= HEADER_SIZE)
                {
                    DebugLog.Output("ChkFileHeader : File size is too small", logFileInfo.Name);
                    return ret;
                }
                ret = Result.Complete;
            }
            catch (FileNotFoundException e)
            {
                DebugLog.Output(e.Message);
                // A file removed between listing and opening is reported as FileNotExists; any
                // other failure, such as an access error, becomes Error.
                ret = Result.FileNotExists;
            }
            catch (Exception e)
            {
                DebugLog.Output(e.Message);
                ret = Result.Error;
            }
            finally
            {
                // The finally block also runs on the early returns above, so the stream is closed
                // on every path.
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// 年月日の表示をまとめる
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        private string Get_Date_String(byte[] year, byte[] month, byte[] day)
        {
            // Each part is zero-padded into YYYYMMDD with no separators. For example, year 2000,
            // month 1 and day 5 give "20000105", unlike the slash form used in Name.
            StringBuilder date = new StringBuilder();

            Int16 y = BitConverter.ToInt16(year, 0);
            Int16 M = month[0];
            Int16 d = day[0];

            date.Append(y.ToString().PadLeft(4, '0'));
            date.Append(M.ToString().PadLeft(2, '0'));
            date.Append(d.ToString().PadLeft(2, '0'));
            return date.ToString();
        }

        /// <summary>
        /// ログファイルからAMEL規格のログを成果する
        /// </summary>
        /// <param name="logFileInfo">ファイル情報</param>
        /// <param name="fileStream">ファイルストリーム</param>
        /// <param name="infoList">ログ情報を詰めている</param>
        private void Analyze_AmelData(LogFileInfo logFileInfo, FileStream fileStream, List<LogInfo> infoList)
        {
            // Host and machine names are decoded as Shift_JIS. Each record is timestamp 8, level
            // 1, event 1, MAC 6, then two text fields of up to 65 bytes each, ended by NUL.
            Encoding enc = Encoding.GetEncoding("Shift_JIS");

            try
            {
                // 残りファイルサイズが0になるまでループ
                while (true)
                {
                    // 日時
                    byte[] bin_timestamp = new byte[DATETIME_LEN];
                    // A record is added only after all its fields have been read. If any field
                    // read returns zero bytes, the loop ends and that partial record is dropped.
                    if (!ReadBinary(fileStream, bin_timestamp, DATETIME_LEN))
                    {
                        break;
                    }
                    // The big-endian 8-byte value is reversed so that BitConverter reads it as a
                    // count of seconds from the Unix epoch.
                    Array.Reverse(bin_timestamp);
                    // レベル
                    byte[] bin_level = new byte[LEVEL_LEN];
                    if (!ReadBinary(fileStream, bin_level, LEVEL_LEN))
                    {
                        break;
                    }
                    // イベント
                    byte[] bin_event = new byte[EVENT_LEN];
                    if (!ReadBinary(fileStream, bin_event, EVENT_LEN))
                    {
                        break;
                    }
                    // イーサマック
                    byte[] bin_macAddress = new byte[ETHERNET_LEN];
                    if (!ReadBinary(fileStream, bin_macAddress, ETHERNET_LEN))
                    {
                        break;
                    }
                    // ホスト名
                    byte[] bin_hostName = new byte[HOSTNAME_LEN];
                    // ReadBinaryLine stops after a NUL, so on disk this field takes only the
                    // name's length plus one byte, or the full 65 bytes when no NUL appears first.
                    if (!ReadBinaryLine(fileStream, bin_hostName, HOSTNAME_LEN))
                    {
                        break;
                    }
                    // マシン名
                    byte[] bin_machine = new byte[MACHINENAME_LEN];
                    if (!ReadBinaryLine(fileStream, bin_machine, MACHINENAME_LEN))
                    {
                        break;
                    }

                    //ログファイル情報の保存
                    LogInfo Log = new LogInfo();
                    Log.FileName = logFileInfo.Name;

                    // The base time has an unspecified kind, and the resulting TimeStamp is not
                    // converted to local time.
                    DateTime basetime = new DateTime(1970, 1, 1, 0, 0, 0);

                    Log.EventType = (EventNumber)bin_event[0];
                    // For application start/close and email alert events, the MAC and name bytes
                    // were still read above. This keeps the stream aligned to the next record, but
                    // the bytes are replaced by the NullSetting resource.
                    if (Log.EventType == EventNumber.Application_Start
                        || Log.EventType == EventNumber.Application_Close
                        || Log.EventType == EventNumber.EmailAlert_Success
                        || Log.EventType == EventNumber.EmailAlert_Failed)
                    {
                        Log.HostName = Properties.Resources.NullSetting;
                        Log.Model = Properties.Resources.NullSetting;
                        Log.EthernetAddress = Properties.Resources.NullSetting;
                    }
                    else
                    {
                        // MacAddress
                        MacAddress mac = new MacAddress();
                        mac.ConvertFromByteArray(bin_macAddress, 0);
                        Log.EthernetAddress = mac.ToString();

                        // HostName
                        char[] trimChar = new char[1];
                        Log.HostName = enc.GetString(bin_hostName);
                        Log.HostName = Log.HostName.TrimEnd(trimChar);
                        if (Log.HostName == "")
                        {
                            Log.HostName = Properties.Resources.NullSetting;
                        }

                        // Model
                        Log.Model = enc.GetString(bin_machine);
                        Log.Model = Log.Model.TrimEnd(trimChar);
                    }

                    // DateTime
                    Log.TimeStamp = basetime.AddSeconds(BitConverter.ToInt64(bin_timestamp, 0));
                    // Level
                    Log.Set_Level(bin_level[0]);
                    // Event
                    Log.Set_EventType(bin_event[0]);

                    infoList.Add(Log);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// ログファイルからAMEL拡張規格のログを成果する
        /// </summary>
        /// <param name="logFileInfo">ファイル情報</param>
        /// <param name="fileStream">ファイルストリーム</param>
        /// <param name="infoList">ログ情報を詰めている</param>
        private void Analyze_AmelxData(LogFileInfo logFileInfo, FileStream fileStream, List<LogInfo> infoList)
        {
            // The extended record layout is a 2-byte size, timestamp 8, level 1, event 1, MAC 6,
            // host and machine names of up to 65 bytes each, and a message of up to 1024 bytes,
            // each text field ended by NUL.
            Encoding enc = Encoding.GetEncoding("Shift_JIS");

            try
            {
                // 残りファイルサイズが0になるまでループ
                while (true)
                {
                    // データサイズ
                    byte[] bin_datasize = new byte[LOGSIZE_LEN];
                    if (!ReadBinary(fileStream, bin_datasize, LOGSIZE_LEN))
                    {
                        break;
                    }
                    // The size field is stored big-endian like the other numeric fields.
                    Array.Reverse(bin_datasize);

                    // Unixtime
                    byte[] bin_unixtime = new byte[DATETIME_LEN];
                    if (!ReadBinary(fileStream, bin_unixtime, DATETIME_LEN))
                    {
                        break;
                    }
                    Array.Reverse(bin_unixtime);

                    // レベル
                    byte[] bin_level = new byte[LEVEL_LEN];
                    if (!ReadBinary(fileStream, bin_level, LEVEL_LEN))
                    {
                        break;
                    }
                    // イベント
                    byte[] bin_event = new byte[EVENT_LEN];
                    if (!ReadBinary(fileStream, bin_event, EVENT_LEN))
                    {
                        break;
                    }
                    // イーサマック
                    byte[] bin_macAddress = new byte[ETHERNET_LEN];
                    if (!ReadBinary(fileStream, bin_macAddress, ETHERNET_LEN))
                    {
                        break;
                    }
                    // ホスト名
                    byte[] bin_hostName = new byte[HOSTNAME_LEN];
                    if (!ReadBinaryLine(fileStream, bin_hostName, HOSTNAME_LEN))
                    {
                        break;
                    }
                    // マシン名
                    byte[] bin_machine = new byte[MACHINENAME_LEN];
                    if (!ReadBinaryLine(fileStream, bin_machine, MACHINENAME_LEN))
                    {
                        break;
                    }

                    // メッセージ
                    byte[] bin_message = new byte[CONTENT_LEN];
                    // The message is read for every record, even those whose text is not parsed,
                    // so the stream reaches the next record.
                    if (!ReadBinaryLine(fileStream, bin_message, CONTENT_LEN))
                    {
                        break;
                    }

                    //ログファイル情報の保存
                    LogInfo Log = new LogInfo();
                    Log.FileName = logFileInfo.Name;

                    DateTime basetime = new DateTime(1970, 1, 1, 0, 0, 0);

                    Log.EventType = (EventNumber)bin_event[0];
                    if (Log.EventType == EventNumber.Application_Start
                        || Log.EventType == EventNumber.Application_Close
                        || Log.EventType == EventNumber.EmailAlert_Success
                        || Log.EventType == EventNumber.EmailAlert_Failed)
                    {
                        Log.HostName = Properties.Resources.NullSetting;
                        Log.Model = Properties.Resources.NullSetting;
                        Log.EthernetAddress = Properties.Resources.NullSetting;
                    }
                    else
                    {
                        // MacAddress
                        MacAddress mac = new MacAddress();
                        mac.ConvertFromByteArray(bin_macAddress, 0);
                        Log.EthernetAddress = mac.ToString();

                        // HostName
                        char[] trimChar = new char[1];
                        Log.HostName = enc.GetString(bin_hostName);
                        Log.HostName = Log.HostName.TrimEnd(trimChar);
                        if (Log.HostName == "")
                        {
                            Log.HostName = Properties.Resources.NullSetting;
                        }

                        // Model
                        Log.Model = enc.GetString(bin_machine);
                        Log.Model = Log.Model.TrimEnd(trimChar);
                        
                        // Only firmware syslog events have their message parsed. A successful
                        // parse replaces the HostName taken from the header with the host named in
                        // the syslog text.
                        if (EventNumber.FirmwareSyslog == Log.EventType)
                        {
                            //Logge.Contentに設定されるメッセージはKSZ9877インタフェースモジュールが出力しました。
                            //そのため、パースに失敗してもExceptionにはなりませんので、除外処理は不要です。
                            string message = System.Text.Encoding.ASCII.GetString(bin_message);
                            ParseContentAsSyslog(Log, message);
                        }
                        else
                        {
                            Log.Content = string.Empty;
                        }
                    }

                    // DateTime
                    try
                    {
                        // Here a bad timestamp is caught, unlike in Analyze_AmelData. Parsing
                        // continues, and the record is still added without its TimeStamp being
                        // assigned.
                        Log.TimeStamp = basetime.AddSeconds(BitConverter.ToInt64(bin_unixtime, 0));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("test", e.Message);
                    }
                    // Level
                    Log.Set_Level(bin_level[0]);
                    // Event
                    Log.Set_EventType(bin_event[0]);

                    infoList.Add(Log);
                }
            }
            catch (Exception e)
            {
                // The exception is rethrown after logging, so Analyze_LogData turns it into a null
                // result for the whole file.
                Console.WriteLine("current {0}", infoList.Count);
                LogInfo info = infoList.Last();
                Console.WriteLine("{0}", info.TimeStamp.ToString());
                throw e;
            }
        }

        /// <summary>
        /// ログファイルの中身リストを成果
        /// </summary>
        /// <param name="logFileInfo"></param>
        /// <returns></returns>
        public List<LogInfo> Analyze_LogData(LogFileInfo logFileInfo)
        {
            // The result is null on any failure (open error, unsupported magic, parse exception).
            // Otherwise it is a list, which may be empty. DetailSearchLog treats a null result as
            // no entries.
            List<LogInfo> infoList = new List<LogInfo>();
            FileStream fileStream = null;
            
            DebugLog.Output("Analyze : \"{0}\"", logFileInfo.FilePath);

            try
            {
                //リードのみでオープン
                fileStream = new FileStream(logFileInfo.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                // マジックナンバー
                byte[] magicNumber = new byte[MAGIC_NUM_LEN];
                ReadBinary(fileStream, magicNumber, MAGIC_NUM_LEN);

                // ヘッダー読み込み完了
                fileStream.Seek(HEADER_SIZE, SeekOrigin.Begin);

                // The magic bytes 'a','l' are always accepted, but 'a','m' only when
                // Program.IsEmodel is set. This is the same rule as in IsValidMagicNumber, so
                // parsing accepts the same files as listing.
                if (magicNumber[0] == 'a' && magicNumber[1] == 'l')
                {
                    //既存の規格で解析する
                    Analyze_AmelData(logFileInfo, fileStream, infoList);
                }
                else if (Program.IsEmodel 
                    && magicNumber[0] == 'a' && magicNumber[1] == 'm')
                {
                    //拡張の規格で解析する
                    Analyze_AmelxData(logFileInfo, fileStream, infoList);
                }
                else 
                {
                    // The exception is caught just below, which makes the method log it and return
                    // null.
                    throw new Exception("Analyze : Unsupported log file");
                }
            }
            catch (Exception e)
            {
                DebugLog.Output(e.Message);
                infoList = null;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }
            }

            return infoList;
        }

        #region Private Function
        /// <summary>
        /// 指定したbyte-Arrayのlengthだけ取得する
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="buf"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private bool ReadBinary(FileStream stream, byte[] buf, long length)
        {
            // The method returns false only when zero bytes are read, which happens at end of
            // file. A read of fewer than length bytes still returns true, and the rest of buf
            // keeps its prior contents.
            if (stream.Read(buf, 0, (int)length) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定したbyte-Arrayに　指定したByte量を取得するか、
        /// NULLデータまで直接読み込む
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="buf"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private bool ReadBinaryLine(FileStream stream, byte[] buf, long length)
        {
            // Bytes are read one at a time, so nothing past the terminator is consumed. For
            // example, "ab\0" with length 65 stores a, b, 0 and uses 3 bytes. A 65-byte field with
            // no NUL uses exactly 65 bytes, and the next field starts right after it.
            int count = 0;
            while (count < length)
            {
                byte[] tmp = new byte[1];
                int size = stream.Read(tmp, 0, 1);
                if (size == 0)
                {
                    return false;
                }
                buf[count] = tmp[0];
                count += size;
                // NULLが来たら、最後のコードであるので、これで終了する。
                if (tmp[0] == 0)
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// magicNumberを確認する
        /// </summary>
        /// <param name="magicNumber"></param>
        /// <returns></returns>
        private bool IsValidMagicNumber(byte[] magicNumber)
        {
            // Checks the two bytes read from the header for 'a','l', or for 'a','m' when
            // Program.IsEmodel is set.
            bool isValid = false;

            if (magicNumber[0] == 'a' && magicNumber[1] == 'l')
            {
                isValid = true;
            }
            else if (Program.IsEmodel 
                && magicNumber[0] == 'a' && magicNumber[1] == 'm')
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// The text is walked left to right with head and next, cutting each field at the next
        /// space. Any text before the first '&lt;' is ignored. The fields set on info are Pri,
        /// SyslogDate, HostName, Tag and Content.
        /// </summary>
        private bool ParseContentAsSyslog(LogInfo info, string contentString)
        {
            // "<PRI>Date Time HOST TAG: MESSAGE"
            // ex. "<134>Jan 24 16:10:45 ip8->57FW dcctrld: DCC Receiving..."
            bool isParsed = false;
            char[] trimChar = new char[1];
            int head = 0;
            int next = 0;
            // "<"
            head = contentString.IndexOf('<');
            if (-1 != head)
            {
                // ">"
                next = contentString.IndexOf('>', head);
                if (-1 != next)
                {
                    // PRI
                    head = head+1;
                    // A PRI that is not a number in the ushort range, such as "<x>", is stored as
                    // 0, and parsing goes on.
                    if (!ushort.TryParse(contentString.Substring(head, next - head), out info.Pri))
                    {
                        info.Pri = 0;
                    }

                    // Date
                    head = next + 1;
                    next = contentString.IndexOf(' ', head);
                    if (-1 != next)
                    {
                        // Month(e.g string: Jan)
                        var month = contentString.Substring(head, next - head).TrimEnd(trimChar);

                        // Day(e.g string: 24, or " 6" padded with a second space)
                        head = next + 1;
                        next = contentString.IndexOf(' ', head);
                        // A day padded to two characters leaves two spaces after the month. In
                        // "Mar  5 ..." the first search finds the pad space at head itself, so the
                        // search starts again one place later, and the day becomes " 5". The
                        // leading space is kept because TrimEnd removes only NULs.
                        if (next == head) next = contentString.IndexOf(' ', head + 1);
                        if (-1 != next)
                        {
                            var day = contentString.Substring(head, next - head).TrimEnd(trimChar);

                            // Time("16:10:45")
                            head = next + 1;
                            next = contentString.IndexOf(' ', head);
                            if (-1 != next)
                            {
                                var time = contentString.Substring(head, next - head).TrimEnd(trimChar);

                                info.SyslogDate = string.Format("{0} {1} {2}", month, day, time);

                                // hostName("ip8->57FW")
                                head = next + 1;
                                next = contentString.IndexOf(' ', head);
                                if (-1 != next)
                                {
                                    info.HostName = contentString.Substring(head, next - head).TrimEnd(trimChar);

                                    // tag("dcctrld:")
                                    head = next + 1;
                                    next = contentString.IndexOf(' ', head);
                                    if (-1 != next)
                                    {
                                        // The tag keeps its trailing colon, for example "app:".
                                        info.Tag = contentString.Substring(head, next - head).TrimEnd(trimChar);

                                        // msg("DCC Receiving...")
                                        head = next + 1;
                                        if (head <= contentString.Length)
                                        {
                                            // The rest of the string is the message, and TrimEnd
                                            // removes the NUL padding from the 1024-byte buffer.
                                            info.Content = contentString.Substring(head, contentString.Length - head).TrimEnd(trimChar);
                                            isParsed = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // After a failed parse, fields set before the failure keep their values, such as a
            // SyslogDate found before a missing host. The HostName from the header also survives,
            // and only null or empty fields are set to String.Empty.
            if (!isParsed)
            {
                if (string.IsNullOrEmpty(info.SyslogDate))
                {
                    info.SyslogDate = String.Empty;
                }
                if (string.IsNullOrEmpty(info.HostName))
                {
                    info.HostName = String.Empty;
                }
                if (string.IsNullOrEmpty(info.Tag))
                {
                    info.Tag = String.Empty;
                }
                if (string.IsNullOrEmpty(info.Content))
                {
                    info.Content = String.Empty;
                }
            }
            return isParsed;
        }
	    #endregion
    }
}
