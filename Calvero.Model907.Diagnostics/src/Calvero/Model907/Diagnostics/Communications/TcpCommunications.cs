using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Communications
{
    /// <summary>
    /// Provides TCP communications functionality with an Model 907 device.
    /// </summary>
    public class TcpCommunications : ICommunications
    {
        private TcpClient _tcpClient;
        private NetworkStream _netStream;
        
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new <c>TcpCommunications</c> instance.
        /// </summary>
        /// <param name="ip">The IP address.</param>
        /// <param name="port">The TCP port number</param>
        /// <param name="timeout">The number of milliseconds to wait for various operations before timing out.</param>
        public TcpCommunications(IPAddress ip, int port, int timeout)
        {
            this.IP = ip;
            this.Port = port;
            this.Timeout = timeout;
            this.AutoConnectEnabled = true;
        }

        /// <summary>
        /// For Deterministic cleanup.
        /// </summary>
        ~TcpCommunications()
        {
            // Closing from the finalizer raises CommsDisconnected on the finalizer thread, even if
            // the link was never opened.
            this.CloseCommunications();
        }
        #endregion


        #region Public Properties and Methods

        /// <summary>
        /// Gets the IP address used to establish TCP communications.
        /// </summary>
        public IPAddress IP { get; private set; }
        
        /// <summary>
        /// Gets the Port number used to establish TCP communications.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// Gets the timeout used when sending and receiving TCP data.
        /// </summary>
        public int Timeout { get; private set; }

        /// <summary>
        /// Gets/sets whether the system should attempt to connect automatically at certain times.
        /// For example, when sending a new command while no connection is open.
        /// If disabled, the developer/operator must open a connection manually.
        /// </summary>
        public bool AutoConnectEnabled
        { get; set; }
        #endregion


        #region Helper Methods
        /// <summary>
        /// Clears both fields even when Close throws, so a later null check on _tcpClient reads as
        /// closed.
        /// </summary>
        private void KillTcpClient()
        {
            if (_netStream != null)
            {
                // The stream is closed before the client that owns the socket.
                try { _netStream.Close(); }
                catch { }
            }
            _netStream = null;

            if (_tcpClient != null)
            {
                try { _tcpClient.Close(); }
                catch { }
            }
            _tcpClient = null;
        }
        #endregion


        #region ICommunications Implementation

        /// <summary>
        /// Occurs when TCP communications are established.
        /// </summary>
        public event EventHandler CommsConnected;
        
        /// <summary>
        /// Occurs when TCP communications are closed.
        /// </summary>
        public event EventHandler CommsDisconnected;

        public event EventHandler<Calvero.Utilities.EventArgs<String, Exception>> CommsError;

        public event EventHandler TransferStarted;

        public event EventHandler TransferComplete;

        /// <summary>
        /// Occurs when the command is sent.
        /// </summary>
        public event EventHandler<Calvero.Utilities.EventArgs<byte[]>> CommandSent;

        /// <summary>
        /// Occurs when a command is sent and a response is received.
        /// </summary>
        public event EventHandler<Calvero.Utilities.EventArgs<byte[]>> CommandResponseReceived;

        /// <summary>
        /// Occurs when an attempt to send a command and/or recieve a response fails.
        /// </summary>
        public event EventHandler<Calvero.Utilities.EventArgs<String>> CommandSendFailed;


        public bool TransferInProgress
        { get; private set; }

        /// <summary>
        /// Attempts to open TCP communications.
        /// </summary>
        /// <returns><c>True</c> if successful.</returns>
        public virtual bool OpenCommunications()
        {
            try
            {
                bool connected = false;
                // Retries until a connection is made; when the device never answers this loop does
                // not end on its own.
                while (!connected)
                {
                    // Each attempt starts from a fresh TcpClient, since a client whose connect
                    // failed cannot be reused.
                    KillTcpClient();

                    // SendTimeout and ReceiveTimeout make blocking Write and Read on the stream
                    // throw after Timeout milliseconds.
                    _tcpClient = new TcpClient()
                    {
                        SendBufferSize = 512,
                        ReceiveBufferSize = 512,
                        SendTimeout = Timeout,
                        ReceiveTimeout = Timeout
                    };
                    var result = _tcpClient.BeginConnect(IP, Port, null, null);
                    // Waits at most Timeout milliseconds; for example with 2000, each unanswered
                    // attempt gives up after about two seconds.
                    bool success = result.AsyncWaitHandle.WaitOne(Timeout);
                    if (!success)
                    {
                        OnCommsError("Timed out while attempting to establish a TCP connection.", new Exception(IP.ToString() + ":" + Port.ToString()));

                        // Result goes only to the console and does not change what happens next.
                        DiagPing(IP);
                        _netStream?.Close(Timeout);
                        _tcpClient.EndConnect(result);
                    }
                    else
                    {
                        // The wait handle also signals on refused connections, so Connected has to
                        // be checked before taking the stream.
                        if ((_tcpClient != null) && (_tcpClient.Connected))
                        {
                            _netStream = _tcpClient.GetStream();
                            OnCommsConnected();
                            connected = true;
                        }
                        else
                        {
                            OnCommsError("Unable to establish a TCP connection", new Exception(IP.ToString() + ":" + Port.ToString()));
                        }
                        // Pauses Timeout milliseconds after every completed attempt, successful or
                        // not, before returning or retrying.
                        System.Threading.Thread.Sleep(Timeout);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                OnCommsError("An unexpected error occurred while attempting to establish a TCP connection.", ex);
                return false;
            }
        }

        /// <summary>
        /// Attempts to ping the specified address.
        /// </summary>
        /// <returns><c>True</c> if successful.</returns>
        public virtual bool DiagPing(IPAddress ip_address)
        {
            Ping ping = new Ping();
            PingReply pingReply = ping.Send(ip_address);

            if (pingReply.Status == IPStatus.Success)
            {
                Console.WriteLine($"Address: {pingReply.Address.ToString()}");
                Console.WriteLine($"RoundTrip time: {pingReply.RoundtripTime}");
                Console.WriteLine($"Time to live: {pingReply.Options.Ttl}");
                Console.WriteLine($"Don't fragment: {pingReply.Options.DontFragment}");
                Console.WriteLine($"Buffer size: {pingReply.Buffer.Length}");
                return true;
            }
            Console.WriteLine("Ping Reply Status: " + pingReply.Status);
            return false;
        }

        /// <summary>
        /// Attempts to close TCP communications.
        /// </summary>
        /// <returns><c>True</c> if successful.</returns>
        public virtual bool CloseCommunications()
        {
            try
            {
                // Always raises CommsDisconnected, even when no connection was open.
                KillTcpClient();

                // Reset so a close during a failing transfer does not block later commands.
                this.TransferInProgress = false;

                OnCommsDisconnected();
                return true;
            }
            catch (Exception ex)
            {
                OnCommsError("An error occurred while trying to close a TCP connection.", ex);
                return false;
            }
        }

        /// <summary>
        /// Description attributes supply the text passed to CommandSendFailed through the
        /// Description extension.
        /// </summary>
        public enum CommandTransferPermission
        {
            [System.ComponentModel.Description("Another command transfer is already in progress.")]
            DeniedAnotherTransferInProgress,

            [System.ComponentModel.Description("TCP Communications are not open.")]
            DeniedCommunicationsClosed,

            [System.ComponentModel.Description("Command Transfer Permission Granted")]
            Granted,
        }

        /// <summary>
        /// Determines whether communications are in a state such that sending a new command
        /// is allowed.
        /// <para>
        /// Use this method when implementing anything that wants to send more than one command sequentially.
        /// </para>
        /// </summary>
        public virtual CommandTransferPermission CheckNewCommandOk()
        {
            // A running transfer is checked first, so a closed link mid-transfer still reports the
            // transfer in progress.
            if (this.TransferInProgress)
            {
                return CommandTransferPermission.DeniedAnotherTransferInProgress;
            }
            // Only the client's presence is checked, not whether the socket is still connected; a
            // dropped link shows up as a Write or Read failure.
            if (_tcpClient == null)
            {
                return CommandTransferPermission.DeniedCommunicationsClosed;
            }
            return CommandTransferPermission.Granted;
        }

        /// <summary>
        /// Sends the specified command.
        /// </summary>
        /// <param name="command">The command to send.</param>
        /// <param name="response">The response received.</param>
        /// <returns><c>True</c> if the command was completed successfully.</returns>
        public virtual bool SendCommand(byte[] command, ref byte[] response)
        {
            bool started = false;
            try
            {
                var permission = CheckNewCommandOk();
                if (permission != CommandTransferPermission.Granted)
                {
                    if (permission == CommandTransferPermission.DeniedCommunicationsClosed)
                    {
                        // With AutoConnect, a send on a closed link opens it first and may block
                        // in the retry loop of OpenCommunications.
                        if (this.AutoConnectEnabled)
                        {
                            // Attempt to open communications.
                            if (!this.OpenCommunications())
                            {
                                OnCommandSendFailed("Failed to automatically establish TCP communications. (AutoConnect is enabled)");
                                return false;
                            }
                        }
                        else
                        {
                            OnCommandSendFailed(permission.Description() + " (AutoConnect is disabled)");
                            return false;
                        }
                    }
                    else
                    {
                        OnCommandSendFailed(permission.Description());
                        return false;
                    }
                }

                this.TransferInProgress = true;
                started = true;
                OnTransferStarted();

                // Writes the whole command in one call, which blocks until sent or SendTimeout
                // expires.
                _netStream.Write(command, 0, command.Length);
                OnCommandSent(command);

                // Read the response.
                int index = 0;
                int received;
                do
                {
                    // Each Read waits up to ReceiveTimeout for the next part of the reply. Read
                    // returns 0 when the peer closes, which leaves index short of the buffer and
                    // ends the loop.
                    received = _netStream.Read(response, index, response.Length - index);
                    index += received;
                }
                while (index < response.Length && received > 0);

                // Only a completely filled buffer counts as success; for a 10-byte buffer, 6 bytes
                // received means failure.
                if (index == response.Length)
                {
                    OnCommandResponseReceived(response);
                    return true;
                }
                else
                {
                    OnCommandSendFailed("Connection was closed before all requested data was received." + Environment.NewLine +
                                        "Requested [" + response.Length + "] bytes." + Environment.NewLine +
                                        "Received [" + index + "] bytes.");
                    // Any short reply or exception drops the connection, so the next send has to
                    // reconnect.
                    this.CloseCommunications();
                    return false;
                }
            }
            catch (Exception ex)
            {
                OnCommandSendFailed(ex.Message);
                this.CloseCommunications();
                return false;
            }
            finally
            {
                // TransferComplete is raised before TransferInProgress is cleared, so handlers
                // still see the transfer as running. A denied call started no transfer and
                // raises neither.
                if (started)
                {
                    OnTransferComplete();
                    this.TransferInProgress = false;
                }
            }
        }
        #endregion


        #region Event Handlers and Event Notifications

        /// <summary>
        /// Raises the <see cref="CommsConnected" /> event.
        /// </summary>
        private void OnCommsConnected()
        {
            if (CommsConnected != null)
            {
                CommsConnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="CommsDisconnected" /> event.
        /// </summary>
        private void OnCommsDisconnected()
        {
            if (CommsDisconnected != null)
            {
                CommsDisconnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="CommsError" /> event.
        /// </summary>
        /// <param name="msg">The error message</param>
        /// <param name="ex">The <c>Exception</c> that occurred.</param>
        private void OnCommsError(string msg, Exception ex)
        {
            if (CommsError != null)
            {
                CommsError(this, new Utilities.EventArgs<string, Exception>(msg, ex));
            }
        }

        /// <summary>
        /// Raises the <see cref="TransferStarted" /> event.
        /// </summary>
        private void OnTransferStarted()
        {
            if (TransferStarted != null)
            {
                TransferStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="TransferComplete" /> event.
        /// </summary>
        private void OnTransferComplete()
        {
            if (TransferComplete != null)
            {
                TransferComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="CommandSent" /> event.
        /// </summary>
        /// <param name="cmd">The command that was sent.</param>
        private void OnCommandSent(byte[] cmd)
        {
            if (CommandSent != null)
            {
                CommandSent(this, new Utilities.EventArgs<byte[]>(cmd));
            }
        }

        /// <summary>
        /// Raises the <see cref="CommandResponseReceived" /> event.
        /// </summary>
        /// <param name="response">The response that was received.</param>
        private void OnCommandResponseReceived(byte[] response)
        {
            if (CommandResponseReceived != null)
            {
                CommandResponseReceived(this, new Utilities.EventArgs<byte[]>(response));
            }
        }

        /// <summary>
        /// Raises the <see cref="CommandSendFailed" /> event.
        /// </summary>
        /// <param name="reason">The reason why the command failed to send or an error response was received.</param>
        private void OnCommandSendFailed(string reason)
        {
            if (CommandSendFailed != null)
            {
                CommandSendFailed(this, new Utilities.EventArgs<string>(reason));
            }
        }
        #endregion
    }
}
