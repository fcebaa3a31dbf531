using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Decodes the PSSL card's 256-byte Main register block into display properties. Setters are
    /// empty, so the grid shows values read-only and nothing written through them reaches the raw
    /// bytes.
    /// </summary>
    [Serializable]
    public class Fpga907PlusPssl : FormattedData, IFpga
    {
        /// <summary>
        /// This configuration object defines this FPGA's Main register's data storage object.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            {Main, RawDataLengthMain}
        };
        /// <summary>
        /// Contains name of this FPGA's main register's data object.
        /// </summary>
        private const string Main = "Main";

        /// <summary>
        /// Defines the length of this FPGA's main register's data object.
        /// </summary>
        public const int RawDataLengthMain = 0x0100;

        /// <summary>
        /// Defines the number of video channels on this card.
        /// </summary>
        private const int NumVideoChannels = 4;

        /// <summary>
        /// Defines the number of backplane channels on this card.
        /// </summary>
        private const int NumBackplaneChannels = 6;

        /// <summary>
        /// Defines the number of ports on each backplane channel.
        /// </summary>
        private const int NumPortsPerBackplaneChannel = 8;

        /// <summary>
        /// Defines the number of onboard data channels on this card.
        /// </summary>
        private const int NumOnboardSerialDataChannels = 6;

        /// <summary>
        /// Gets or sets the identifier of the FPGA running on this card.
        /// </summary>
        [Category("Card Info"), DisplayName("ID")]
        public FpgaId Id
        {
            // An undefined ID byte maps to FpgaId.Unknown instead of an out-of-range enum value,
            // so the display never shows a bare number.
            get { return !Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0x00]) ? FpgaId.Unknown : (FpgaId)_rawData[Main][0x00]; }
            set { }
        }

        /// <summary>
        /// Gets or sets the PSSL FPGA's Printed Circuit Board revision number.
        /// </summary>
        [Category("Card Info"), DisplayName("Version")]
        public string Version
        {
            // Formats the revision byte as two uppercase hex digits, e.g. 0xA1 gives "A1". Several
            // getters parse this string back as hex, so the format must stay parseable.
            get { return $"{_rawData[Main][0x02]:X2}"; }

            set { }
        }

        /// <summary>
        /// Gets or sets the PSSL FPGA's Serial Number.
        /// </summary>
        [Category("Card Info"), DisplayName("Serial Number")]
        public string SerialNumber
        {
            get
            {
                // At revision 0xA1 the identity strings are not read from this block. Other
                // revisions read 16 ASCII bytes from offset 0x50 and keep only letters and digits,
                // dropping padding.
                return (int.Parse(Version, NumberStyles.HexNumber) == 0xa1)
                            ? "See I2C Device 0x57, bytes[0x00-0x0F]"
                            : Encoding.ASCII.GetString(_rawData[Main], 0x50, 0x10).LettersAndDigitsOnly();
            }

            set { }
        }

        /// <summary>
        /// Gets or sets the PSSL FPGA's date code.
        /// </summary>
        [Category("Card Info"), DisplayName("Date Code")]
        public string DateCode
        {
            get
            {
                // Same revision rule as the serial number; the date code sits in the 16 bytes at
                // 0x60.
                return (int.Parse(Version, NumberStyles.HexNumber) == 0xa1)
                            ? "See I2C Device 0x57, bytes[0x30-0x3F]"
                            : Encoding.ASCII.GetString(_rawData[Main], 0x60, 0x10).LettersAndDigitsOnly();
            }
            set { }
        }

        /// <summary>
        /// Gets or sets the PSSL FPGA's Assembly number.
        /// </summary>
        [Category("Card Info"), DisplayName("Assembly Number")]
        public string AssemblyNumber
        {
            get
            {
                // Same revision rule; the assembly number is the 16 bytes at 0x70.
                return (int.Parse(Version, NumberStyles.HexNumber) == 0xa1)
                            ? "See I2C Device 0x57, bytes[0x10-0x1F]"
                            : Encoding.ASCII.GetString(_rawData[Main], 0x70, 0x10).LettersAndDigitsOnly();
            }
            set { }
        }

        /// <summary>
        /// Gets or sets the PSSL FPGA's Printed Circuit Board number.
        /// </summary>
        [Category("Card Info"), DisplayName("PCB Number")]
        public string PcbNumber
        {
            get
            {
                // Same revision rule; the PCB number is the 16 bytes at 0x80.
                return (int.Parse(Version, NumberStyles.HexNumber) == 0xa1)
                            ? "See I2C Device 0x57, bytes[0x20-0x2F]"
                            : Encoding.ASCII.GetString(_rawData[Main], 0x80, 0x10).LettersAndDigitsOnly();
            }
            set { }
        }

        /// <summary>
        /// Gets or sets a function in which to write to a specific addres.
        /// </summary>
        public Func<byte, byte[], bool> WriteData { get; set; }

        /// <summary>
        /// Gets or sets the PSSL card's active switch settings.
        /// </summary>
        [DisplayName("Active Switch Settings")]
        public ushort ActiveSwitchSettings
        {
            // Only the single byte at 0x03 is read, so the upper 8 bits of this ushort are always
            // zero.
            get { return _rawData[Main][0x03]; }
            set { }
        }

        /// <summary>
        /// Gets or sets the video channel data for this card.
        /// </summary>
        [Category("Video"), DisplayName("Video Channels"), TypeConverter(typeof(VideoChannelConverter))]
        public ReadOnlyCollection<VideoChannel> VideoChannels
        {
            // Refreshes the cached channel objects from the raw bytes on every read. Callers
            // holding the returned collection see the same instances updated.
            get
            {
                // Channel one has presence and out of range indicators.
                _videoChannels[0].VideoActive = !_rawData[Main][0x04].BitIsSet(0); // Is negative asserted
                _videoChannels[0].OutOfRange = !_rawData[Main][0x05].BitIsSet(0); // Is negative asserted

                // Channel two has presence and out of range indicators.
                _videoChannels[1].VideoActive = !_rawData[Main][0x04].BitIsSet(1); // Is negative asserted
                _videoChannels[1].OutOfRange = !_rawData[Main][0x05].BitIsSet(1); // Is negative asserted

                // Channel three has presence and out of range indicators.
                _videoChannels[2].VideoActive = !_rawData[Main][0x04].BitIsSet(2); // Is negative asserted
                _videoChannels[2].OutOfRange = !_rawData[Main][0x05].BitIsSet(2); // Is negative asserted

                // Channel four has presence and out of range indicators.
                _videoChannels[3].VideoActive = !_rawData[Main][0x04].BitIsSet(3); // Is negative asserted
                _videoChannels[3].OutOfRange = !_rawData[Main][0x05].BitIsSet(3); // Is negative asserted

                // Wraps the list without copying; the grid cannot add or remove channels.
                return _videoChannels.AsReadOnly();
            }

            set { }
        }

        /// <summary>
        /// Gets or sets whether the PSSL card's serial link is ready.
        /// </summary>
        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            // Active low: a clear bit 0 at 0x06 means the link is ready.
            get { return !_rawData[Main][0x06].BitIsSet(0); }
            set { }
        }

        /// <summary>
        /// Gets or sets the tx disable status of the installed SFP for this PSSL card.
        /// </summary>
        [Category("SFP"), DisplayName("SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        {
            // The SFP bits at 0x08 are active high, unlike the video and link flags.
            get { return _rawData[Main][0x08].BitIsSet(0); }
            set { }
        }

        /// <summary>
        /// Gets or sets the Loss of Signal (LOS) status of the installed SFP for this PSSL card.
        /// </summary>
        [Category("SFP"), DisplayName("SFP LOS Status")]
        public bool SfpStatusLOS
        {
            get { return _rawData[Main][0x08].BitIsSet(1); }
            set { }
        }

        /// <summary>
        /// Gets or sets the Grounded status of the installed SFP for this PSSL card.
        /// </summary>
        [Category("SFP"), DisplayName("SFP GND Status")]
        public bool SfpStatusGnd
        {
            get { return _rawData[Main][0x08].BitIsSet(2); }
            set { }
        }

        /// <summary>
        /// Gets or sets the state of the card's DIP switch for Video and Data Mode.
        /// </summary>
        [Category("DIP Switches"), DisplayName("DIP Switch Video and Data Mode Status")]
        public byte DipSwitchVideoAndDataMode
        {
            // Low nibble of 0x09; e.g. 0x3A gives 0x0A here and 0x03 for SERDES mode.
            get { return (byte)(_rawData[Main][0x09] & 0x0F); }
            set { }
        }

        /// <summary>
        /// Gets or sets the state of the card's DIP switch for SERDES Mode.
        /// </summary>
        [Category("DIP Switches"), DisplayName("DIP Switch SERDES Mode Status")]
        public byte DipSwitchSerdesMode
        {
            // High nibble shifted down so the value ranges 0 to 15.
            get { return (byte)((_rawData[Main][0x09] & 0xF0) >> 4); }
            set { }
        }

        /// <summary>
        /// Gets or sets the count of how many times the PSSL card has lost the signal lock of the fiber or copper connection to the PSSL's SFP device.
        /// </summary>
        [DisplayName("Loss of Lock Counter")]
        public byte LossOfLockCounter
        {
            // Raw count as held in the register, reported without any scaling.
            get { return _rawData[Main][0x0A]; }
            set { }
        }

        /// <summary>
        /// Gets or sets the state and data of the (6) backplane channels that support this card.
        /// </summary>
        [Category("Data Channels"), DisplayName("Backplane Channels")]
        public ReadOnlyCollection<BackplaneChannel> BackplaneChannels
        {
            get
            {
                // Port bytes for backplane channels 1 to 6 occupy 0x0C through 0x11, one byte per
                // channel. The index therefore advances once per outer loop.
                byte index = 0x0C;
                for (var i = 0; i < NumBackplaneChannels; i++)
                {
                    // Byte 0x0B carries one expansion-card flag per channel in bits 0 to 5.
                    _backPlaneChannels[i].ExpansionCardActive = _rawData[Main][0x0B].BitIsSet(i); // Is positive asserted
                    for (var j = 0; j < NumPortsPerBackplaneChannel; j++)
                        _backPlaneChannels[i].PortActive[j] = _rawData[Main][index].BitIsSet(j); // Is positive asserted
                    index++;
                }

                return _backPlaneChannels.AsReadOnly();
            }

            set { }
        }

        /// <summary>
        /// Gets or sets the state and data of the (6) serial data channels available onboard this card.
        /// NOTE: This property should return null if this firmware revision does not support this functionality.
        /// </summary>
        [Category("Data Channels"), DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // Revisions below 0xA0 lack these channels, so null is returned and the cached
                // list is left untouched.
                if (int.Parse(Version, NumberStyles.HexNumber) < 0xA0)
                    return null;

                // Byte 0x12 holds Tx and byte 0x13 Rx activity, bit n for channel n+1, both active
                // low.
                _onboardSerialDataChannels[0].TxActivity = !_rawData[Main][0x12].BitIsSet(0); // Is negative asserted
                _onboardSerialDataChannels[0].RxActivity = !_rawData[Main][0x13].BitIsSet(0); // Is negative asserted
                _onboardSerialDataChannels[1].TxActivity = !_rawData[Main][0x12].BitIsSet(1); // Is negative asserted
                _onboardSerialDataChannels[1].RxActivity = !_rawData[Main][0x13].BitIsSet(1); // Is negative asserted
                _onboardSerialDataChannels[2].TxActivity = !_rawData[Main][0x12].BitIsSet(2); // Is negative asserted
                _onboardSerialDataChannels[2].RxActivity = !_rawData[Main][0x13].BitIsSet(2); // Is negative asserted
                _onboardSerialDataChannels[3].TxActivity = !_rawData[Main][0x12].BitIsSet(3); // Is negative asserted
                _onboardSerialDataChannels[3].RxActivity = !_rawData[Main][0x13].BitIsSet(3); // Is negative asserted
                _onboardSerialDataChannels[4].TxActivity = !_rawData[Main][0x12].BitIsSet(4); // Is negative asserted
                _onboardSerialDataChannels[4].RxActivity = !_rawData[Main][0x13].BitIsSet(4); // Is negative asserted
                _onboardSerialDataChannels[5].TxActivity = !_rawData[Main][0x12].BitIsSet(5); // Is negative asserted
                _onboardSerialDataChannels[5].RxActivity = !_rawData[Main][0x13].BitIsSet(5); // Is negative asserted

                return _onboardSerialDataChannels.AsReadOnly();
            }

            set { }
        }


        /// <summary>
        /// Defines the video channels for this card.
        /// </summary>
        private readonly List<VideoChannel> _videoChannels = new List<VideoChannel>(NumVideoChannels)
        {
            new VideoChannel("Channel 1"),
            new VideoChannel("Channel 2"),
            new VideoChannel("Channel 3"),
            new VideoChannel("Channel 4")
        };

        /// <summary>
        /// Defines the backplane channels for this card.
        /// </summary>
        private readonly List<BackplaneChannel> _backPlaneChannels = new List<BackplaneChannel>(NumBackplaneChannels)
        {
            new BackplaneChannel("Channel 1", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 2", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 3", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 4", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 5", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 6", NumPortsPerBackplaneChannel)
        };

        /// <summary>
        /// Defines the onboard serial data channels for this card.
        /// </summary>
        private readonly List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels)
        {
            new OnboardSerialDataChannel("Channel 1") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485},
            new OnboardSerialDataChannel("Channel 2") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485},
            new OnboardSerialDataChannel("Channel 3") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485},
            new OnboardSerialDataChannel("Channel 4") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485},
            new OnboardSerialDataChannel("Channel 5") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232},
            new OnboardSerialDataChannel("Channel 6") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232}
        };

        /// <summary>
        /// Calls the base constructor with this FPGA's register set and each register set's size.
        /// </summary>
        public Fpga907PlusPssl() : base(RawDataConfigs) { }
    }
}
