/*
 * Holds the wire constants for the pipe protocol: a 12-byte header of a 2-byte magic id, 2-byte
 * version, 1-byte command, three bytes from offset 5 and a 4-byte data size from offset 8, plus
 * the pipe name and the command and result codes.
 */
namespace LogViewer.Log
{
    public class PipeDefinition
    {
        // HEADERサイズ
        public const ushort HEADER_MAGICID = 0x4B4E;
        public const ushort HEADER_PROTOCOLVERSION = 0x0001;
        public const int HEADER_LENGTH = 12;

        // ヘッダインデックス
        public const int HEADERINDEX_MAGICID = 0;
        public const int HEADERINDEX_VERSION = 0 + 2;
        public const int HEADERINDEX_COMMAND = 0 + 2 + 2;
        public const int HEADERINDEX_RESERVED = 0 + 2 + 2 + 1;
        public const int HEADERINDEX_DATASIZE = 0 + 2 + 2 + 1 + 3;

        // 名前付きパイプ名
        public const string SYSLOG_PIPENAME = @"garlatix\AMC Syslog Server Service";

        // コマンドID
        public enum CommandId : byte
        {
            Disconnect    = 0x00,
            GetDateList   = 0x01,
            GetSyslog     = 0x02,
            SetDebugMode  = 0xff,
            Unknown       = 0xff
        }

        // レスポンス結果
        public enum ResponseResult : byte
        {
            Failed        = 0x00,
            Success       = 0x01
        }
    }
}
