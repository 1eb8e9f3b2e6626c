// Stand-in for the StriveEngine library, written for this project.
// Declares the shared contracts: the framing helper, the engine base, the busy-channel option
// and the factory that creates the TCP server engine.
using StriveEngine.Tcp.Server;

namespace StriveEngine.Core
{
    /// <summary>Describes how a byte stream is cut into messages: a fixed-size header, then a body.</summary>
    public interface IStreamContractHelper
    {
        /// <summary>Number of header bytes read before every message body.</summary>
        int MessageHeaderLength { get; }

        /// <summary>Returns the body length announced by <paramref name="header"/>; may throw on bad data.</summary>
        int ParseMessageBodyLength(byte[] header);
    }
}

namespace StriveEngine
{
    /// <summary>Base of all engines.</summary>
    public interface INetworkEngine
    {
    }

    /// <summary>What PostMessageToClient does when that client still has queued messages.</summary>
    public enum ActionTypeOnChannelIsBusy
    {
        /// <summary>Queue the message behind the others.</summary>
        Continue,
        /// <summary>Drop the message.</summary>
        Discard
    }

    public static class NetworkEngineFactory
    {
        /// <summary>Creates a TCP server for <paramref name="port"/>; call Initialize() to start listening.</summary>
        public static ITcpServerEngine CreateStreamTcpServerEngine(int port, Core.IStreamContractHelper helper)
        {
            return new TcpServerEngine(port, helper);
        }
    }
}
