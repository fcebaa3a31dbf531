/*
 * Decodes a 256-byte FPGA register image into card identity strings, DIP-switch roles, video
 * status for two serializer and two deserializer channels, six backplane channels and four onboard
 * serial channels. It can also write the deserializer input select back to the device. The base
 * class receives the Main buffer size through RawDataConfigs, and getters read that buffer on
 * every call. The collection getters overwrite channel objects held in fields before returning
 * read-only wrappers. Writing goes only through the WriteData delegate, which must be set before
 * SelectDeserializerInputVideoChannel is called, and the write leaves the cached buffer unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    [Serializable]
    public class Fpga907Hdm2 : FormattedData, IFpga
    {
        private const string Main = "Main";
        /// <summary>
        /// Byte 248 of this image is register 0xF8, the one SelectDeserializerInputVideoChannel
        /// writes.
        /// </summary>
        public const int RawDataLengthMain = 256;
        private const int NumVideoChannels = 2;
        private const int NumBackplaneChannels = 6;
        private const int NumOnboardSerialDataChannels = 4;

        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            {Main, RawDataLengthMain}
        };

        /// <summary>
        /// Channel objects are created once and updated in place by the getters, so a collection
        /// returned earlier shows the values of the latest get.
        /// </summary>
        private List<VideoChannel> _videoChannelsSerializer = new List<VideoChannel>(NumVideoChannels)
        {
            new VideoChannel("Channel 1"),
            new VideoChannel("Channel 2")
        };

        private List<VideoChannel> _videoChannelsDeserializer = new List<VideoChannel>(NumVideoChannels)
        {
            new VideoChannel("Channel 1"),
            new VideoChannel("Channel 2")
        };

        private List<OnboardSerialDataChannel> _backPlaneChannels = new List<OnboardSerialDataChannel>(NumBackplaneChannels)
        {
            new OnboardSerialDataChannel("Channel 1"),
            new OnboardSerialDataChannel("Channel 2"),
            new OnboardSerialDataChannel("Channel 3"),
            new OnboardSerialDataChannel("Channel 4"),
            new OnboardSerialDataChannel("Channel 5"),
            new OnboardSerialDataChannel("Channel 6")
        };


        private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels)
        {
            new OnboardSerialDataChannel("Channel 1"),
            new OnboardSerialDataChannel("Channel 2"),
            new OnboardSerialDataChannel("Channel 3"),
            new OnboardSerialDataChannel("Channel 4")
        };


        public Fpga907Hdm2() : base(RawDataConfigs)
        {
            
        }

        #region General

        [Category("Card Info")]
        [DisplayName("ID")]
        public FpgaId Id
        {
            get
            {
                // Byte 0 is cast to FpgaId only when it matches a defined member; any other value
                // yields FpgaId.Unknown.
                return !Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0]) ? FpgaId.Unknown : (FpgaId)_rawData[Main][0];
            }
            // As with the other empty setters here, assignments are ignored and every value comes
            // from the register image.
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Version")]
        public string Version
        {
            // Byte 2 is shown as two uppercase hex digits, e.g. 0x1A gives "1A".
            get { return String.Format("{0:X2}", _rawData[Main][2]); }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Serial Number")]
        public string SerialNumber
        {
            // The text fields are consecutive 16-byte ASCII blocks at offsets 80, 96, 112 and 128.
            // ASCII decoding turns bytes above 0x7F into '?', and the result then passes through
            // LettersAndDigitsOnly.
            get { return Encoding.ASCII.GetString(_rawData[Main], 80, 16).LettersAndDigitsOnly(); }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Date Code")]
        public string DateCode
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 96, 16).LettersAndDigitsOnly(); }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Assembly Number")]
        public string AssemblyNumber
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 112, 16).LettersAndDigitsOnly(); }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("PCB Number")]
        public string PcbNumber
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 128, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// Takes a register address and data bytes and returns the write's result.
        /// SelectDeserializerInputVideoChannel throws if it is unset.
        /// </summary>
        public Func<byte, byte[], bool> WriteData { get; set; }

        [Category("Video")]
        [DisplayName("Video Channels Serializer")]
        [TypeConverter(typeof(VideoChannelConverter))]
        public ReadOnlyCollection<VideoChannel> VideoChannelsSerializer
        {
            get
            {
                // These status bits are active-low: a cleared bit means video is present.
                // Serializer channels use bits 2 and 3 of byte 4, and deserializer channels use
                // bits 0 and 1. With byte 4 = 0x05, both channel 1 entries read inactive and both
                // channel 2 entries read active.
                _videoChannelsSerializer[0].VideoActive = !_rawData[Main][4].BitIsSet(2);
                _videoChannelsSerializer[1].VideoActive = !_rawData[Main][4].BitIsSet(3);
                return _videoChannelsSerializer.AsReadOnly();
            }
            set { }
        }

        [Category("Video")]
        [DisplayName("Video Channels Deserializer")]
        [TypeConverter(typeof(VideoChannelConverter))]
        public ReadOnlyCollection<VideoChannel> VideoChannelsDeserializer
        {
            get
            {
                _videoChannelsDeserializer[0].VideoActive = !_rawData[Main][4].BitIsSet(0);
                _videoChannelsDeserializer[1].VideoActive = !_rawData[Main][4].BitIsSet(1);
                return _videoChannelsDeserializer.AsReadOnly();
            }
            set { }
        }

        public string DeserializerVideoChannelSelect
        {
            // Bit 0 of byte 248 (register 0xF8) selects the channel: set means Channel 2, cleared
            // means Channel 1.
            get { return _rawData[Main][248].BitIsSet(0) ? "Channel 2" : "Channel 1"; }
            set 
            {
            }
        }

        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            // Active-low: the link is ready when bit 0 of byte 6 is clear.
            get { return !_rawData[Main][6].BitIsSet(0); }
            set { }
        }

        [DisplayName("Dip Switch Settings")]
        public byte DipSwitchSettings
        {
            // Byte 3 holds the switches: bit 0 master, bits 1-2 slave address, bit 3 console, and
            // bits 4-7 the serial mode of onboard channels 1-4.
            get { return _rawData[Main][3]; }
            set { }
        }

        public bool IsDiagnosticMaster
        {
            get { return DipSwitchSettings.BitIsSet(0); }
            set {  }
        }

        public string DiagnosticMode
        {
            get
            {

                // Master takes precedence, so the address bits matter only when bit 0 is clear.
                if (IsDiagnosticMaster)
                {
                    return "Master";
                }
                // The slave number is adr0 + 2 × adr1 + 1. For a switch byte of 0x04 only adr1 is
                // set, giving Slave 3.
                bool adr0 = DipSwitchSettings.BitIsSet(1);
                bool adr1 = DipSwitchSettings.BitIsSet(2);
                
                if (!adr0 & !adr1)
                {
                    return "Slave 1";
                }
                if (adr0 & !adr1)
                {
                    return "Slave 2";
                }
                if (!adr0 & adr1)
                {
                    return "Slave 3";
                }
                if (adr0 & adr1)
                {
                    return "Slave 4";
                }
                return "Unknown";
            }
            set { }
        }

        public bool IsConsole
        {
            // This property is get-only, unlike its neighbours.
            get { return DipSwitchSettings.BitIsSet(3);}
        }
        

        #endregion

        #region Multi-drop

        [Category("Data Channels")]
        [DisplayName("Backplane Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> BackplaneChannels
        {
            get
            {
                // Bytes 0x0C-0x11 hold one backplane channel each, with bit 0 for Tx and bit 1 for
                // Rx. These bits are active-high, unlike the onboard serial bits.
                _backPlaneChannels[0].TxActivity = _rawData[Main][0x0C].BitIsSet(0);
                _backPlaneChannels[0].RxActivity = _rawData[Main][0x0C].BitIsSet(1);
                _backPlaneChannels[1].TxActivity = _rawData[Main][0x0D].BitIsSet(0);
                _backPlaneChannels[1].RxActivity = _rawData[Main][0x0D].BitIsSet(1);
                _backPlaneChannels[2].TxActivity = _rawData[Main][0x0E].BitIsSet(0);
                _backPlaneChannels[2].RxActivity = _rawData[Main][0x0E].BitIsSet(1);
                _backPlaneChannels[3].TxActivity = _rawData[Main][0x0F].BitIsSet(0);
                _backPlaneChannels[3].RxActivity = _rawData[Main][0x0F].BitIsSet(1);
                _backPlaneChannels[4].TxActivity = _rawData[Main][0x10].BitIsSet(0);
                _backPlaneChannels[4].RxActivity = _rawData[Main][0x10].BitIsSet(1);
                _backPlaneChannels[5].TxActivity = _rawData[Main][0x11].BitIsSet(0);
                _backPlaneChannels[5].RxActivity = _rawData[Main][0x11].BitIsSet(1);
                return _backPlaneChannels.AsReadOnly();
            }
            set { }
        }

        #endregion

        #region Console to LCD serial

        [DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // Channel n takes Tx from bit n of byte 0x13 and Rx from bit n of byte 0x12, both
                // active-low. Its mode comes from DIP bit 4 + n, where set means RS232 and cleared
                // means RS485. A switch byte of 0x30 makes channels 1-2 RS232 and channels 3-4
                // RS485.
                _onboardSerialDataChannels[0].TxActivity = !_rawData[Main][0x13].BitIsSet(0);
                _onboardSerialDataChannels[0].RxActivity = !_rawData[Main][0x12].BitIsSet(0);
                _onboardSerialDataChannels[0].SerialMode = DipSwitchSettings.BitIsSet(4)
                    ? OnboardSerialDataChannel.SerialCommunicationsMode.RS232
                    : OnboardSerialDataChannel.SerialCommunicationsMode.RS485;
                
                _onboardSerialDataChannels[1].TxActivity = !_rawData[Main][0x13].BitIsSet(1);
                _onboardSerialDataChannels[1].RxActivity = !_rawData[Main][0x12].BitIsSet(1);
                _onboardSerialDataChannels[1].SerialMode = DipSwitchSettings.BitIsSet(5)
                    ? OnboardSerialDataChannel.SerialCommunicationsMode.RS232
                    : OnboardSerialDataChannel.SerialCommunicationsMode.RS485;

                _onboardSerialDataChannels[2].TxActivity = !_rawData[Main][0x13].BitIsSet(2);
                _onboardSerialDataChannels[2].RxActivity = !_rawData[Main][0x12].BitIsSet(2);
                _onboardSerialDataChannels[2].SerialMode = DipSwitchSettings.BitIsSet(6)
                    ? OnboardSerialDataChannel.SerialCommunicationsMode.RS232
                    : OnboardSerialDataChannel.SerialCommunicationsMode.RS485;

                _onboardSerialDataChannels[3].TxActivity = !_rawData[Main][0x13].BitIsSet(3);
                _onboardSerialDataChannels[3].RxActivity = !_rawData[Main][0x12].BitIsSet(3);
                _onboardSerialDataChannels[3].SerialMode = DipSwitchSettings.BitIsSet(7)
                    ? OnboardSerialDataChannel.SerialCommunicationsMode.RS232
                    : OnboardSerialDataChannel.SerialCommunicationsMode.RS485;

                return _onboardSerialDataChannels.AsReadOnly();
            }
            set { }
        }
        #endregion

        /// <summary>
        /// Performs a read-modify-write of register 0xF8. It starts from the cached byte 248, so
        /// the other bits keep their last-read values, then clears bit 0 for channel 1 or sets it
        /// for channel 2. It returns the delegate's result. _rawData is not changed, so
        /// DeserializerVideoChannelSelect keeps reporting the previous choice until the buffer
        /// holds newly read bytes.
        /// </summary>
        public bool SelectDeserializerInputVideoChannel(bool selectCh1)
        {
            // The delegate is checked before anything is read, so a missing delegate raises
            // ArgumentNullException instead of failing at the call.
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }
            byte b = _rawData[Main][248];
            b = selectCh1 ? b.ClearBit(0) : b.SetBit(0);
            return WriteData(0xF8, new[] { b });
        }
        
    }
}
