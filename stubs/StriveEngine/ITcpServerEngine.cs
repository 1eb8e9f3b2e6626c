// Stand-in for the StriveEngine library, written for this project.
using System;
using System.Net;

namespace StriveEngine.Tcp.Server
{
    /// <summary>A TCP server that frames incoming bytes into whole messages. Clients are keyed by remote end point.</summary>
    public interface ITcpServerEngine : INetworkEngine
    {
        /// <summary>Raised on the accepting thread when a client connects.</summary>
        event Action<IPEndPoint> ClientConnected;

        /// <summary>Raised once per client when its connection is closed for any reason.</summary>
        event Action<IPEndPoint> ClientDisconnected;

        /// <summary>Raised with one whole message (header and body).</summary>
        event Action<IPEndPoint, byte[]> MessageReceived;

        /// <summary>Raised on a background thread after DisposeAsyn().</summary>
        event Action<INetworkEngine> EngineDisposed;

        /// <summary>When true (set before Initialize), each client's messages are handed over, in order,
        /// by a worker of its own; when false, straight from the reading thread.</summary>
        bool AsynMessageQueueEnabled { get; set; }

        /// <summary>Largest body length accepted; a longer one closes the client. Default 1 MB.</summary>
        int MaxMessageSize { get; set; }

        /// <summary>Starts listening on all addresses; throws if the port cannot be bound.</summary>
        void Initialize();

        /// <summary>Queues <paramref name="msg"/> for the client; sent in order by a background sender. Unknown clients are ignored.</summary>
        void PostMessageToClient(IPEndPoint client, byte[] msg, ActionTypeOnChannelIsBusy actionType);

        /// <summary>Writes <paramref name="msg"/> to the client at once. Unknown clients are ignored.</summary>
        void SendMessageToClient(IPEndPoint client, byte[] msg);

        /// <summary>Closes the client's connection; ClientDisconnected follows.</summary>
        void CloseClient(IPEndPoint client);

        /// <summary>True if <paramref name="client"/> is a connected client.</summary>
        bool IsClientOnline(IPEndPoint client);

        /// <summary>Stops listening, closes every client, then raises EngineDisposed on a background thread.</summary>
        void DisposeAsyn();
    }
}
