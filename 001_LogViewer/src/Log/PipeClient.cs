/*
 * Talks to a service over a named pipe through PipeCommunicator and turns its binary replies into
 * LogFileInfo and LogInfo objects. GetDateList asks for the available days and decodes each 4-byte
 * entry. GetDataOfDate builds a filter request for one day and, inside one PipeTransform delegate,
 * pages through GetSyslog replies until a page comes back short, parsing each with
 * AnalyzeSyslogData. SetLogMode sends a one-byte switch. Multi-byte numbers on the wire are
 * big-endian and are reversed around BitConverter calls, and failed pipe exchanges are reported as
 * null or false.
 */
using System;
using System.Collections.Generic;

namespace LogViewer.Log
{
    class PipeClient
    {
        /// <summary>
        /// メンバ定義
        /// </summary>
        PipeCommunicator _pipeCommunicator;

        /// <summary>
        /// Page size for syslog requests: it is sent as GetLimit and also decides whether another
        /// page is requested.
        /// </summary>
        private const int MAX_SELECT_RECORD = 100000;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PipeClient()
        {
            _pipeCommunicator = new PipeCommunicator();
        }

        /// <summary>
        /// Null区切りの文字コード取得
        /// </summary>
        /// <param name="startIndex"></param>
        private int GetNullIndex(byte[] data, int startIndex)
        {
            // Returns the position of the first zero byte at or after startIndex, or 0 when there
            // is none. Callers count the terminator in the field length (nullIndex - index + 1)
            // and trim it after decoding. Because parsing starts past offset 4, a 0 result makes
            // that length negative, the allocation throws, and AnalyzeSyslogData's catch turns the
            // throw into null.
            int index = 0;
            bool find = false;

            for (index = startIndex; index < data.Length; index++)
            {
                if (data[index] == '\0')
                {
                    find = true;
                    break;
                }
            }

            if (find == false)
            {
                index = 0;
            }

            return index;
        }

        /// <summary>
        /// 日付一覧取得
        /// </summary>
        /// <returns></returns>
        public List<LogFileInfo> GetDateList()
        {
            List<LogFileInfo> dateList = new List<LogFileInfo>();

            PipeRequestData requestData = new PipeRequestData(PipeDefinition.CommandId.GetDateList, null);

            // パイプ通信
            PipeResponseData responseData = _pipeCommunicator.PipeTransform(requestData);
            // A failed exchange gives null, whereas an empty reply gives an empty list.
            if (responseData == null)
            {
                return null;
            }

            // レスポンスデータ解析
            for (int index = 0; index < responseData.DataSize; index += sizeof(Int32))
            {
                // Each 4-byte entry is a big-endian year followed by a month byte and a day byte.
                // The year bytes are reversed for BitConverter, and the three parts are printed
                // zero-padded into an 8-character YYYYMMDD Date.
                LogFileInfo dateObj = new LogFileInfo();
                byte[] resDataDate = new byte[sizeof(uint)];
                Array.Copy(responseData.Data, index, resDataDate, 0, sizeof(uint));
                byte[] resDataYear = new byte[2];
                Array.Copy(resDataDate, 0, resDataYear, 0, 2);
                Array.Reverse(resDataYear);
                byte resDataMonth = resDataDate[2];
                byte resDataDay = resDataDate[3];
                dateObj.Date = string.Format("{0:d2}{1:d2}{2:d2}", BitConverter.ToUInt16(resDataYear, 0), resDataMonth, resDataDay);
                dateObj.HasSyslog = true;
                // Listed in the tree's date group, so Refresh reselects it like a file's date.
                dateObj.Parent = ParentNode.Date;

                // Name生成
                dateObj.Name = dateObj.Date;
                // Inserting a slash before the last two characters and then before the month turns
                // YYYYMMDD into YYYY/MM/DD. The second offset is length - 5 because the first
                // insert added a character.
                dateObj.Name = dateObj.Name.Insert(dateObj.Name.Length - 2, "/");
                dateObj.Name = dateObj.Name.Insert(dateObj.Name.Length - 5, "/");
                dateList.Add(dateObj);
            }

            return dateList;
        }

        /// <summary>
        /// Syslogデータ解析
        /// </summary>
        /// <param name="requestLogInfo"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private List<LogInfo> AnalyzeSyslogData(LogFileInfo requestLogInfo, byte[] data)
        {
            List<LogInfo> logList = new List<LogInfo>();
            
            char[] trimChar = new char[] { '\0','\r','\n' };

            // Parsing starts at offset 4, so the first four bytes of the reply data are skipped.
            // Each record is read in a fixed order: a priority byte, three zero-terminated UTF-8
            // strings, 6 bytes of host id, 6 bytes of Ethernet address, two more strings, a 4-byte
            // IP address and an 8-byte timestamp. The loop ends when index reaches the end of
            // data.
            int index = 4;

            try
            {
                // レスポンスデータ解析
               while (index < data.Length)
               {
                   LogInfo logData = new LogInfo();

                    // syslogPri
                    byte pri = data[index];
                    logData.Pri = pri;
                    // The low three bits of the syslog priority are the severity, and 0x80 is
                    // added before Set_Level; for example, pri 0x1B (27) gives 3 + 0x80 = 0x83.
                    logData.Set_Level((pri & 0x07) + 0x80);

                    // SyslogDate(STRING)
                    index++;
                    int nullIndex = GetNullIndex(data, index);
                    // The copy includes the terminator byte, which TrimEnd removes along with any
                    // trailing CR or LF.
                    byte[] resSyslogDate = new byte[nullIndex - index + 1];
                    Array.Copy(data, index, resSyslogDate, 0, resSyslogDate.Length);
                    logData.SyslogDate = System.Text.Encoding.UTF8.GetString(resSyslogDate);
                    logData.SyslogDate = logData.SyslogDate.TrimEnd(trimChar);

                    // HostName(STRING)
                    index = nullIndex + 1;
                    nullIndex = GetNullIndex(data, index);
                    byte[] resHostName = new byte[nullIndex - index + 1];
                    Array.Copy(data, index, resHostName, 0, resHostName.Length);
                    logData.HostName = System.Text.Encoding.UTF8.GetString(resHostName);
                    logData.HostName = logData.HostName.TrimEnd(trimChar);

                    // Tag(STRING)
                    index = nullIndex + 1;
                    nullIndex = GetNullIndex(data, index);
                    byte[] resTag = new byte[nullIndex - index + 1];
                    Array.Copy(data, index, resTag, 0, resTag.Length);
                    logData.Tag = System.Text.Encoding.UTF8.GetString(resTag);
                    logData.Tag = logData.Tag.TrimEnd(trimChar);

                    // HostID(BINARY)
                    index = nullIndex + 1;
                    byte[] resHostId = new byte[6];
                    Array.Copy(data, index, resHostId, 0, resHostId.Length);
                    logData.HostId = resHostId;
                    index += 6;

                    // EthernetAddress(BINARY)
                    byte[] resEthernet = new byte[6];
                    Array.Copy(data, index, resEthernet, 0, resEthernet.Length);
                    // Printed as six colon-separated, two-digit uppercase hex bytes.
                    logData.EthernetAddress = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                        resEthernet[0],resEthernet[1],resEthernet[2],resEthernet[3],resEthernet[4],resEthernet[5]);
                    index += 6;

                    // Model(STRING)
                    nullIndex = GetNullIndex(data, index);
                    byte[] resModel = new byte[nullIndex - index + 1];
                    Array.Copy(data, index, resModel, 0, resModel.Length);
                    logData.Model = System.Text.Encoding.UTF8.GetString(resModel);
                    logData.Model = logData.Model.TrimEnd(trimChar);
                    index = nullIndex + 1;

                    // Content(STRING)
                    nullIndex = GetNullIndex(data, index);
                    byte[] resContent = new byte[nullIndex - index + 1];
                    Array.Copy(data, index, resContent, 0, resContent.Length);
                    logData.Content = System.Text.Encoding.UTF8.GetString(resContent);
                    logData.Content = logData.Content.TrimEnd(trimChar);
                    index = nullIndex + 1;
                    
                    // IPAddress(UINT32)
                    byte[] resIpAddress = new byte[sizeof(UInt32)];
                    Array.Copy(data, index, resIpAddress, 0, resIpAddress.Length);
                    Array.Reverse(resIpAddress);
                    // Stored as the big-endian value turned into a host integer; no dotted form is
                    // built here.
                    logData.IpAddress = BitConverter.ToUInt32(resIpAddress, 0);
                    index += 4;

                    // TimeStamp(UINT64)
                    byte[] resTimeStamp = new byte[sizeof(UInt64)];
                    Array.Copy(data, index, resTimeStamp, 0, resTimeStamp.Length);
                    Array.Reverse(resTimeStamp);
                    UInt64 seconds = BitConverter.ToUInt64(resTimeStamp, 0);
                    // The 8-byte big-endian value counts seconds since the Unix epoch and gives a
                    // UTC DateTime.
                    logData.TimeStamp = ((new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).AddSeconds(seconds);
                    index += 8;

                    // SYSLOG
                    logData.EventType = EventNumber.FirmwareSyslog;

                    // ファイル名
                    logData.FileName = requestLogInfo.Name;

                    logList.Add(logData);
                }
            }
            catch
            {
                // Any exception while reading, such as a record cut short at the end of the data,
                // discards the whole page and returns null, which GetDataOfDate treats as an
                // error.
                return null;
            }

            return logList;
        }

        /// <summary>
        /// 指定した日付のデータ取得
        /// </summary>
        /// <param name="requestLogInfo"></param>
        /// <returns></returns>
        public List<LogInfo> GetDataOfDate(LogFileInfo requestLogInfo)
        {
            List<LogInfo> syslogDataList = new List<LogInfo>();
            // The request holds three 6-byte filter entries, each a kind byte, a length byte and
            // four value bytes. FromYear and ToYear both carry the big-endian year plus the month
            // and day of the requested Date, so the range is that single day. GetLimit carries
            // MAX_SELECT_RECORD as a big-endian Int32.
            byte[] requestData = new byte[18];
            // The delegate always returns null and the PipeTransform result is ignored, so
            // failures inside the delegate are reported through this captured flag.
            bool errorOccured = false;

            // 指定対象日付
            string strYear = requestLogInfo.Date.Substring(0, 4);
            // Date is read as YYYYMMDD; a shorter string or non-digit characters throw from
            // Substring or the parses instead of producing null.
            string strMonth = requestLogInfo.Date.Substring(4, 2);
            string strDay = requestLogInfo.Date.Substring(6, 2);

            byte[] byteYear = BitConverter.GetBytes(short.Parse(strYear));
            Array.Reverse(byteYear);

            // 1.年
            requestData[0] = (byte)SyslogDefinition.FilterKinds.FromYear;       // FromYear
            requestData[1] = 4;                                                 // Length(2bytes + '\0')
            Array.Copy(byteYear, 0, requestData, 2, 2);                         // value
            requestData[4] = Convert.ToByte(strMonth, 10);                      // FromMonth
            requestData[5] = Convert.ToByte(strDay, 10);                        // FromDay

            requestData[6] = (byte)SyslogDefinition.FilterKinds.ToYear;         // ToYear
            requestData[7] = 4;                                                 // Length(2bytes + '\0')
            Array.Copy(byteYear, 0, requestData, 8, 2);                         // value
            requestData[10] = Convert.ToByte(strMonth, 10);                     // ToMonth
            requestData[11] = Convert.ToByte(strDay, 10);                       // ToDay

            byte[] byteGetLimit = BitConverter.GetBytes(MAX_SELECT_RECORD);
            Array.Reverse(byteGetLimit);
            requestData[12] = (byte)SyslogDefinition.FilterKinds.GetLimit;      // GetLimit
            requestData[13] = 4;
            Array.Copy(byteGetLimit, 0, requestData, 14, 4);

            DebugLog.Output("Request {0} syslog", requestLogInfo.Date);

            Func<PipeHandle, PipeResponseData> act = delegate(PipeHandle handle)
            {
                byte[] req;
                List<LogInfo> subList;

                do
                {
                    // The first page sends the base 18 bytes, and later pages add a fourth
                    // GetOffset entry at bytes 18 to 23 holding the count already collected,
                    // big-endian. For example, with 250000 matching records the pages return
                    // 100000, 100000 and 50000 at offsets none, 100000 and 200000, and the loop
                    // stops after the short page.
                    if (syslogDataList.Count == 0)
                    {
                        req = new byte[requestData.Length];
                        Array.Copy(requestData, req, requestData.Length);
                    }
                    else
                    {
                        req = new byte[requestData.Length + 6];
                        Array.Copy(requestData, req, requestData.Length);
                        byte[] byteGetOffset = BitConverter.GetBytes(syslogDataList.Count);
                        Array.Reverse(byteGetOffset);
                        req[18] = (byte)SyslogDefinition.FilterKinds.GetOffset;
                        req[19] = 4;
                        Array.Copy(byteGetOffset, 0, req, 20, 4);
                    }

                    var requestPacket = new PipeRequestData(PipeDefinition.CommandId.GetSyslog, req);

                    if (handle.Write(requestPacket) == false)
                    {
                        errorOccured = true;
                        break;
                    }

                    PipeResponseData response = handle.Read();
                    if (response == null)
                    {
                        errorOccured = true;
                        break;
                    }
                    
                    Console.WriteLine("Response Length {0}", response.DataSize);

                    subList = AnalyzeSyslogData(requestLogInfo, response.Data);

                    if (subList == null)
                    {
                        errorOccured = true;
                        break;
                    }

                    Console.WriteLine("Response List {0}", subList.Count);

                    // A page of exactly MAX_SELECT_RECORD records asks for another; if that next
                    // page is empty, the loop ends with nothing added.
                    syslogDataList.AddRange(subList);

                } while (subList.Count >= MAX_SELECT_RECORD);

                return null;
            };

            _pipeCommunicator.PipeTransform(act);

            // Any write, read or parse failure drops all the pages gathered so far.
            if (errorOccured)
            {
                return null;
            }

            return syslogDataList;
        }

        /// <summary>
        /// デバッグモード設定
        /// </summary>
        /// <returns></returns>
        public bool SetLogMode(byte on)
        {
            // Sends the given byte as the whole request data with the SetDebugMode command; the
            // result is true only when a reply arrives and its Result is Success.
            byte[] reqData = new byte[1];
            reqData[0] = on;

            // リクエストデータ
            PipeRequestData requestData = new PipeRequestData(PipeDefinition.CommandId.SetDebugMode, reqData);

            // パイプ通信
            PipeResponseData responseData = _pipeCommunicator.PipeTransform(requestData);
            if (responseData == null)
            {
                return false;
            }

            // 結果を返す
            return responseData.Result == PipeDefinition.ResponseResult.Success;
        }
    }
}
