using System;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Communications
{
    /// <summary>
    /// Provides serial communications functionality with an Model 907 device.
    /// </summary>
    public class SerialCommunications : ICommunications
    {
        protected SerialPort _port;

        /// <summary>
        /// Occurs when the echo of a sent command is received from the serial port.
        /// </summary>
        public event EventHandler<Calvero.Utilities.EventArgs<byte[]>> CommandEchoReceived;


        #region Construction / Destruction

        /// <summary>
        /// Initializes a new <c>SerialCommunications</c> instance.
        /// <para>
        /// Set the <see cref="PortName"/> property to specify
        /// which serial port to use to communicate with the Model 907.
        /// </para>
        /// </summary>
        /// <param name="baudRate">The baud rate in bits/sec.</param>
        /// <param name="dataBits">The number of data bits.</param>
        /// <param name="parity">The parity setting.</param>
        /// <param name="stopBits">The number of stop bits.</param>
        /// <param name="readTimeout">The number of milliseconds until a read attempt times out.</param>
        /// <exception cref="System.Exception">At least one accessable COM Port must be detected on the host PC.</exception>
        public SerialCommunications(int baudRate, int dataBits, Parity parity, StopBits stopBits, int readTimeout)
        {
            // The port list is re-read here, so a port unplugged after construction still fails
            // only when opened.
            if (SerialCommunications.SerialPorts.Length == 0)
            {
                throw new Exception("No serial ports detected.");
            }
            // Starts on the first port in natural sort order; callers pick another through
            // PortName before opening.
            _port = new SerialPort(SerialPorts[0], baudRate, parity, dataBits, stopBits);
            // ReadTimeout bounds each Read in SendCommand, so a silent device ends the transfer
            // with a TimeoutException instead of hanging.
            _port.ReadTimeout = readTimeout;
            // Defaults to expecting the device to echo every command byte before its reply.
            this.IsCommandEchoed = true;
        }

        /// <summary>
        /// For Deterministic cleanup.
        /// </summary>
        ~SerialCommunications()
        {
            // A finalizer may run after an explicit close, so both the null check and the
            // swallowed exceptions keep it from throwing on the finalizer thread.
            if (_port != null)
            {
                try
                {
                    if (_port.IsOpen)
                    {
                        _port.Close();
                    }
                    _port.Dispose();
                }
                catch
                {
                    // Ignore any errors that may occur if the port happens to already be closed.
                }
                finally
                {
                    _port = null;
                }
            }
        }
        #endregion


        #region Public Properties and Methods

        /// <summary>
        /// Gets/sets a value indicating whether command bytes echo when transferring a command.
        /// </summary>
        public bool IsCommandEchoed
        { get; set; }

        /// <summary>
        /// Gets a value indicating whether the port is open.
        /// </summary>
        public bool IsPortOpen
        {
            // Reflects the live SerialPort state, so it turns false when the port closes by any
            // path, not only through CloseCommunications.
            get { return _port.IsOpen; }
            private set { }
        }

        /// <summary>
        /// Gets/sets the port name such as "COM1".
        /// </summary>
        public string PortName
        {
            get { return _port.PortName; }
            set
            {
                // Only names currently reported by the system are accepted, compared
                // case-sensitively as returned by GetPortNames.
                if (!(SerialPorts.Contains(value)))
                {
                    throw new ArgumentException("Invalid Port Name [" + value + "]", "PortName");
                }
                // SerialPort refuses a new name while open, so change the port only while it is
                // closed.
                _port.PortName = value;
            }
        }

        /// <summary>
        /// Gets a list of detected COM ports.
        /// </summary>
        public static string[] SerialPorts
        {
            // Queried on every access, so two reads can differ if devices are plugged in or
            // removed in between.
            get { return SerialPort.GetPortNames().SortNaturally(); }
        }
        #endregion


        #region ICommunications Implementation

        /// <summary>
        /// Occurs when serial port communications are established.
        /// </summary>
        public event EventHandler CommsConnected;
        
        /// <summary>
        /// Occurs when serial port communications are closed.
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

        /// <summary>
        /// Occurs when unsolicited data is recieved from the serial port.
        /// <para>
        /// "Unsolicited" means the data was received when we aren't waiting on a response to a command.
        /// </para>
        /// </summary>
        public event EventHandler<Calvero.Utilities.EventArgs<byte[]>> UnsolicitedDataReceived;
        

        /// <summary>
        /// Set for the length of SendCommand; while true, DataReceived leaves incoming bytes for
        /// the synchronous reads.
        /// </summary>
        public bool TransferInProgress
        { get; private set; }

        /// <summary>
        /// Attempts to open serial communications.
        /// </summary>
        /// <returns><c>True</c> if successful.</returns>
        public virtual bool OpenCommunications()
        {
            try
            {
                // Opening twice is reported as failure without raising CommsError, so callers
                // cannot tell it from a real error by the return value alone.
                if (_port.IsOpen)
                {
                    return false;
                }

                _port.Open();
                // Subscribed only after Open succeeds, so a failed open leaves no handler attached
                // and a later retry does not add a second one.
                _port.DataReceived += SerialPort_DataReceived;

                OnCommsConnected();
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                // Specific error for when the port is already in use.
                OnCommsError("Access to the selected COM Port was denied." + Environment.NewLine +
                    "This probably means that another application is using the port.", ex);
                return false;
            }
            catch (Exception ex)
            {
                OnCommsError("An error occurred while trying to open the COM Port.", ex);
                return false;
            }
        }

        /// <summary>
        /// Attempts to close serial communications.
        /// </summary>
        /// <returns><c>True</c> if successful.</returns>
        public virtual bool CloseCommunications()
        {
            try
            {
                // Closing an already closed port returns false without events, matching the open
                // path.
                if (!_port.IsOpen)
                {
                    return false;
                }

                _port.Close();

                // Cleared here as well as in SendCommand, so a close from another thread
                // mid-transfer does not leave new commands blocked.
                TransferInProgress = false;

                // Unsubscribed to balance the subscription in OpenCommunications; each open and
                // close pair must stay matched or handlers pile up.
                _port.DataReceived -= SerialPort_DataReceived;

                OnCommsDisconnected();
                return true;
            }
            catch (Exception ex)
            {
                OnCommsError("An error occurred while trying to close the COM Port.", ex);
                return false;
            }
        }

        /// <summary>
        /// Determines whether communications are in a state such that sending a new command
        /// is allowed.
        /// <para>
        /// Use this method when implementing anything that wants to send more than one command sequentially.
        /// </para>
        /// </summary>
        /// <param name="whyNot">If false, this is set to a string value indicating why communications are not ready.</param>
        /// <returns><c>True</c> if a new command may be sent.</returns>
        public virtual bool PermissionForNewCommandTransfer(out String whyNot)
        {
            if (!_port.IsOpen)
            {
                whyNot = "Serial Port is closed.";
                return false;
            }
            if (TransferInProgress)
            {
                whyNot = "Another command transfer is already in progress.";
                return false;
            }

            whyNot = string.Empty;
            return true;
        }

        /// <summary>
        /// Sends the specified command.
        /// </summary>
        /// <param name="command">The command to send.</param>
        /// <param name="response">The response received.</param>
        /// <returns><c>True</c> if the command was sent successfully.</returns>
        public virtual bool SendCommand(byte[] command, ref byte[] response)
        {
            bool started = false;
            try
            {
                String whyNot;
                if (!PermissionForNewCommandTransfer(out whyNot))
                {
                    OnCommandSendFailed(whyNot);
                    return false;
                }

                this.TransferInProgress = true;
                started = true;
                OnTransferStarted();

                // Drops stale unsolicited bytes so the echo and response reads start at the first
                // byte after this command.
                _port.DiscardInBuffer();
                _port.Write(command, 0, command.Length);
                OnCommandSent(command);

                int bytesRead;

                // The echo is read into its own buffer first; without this, echoed command bytes
                // would be taken as the start of the response.
                if (this.IsCommandEchoed)
                {
                    byte[] echo = new byte[command.Length];
                    int readTot = 0;
                    while (readTot < echo.Length)
                    {
                        // Read can return fewer bytes than asked, so the loop keeps going until
                        // the whole echo arrives; each call may throw on ReadTimeout.
                        readTot += _port.Read(echo, readTot, echo.Length - readTot);
                    }
                    OnCommandEchoReceived(echo);
                }

                bytesRead = 0;
                // The response length is fixed by the caller's buffer; for a 4-byte buffer,
                // replies arriving as 1 then 3 bytes take two reads.
                while (bytesRead < response.Length)
                {
                    bytesRead += _port.Read(response, bytesRead, response.Length - bytesRead);
                }

                OnCommandResponseReceived(response);
                return true;
            }
            catch (Exception ex)
            {
                // Timeouts and port errors end up here, and the port stays open, unlike the TCP
                // path.
                OnCommandSendFailed(ex.Message);
                return false;
            }
            finally
            {
                // Every TransferStarted is followed by TransferComplete; a denied call started no
                // transfer and raises neither.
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
        /// Raises the <see cref="CommandEchoReceived" /> event.
        /// </summary>
        /// <param name="echo">The command echo that was received.</param>
        private void OnCommandEchoReceived(byte[] echo)
        {
            if (CommandEchoReceived != null)
            {
                CommandEchoReceived(this, new Utilities.EventArgs<byte[]>(echo));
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

        /// <summary>
        /// Handles the <c>SerialPort.DataReceived</c> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        /// <see cref="UnsolicitedDataReceived" />
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // DataReceived fires on a worker thread; during a transfer the bytes are left for
            // SendCommand to read.
            if (!(this.TransferInProgress))
            {
                // Takes only what is buffered now, so one device message may be split over several
                // UnsolicitedDataReceived events.
                byte[] read = new byte[_port.BytesToRead];
                _port.Read(read, 0, read.Length);
                OnUnsolicitedDataReceived(read);
            }
        }

        /// <summary>
        /// Raises the <see cref="UnsolicitedDataReceived" /> event.
        /// </summary>
        /// <param name="data">The received data.</param>
        private void OnUnsolicitedDataReceived(byte[] data)
        {
            if (UnsolicitedDataReceived != null)
            {
                UnsolicitedDataReceived(this, new Utilities.EventArgs<byte[]>(data));
            }
        }
        #endregion
    }
}
