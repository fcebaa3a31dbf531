/*
 * Decodes a register image of a two-channel HDM video FPGA, held in one byte array under the Main
 * key, into card info, video, test pattern, diagnostic and data channel properties. It writes
 * control registers back through the caller-supplied WriteData delegate. Each getter recomputes
 * its values from the stored bytes on every read, updating shared list fields in place rather than
 * building new objects. Property setters ignore their value, so every hardware change goes through
 * the methods, each of which throws if WriteData is null. Those methods read the stored register,
 * change only their own bits and pass the whole byte to WriteData, so the stored image must match
 * the hardware before a call or the other bits go out with old values. Video quality settings
 * exist as two groups, register 0x1E and register 0xF8, which one property compares and one method
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Implements IFpga over FormattedData; _rawData is not declared here, so it comes from the
    /// base, and every member indexes it with the Main key.
    /// </summary>
    [Serializable]
    public class Fpga907Hdm2DualMode : FormattedData, IFpga
    {
        #region REGION: Constants
        /// <summary>
        /// Key of the only register block; RawDataConfigs pairs it with RawDataLengthMain bytes.
        /// </summary>
        private const string Main = "Main";

        /// <summary>
        /// Values already sit in bits 3–1 of a feature register, so the setters OR them in without
        /// shifting and a read masked with 0x0E compares directly. Unknown (0xFF) is a sentinel
        /// that no masked read can produce.
        /// </summary>
        public enum HdmVideoQualityMode
        {
            [Description("Ch 1: High, Ch 2: Low")]
            Ch1HighCh2Low = 0b0000,
            [Description("Ch 1: Medium, Ch 2: Medium")]
            Balanced = 0b1000,
            [Description("Ch 1: Low, Ch 2: High")]
            Ch1LowCh2High = 0b1110,
            [Description("Unknown")]
            Unknown = 0xFF,
        }

        /// <summary>
        /// Values fill the low nibble of test pattern registers 0xF9 and 0xFA; any nibble with no
        /// member here, such as 0b0000 or 0b1010, reads as Unknown.
        /// </summary>
        public enum HdmTestPatternFormat
        {
            [Description("720p50")]
            P720_50 = 0b0010,
            [Description("720p60")]
            P720_60 = 0b0011,
            [Description("1080s24")]
            i1080_48 = 0b0100,
            [Description("1080i50")]
            i1080_50 = 0b0101,
            [Description("1080i60")]
            i1080_60 = 0b0110,
            [Description("1080p24")]
            P1080_24 = 0b0111,
            [Description("1080p25")]
            P1080_25 = 0b1000,
            [Description("1080p30")]
            P1080_30 = 0b1001,
            [Description("720p24")]
            P720_24 = 0b1100,
            [Description("720p25")]
            P720_25 = 0b1101,
            [Description("720p30")]
            P720_30 = 0b1110,
            [Description("Unknown")]
            Unknown = 0xFF,
        }
        public const int RawDataLengthMain = 0x100;
        /// <summary>
        /// Maps each register block key to its byte count and is handed to the base constructor.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            //Addr  //DataLength
            {Main,  RawDataLengthMain},
        };

        private const int NumVideoChannels = 2;
        private const int NumBackplaneChannels = 6;
        private const int NumOnboardSerialDataChannels = 4;

        #endregion

        #region REGION: Constructors
        public Fpga907Hdm2DualMode() : base(RawDataConfigs) { }

        #endregion

        #region REGION: Properties
        [Category("Card Info")]
        [DisplayName("ID")]
        public FpgaId Id
        {
            get
            {
                // Byte 0 is checked against FpgaId before the cast, so an unrecognised ID reads as
                // FpgaId.Unknown rather than an unnamed enum value.
                if (!Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0]))
                    return FpgaId.Unknown;

                return (FpgaId)_rawData[Main][0];
            }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Version")]
        public string Version
        {
            get
            {
                // Byte 0x02 formatted as two uppercase hex digits, e.g. 0xA9 gives "A9";
                // VisibleIfNewVer compares the same byte.
                return string.Format("{0:X2}", _rawData[Main][0x02]);  //MAIN_FPGA_VERSION
            }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Serial Number")]
        public string SerialNumber
        {
            // The card info strings are fixed 16-byte ASCII fields: serial number at 0x50, date
            // code at 0x60, assembly number at 0x70 and PCB number at 0x80, each passed through
            // LettersAndDigitsOnly.
            get
            {
                //example output: HDM2FHD-00215
                return Encoding.ASCII.GetString(_rawData[Main], 0x50, 0x10).LettersAndDigitsOnly();   //MAIN_FPGA_SERIAL_NUMB_START
            }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Date Code")]
        public string DateCode
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 0x60, 0x10).LettersAndDigitsOnly();   //MAIN_FPGA_DATE_CODE_START
            }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Assembly Number")]
        public string AssemblyNumber
        {
            get
            {
                //example output: 980-0392-06
                return Encoding.ASCII.GetString(_rawData[Main], 0x70, 0x10).LettersAndDigitsOnly();   //MAIN_FPGA_ASSEMBLY_NUMB_START
            }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("PCB Number")]
        public string PcbNumber
        {
            get
            {
                //example output: 801-0349-101
                return Encoding.ASCII.GetString(_rawData[Main], 0x80, 0x10).LettersAndDigitsOnly();   //MAIN_FPGA_PCB_NUMB_START
            }
            set { }
        }

        /// <summary>
        /// Register write callback taking the register address and the bytes to write; every method
        /// below throws ArgumentNullException while it is null and returns its bool result
        /// unchanged.
        /// </summary>
        public Func<byte, byte[], bool> WriteData { get; set; }

        [Category("Video")]
        [DisplayName("Video Channels Serializer")]
        public ReadOnlyCollection<HdmVideoChannel> VideoChannelsSerializer
        {
            get
            {
                // Status byte 0x04 holds loss flags: bits 0–1 for deserializer channels 1–2 and
                // bits 2–3 for serializer channels 1–2. A set bit means loss, so VideoActive is
                // its inverse.
                _videoChannelsSerializer[0].VideoActive = !_rawData[Main][0x04].BitIsSet(2);  //STATUS_SER_CHANNEL_1_LOSS
                _videoChannelsSerializer[1].VideoActive = !_rawData[Main][0x04].BitIsSet(3);  //STATUS_SER_CHANNEL_2_LOSS

                // Format codes come from the low nibble of 0x14 for channel 1 and 0x18 for channel
                // 2. A nibble not defined in HdmVideoFormat is replaced with 0xF before the cast.
                byte vidFormatSer1 = (byte)(_rawData[Main][0x14] & 0xF);
                _videoChannelsSerializer[0].VideoFormat = (HdmVideoChannel.HdmVideoFormat)(Enum.IsDefined(typeof(HdmVideoChannel.HdmVideoFormat), (int)vidFormatSer1) ? vidFormatSer1 : 0xF);
                byte vidFormatSer2 = (byte)(_rawData[Main][0x18] & 0xF);
                _videoChannelsSerializer[1].VideoFormat = (HdmVideoChannel.HdmVideoFormat)(Enum.IsDefined(typeof(HdmVideoChannel.HdmVideoFormat), (int)vidFormatSer2) ? vidFormatSer2 : 0xF);

                // AsReadOnly wraps the same list, so HdmVideoChannel objects a caller already
                // holds are updated in place by the next read.
                return _videoChannelsSerializer.AsReadOnly();
            }
            set { }
        }

        [Category("Video")]
        [DisplayName("Video Channels Deserializer")]
        public ReadOnlyCollection<HdmVideoChannel> VideoChannelsDeserializer
        {
            get
            {
                // Same status byte as the serializer getter, using bits 0 and 1. The format lookup
                // reads the same 0x14 and 0x18 nibbles, so both collections report the same
                // formats.
                _videoChannelsDeserializer[0].VideoActive = !_rawData[Main][0x04].BitIsSet(0);  //STATUS_DESER_CHANNEL_1_LOSS
                _videoChannelsDeserializer[1].VideoActive = !_rawData[Main][0x04].BitIsSet(1);  //STATUS_DESER_CHANNEL_2_LOSS

                byte vidFormatDeser1 = (byte)(_rawData[Main][0x14] & 0xF);
                _videoChannelsDeserializer[0].VideoFormat = (HdmVideoChannel.HdmVideoFormat)(Enum.IsDefined(typeof(HdmVideoChannel.HdmVideoFormat), (int)vidFormatDeser1) ? vidFormatDeser1 : 0xF);
                byte vidFormatDeser2 = (byte)(_rawData[Main][0x18] & 0xF);
                _videoChannelsDeserializer[1].VideoFormat = (HdmVideoChannel.HdmVideoFormat)(Enum.IsDefined(typeof(HdmVideoChannel.HdmVideoFormat), (int)vidFormatDeser2) ? vidFormatDeser2 : 0xF);

                return _videoChannelsDeserializer.AsReadOnly();
            }
            set { }
        }
        public string DeserializerVideoChannelSelect
        {
            // When bit 0 of 0xF8 is set this reads "Channel 2", otherwise "Channel 1";
            // CopyAllVideoQualitySettings keeps this bit when it copies.
            get { return _rawData[Main][0xF8].BitIsSet(0) ? "Channel 2" : "Channel 1"; }
            
            set { }
        }

        public HdmVideoQualityMode VideoQualityMode
        {
            get
            {
                // Masks bits 3–1 of 0x1E. For example, 0x59 (0101_1001) & 0x0E = 0b1000, which is
                // Balanced, while 0x06 gives 0b0110, which is undefined and reads as Unknown.
                byte videoQualityModeGroup1 = (byte)(_rawData[Main][0x1E] & 0x0E);
                return (Enum.IsDefined(typeof(HdmVideoQualityMode), (int)videoQualityModeGroup1)) ? (HdmVideoQualityMode)videoQualityModeGroup1 : HdmVideoQualityMode.Unknown;
            }
            set { }
        }

        public List<bool> VideoQualityModeDisplayActive
        {
            get
            {
                // Bits 4 and 5 of 0x1E are the per-channel display flags. The same list instance
                // is overwritten on each read, so a caller holding an earlier result sees it
                // change.
                _videoQualityModeDisplayActive[0] = _rawData[Main][0x1E].BitIsSet(4);  //CONTROL_VIDEO_QUALITY_MODE_DISPLAY_CH1
                _videoQualityModeDisplayActive[1] = _rawData[Main][0x1E].BitIsSet(5);  //CONTROL_VIDEO_QUALITY_MODE_DISPLAY_CH2
                return _videoQualityModeDisplayActive;
            }
            set { }
        }

        public List<bool> PixelAveragingActive
        {
            get
            {
                // Bit 6 is the local side and bit 7 the remote side, matching the Console and
                // Remote mapping in TogglePixelAveraging.
                _pixelAveragingActive[0] = _rawData[Main][0x1E].BitIsSet(6);  //CONTROL_PIXEL_AVERAGE_LOCAL
                _pixelAveragingActive[1] = _rawData[Main][0x1E].BitIsSet(7);  //CONTROL_PIXEL_AVERAGE_REMOTE
                return _pixelAveragingActive;
            }
            set { }
        }

        public IEnumerable<string> TestPatternFormats
        {
            get
            {
                List<string> values = new List<string>();
                // Enum.GetValues orders by value, so the descriptions run from 720p50 (0b0010) up
                // to and including Unknown (0xFF).
                foreach (Enum enumItem in Enum.GetValues(typeof(HdmTestPatternFormat)))
                {
                    values.Add(enumItem.Description());
                }
                return values.AsReadOnly();
            }
        }

        public List<HdmTestPatternFormat> TestPatternFormat
        {
            get
            {
                // The 0x0F mask caps the nibble, so the 0xFF fallback appears only when the nibble
                // is not a defined format.
                byte testPatternFormat_1 = (byte)(_rawData[Main][0xF9] & 0xF);
                _testPatternFormat[0] = (HdmTestPatternFormat)(Enum.IsDefined(typeof(HdmTestPatternFormat), (int)testPatternFormat_1) ? testPatternFormat_1 : 0xFF);
                byte testPatternFormat_2 = (byte)(_rawData[Main][0xFA] & 0xF);
                _testPatternFormat[1] = (HdmTestPatternFormat)(Enum.IsDefined(typeof(HdmTestPatternFormat), (int)testPatternFormat_2) ? testPatternFormat_2 : 0xFF);
                return _testPatternFormat;
            }
            set { }
        }

        public List<bool> TestPatternGenerationActive
        {
            get 
            {
                // Bit 4 of 0xF9 or 0xFA is generation and bit 5 is format display, the same bits
                // ToggleTestPatternGeneration and ToggleTestPatternFormatDisplay write.
                _testPatternGenerationActive[0] = _rawData[Main][0xF9].BitIsSet(4);  //CONTROL_TEST_PATTERN_1_GENERATION
                _testPatternGenerationActive[1] = _rawData[Main][0xFA].BitIsSet(4);  //CONTROL_TEST_PATTERN_2_GENERATION 
                return _testPatternGenerationActive;
            }
            set { }
        }

        public List<bool> TestPatternFormatDisplayActive
        {
            get
            {
                _testPatternFormatDisplayActive[0] = _rawData[Main][0xF9].BitIsSet(5);  //CONTROL_TEST_PATTERN_1_FORMAT
                _testPatternFormatDisplayActive[1] = _rawData[Main][0xFA].BitIsSet(5); //CONTROL_TEST_PATTERN_2_FORMAT 
                return _testPatternFormatDisplayActive;
            }
            set { }
        }

        public HdmVideoQualityMode VideoQualityMode2
        {
            get
            {
                // Same decoding as VideoQualityMode, but for the second group in 0xF8; the mask
                // leaves out bit 0, the channel select.
                byte videoQualityModeGroup2 = (byte)(_rawData[Main][0xF8] & 0x0E);
                return (Enum.IsDefined(typeof(HdmVideoQualityMode), (int)videoQualityModeGroup2)) ? (HdmVideoQualityMode)videoQualityModeGroup2 : HdmVideoQualityMode.Unknown;

            }
            set { }
        }

        public List<bool> VideoQualityModeSelected
        {
            get
            {
                byte qualityModeBits = (byte)(_rawData[Main][0xF8] & 0x0E);
                // Index 0 flags Balanced (0b1000), index 1 Ch1HighCh2Low (0b0000) and index 2
                // Ch1LowCh2High (0b1110). Any other pattern leaves all three false.
                _videoQualityModeSelected[0] = qualityModeBits == 0b1000 ? true : false;
                _videoQualityModeSelected[1] = qualityModeBits == 0b0000 ? true : false;
                _videoQualityModeSelected[2] = qualityModeBits == 0b1110 ? true : false;

                return _videoQualityModeSelected;
            }

            set { }
        }

        public List<bool> VideoQualityModeDisplayActive2
        {
            get
            {
                // Same bit layout as group 1, with bits 4–5 for display and bits 6–7 for
                // averaging, read from 0xF8.
                _videoQualityModeDisplayActive2[0] = _rawData[Main][0xF8].BitIsSet(4);  //CONTROL_VIDEO_QUALITY_MODE_DISPLAY_CH1
                _videoQualityModeDisplayActive2[1] = _rawData[Main][0xF8].BitIsSet(5);  //CONTROL_VIDEO_QUALITY_MODE_DISPLAY_CH2
                return _videoQualityModeDisplayActive2;
            }
            set { }
        }
        public List<bool> PixelAveragingActive2
        {
            get
            {
                _pixelAveragingActive2[0] = _rawData[Main][0xF8].BitIsSet(6);  //CONTROL_PIXEL_AVERAGE_LOCAL
                _pixelAveragingActive2[1] = _rawData[Main][0xF8].BitIsSet(7);  //CONTROL_PIXEL_AVERAGE_REMOTE
                return _pixelAveragingActive2;

            }
            set { }
        }

        public bool VisibleIfNewVer
        {
            get
            {
                bool boolValue;

                // Compares the version byte as unsigned, so 0xA8 gives false while 0xA9 and 0xFF
                // give true.
                if (_rawData[Main][0x02] >= 0xA9)
                {
                    boolValue = true;
                }
                else
                {
                    boolValue = false;
                }
                
                return boolValue;
            }
            set { }
        }

        public bool VideoQualitySettingsRegsBool
        {
            get
            {
                bool boolValue;
                byte clearBits = 0b11111110;

                // Clearing bit 0 drops the 0xF8 channel select, so only bits 7–1 are compared. For
                // example, 0x1E = 0x5A matches 0xF8 = 0x5B (result false) but not 0xF8 = 0x58
                // (result true). True means CopyAllVideoQualitySettings would change 0xF8.
                byte featureReg2Bits = (byte)(_rawData[Main][0xF8] & clearBits);
                byte featureReg1Bits = (byte)(_rawData[Main][0x1E] & clearBits);

                if (featureReg2Bits == featureReg1Bits)
                {
                    boolValue = false;
                }
                else
                {
                    boolValue = true;
                }

                return boolValue;
            }
            set { }
        }
        //link_ready
        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            // A set bit 0 in 0x06 reads as link not ready.
            get { return !_rawData[Main][0x06].BitIsSet(0); }
            set { }
        }
        [DisplayName("Dip Switch Settings")]
        public byte DipSwitchSettings
        {
            get { return _rawData[Main][0x03]; }
            set { }
        }

        public bool IsDiagnosticMaster
        {
            // Bit 0 of dip switch byte 0x03 marks the master; DiagnosticMode looks at bits 1–2
            // only when it is clear.
            get { return DipSwitchSettings.BitIsSet(0); }
            set { }
        }

        public string DiagnosticMode
        {
            get
            {
                if (IsDiagnosticMaster)
                    return "Master";

                // Bits 1 and 2 give the slave number: neither set is Slave 1, bit 1 alone Slave 2,
                // bit 2 alone Slave 3, both Slave 4. For example, dip byte 0x04 gives Slave 3 and
                // 0x07 gives Master.
                bool bit1 = DipSwitchSettings.BitIsSet(1);
                bool bit2 = DipSwitchSettings.BitIsSet(2);
                if (!bit1 && !bit2)
                    return "Slave 1";
                if (bit1 && !bit2)
                    return "Slave 2";
                if (!bit1 & bit2)
                    return "Slave 3";
                if (bit1 & bit2)
                    return "Slave 4";

                //Shouldn't get here, for unknown reasons.
                return "Unknown";
            }
            set { }
        }
        public bool IsConsole
        {
            // Bit 3 of the dip byte; bits 4–7 of the same byte set the serial mode of onboard
            // channels 1–4.
            get { return DipSwitchSettings.BitIsSet(3); } 
        }

        [Category("Data Channels")]
        [DisplayName("Backplane Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> BackplaneChannels
        {
            get
            {
                // Each backplane channel has its own register, 0x0C through 0x11, with bit 0 for
                // transmit and bit 1 for receive activity. Here a set bit means active, the
                // opposite of the onboard channels.
                _backPlaneChannels[0].TxActivity = _rawData[Main][0x0C].BitIsSet(0);  //MAIN_FPGA_BP_TX_ACTIVITY_1
                _backPlaneChannels[0].RxActivity = _rawData[Main][0x0C].BitIsSet(1);  //MAIN_FPGA_BP_RX_ACTIVITY_1
                _backPlaneChannels[1].TxActivity = _rawData[Main][0x0D].BitIsSet(0);  //MAIN_FPGA_BP_TX_ACTIVITY_2
                _backPlaneChannels[1].RxActivity = _rawData[Main][0x0D].BitIsSet(1);  //MAIN_FPGA_BP_RX_ACTIVITY_2
                _backPlaneChannels[2].TxActivity = _rawData[Main][0x0E].BitIsSet(0);  //MAIN_FPGA_BP_TX_ACTIVITY_3
                _backPlaneChannels[2].RxActivity = _rawData[Main][0x0E].BitIsSet(1);  //MAIN_FPGA_BP_RX_ACTIVITY_3
                _backPlaneChannels[3].TxActivity = _rawData[Main][0x0F].BitIsSet(0);  //MAIN_FPGA_BP_TX_ACTIVITY_4
                _backPlaneChannels[3].RxActivity = _rawData[Main][0x0F].BitIsSet(1);  //MAIN_FPGA_BP_RX_ACTIVITY_4
                _backPlaneChannels[4].TxActivity = _rawData[Main][0x10].BitIsSet(0);  //MAIN_FPGA_BP_TX_ACTIVITY_5
                _backPlaneChannels[4].RxActivity = _rawData[Main][0x10].BitIsSet(1);  //MAIN_FPGA_BP_RX_ACTIVITY_5
                _backPlaneChannels[5].TxActivity = _rawData[Main][0x11].BitIsSet(0);  //MAIN_FPGA_BP_TX_ACTIVITY_6
                _backPlaneChannels[5].RxActivity = _rawData[Main][0x11].BitIsSet(1);  //MAIN_FPGA_BP_RX_ACTIVITY_6
                return _backPlaneChannels.AsReadOnly();
            }
            set { }
        }
        [DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // Channel n uses bit n-1 of 0x13 (transmit squelch) and of 0x12 (receive error
                // flag), and activity is reported when that bit is clear.
                _onboardSerialDataChannels[0].TxActivity = !_rawData[Main][0x13].BitIsSet(0);  //SER_TX_SQUELCH_1
                _onboardSerialDataChannels[0].RxActivity = !_rawData[Main][0x12].BitIsSet(0);  //BAD_CRC_ERROR_COUNT_1
                // Dip switch bits 4–7 choose RS485 when set and RS422 when clear, for channels 1–4
                // in order.
                _onboardSerialDataChannels[0].SerialMode = DipSwitchSettings.BitIsSet(4) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
                _onboardSerialDataChannels[1].TxActivity = !_rawData[Main][0x13].BitIsSet(1);  //SER_TX_SQUELCH_2
                _onboardSerialDataChannels[1].RxActivity = !_rawData[Main][0x12].BitIsSet(1);  //BAD_CRC_ERROR_COUNT_2
                _onboardSerialDataChannels[1].SerialMode = DipSwitchSettings.BitIsSet(5) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
                _onboardSerialDataChannels[2].TxActivity = !_rawData[Main][0x13].BitIsSet(2);  //SER_TX_SQUELCH_3
                _onboardSerialDataChannels[2].RxActivity = !_rawData[Main][0x12].BitIsSet(2);  //BAD_CRC_ERROR_COUNT_3
                _onboardSerialDataChannels[2].SerialMode = DipSwitchSettings.BitIsSet(6) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
                _onboardSerialDataChannels[3].TxActivity = !_rawData[Main][0x13].BitIsSet(3);  //SER_TX_SQUELCH_4
                _onboardSerialDataChannels[3].RxActivity = !_rawData[Main][0x12].BitIsSet(3);  //BAD_CRC_ERROR_COUNT_4
                _onboardSerialDataChannels[3].SerialMode = DipSwitchSettings.BitIsSet(7) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
                return _onboardSerialDataChannels.AsReadOnly();
            }
            set { }
        }

        #endregion

        #region REGION: Methods

        public bool SetVideoQualityMode(HdmVideoQualityMode qualityMode)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            // Keeps bits 7–4 and bit 0 of the stored 0x1E byte, ORs the mode into bits 3–1 and
            // sends the result to register 0xF8. For example, 0x1E = 0xF5 with Ch1LowCh2High gives
            // 0xF5 & 0xF1 = 0xF1, then | 0x0E = 0xFF. Passing Unknown ORs in 0xFF, so 0xFF is
            // written.
            byte modeGroup1 = (byte)((_rawData[Main][0x1E] & 0b11110001) | (byte)qualityMode); //preserve all bits except #3-1
            return WriteData(0xF8, 
                new byte[] 
                    { 
                        modeGroup1 
                    });
        }

        public bool ToggleVideoQualityModeDisplay(int chanNum, bool enableDisplay)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte value;
            int bitNum;
            // Only channels 1 and 2 are accepted; any other number throws before WriteData is
            // called.
            switch (chanNum)
            {
                case 1:
                    bitNum = 0x04;      //CONTROL_VIDEO_QUALITY_MODE_DISPLAY_CH1
                    break;
                case 2:
                    bitNum = 0x05;      //CONTROL_VIDEO_QUALITY_MODE_DISPLAY_CH2
                    break;
                default:
                    throw new ArgumentOutOfRangeException("chanNum", string.Concat("Invalid Channel number specified. [", chanNum.ToString(), "]"));
            }

            // The byte starts from the stored 0x1E value with one bit set or cleared and is
            // written to register 0xF8.
            value = enableDisplay ? _rawData[Main][0x1E].SetBit(bitNum) : _rawData[Main][0x1E].ClearBit(bitNum);
            return WriteData(0xF8, new byte[] { value });
        }

        public bool TogglePixelAveraging(LinkSide linkSide, bool enableAveraging)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte value;
            int bitNum;
            // Console selects bit 6 and Remote bit 7; any other LinkSide value throws before a
            // write.
            switch (linkSide)
            {
                case LinkSide.Console:
                    bitNum = 0x06;      //CONTROL_PIXEL_AVERAGE_LOCAL
                    break;
                case LinkSide.Remote:
                    bitNum = 0x07;      //CONTROL_PIXEL_AVERAGE_REMOTE
                    break;
                default:
                    throw new ArgumentOutOfRangeException("linkSide", string.Concat("Invalid LinkSide. [", linkSide.Description(), "]"));
            }

            value = enableAveraging ? _rawData[Main][0x1E].SetBit(bitNum) : _rawData[Main][0x1E].ClearBit(bitNum);
            return WriteData(0xF8, new byte[] { value });
        }

        public bool ToggleTestPatternGeneration(int chanNum, bool enableTestPattern)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte value;
            // Generation is bit 4 in both test pattern registers; chanNum only picks the register,
            // 0xF9 for channel 1 or 0xFA for channel 2.
            int bitNum = 0x04;              //CONTROL_TEST_PATTERN_X_GENERATION
            byte testPatternReg;
                        
            switch (chanNum)
            {
                case 1:

                    testPatternReg = 0xF9; //CONTROL_TEST_PATTERN_1_REG
                    break;
                case 2:
                    testPatternReg = 0xFA; //CONTROL_TEST_PATTERN_2_REG
                    break;
                default:
                    throw new ArgumentOutOfRangeException("chanNum", string.Concat("Invalid Channel number specified. [", chanNum.ToString(), "]"));
            }

            // Reads and writes the same register, so every bit except 4 keeps its stored value.
            value = enableTestPattern ? _rawData[Main][testPatternReg].SetBit(bitNum) : _rawData[Main][testPatternReg].ClearBit(bitNum);
            return WriteData(testPatternReg, new byte[] { value });
        }

        public bool ToggleTestPatternFormatDisplay(int chanNum, bool enableFormatDisplay)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte value;
            int bitNum = 0x05; //CONTROL_TEST_PATTERN_X_FORMAT
            byte testPatternReg;
           
            switch (chanNum)
            {
                case 1:

                    testPatternReg = 0xF9;  //CONTROL_TEST_PATTERN_1_REG
                    break;
                case 2:
                    testPatternReg = 0xFA; //CONTROL_TEST_PATTERN_2_REG
                    break;
                default:
                    throw new ArgumentOutOfRangeException("chanNum", string.Concat("Invalid Channel number specified. [", chanNum.ToString(), "]"));
            }

            // Same pattern as generation, but with bit 5, so the format nibble and the generation
            // bit are kept.
            value = enableFormatDisplay ? _rawData[Main][testPatternReg].SetBit(bitNum) : _rawData[Main][testPatternReg].ClearBit(bitNum);
            return WriteData(testPatternReg, new byte[] { value });
        }

        public bool AssignTestPatternFormat(int chanNum, HdmTestPatternFormat format)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte testPatternReg;
            
            switch (chanNum)
            {
                case 1:
                    
                    testPatternReg = 0xF9; //CONTROL_TEST_PATTERN_1_REG
                    break;
                case 2:
                    testPatternReg = 0xFA; //CONTROL_TEST_PATTERN_2_REG
                    break;
                default:
                    throw new ArgumentOutOfRangeException("chanNum", string.Concat("Invalid Channel number specified. [", chanNum.ToString(), "]"));
            }

            
            // Keeps bits 7–4 of the stored register and takes the low nibble of the format. For
            // example, register 0x35 with P1080_30 (0b1001) gives 0x30 | 0x09 = 0x39. Unknown
            // (0xFF) is masked down to 0x0F.
            byte value = (byte)((_rawData[Main][testPatternReg] & 0b11110000) | ((byte)format & 0b00001111));  //preserve bits #7 - 4
            return WriteData(testPatternReg, new byte[] { value });
            

        }

        public bool ToggleOnBoardSerDataChanges(bool enableOnBoardSerDataChanges)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte value;
            const int CONFIG_ONBOARD_SER = 0xF4; //CONFIG_ONBOARD_SER
            // For register 0xF4, enabling sets the low nibble to 1111 and disabling clears it,
            // while the high nibble is kept either way; 0xA3 becomes 0xAF or 0xA0.
            value = enableOnBoardSerDataChanges ? (byte)((_rawData[Main][CONFIG_ONBOARD_SER] & 0b11110000) | 0b00001111) : (byte)(_rawData[Main][CONFIG_ONBOARD_SER] & 0b11110000);
            return WriteData(CONFIG_ONBOARD_SER, new byte[] { value });
        }

        public bool SetVideoQualityMode2(HdmVideoQualityMode qualityMode)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            // Same read-modify-write as SetVideoQualityMode, but it reads and writes 0xF8, so the
            // channel select in bit 0 and bits 7–4 survive.
            byte modeGroup2 = (byte)((_rawData[Main][0xF8] & 0b11110001) | (byte)qualityMode); //preserve all bits except #3-1
            return WriteData(0xF8,
                new byte[]
                    { 
                        modeGroup2 
                    });
        }

        public bool ToggleVideoQualityModeDisplay2(int chanNum, bool enableDisplay)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte value;
            int bitNum;
            switch (chanNum)
            {
                case 1:
                    bitNum = 0x04;      //CONTROL_VIDEO_QUALITY_MODE_DISPLAY_CH1
                    break;
                case 2:
                    bitNum = 0x05;      //CONTROL_VIDEO_QUALITY_MODE_DISPLAY_CH2
                    break;
                default:
                    throw new ArgumentOutOfRangeException("chanNum", string.Concat("Invalid Channel number specified. [", chanNum.ToString(), "]"));
            }

            // Reads and writes 0xF8, touching only bit 4 or 5 for channel 1 or 2.
            value = enableDisplay ? _rawData[Main][0xF8].SetBit(bitNum) : _rawData[Main][0xF8].ClearBit(bitNum);
            return WriteData(0xF8, new byte[] { value });
        }

        public bool TogglePixelAveraging2(LinkSide linkSide, bool enableAveraging)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte value;
            int bitNum;
            switch (linkSide)
            {
                case LinkSide.Console:
                    bitNum = 0x06;      //CONTROL_PIXEL_AVERAGE_LOCAL
                    break;
                case LinkSide.Remote:
                    bitNum = 0x07;      //CONTROL_PIXEL_AVERAGE_REMOTE
                    break;
                default:
                    throw new ArgumentOutOfRangeException("linkSide", string.Concat("Invalid LinkSide. [", linkSide.Description(), "]"));
            }

            // Reads and writes 0xF8, with Console on bit 6 and Remote on bit 7, as in group 1.
            value = enableAveraging ? _rawData[Main][0xF8].SetBit(bitNum) : _rawData[Main][0xF8].ClearBit(bitNum);
            return WriteData(0xF8, new byte[] { value });
        }

        public bool TriggerSaveConfigToEeprom(LinkSide linkSide, bool saveConfig)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte value;
            int bitNum;
            // Both link sides select bit 0 of 0xF7, so linkSide only decides whether the call is
            // accepted. A saveConfig of false clears the bit.
            switch (linkSide)
            {
                case LinkSide.Console:
                    bitNum = 0x00;      //CONFIG_SAVE_EEPROM_CONSOLE
                    break;
                case LinkSide.Remote:
                    bitNum = 0x00;      //CONFIG_SAVE_EEPROM_REMOTE
                    break;
                default:
                    throw new ArgumentOutOfRangeException("linkSide", string.Concat("Invalid LinkSide. [", linkSide.Description(), "]"));
            }

            value = saveConfig ? _rawData[Main][0xF7].SetBit(bitNum) : _rawData[Main][0xF7].ClearBit(bitNum);
            return WriteData(0xF7, new byte[] { value });
        }
        /// <summary>Write a single bit in a register and then verify.</summary>
        public bool VerifyAndWriteData(byte regNum, int bitNum, bool setOrClear)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            bool bitSet = false;

            // If the stored bit already matches setOrClear, the method returns true without
            // calling WriteData.
            bitSet = _rawData[Main][regNum].BitIsSet(bitNum);   // confirms all good as expected state before entering write

            if (setOrClear)
            {
                if (bitSet) return true;    // confirms all good as expected state before entering write

                byte value = _rawData[Main][regNum].SetBit(bitNum);
                bool ret = WriteData(regNum, new byte[] { value });
                // The check after the write reads the stored byte again, so it passes only if
                // _rawData already shows the new bit by then. The & operator evaluates both sides
                // and joins the write result with that check.
                bitSet = _rawData[Main][regNum].BitIsSet(bitNum);   // confirms all good as expected state after write
                return ret & bitSet;
            }
            else
            {
                if (!bitSet) return true;   // confirms all good as expected state before entering write                

                byte value = _rawData[Main][regNum].ClearBit(bitNum);
                bool ret = WriteData(regNum, new byte[] { value });
                bitSet = _rawData[Main][regNum].BitIsSet(bitNum);   // confirms all good as expected state after write
                return ret & !bitSet;
            }
            
        }

        public bool CopyAllVideoQualitySettings()
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            // Copies bits 7–1 from group 1 (0x1E) into group 2 (0xF8) and keeps bit 0 of 0xF8, the
            // channel select.
            byte targetReg = 0xF8;            //HdmConverterFeatureReg2
            byte sourceReg = 0x1E;            //HdmConverterFeatureReg1
            byte clearBits = 0b11111110;
            byte vidQualityModeGroup = (byte)(_rawData[Main][sourceReg] & clearBits);      //preserve all bits except #0
            // For example, 0x1E = 0x5A and 0xF8 = 0x03 give group 0x5A, then 0x03 & 0x01 = 0x01,
            // so 0x5B is written. Once _rawData reflects it, VideoQualitySettingsRegsBool reads
            // false.
            byte newFeatureReg2Value = (byte)((_rawData[Main][targetReg] & 0x01) | vidQualityModeGroup);       //preserve all bits except #7-1
            
            return WriteData(targetReg, new byte[] { newFeatureReg2Value });

        } 

        public bool SetSerializerTxClk(int chanNum, byte txClkDelay)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            byte serChanXTxClkControl;
            // Channel 1 maps to register 0xFB and channel 2 to 0xFC; any other channel throws.
            switch (chanNum)
            {
                case 1:
                    serChanXTxClkControl = 0xFB;    //HDM_SER_CHAN1_TX_CLK_CONTROL
                    break;
                case 2:
                    serChanXTxClkControl = 0xFC;    //HDM_SER_CHAN2_TX_CLK_CONTROL
                    break;
                default:
                    throw new ArgumentOutOfRangeException("chanNum", string.Concat("Invalid Channel number specified. [", chanNum.ToString(), "]"));
            }

            // Only the low three bits of txClkDelay are used, so delays 0–7 pass through and 9
            // becomes 1. For example, register 0xA2 with delay 5 gives 0xA0 | 0x05 = 0xA5.
            byte value = (byte)((_rawData[Main][serChanXTxClkControl] & 0b11111000) | (txClkDelay & 0b00000111));  //preserve bits #7 - 3
            return WriteData(serChanXTxClkControl, new byte[] { value });
        }

        public bool AssignPacketLengthAndSampleRate(string assignPacketLength, string assignSampleRate)
        {
            if (WriteData == null)
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");

            // Both strings are parsed as decimal 16-bit unsigned values. Negative, non-numeric or
            // over-65535 input throws before any write, and a null string converts to 0.
            var packetLength = Convert.ToUInt16(assignPacketLength);
            var sampleRate = Convert.ToUInt16(assignSampleRate);

            const int HDM_GEBE_AUDIO_CONTROL = 0xF0; //HDM_GEBE_AUDIO_CONTROL
            byte packetLengthLSBByte, packetLengthMSBByte, sampleRateMSBByte, sampleRateLSBByte;

            // Splits each value into high and low bytes; packet length 1024 (0x0400) gives MSB
            // 0x04 and LSB 0x00.
            packetLengthMSBByte = Convert.ToByte((packetLength & 0xFF00) >> 8);
            packetLengthLSBByte = Convert.ToByte(packetLength & 0xFF);

            sampleRateMSBByte = Convert.ToByte((sampleRate & 0xFF00) >> 8);
            sampleRateLSBByte = Convert.ToByte(sampleRate & 0xFF);

            // One call at address 0xF0 carries four bytes, sample rate before packet length and
            // low byte before high. Sample rate 48000 (0xBB80) with packet length 1024 gives 0x80,
            // 0xBB, 0x00, 0x04.
            return WriteData(HDM_GEBE_AUDIO_CONTROL, new byte[] { sampleRateLSBByte, sampleRateMSBByte, packetLengthLSBByte, packetLengthMSBByte });                      
        }       

        #endregion

        #region REGION: Private Fields
        
        /// <summary>
        /// Each list field is created once and refreshed by its getter at fixed indexes, so the
        /// lists must keep their initial element counts.
        /// </summary>
        private List<HdmVideoChannel> _videoChannelsSerializer = new List<HdmVideoChannel>(2) { new HdmVideoChannel("Channel 1"), new HdmVideoChannel("Channel 2") };
        private List<HdmVideoChannel> _videoChannelsDeserializer = new List<HdmVideoChannel>(2) { new HdmVideoChannel("Channel 1"), new HdmVideoChannel("Channel 2") };

        private List<bool> _videoQualityModeDisplayActive = new List<bool>(2) { false, false };
        private List<bool> _pixelAveragingActive = new List<bool>(2) { false, false };

        /// <summary>
        /// Both entries stay Unknown until TestPatternFormat is first read.
        /// </summary>
        private List<HdmTestPatternFormat> _testPatternFormat = new List<HdmTestPatternFormat>(2) { HdmTestPatternFormat.Unknown, HdmTestPatternFormat.Unknown };
        private List<bool> _testPatternGenerationActive = new List<bool>(2) { false, false };
        private List<bool> _testPatternFormatDisplayActive = new List<bool>(2) { false, false };

        /// <summary>
        /// Three flags, one per named quality mode, filled by VideoQualityModeSelected.
        /// </summary>
        private List<bool> _videoQualityModeSelected = new List<bool>(3) { false, false, false };
        private List<bool> _videoQualityModeDisplayActive2 = new List<bool>(2) { false, false };
        private List<bool> _pixelAveragingActive2 = new List<bool>(2) { false, false };

        /// <summary>
        /// NumBackplaneChannels only sets the capacity; the six initialisers supply the elements
        /// that BackplaneChannels writes at indexes 0–5.
        /// </summary>
        private List<OnboardSerialDataChannel> _backPlaneChannels = new List<OnboardSerialDataChannel>(NumBackplaneChannels) { new OnboardSerialDataChannel("Channel 1"), new OnboardSerialDataChannel("Channel 2"), new OnboardSerialDataChannel("Channel 3"), new OnboardSerialDataChannel("Channel 4"), new OnboardSerialDataChannel("Channel 5"), new OnboardSerialDataChannel("Channel 6") };
        /// <summary>
        /// Four channels, matching the four status bits of 0x12 and 0x13 and dip switch bits 4–7.
        /// </summary>
        private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels) { new OnboardSerialDataChannel("Channel 1"), new OnboardSerialDataChannel("Channel 2"), new OnboardSerialDataChannel("Channel 3"), new OnboardSerialDataChannel("Channel 4") };
        #endregion

    }
}
