using System;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Communications
{
    /// <summary>
    /// A link to a Model 907 diagnostics card that sends a command and reads its reply.
    /// </summary>
    public interface ICommunications
    {
        event EventHandler CommsConnected;
        event EventHandler CommsDisconnected;
        event EventHandler<EventArgs<string, Exception>> CommsError;
        event EventHandler TransferStarted;
        event EventHandler TransferComplete;
        event EventHandler<EventArgs<byte[]>> CommandSent;
        event EventHandler<EventArgs<byte[]>> CommandResponseReceived;
        event EventHandler<EventArgs<string>> CommandSendFailed;

        bool TransferInProgress { get; }

        bool OpenCommunications();
        bool CloseCommunications();

        /// <summary>
        /// Sends the command and fills response, whose length is the reply length expected.
        /// </summary>
        /// <returns><c>True</c> if the whole reply was received.</returns>
        bool SendCommand(byte[] command, ref byte[] response);
    }
}
