// Stand-in for a Calvero Model 906 card (a device): a Modbus TCP server on 127.0.0.1 with a bank
// of holding registers that keeps what is written, seeded from registers.txt beside the program.
// It answers FC3, FC6 and FC16; any other function gets exception 1, an address outside the bank
// exception 2. Start: mono Model906Card.exe [port]   (502 when no port is given)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Model906Card
{
    public class Model906CardServer : Stubs.LoopbackServer
    {
        /// <summary>Registers 40001-49999, protocol addresses 0-9998.</summary>
        public const int BankSize = 9999;
        public const int FirstRegister = 40001;

        private readonly ushort[] _registers = new ushort[BankSize];

        public Model906CardServer(string seedFile)
        {
            if (seedFile != null && File.Exists(seedFile)) Seed(File.ReadAllLines(seedFile));
        }


        /// <summary>The register at its register-style address (40001 = first).</summary>
        public ushort this[int register]
        {
            get { lock (_registers) return _registers[register - FirstRegister]; }
            set { lock (_registers) _registers[register - FirstRegister] = value; }
        }

        /// <summary>Lines "address=value"; '#' starts a comment, values may be 0x hex.</summary>
        public void Seed(IEnumerable<string> lines)
        {
            foreach (var raw in lines)
            {
                var line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                var parts = line.Split('=');
                var value = parts[1].Trim();
                this[int.Parse(parts[0].Trim())] = value.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                    ? Convert.ToUInt16(value.Substring(2), 16) : (ushort)int.Parse(value);
            }
        }

        protected override void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    byte[] header;
                    while ((header = ReadExactly(stream, 7)) != null)
                    {
                        var pdu = ReadExactly(stream, ((header[4] << 8) | header[5]) - 1);
                        if (pdu == null) return;
                        var reply = Answer(pdu);
                        var frame = new byte[7 + reply.Length];
                        Array.Copy(header, frame, 4);
                        frame[4] = (byte)((reply.Length + 1) >> 8);
                        frame[5] = (byte)(reply.Length + 1);
                        frame[6] = header[6];
                        Array.Copy(reply, 0, frame, 7, reply.Length);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (IOException) { }
            }
        }

        private byte[] Answer(byte[] pdu)
        {
            var function = pdu[0];
            if (function != 3 && function != 6 && function != 16) return new byte[] { (byte)(function | 0x80), 1 };

            var address = (pdu[1] << 8) | pdu[2];
            var value = (pdu[3] << 8) | pdu[4];
            var count = function == 6 ? 1 : value;
            // Only the end of the bank is checked here; the quantity limits Modbus sets, 1 to 125
            // registers for FC3 and 1 to 123 for FC16, which a conforming server answers with
            // exception 3, are not checked in this stub.
            if (address + count > BankSize) return new byte[] { (byte)(function | 0x80), 2 };

            lock (_registers)
            {
                if (function == 3)
                {
                    var reply = new byte[2 + count * 2];
                    reply[0] = function;
                    reply[1] = (byte)(count * 2);
                    for (var i = 0; i < count; i++)
                    {
                        reply[2 + i * 2] = (byte)(_registers[address + i] >> 8);
                        reply[3 + i * 2] = (byte)_registers[address + i];
                    }
                    return reply;
                }
                if (function == 6)
                {
                    _registers[address] = (ushort)value;
                    return pdu;
                }
                for (var i = 0; i < count; i++)
                {
                    _registers[address + i] = (ushort)((pdu[6 + i * 2] << 8) | pdu[7 + i * 2]);
                }
                return new byte[] { function, pdu[1], pdu[2], pdu[3], pdu[4] };
            }
        }


        public static void Main(string[] args)
        {
            var seedFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registers.txt");
            var server = new Model906CardServer(seedFile);
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 502);
            Console.WriteLine("Model 906 card stand-in: Modbus TCP on 127.0.0.1:{0}. Ctrl+C stops it.", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
