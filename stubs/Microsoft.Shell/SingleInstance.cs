// Stand-in for Microsoft.Shell.SingleInstance: keeps one running instance per user and hands later command lines to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Shell
{
    /// <summary>
    /// The first instance owns a named mutex and listens on a named pipe of the same name. A later
    /// instance writes its command line to that pipe and exits; the first instance passes it to
    /// SignalExternalCommandLineArgs on its UI thread.
    /// </summary>
    public static class SingleInstance<TApp> where TApp : Application, ISingleInstanceApp
    {
        private const int ConnectTimeoutMilliseconds = 5000;
        private static readonly object sync = new object();
        private static Mutex singleInstanceMutex;
        private static NamedPipeServerStream pipeServer;
        private static string channelName;
        private static bool listening;

        /// <summary>
        /// Returns true in the first instance. In a later one it sends Environment.GetCommandLineArgs()
        /// to the first and returns false; a first instance that does not answer within five seconds
        /// is not told.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            channelName = uniqueName + "_" + Environment.UserName;
            var mutex = new Mutex(true, channelName, out bool firstInstance);
            if (!firstInstance)
            {
                mutex.Dispose();
                SendCommandLine(Environment.GetCommandLineArgs());
                return false;
            }
            singleInstanceMutex = mutex;
            lock (sync)
                listening = true;
            Listen();
            return true;
        }

        /// <summary>Stops listening and releases the mutex; call it on the thread that initialized.</summary>
        public static void Cleanup()
        {
            lock (sync)
            {
                listening = false;
                pipeServer?.Dispose();
                pipeServer = null;
            }
            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.ReleaseMutex();
                singleInstanceMutex.Dispose();
                singleInstanceMutex = null;
            }
        }

        private static void SendCommandLine(string[] args)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
                {
                    client.Connect(ConnectTimeoutMilliseconds);
                    var writer = new BinaryWriter(client);
                    writer.Write(args.Length);
                    foreach (string arg in args)
                        writer.Write(arg);
                    writer.Flush();
                }
            }
            catch (TimeoutException)
            {
            }
            catch (IOException)
            {
            }
        }

        private static void Listen()
        {
            lock (sync)
            {
                if (!listening)
                    return;
                pipeServer = new NamedPipeServerStream(channelName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                pipeServer.BeginWaitForConnection(OnConnected, pipeServer);
            }
        }

        /// <summary>Reads one command line, listens again, then hands the command line to the application.</summary>
        private static void OnConnected(IAsyncResult result)
        {
            var server = (NamedPipeServerStream)result.AsyncState;
            List<string> args = null;
            try
            {
                server.EndWaitForConnection(result);
                var reader = new BinaryReader(server);
                int count = reader.ReadInt32();
                args = new List<string>();
                for (int i = 0; i < count; i++)
                    args.Add(reader.ReadString());
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is InvalidOperationException)
            {
                // Cleanup closed the pipe, or the other instance sent an incomplete command line.
                args = null;
            }
            finally
            {
                server.Dispose();
            }
            Listen();
            if (args != null && Application.Current is TApp application)
                application.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => application.SignalExternalCommandLineArgs(args)));
        }
    }
}
