using System;
using System.Linq;
using System.Text;
using System.IO.Pipes;

namespace LogViewer.Log
{
    /// <summary>
    /// Client side of one pipe session to the syslog service; owns no connection logic beyond
    /// connect, request/response framing and the disconnect message.
    /// </summary>
    public class PipeHandle
    {
        private NamedPipeClientStream pipe;
        private bool isConnected;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="namedPipe">handle</param>
        public PipeHandle(NamedPipeClientStream namedPipe)
        {
            isConnected = false;
            pipe = namedPipe;
        }

        private PipeHandle()
        {
        }

        /// <summary>
        /// Open pipe and connect server
        /// </summary>
        /// <param name="timeout">timeout</param>
        /// <returns>true : success, false : failed</returns>
        public bool Open(int timeout)
        {
            // Open is idempotent: once connected it returns true without calling Connect again.
            if (isConnected == false)
            {
                try
                {
                    pipe.Connect(timeout);
                    isConnected = true;
                }
                catch (Exception e)
                {
                    // A failed connect is logged and reported as false rather than thrown, so
                    // callers only check the return value.
                    DebugLog.Output("Failed to Connect to Service pipe : {0}", e.Message);
                    Console.WriteLine(e);
                }
            }
            return isConnected;
        }

        /// <summary>
        /// Disconnect
        /// </summary>
        public void Close()
        {
            if (isConnected == true)
            {
                try
                {
                    // Write Disconnect Request
                    PipeRequestData request = new PipeRequestData(PipeDefinition.CommandId.Disconnect, null);
                    // Only the 12-byte header is sent because a disconnect request is created with
                    // no data.
                    pipe.Write(request.GetBytes(), 0, PipeDefinition.HEADER_LENGTH);
                    pipe.Flush();
                }
                catch (Exception e)
                {
                    DebugLog.Output("Failed to disconnect Service pipe : {0}", e.Message);
                }
                finally
                {
                    // The stream is closed even when the disconnect message cannot be written, and
                    // isConnected is cleared afterwards either way.
                    pipe.Close();
                }
                isConnected = false;
            }
        }

        /// <summary>
        /// Write request to service and wait drain pipe.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public bool Write(PipeRequestData request)
        {
            if (isConnected == false)
            {
                return false;
            }
            // Frame length is the 12-byte header plus DataSize, so DataSize must match the payload
            // GetBytes produces.
            pipe.Write(request.GetBytes(), 0, PipeDefinition.HEADER_LENGTH + (int)request.DataSize);
            pipe.Flush();
            // Blocks until the service has read the request, so the following Read sees the reply
            // to this request. Unix sockets (Mono) have no drain and throw PlatformNotSupported.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                pipe.WaitForPipeDrain();
            }
            return true;
        }

        /// <summary>
        /// Read response from service.
        /// </summary>
        /// <returns>response</returns>
        public PipeResponseData Read()
        {
            if (isConnected == false)
            {
                return null;
            }

            int receiveSize;
            int offSet = 0;
            byte[] bytes = new byte[PipeDefinition.HEADER_LENGTH];

            // The header is read in two steps so a wrong magic value is rejected after only 2
            // bytes.
            receiveSize = pipe.Read(bytes, offSet, 2);
            ushort magicNum = BitConverter.ToUInt16(bytes, 0);
            // The magic value and data size arrive in network byte order and are swapped to host
            // order before use.
            magicNum = (ushort)System.Net.IPAddress.NetworkToHostOrder((short)magicNum);

            if (magicNum != PipeDefinition.HEADER_MAGICID)
            {
                DebugLog.Output("Wrong magic : {0:x}", magicNum);
                return null;
            }

            receiveSize = pipe.Read(bytes, offSet + 2, 10);
            // The data size sits at header offset 8 to 11; header bytes 2 to 7 are kept only in
            // the copy passed to PipeResponseData.
            int dataSize = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(bytes, PipeDefinition.HEADERINDEX_DATASIZE));

            // The response buffer holds the 12-byte header followed by the payload, e.g. dataSize
            // 100 gives 112 bytes.
            byte[] frame = new byte[PipeDefinition.HEADER_LENGTH + dataSize];
            Buffer.BlockCopy(bytes, 0, frame, 0, bytes.Length);
            // A socket (Mono) hands a large payload over in parts, so reading goes on until the
            // payload is complete.
            for (offSet = 0; offSet < dataSize; offSet += receiveSize)
            {
                receiveSize = pipe.Read(frame, bytes.Length + offSet, dataSize - offSet);
                if (receiveSize == 0)
                {
                    return null;
                }
            }

            return new PipeResponseData(frame);
        }

    }
}
