// Stand-in for the StriveEngine library, written for this project.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StriveEngine.Core;

namespace StriveEngine.Tcp.Server
{
    internal sealed class TcpServerEngine : ITcpServerEngine
    {
        private readonly int port;
        private readonly IStreamContractHelper helper;
        private readonly Dictionary<IPEndPoint, Client> clients = new Dictionary<IPEndPoint, Client>();
        private readonly object stateLock = new object();
        private TcpListener listener;
        private bool disposed;

        public event Action<IPEndPoint> ClientConnected;
        public event Action<IPEndPoint> ClientDisconnected;
        public event Action<IPEndPoint, byte[]> MessageReceived;
        public event Action<INetworkEngine> EngineDisposed;

        public bool AsynMessageQueueEnabled { get; set; }
        public int MaxMessageSize { get; set; } = 1024 * 1024;

        public TcpServerEngine(int port, IStreamContractHelper helper)
        {
            if (helper == null) throw new ArgumentNullException(nameof(helper));
            this.port = port;
            this.helper = helper;
        }

        public void Initialize()
        {
            lock (stateLock)
            {
                if (disposed) throw new ObjectDisposedException(GetType().Name);
                if (listener != null) throw new InvalidOperationException("The engine is already initialized.");
                var l = new TcpListener(IPAddress.Any, port);
                l.Start(); // throws SocketException if the port is taken
                listener = l;
            }
            StartThread(AcceptLoop, "StriveEngine accept");
        }

        public void PostMessageToClient(IPEndPoint client, byte[] msg, ActionTypeOnChannelIsBusy actionType)
        {
            Client c = Find(client);
            if (c == null || msg == null) return;
            if (actionType == ActionTypeOnChannelIsBusy.Discard && c.Sender.Pending > 0) return;
            c.Sender.Post(() => Write(c, msg));
        }

        public void SendMessageToClient(IPEndPoint client, byte[] msg)
        {
            Client c = Find(client);
            if (c != null && msg != null) Write(c, msg);
        }

        public void CloseClient(IPEndPoint client)
        {
            Client c = Find(client);
            if (c != null) Close(c);
        }

        public bool IsClientOnline(IPEndPoint client)
        {
            return Find(client) != null;
        }

        public void DisposeAsyn()
        {
            List<Client> all;
            lock (stateLock)
            {
                if (disposed) return;
                disposed = true;
                if (listener != null) listener.Stop();
                all = new List<Client>(clients.Values);
            }
            foreach (Client c in all) Close(c);
            StartThread(() => Raise(() => EngineDisposed?.Invoke(this)), "StriveEngine dispose");
        }

        private Client Find(IPEndPoint ipe)
        {
            if (ipe == null) return null;
            lock (stateLock)
            {
                Client c;
                return clients.TryGetValue(ipe, out c) ? c : null;
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = listener.AcceptTcpClient(); }
                catch (Exception)
                {
                    lock (stateLock) { if (disposed) return; }
                    Thread.Sleep(10);
                    continue;
                }

                Client c;
                try { c = new Client(tcp, AsynMessageQueueEnabled); }
                catch (Exception) { tcp.Close(); continue; } // the peer is already gone
                lock (stateLock)
                {
                    if (disposed) { c.Shutdown(); return; }
                    clients[c.EndPoint] = c;
                }
                Raise(() => ClientConnected?.Invoke(c.EndPoint));
                StartThread(() => ReadLoop(c), "StriveEngine reader " + c.EndPoint);
            }
        }

        private void ReadLoop(Client c)
        {
            try
            {
                int headerLength = helper.MessageHeaderLength;
                var header = new byte[headerLength];
                while (ReadExactly(c.Stream, header, 0, headerLength))
                {
                    int bodyLength = helper.ParseMessageBodyLength(header);
                    if (bodyLength < 0 || bodyLength > MaxMessageSize || bodyLength > int.MaxValue - headerLength) break;
                    var message = new byte[headerLength + bodyLength];
                    Buffer.BlockCopy(header, 0, message, 0, headerLength);
                    if (!ReadExactly(c.Stream, message, headerLength, bodyLength)) break;

                    if (c.Receiver != null) c.Receiver.Post(() => MessageReceived?.Invoke(c.EndPoint, message));
                    else Raise(() => MessageReceived?.Invoke(c.EndPoint, message));
                }
            }
            catch (Exception)
            {
                // Bad header, socket error or closed socket: the client is dropped below.
            }
            Close(c);
        }

        private static bool ReadExactly(NetworkStream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0) return false;
                offset += n;
                count -= n;
            }
            return true;
        }

        private void Write(Client c, byte[] msg)
        {
            try
            {
                lock (c.WriteLock) c.Stream.Write(msg, 0, msg.Length);
            }
            catch (Exception)
            {
                Close(c);
            }
        }

        private void Close(Client c)
        {
            if (Interlocked.Exchange(ref c.Closed, 1) == 1) return;
            lock (stateLock)
            {
                Client current;
                if (clients.TryGetValue(c.EndPoint, out current) && current == c) clients.Remove(c.EndPoint);
            }
            Action disconnected = () => ClientDisconnected?.Invoke(c.EndPoint);
            if (c.Receiver != null) c.Receiver.Post(disconnected); // after the messages already queued
            c.Shutdown();
            if (c.Receiver == null) Raise(disconnected);
        }

        // Handler exceptions must not kill engine threads (an unhandled one would end the process).
        private static void Raise(Action a)
        {
            try { a(); } catch (Exception) { }
        }

        private static void StartThread(ThreadStart body, string name)
        {
            new Thread(body) { IsBackground = true, Name = name }.Start();
        }

        private sealed class Client
        {
            public readonly TcpClient Tcp;
            public readonly NetworkStream Stream;
            public readonly IPEndPoint EndPoint;
            public readonly object WriteLock = new object();
            public readonly Worker Sender;
            public readonly Worker Receiver; // null when messages are raised from the reader thread
            public int Closed;

            public Client(TcpClient tcp, bool queueMessages)
            {
                Tcp = tcp;
                Stream = tcp.GetStream();
                EndPoint = (IPEndPoint)tcp.Client.RemoteEndPoint;
                Sender = new Worker();
                if (queueMessages) Receiver = new Worker();
            }

            /// <summary>Closes the socket; the workers finish what they already hold, then end.</summary>
            public void Shutdown()
            {
                try { Tcp.Close(); } catch (Exception) { }
                Sender.Complete();
                if (Receiver != null) Receiver.Complete();
            }
        }

        /// <summary>Runs posted actions one at a time, in order, on its own background thread.</summary>
        private sealed class Worker
        {
            private readonly Queue<Action> queue = new Queue<Action>();
            private bool completed;

            public Worker()
            {
                StartThread(Run, "StriveEngine worker");
            }

            public int Pending
            {
                get { lock (queue) return queue.Count; }
            }

            public void Post(Action a)
            {
                lock (queue)
                {
                    if (completed) return;
                    queue.Enqueue(a);
                    Monitor.Pulse(queue);
                }
            }

            /// <summary>Accepts no more actions; the thread ends once the queue is empty.</summary>
            public void Complete()
            {
                lock (queue)
                {
                    completed = true;
                    Monitor.Pulse(queue);
                }
            }

            private void Run()
            {
                while (true)
                {
                    Action a;
                    lock (queue)
                    {
                        while (queue.Count == 0 && !completed) Monitor.Wait(queue);
                        if (queue.Count == 0) return;
                        a = queue.Dequeue();
                    }
                    Raise(a);
                }
            }
        }
    }
}
