/*
 * Speaks Modbus TCP to one server. Each public read or write builds a request PDU of function code
 * plus big-endian address and quantity or value, and Transact wraps it in a 7-byte MBAP header
 * carrying the caller's transaction id and unit 1, sends it, then reads the 7-byte answer header
 * and the rest of the answer. The connection lives in _client and _stream: Connect opens it on
 * demand at the start of each Transact, and any I/O failure or mismatched answer header calls
 * Disconnect, so the next call reconnects. Read checks the answer's byte count before copying data
 * into the caller's array.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Calvero.Communications.Modbus
{
    /// <summary>
    /// Modbus TCP client (MBAP framing, unit 1). Each call returns 0 on success, else the Modbus
    /// exception code from the server or one of the client's own codes in ExceptionCodes. The
    /// connection is opened on first use and again after it drops.
    /// </summary>
    public class ModbusTcpClient
    {
        /// <summary>
        /// The Modbus exception codes, then the client's own codes for failures with no answer.
        /// </summary>
        public class ExceptionCodes
        {
            public const int IllegalFunction = 0x01;
            public const int IllegalDataAddress = 0x02;
            public const int IllegalDataValue = 0x03;
            public const int SlaveDeviceFailure = 0x04;
            public const int Acknowledge = 0x05;
            public const int SlaveDeviceBusy = 0x06;
            public const int MemoryParityError = 0x08;
            public const int GatewayPathUnavailable = 0x0A;
            public const int GatewayTargetFailedToRespond = 0x0B;
            /// <summary>
            /// The client's own codes start above 0xFF, so they can never equal an exception code,
            /// which the server sends as a single byte.
            /// </summary>
            public const int ConnectionFailed = 0x100;
            public const int Timeout = 0x101;
            public const int InvalidResponse = 0x102;
        }

        /// <summary>
        /// Written into byte 6 of every request header; the unit id in the answer is not checked.
        /// </summary>
        private const byte UnitId = 1;

        private readonly string _ip;
        private readonly int _port;
        private TcpClient _client;
        private NetworkStream _stream;

        /// <summary>
        /// Timeout is in milliseconds. It bounds the connect wait and becomes the socket send and
        /// receive timeouts. Nothing connects until the first call.
        /// </summary>
        public ModbusTcpClient(string ip, int port, int timeout)
        {
            _ip = ip;
            _port = port;
            Timeout = timeout;
        }

        /// <summary>
        /// A new value only takes effect at the next connect, because Connect is the only place it
        /// is copied into the TcpClient.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Coils are packed eight to a byte, so the expected byte count is quantity rounded up: 10
        /// coils give (10+7)/8 = 2 bytes. The caller allocates values, and Read fills it in place.
        /// </summary>
        public int ReadCoils(short tid, ushort address, short quantity, ref byte[] values)
        {
            return Read(0x01, tid, address, quantity, (quantity + 7) / 8, values);
        }

        public int ReadDiscreteInputs(short tid, ushort address, short quantity, ref byte[] values)
        {
            return Read(0x02, tid, address, quantity, (quantity + 7) / 8, values);
        }

        /// <summary>
        /// Each register is two big-endian bytes, so 3 registers expect 6 data bytes, copied in the
        /// order received.
        /// </summary>
        public int ReadHoldingRegisters(short tid, ushort address, short quantity, ref byte[] values)
        {
            return Read(0x03, tid, address, quantity, quantity * 2, values);
        }

        public int ReadInputRegisters(short tid, ushort address, short quantity, ref byte[] values)
        {
            return Read(0x04, tid, address, quantity, quantity * 2, values);
        }

        /// <summary>
        /// Function 6: address and value, each big-endian. The answer is checked only for its
        /// function code or exception code.
        /// </summary>
        public int WriteSingleRegister(short tid, ushort address, short value)
        {
            byte[] reply;
            return Transact(tid, new byte[] { 0x06, (byte)(address >> 8), (byte)address, (byte)(value >> 8), (byte)value }, out reply);
        }

        /// <summary>
        /// Writes quantity registers from values, two big-endian bytes each.
        /// </summary>
        public int WriteMultipleRegisters(short tid, ushort address, short quantity, byte[] values)
        {
            // For quantity 3, byteCount is 6 and the PDU is 12 bytes: function, address (2),
            // quantity (2), byte count (1), then the 6 data bytes.
            var byteCount = quantity * 2;
            var pdu = new byte[6 + byteCount];
            pdu[0] = 0x10;
            pdu[1] = (byte)(address >> 8);
            pdu[2] = (byte)address;
            pdu[3] = (byte)(quantity >> 8);
            pdu[4] = (byte)quantity;
            pdu[5] = (byte)byteCount;
            // If values is shorter than byteCount, the remaining data bytes go out as zeros, since
            // a new array starts zero-filled.
            Array.Copy(values, 0, pdu, 6, Math.Min(byteCount, values.Length));
            byte[] reply;
            return Transact(tid, pdu, out reply);
        }

        /// <summary>
        /// Copies the answer's data bytes into values in place.
        /// </summary>
        private int Read(byte function, short tid, ushort address, short quantity, int byteCount, byte[] values)
        {
            byte[] reply;
            var result = Transact(tid, new byte[] { function, (byte)(address >> 8), (byte)address, (byte)(quantity >> 8), (byte)quantity }, out reply);
            if (result != 0) return result;
            // A good answer is function, byte count, then exactly byteCount bytes. For 3 registers
            // the reply must be 8 bytes long with reply[1] = 6. Otherwise values is left
            // untouched.
            if (reply.Length != 2 + byteCount || reply[1] != byteCount) return ExceptionCodes.InvalidResponse;

            // At most values.Length bytes are copied, so extra data beyond the caller's array is
            // dropped.
            Array.Copy(reply, 2, values, 0, Math.Min(byteCount, values.Length));
            return 0;
        }

        /// <summary>
        /// Sends one request PDU and reads its answer PDU.
        /// </summary>
        private int Transact(short tid, byte[] pdu, out byte[] reply)
        {
            // reply stays null whenever Transact returns before an answer PDU has been read.
            reply = null;
            if (!Connect()) return ExceptionCodes.ConnectionFailed;

            // MBAP header: bytes 0–1 are the transaction id, 2–3 the protocol id (left 0), 4–5 the
            // length (PDU plus the unit byte), and 6 the unit id. A 5-byte read PDU gives length 6
            // and a 12-byte frame.
            var frame = new byte[7 + pdu.Length];
            frame[0] = (byte)(tid >> 8);
            frame[1] = (byte)tid;
            frame[4] = (byte)((pdu.Length + 1) >> 8);
            frame[5] = (byte)(pdu.Length + 1);
            frame[6] = UnitId;
            Array.Copy(pdu, 0, frame, 7, pdu.Length);

            try
            {
                _stream.Write(frame, 0, frame.Length);

                // The answer's length field also counts its unit byte, so the PDU is length − 1
                // bytes; a length below 2 would leave no function code. On a transaction id
                // mismatch the connection is closed, so any unread bytes cannot be taken as the
                // answer to the next request.
                var header = ReadExactly(7);
                var length = (header[4] << 8) | header[5];
                if (header[0] != frame[0] || header[1] != frame[1] || length < 2) { Disconnect(); return ExceptionCodes.InvalidResponse; }
                reply = ReadExactly(length - 1);
            }
            catch (IOException ex)
            {
                // A socket receive or send timeout arrives as an IOException wrapping a
                // SocketException with TimedOut and maps to Timeout. Any other I/O failure,
                // including the server closing the connection, maps to ConnectionFailed.
                Disconnect();
                var socketError = ex.InnerException as SocketException;
                return socketError != null && socketError.SocketErrorCode == SocketError.TimedOut ? ExceptionCodes.Timeout : ExceptionCodes.ConnectionFailed;
            }
            catch (ObjectDisposedException)
            {
                // The stream was already closed; this is handled like a lost connection.
                Disconnect();
                return ExceptionCodes.ConnectionFailed;
            }

            // An exception answer carries the request's function code with the high bit set, for
            // example 0x83 for function 3, followed by the exception code, which is returned as
            // is. Any other function code is InvalidResponse.
            if (reply[0] == (pdu[0] | 0x80)) return reply.Length > 1 ? reply[1] : ExceptionCodes.InvalidResponse;
            return reply[0] == pdu[0] ? 0 : ExceptionCodes.InvalidResponse;
        }

        /// <summary>
        /// NetworkStream.Read may return fewer bytes than requested, so the loop runs until count
        /// bytes have arrived. A return of 0 means the peer closed; it is turned into an
        /// IOException so Transact handles it like any other I/O failure.
        /// </summary>
        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = _stream.Read(buffer, read, count - read);
                if (n == 0) throw new IOException("The connection was closed by the server.");
                read += n;
            }
            return buffer;
        }

        private bool Connect()
        {
            // Connected reflects the last socket operation, so a link that dropped silently is
            // found only when a later write or read fails.
            if (_client != null && _client.Connected) return true;
            Disconnect();

            // NoDelay sends each small request frame at once instead of holding it back for more
            // data.
            var client = new TcpClient { ReceiveTimeout = Timeout, SendTimeout = Timeout, NoDelay = true };
            try
            {
                // BeginConnect with WaitOne bounds the connect attempt by Timeout; on expiry the
                // half-open client is closed.
                var connect = client.BeginConnect(_ip, _port, null, null);
                if (!connect.AsyncWaitHandle.WaitOne(Timeout))
                {
                    client.Close();
                    return false;
                }
                // EndConnect throws SocketException if the attempt failed, for example when the
                // connection is refused.
                client.EndConnect(connect);
            }
            catch (SocketException)
            {
                client.Close();
                return false;
            }

            // The fields are set only after a successful connect, so a failed attempt leaves them
            // null and the next call tries again.
            _client = client;
            _stream = client.GetStream();
            return true;
        }

        /// <summary>
        /// With no connection this only clears the fields, so it can be called repeatedly.
        /// </summary>
        private void Disconnect()
        {
            if (_client != null) _client.Close();
            _client = null;
            _stream = null;
        }
    }
}
