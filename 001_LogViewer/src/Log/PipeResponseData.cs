/*
 * Parses one reply buffer. Header fields are converted from network byte order, and the command
 * byte and the byte at offset 5 become the CommandId and ResponseResult. DataSize bytes after the
 * 12-byte header are copied into Data.
 */
using System;
using LogViewer.Log;
using System.Net;

namespace LogViewer.Log
{
    /// <summary>
    /// パイプレスポンスデータ
    /// </summary>
    public class PipeResponseData
    {
        /// <summary>
        /// public
        /// </summary>
        public ushort MagicId { get; private set; }
        public ushort Version { get; private set; }
        public PipeDefinition.CommandId Command { get; private set; }
        public PipeDefinition.ResponseResult Result { get; private set; }
        public uint DataSize { get; private set; }
        public byte[] Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Private
        /// </summary>
        private byte[] _data;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="buffer"></param>
        public PipeResponseData(byte[] buffer)
        {
            // ネットワークオーダー->ホストオーダー
            this.MagicId = (UInt16)(IPAddress.NetworkToHostOrder(BitConverter.ToInt16(buffer, PipeDefinition.HEADERINDEX_MAGICID)));
            this.Version = (UInt16)(IPAddress.NetworkToHostOrder(BitConverter.ToInt16(buffer, PipeDefinition.HEADERINDEX_VERSION)));

            // 列挙型
            PipeDefinition.CommandId command;
            // The byte is parsed from its decimal text; if parsing fails, the command falls back
            // to SetDebugMode.
            if (!Enum.TryParse<PipeDefinition.CommandId>(buffer[PipeDefinition.HEADERINDEX_COMMAND].ToString(), out command))
            {
                command = PipeDefinition.CommandId.SetDebugMode;
            }
            this.Command = command;

            // 列挙型
            PipeDefinition.ResponseResult result;
            // The result code is read from the byte at HEADERINDEX_RESERVED, and a value that
            // fails to parse counts as Failed.
            if (!Enum.TryParse<PipeDefinition.ResponseResult>(buffer[PipeDefinition.HEADERINDEX_RESERVED].ToString(), out result))
            {
                result = PipeDefinition.ResponseResult.Failed;
            }
            this.Result = result;

            this.DataSize = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, PipeDefinition.HEADERINDEX_DATASIZE));
            // The buffer must hold at least 12 + DataSize bytes, or the BlockCopy below throws
            // from the constructor.
            _data = new byte[DataSize];

            Buffer.BlockCopy(buffer, PipeDefinition.HEADER_LENGTH, _data, 0, (int)DataSize);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private PipeResponseData()
        {
        }
    }
}
