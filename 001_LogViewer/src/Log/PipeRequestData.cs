/*
 * Builds the bytes of one pipe request. The constructor stores the magic id and version already in
 * network byte order and takes its own copy of the payload. GetBytes then lays these out as the
 * 12-byte header followed by the payload.
 */
using LogViewer.Log;
using System;
using System.Net;

namespace LogViewer.Log
{
    /// <summary>
    /// パイプリクエストデータ
    /// </summary>
    public class PipeRequestData
    {
        /// <summary>
        /// public
        /// </summary>
        public ushort MagicId { get; private set; }
        public ushort Version { get; private set; }
        public PipeDefinition.CommandId Command { get; set; }
        public uint DataSize { get; private set; }
        public byte[] Data 
        {
            get{ return data; }
        }

        /// <summary>
        /// private
        /// </summary>
        private byte[] data;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="command"></param>
        /// <param name="srcData"></param>
        public PipeRequestData(PipeDefinition.CommandId command, byte[] srcData)
        {
            // ホストオーダー->ネットワークオーダー
            this.MagicId = (UInt16)(IPAddress.HostToNetworkOrder((short)PipeDefinition.HEADER_MAGICID));
            this.Version = (UInt16)(IPAddress.HostToNetworkOrder((short)PipeDefinition.HEADER_PROTOCOLVERSION));

            this.Command = command;

            // A null payload gives DataSize 0 and no data, so GetBytes sends a header only.
            if (null != srcData)
            {
                // The payload is copied, so later changes to the caller's array do not affect the
                // request.
                this.DataSize = (uint)srcData.Length;
                this.data = new byte[DataSize];
                Buffer.BlockCopy(srcData, 0, data, 0, (int)DataSize);
            }
            else
            {
                this.DataSize = 0;
                this.data = null;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private PipeRequestData()
        {
        }

        /// <summary>
        /// 送信データ取得
        /// </summary>
        public byte[] GetBytes()
        {
            // ヘッダサイズ+データサイズ
            byte[] reqData = new byte[PipeDefinition.HEADER_LENGTH + DataSize];

            // クリア
            Array.Clear(reqData, 0, reqData.Length);

            // MagicId
            Buffer.BlockCopy(BitConverter.GetBytes(MagicId), 0, reqData, PipeDefinition.HEADERINDEX_MAGICID, 2);

            // Version
            Buffer.BlockCopy(BitConverter.GetBytes(Version), 0, reqData, PipeDefinition.HEADERINDEX_VERSION, 2);

            // Command
            reqData[PipeDefinition.HEADERINDEX_COMMAND] = (byte)(Command);

            // DataSize
            Buffer.BlockCopy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)DataSize)), 0, reqData, PipeDefinition.HEADERINDEX_DATASIZE, 4);

            // Data
            if ((DataSize > 0)&&(Data != null))
            {
                // The payload goes right after the header at offset 12, and the command sits at
                // byte 4. MagicId and Version were swapped in the constructor and DataSize is
                // swapped in GetBytes, so each is written in network order. Bytes 5 to 7 stay
                // zero.
                Buffer.BlockCopy(Data, 0, reqData, PipeDefinition.HEADER_LENGTH, (int)DataSize);
            }

            return reqData;
        }
    }
}
