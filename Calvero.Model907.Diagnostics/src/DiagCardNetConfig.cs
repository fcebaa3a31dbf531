using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Object containing the network configuration data of the diagnostics card. Read/Write Bytes[0-19].
    /// </summary>
    public class DiagCardNetConfig : FormattedData, ICloneable
    {
        /// <summary>
        /// Key of the single raw-data block; FpgaFactory addresses an FPGA's block by the same
        /// "Main" string.
        /// </summary>
        private const string Main = "Main";
        /// <summary>
        /// Five IPv4 addresses of 4 bytes each: 5 x 4 = 20 bytes, laid out IP, mask, gateway,
        /// primary DNS, secondary DNS.
        /// </summary>
        public const int RawDataLengthMain = 20;
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>{{Main, RawDataLengthMain}};

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DiagCardNetConfig() : base(RawDataConfigs)
        {

        }

        /// <summary>
        /// The IP Address of the diagnostics card. Bytes[0-3]
        /// </summary>
        [Category("Network Configuration"), Description("The IP Address of the diagnostics card. Bytes[0-3]"),
         DisplayName("IP Address")]
        public IPAddress IP
        {
            get
            {
                // A fresh 4-byte array per read, so changing the returned address never touches
                // the raw block.
                var b = new byte[4];
                Array.Copy(_rawData[Main], 0, b, 0, 4);
                return new IPAddress(b);
            }
            set
            {
                if (value != IP)
                {
                    // Copies exactly 4 bytes at offset 0, so only an IPv4 address fits this slot.
                    Array.Copy(value.GetAddressBytes(), 0, _rawData[Main], 0, 4);
                }
            }
        }

        /// <summary>
        /// The Subnet Mask of the diagnostics card. Bytes[4-7]
        /// </summary>
        [Category("Network Configuration"), Description("The Subnet Mask of the diagnostics card. Bytes[4-7]"),
         DisplayName("Subnet Mask")]
        public IPAddress SubnetMask
        {
            get
            {
                var b = new byte[4];
                Array.Copy(_rawData[Main], 4, b, 0, 4);
                return new IPAddress(b);
            }
            set
            {
                if (value != SubnetMask)
                {
                    // Writes bytes 4..7 only; the neighbouring address slots stay as they were.
                    Array.Copy(value.GetAddressBytes(), 0, _rawData[Main], 4, 4);
                }
            }
        }

        /// <summary>
        /// The Gateway of the diagnostics card. Bytes[8-11]
        /// </summary>
        [Category("Network Configuration"), Description("The Gateway of the diagnostics card. Bytes[8-11]"),
         DisplayName("Gateway")]
        public IPAddress Gateway
        {
            get
            {
                var b = new byte[4];
                // The gateway sits at offset 8, the third 4-byte slot.
                Array.Copy(_rawData[Main], 8, b, 0, 4);
                return new IPAddress(b);
            }
            set
            {
                if (value != Gateway)
                {
                    // Writes bytes 8..11 only.
                    Array.Copy(value.GetAddressBytes(), 0, _rawData[Main], 8, 4);
                }
            }
        }

        /// <summary>
        /// The Primary DNS address of the diagnostics card. Bytes[12-15]
        /// </summary>
        [Category("Network Configuration"), Description(
            "The Primary DNS address of the diagnostics card. Bytes[12-15]"), DisplayName("Primary DNS")]
        public IPAddress PrimaryDns
        {
            get
            {
                var b = new byte[4];
                // The primary DNS sits at offset 12, the fourth slot.
                Array.Copy(_rawData[Main], 12, b, 0, 4);
                return new IPAddress(b);
            }
            set
            {
                if (value != PrimaryDns)
                {
                    // Writes bytes 12..15 only.
                    Array.Copy(value.GetAddressBytes(), 0, _rawData[Main], 12, 4);
                }
            }
        }

        /// <summary>
        /// The Secondary DNS address of the diagnostics card. Bytes[16-19]
        /// </summary>
        [Category("Network Configuration"), Description(
            "The Secondary DNS address of the diagnostics card. Bytes[16-19]"), DisplayName("Secondary DNS")]
        public IPAddress SecondaryDns
        {
            get
            {
                var b = new byte[4];
                // The secondary DNS sits at offset 16, the last slot, ending exactly at byte 19.
                Array.Copy(_rawData[Main], 16, b, 0, 4);
                return new IPAddress(b);
            }
            set
            {
                if (value != SecondaryDns)
                {
                    // Writes bytes 16..19 only.
                    Array.Copy(value.GetAddressBytes(), 0, _rawData[Main], 16, 4);
                }
            }
        }

        /// <summary>
        /// Converts configuration to a string.
        /// </summary>
        /// <returns>The IP Address</returns>
        public override string ToString()
        {
            // Shows only the card's own address; the mask, gateway and DNS entries are left out.
            return "IP: " + IP.ToString();
        }

        /// <summary>
        /// Clones the object.
        /// </summary>
        /// <param name="doDeepCopy">True to create a new object with all copied values. False to do a shallow copy.</param>
        /// <returns>A reference to the new object or its copy.</returns>
        public object Clone(bool doDeepCopy)
        {
            // A deep copy gets its own 20-byte buffer, so editing the copy leaves this object
            // unchanged.
            if (doDeepCopy)
            {
                var netConfig = new DiagCardNetConfig();
                // Copies the whole block into the new object's "Main" buffer instead of reusing
                // this array.
                Array.Copy(_rawData[Main], netConfig[Main], _rawData[Main].Length);
                return netConfig;
            }
            // MemberwiseClone shares the raw-data dictionary, so address edits made on either
            // object show in both.
            return MemberwiseClone();
        }

        /// <summary>
        /// Clones the object with a deep copy.
        /// </summary>
        /// <returns>A new object with all attributes copied from the object this method is called from.</returns>
        public object Clone()
        {
            // The parameterless ICloneable form always yields the independent deep copy.
            return Clone(true);
        }

    }
}
