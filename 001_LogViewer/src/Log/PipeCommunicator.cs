/*
 * Runs one request/response exchange over a named pipe on the local machine whose name is
 * PipeDefinition.SYSLOG_PIPENAME. Each PipeTransform call holds a per-instance lock, so calls on
 * one instance run one at a time. It opens a new pipe stream, connects it through PipeHandle and
 * runs the given delegate. The handle and stream are closed on every path. A null result means the
 * exchange failed; ErrorOccurred is raised only when the connection fails or an exception is
 * thrown.
 */
using System;
using System.IO.Pipes;
using System.Security.Principal;

namespace LogViewer.Log
{
    internal class PipeCommunicator
    {
        private Object _pipeLock;
        public event ErrorOccurredEventHandler ErrorOccurred;

        public PipeCommunicator()
        {
            _pipeLock = new Object();
        }

        public PipeResponseData PipeTransform(Func<PipeHandle, PipeResponseData> process)
        {
            lock (_pipeLock)
            {
                // The Impersonation level lets the server act under the identity of the client.
                using (var pipe = new NamedPipeClientStream(".", PipeDefinition.SYSLOG_PIPENAME,
                PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation))
                {
                    PipeHandle handle = null;
                    try
                    {
                        handle = new PipeHandle(pipe);
                        // Connect waits at most 5000 ms. Open logs the failure and returns false
                        // instead of throwing.
                        if (handle.Open(5000))
                        {
                            // Returning from here still runs the finally block, which sends the
                            // Disconnect request and closes the pipe before the using block
                            // disposes it.
                            return process(handle);
                        }
                        else
                        {
                            Console.WriteLine("Pipe cannnot get handle");
                            if (ErrorOccurred != null)
                            {
                                ErrorOccurred();
                            }
                        }
                    }
                    catch (System.IO.IOException e)
                    {
                        DebugLog.Output("Pipe Sequence Error: {0}", e.ToString());
                        if (ErrorOccurred != null)
                        {
                            ErrorOccurred();
                        }
                    }
                    catch (Exception e)
                    {
                        DebugLog.Output("Pipe Sequence Error: {0}", e.ToString());
                        if (ErrorOccurred != null)
                        {
                            ErrorOccurred();
                        }
                    }
                    finally
                    {
                        if (handle != null)
                        {
                            handle.Close();
                        }
                    }
                }
            }
            return null;
        }

        public PipeResponseData PipeTransform(PipeRequestData request)
        {
            Func<PipeHandle, PipeResponseData> process = (handle) =>
            {
                // Write returns false only when the handle is not connected. Read returns null on
                // a wrong magic value or when the pipe closes mid-payload; these failures give
                // null without raising ErrorOccurred.
                if (handle.Write(request))
                {
                    var response = handle.Read();

                    if (response == null)
                    {
                        return null;
                    }
                    else
                    {
                        return response;
                    }
                }
                return null;
            };

            return PipeTransform(process);
        }
    }
}
