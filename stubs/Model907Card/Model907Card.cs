// Stand-in for a Calvero Model 907 diagnostics card (a device) and the stack it watches: a TCP
// server on 127.0.0.1 that answers the card's command protocol ([id][cmd][payload][crcHi][crcLo],
// CRC-16/MODBUS; each reply one write of the length the client expects). It keeps what is written:
// I2C memory per address (256 bytes, zeros for absent devices), the flex-card devices selected by
// the slot written to 0x70, devices behind muxes, ADC words, network config, firmware version,
// serial EEPROM, LED configs and the fibre-optic switch. Its contents at start come from stack.txt
// beside the program. Start: mono Model907Card.exe [port]   (8010 when no port is given)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Model907Card
{
    public class Model907CardServer : Stubs.LoopbackServer
    {
        /// <summary>Devices on the flex card, banked by the slot number written to 0x70.</summary>
        private static readonly byte[] FlexAddresses = { 0x50, 0x51, 0x57, 0x59 };
        private const byte FlexSlotSelect = 0x70;

        private readonly object _lock = new object();
        private readonly Dictionary<string, byte[]> _memories = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, int> _pointers = new Dictionary<string, int>();
        private readonly Dictionary<string, byte[]> _ledConfigs = new Dictionary<string, byte[]>();

        public Model907CardServer(string stackFile)
        {
            FirmwareVersion = 26;
            NetworkConfig = new byte[20];
            Adc = new byte[8];
            SerialEeprom = new byte[128];
            Fos = new byte[2];
            NonLatching = new byte[0];
            if (stackFile != null && File.Exists(stackFile)) Load(File.ReadAllLines(stackFile));
        }

        public byte FirmwareVersion { get; set; }
        /// <summary>IP, mask, gateway, DNS1, DNS2: four bytes each.</summary>
        public byte[] NetworkConfig { get; private set; }
        /// <summary>Four big-endian ADC words.</summary>
        public byte[] Adc { get; private set; }
        public byte[] SerialEeprom { get; private set; }
        /// <summary>FOS status byte and switch-over counter.</summary>
        public byte[] Fos { get; private set; }
        /// <summary>The last configuration byte written to the fibre-optic switch.</summary>
        public byte FosConfig { get; private set; }
        /// <summary>I2C addresses whose plain writes are acknowledged but not stored (devices that do not latch).</summary>
        public byte[] NonLatching { get; set; }

        /// <summary>The 256 bytes of the I2C device at address (zeros while absent).</summary>
        public byte[] Device(byte address)
        {
            lock (_lock) return Memory(address.ToString("X2"));
        }

        /// <summary>A device of the flex card in slot (the number written to 0x70).</summary>
        public byte[] FlexDevice(byte slot, byte address)
        {
            lock (_lock) return Memory(slot.ToString("X2") + "/" + address.ToString("X2"));
        }

        /// <summary>A device reached through muxes, given as their address/control bytes.</summary>
        public byte[] MuxDevice(byte address, params byte[] mux)
        {
            lock (_lock) return Memory(MuxKey(address, mux, 0, mux.Length));
        }

        /// <summary>The seven config bytes of one LED (group 0 = onboard, 1 = header).</summary>
        public byte[] LedConfig(byte group, byte led)
        {
            lock (_lock)
            {
                byte[] config;
                var key = group + "/" + led;
                if (!_ledConfigs.TryGetValue(key, out config)) _ledConfigs[key] = config = new byte[7];
                return config;
            }
        }

        #region stack file

        /// <summary>
        /// Lines "what [where...] = value"; numbers are hex except the firmware version, a value is
        /// hex bytes or "text", '#' starts a comment.
        /// </summary>
        public void Load(IEnumerable<string> lines)
        {
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var parts = line.Split(new[] { '=' }, 2);
                var keys = parts[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var value = parts[1].Trim();
                switch (keys[0])
                {
                    case "fw": FirmwareVersion = byte.Parse(value); break;
                    case "net": value.Split(' ').Select(IPAddress.Parse).SelectMany(a => a.GetAddressBytes()).ToArray().CopyTo(NetworkConfig, 0); break;
                    case "adc": Bytes(value).CopyTo(Adc, 0); break;
                    case "fos": Bytes(value).CopyTo(Fos, 0); break;
                    case "eeprom": Bytes(value).CopyTo(SerialEeprom, Hex(keys[1])); break;
                    case "i2c": Bytes(value).CopyTo(Device(Hex(keys[1])), Hex(keys[2])); break;
                    case "flex": Bytes(value).CopyTo(FlexDevice(Hex(keys[1]), Hex(keys[2])), Hex(keys[3])); break;
                    case "mux": Bytes(value).CopyTo(MuxDevice(Hex(keys[1]), Bytes(keys[2])), Hex(keys[3])); break;
                    case "led": Bytes(value).CopyTo(LedConfig(Hex(keys[1]), Hex(keys[2])), 0); break;
                    default: throw new FormatException("Unknown stack file entry: " + line);
                }
            }
        }

        private static byte Hex(string text)
        {
            return byte.Parse(text, NumberStyles.HexNumber);
        }

        private static byte[] Bytes(string value)
        {
            if (value.StartsWith("\"")) return Encoding.ASCII.GetBytes(value.Trim('"'));
            if (!value.Contains(" ")) return Enumerable.Range(0, value.Length / 2).Select(i => Hex(value.Substring(i * 2, 2))).ToArray();
            return value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Hex).ToArray();
        }

        #endregion

        #region server

        protected override void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    byte[] request;
                    while ((request = ReadRequest(stream)) != null)
                    {
                        if (Crc16(request, request.Length - 2) != ((request[request.Length - 2] << 8) | request[request.Length - 1])) return;
                        var reply = Answer(request);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// Reads one request; its length follows from the command and its length fields.
        /// </summary>
        private static byte[] ReadRequest(Stream stream)
        {
            var request = new List<byte>();
            Func<int, bool> more = count =>
            {
                var bytes = ReadExactly(stream, count);
                if (bytes == null) return false;
                request.AddRange(bytes);
                return true;
            };

            if (!more(2)) return null;
            bool complete;
            switch (request[1])
            {
                case 1: complete = more(5); break;                                  // addr, reg, n, crc
                case 2: complete = more(3) && more(request[4] + 2); break;          // addr, reg, len, data, crc
                case 3: case 4: case 6: case 7: case 11: complete = more(2); break;
                case 5: complete = more(22); break;                                 // 20 bytes, crc
                case 8: complete = more(4); break;                                  // group, led, crc
                case 9: complete = more(11); break;                                 // group, led, 7 bytes, crc
                case 12: complete = more(3); break;                                 // config, crc
                case 13: complete = more(4) && more(request[5] * 2 + 2); break;     // addr, reg, n, muxes, mux bytes, crc
                case 14: complete = more(4) && more(request[5] * 2 + request[4] + 2); break;
                case 17: complete = more(3) && more(request[4] * 2 + 2); break;     // addr, n, muxes, mux bytes, crc
                case 18: complete = more(3) && more(request[4] * 2 + request[3] + 2); break;
                default: return null;
            }
            return complete ? request.ToArray() : null;
        }

        private byte[] Answer(byte[] q)
        {
            lock (_lock)
            {
                switch (q[1])
                {
                    case 1: return Reply(q, q[4] + 5, 2, Read(DeviceKey(q[2]), q[3], q[4]));
                    case 2: if (!NonLatching.Contains(q[2])) Write(DeviceKey(q[2]), q[3], q.Skip(5).Take(q[4])); return Reply(q, 5, 2, null);
                    case 3: return Reply(q, 14, 2, Adc);
                    case 4: return Reply(q, 25, 2, NetworkConfig);
                    case 5: Array.Copy(q, 2, NetworkConfig, 0, 20); return Reply(q, 5, 2, null);
                    case 6: return Reply(q, 5, 1, new[] { FirmwareVersion });
                    case 7: return Reply(q, 133, 2, SerialEeprom);
                    case 8: return Reply(q, 13, 3, LedConfig(q[2], q[3]));
                    case 9: Array.Copy(q, 4, LedConfig(q[2], q[3]), 0, 7); return Reply(q, 4, 2, null);
                    case 11: return Reply(q, 7, 2, Fos);
                    case 12: SetFoSwitch(q[2]); return Reply(q, 5, 2, null);
                    case 13: return Reply(q, q[4] + 5, 2, Read(MuxKey(q[2], q, 6, q[5] * 2), q[3], q[4]));
                    case 14:
                        Write(MuxKey(q[2], q, 6, q[5] * 2), q[3], q.Skip(6 + q[5] * 2).Take(q[4]));
                        return Reply(q, 5, 2, null);
                    case 17:
                    {
                        var key = MuxKey(q[2], q, 5, q[4] * 2);
                        var data = Read(key, Pointer(key), q[3]);
                        _pointers[key] = (Pointer(key) + q[3]) & 0xFF;
                        return Reply(q, q[3] + 5, 2, data);
                    }
                    default:
                    {
                        // 18: the first data byte sets the register pointer, the rest is written there.
                        var key = MuxKey(q[2], q, 5, q[4] * 2);
                        var data = q.Skip(5 + q[4] * 2).Take(q[3]).ToArray();
                        if (data.Length > 0)
                        {
                            Write(key, data[0], data.Skip(1));
                            _pointers[key] = (data[0] + data.Length - 1) & 0xFF;
                        }
                        return Reply(q, 5, 2, null);
                    }
                }
            }
        }

        /// <summary>
        /// Auto (bit 0), force fibre 1 (bit 1) or 2 (bit 2) set the mode and selection bits of the
        /// status byte; bit 3 clears the switch-over counter.
        /// </summary>
        private void SetFoSwitch(byte config)
        {
            FosConfig = config;
            if ((config & 0x01) != 0) Fos[0] |= 0x04;
            if ((config & 0x02) != 0) Fos[0] = (byte)((Fos[0] & ~0x1C) | 0x08);
            if ((config & 0x04) != 0) Fos[0] = (byte)((Fos[0] & ~0x1C) | 0x10);
            if ((config & 0x08) != 0) Fos[1] = 0;
        }

        private string DeviceKey(byte address)
        {
            return FlexAddresses.Contains(address)
                ? Memory(FlexSlotSelect.ToString("X2"))[0].ToString("X2") + "/" + address.ToString("X2")
                : address.ToString("X2");
        }

        private static string MuxKey(byte address, byte[] source, int offset, int count)
        {
            return address.ToString("X2") + "@" + BitConverter.ToString(source, offset, count);
        }

        private byte[] Memory(string key)
        {
            byte[] memory;
            if (!_memories.TryGetValue(key, out memory)) _memories[key] = memory = new byte[256];
            return memory;
        }

        private int Pointer(string key)
        {
            int pointer;
            return _pointers.TryGetValue(key, out pointer) ? pointer : 0;
        }

        private byte[] Read(string key, int register, int count)
        {
            var memory = Memory(key);
            return Enumerable.Range(register, count).Select(r => memory[r & 0xFF]).ToArray();
        }

        private void Write(string key, int register, IEnumerable<byte> data)
        {
            var memory = Memory(key);
            foreach (var b in data) memory[register++ & 0xFF] = b;
        }

        /// <summary>
        /// [id][cmd][data at dataOffset][zeros][crcHi][crcLo], length bytes in all.
        /// </summary>
        private static byte[] Reply(byte[] request, int length, int dataOffset, byte[] data)
        {
            var reply = new byte[length];
            reply[0] = request[0];
            reply[1] = request[1];
            if (data != null) Array.Copy(data, 0, reply, dataOffset, data.Length);
            var crc = Crc16(reply, length - 2);
            reply[length - 2] = (byte)(crc >> 8);
            reply[length - 1] = (byte)crc;
            return reply;
        }

        /// <summary>CRC-16/MODBUS: reflected polynomial 0xA001, initial value 0xFFFF.</summary>
        private static int Crc16(byte[] data, int count)
        {
            var crc = 0xFFFF;
            for (var i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return crc;
        }


        #endregion

        public static void Main(string[] args)
        {
            var server = new Model907CardServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stack.txt"));
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 8010);
            Console.WriteLine("Model 907 card stand-in: listening on 127.0.0.1:{0}. Ctrl+C stops it.", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
