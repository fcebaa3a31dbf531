/*
 * Decodes the 256-byte register image of a 907+ custom FPGA into card identity strings, four video
 * channels, SFP and DIP switch status, and a loss-of-lock counter. It also decodes six backplane
 * channels of eight ports each and six onboard serial channels. The base class holds the Main
 * buffer, and each getter reads its bytes on every call. Channel lists are built once in field
 * initializers. The getters overwrite those objects in place before returning a read-only wrapper,
 * so a collection returned earlier sees the latest values.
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
    public class Fpga907PlusCustom : FormattedData, IFpga
    {
        private const string Main = "Main";
        public const int RawDataLengthMain = 256;
        private const int NumVideoChannels = 4;
        private const int NumBackplaneChannels = 6;
        /// <summary>
        /// Each backplane channel has eight port flags, one per bit of its status byte.
        /// </summary>
        private const int NumPortsPerBackplaneChannel = 8;
        private const int NumOnboardSerialDataChannels = 6;

        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            {Main, RawDataLengthMain}
        };

        private List<VideoChannel> _videoChannels = new List<VideoChannel>(NumVideoChannels)
        {
            new VideoChannel("Channel 1"),
            new VideoChannel("Channel 2"),
            new VideoChannel("Channel 3"),
            new VideoChannel("Channel 4")
        };
        private List<BackplaneChannel> _backPlaneChannels = new List<BackplaneChannel>(NumBackplaneChannels)
        {
            new BackplaneChannel("Channel 1", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 2", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 3", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 4", NumPortsPerBackplaneChannel),            
            new BackplaneChannel("Channel 5", NumPortsPerBackplaneChannel),
            new BackplaneChannel("Channel 6", NumPortsPerBackplaneChannel)
        };
        /// <summary>
        /// Serial modes are fixed here: channels 1-2 are RS485 and 3-6 are RS232. No getter changes
        /// them, unlike Fpga907Hdm2, where DIP bits decide.
        /// </summary>
        private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels)
        {
            new OnboardSerialDataChannel("Channel 1") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485},
            new OnboardSerialDataChannel("Channel 2") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485},
            new OnboardSerialDataChannel("Channel 3") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232},
            new OnboardSerialDataChannel("Channel 4") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232},
            new OnboardSerialDataChannel("Channel 5") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232},
            new OnboardSerialDataChannel("Channel 6") {SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232}            
        };

        public Fpga907PlusCustom() : base(RawDataConfigs)
        {
            
        }

        #region General

        [Category("Card Info")]
        [DisplayName("ID")]
        public FpgaId Id
        {
            get
            {
                return !Enum.IsDefined(typeof (FpgaId), (int)_rawData[Main][0]) ? FpgaId.Unknown : (FpgaId)_rawData[Main][0];
            }
            // Assignments to these properties are discarded; every value is derived from the Main
            // buffer.
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Version")]
        public string Version { get { return String.Format("{0:X2}", _rawData[Main][2]); }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Serial Number")]
        public string SerialNumber { get { return Encoding.ASCII.GetString(_rawData[Main], 80, 16).LettersAndDigitsOnly(); }
            set{ }
        }

        [Category("Card Info")]
        [DisplayName("Date Code")]
        public string DateCode { get { return Encoding.ASCII.GetString(_rawData[Main], 96, 16).LettersAndDigitsOnly(); }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Assembly Number")]
        public string AssemblyNumber { get { return Encoding.ASCII.GetString(_rawData[Main], 112, 16).LettersAndDigitsOnly(); }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("PCB Number")]
        public string PcbNumber { get { return Encoding.ASCII.GetString(_rawData[Main], 128, 16).LettersAndDigitsOnly(); }
            set { }
        }

        public Func<byte, byte[], bool> WriteData { get; set; }

        [DisplayName("Active Switch Settings")]
        public ushort ActiveSwitchSettings { get { return _rawData[Main][3]; }
            set { }
        }

        [Category("Video")]
        [DisplayName("Video Channels")]
        [TypeConverter(typeof(VideoChannelConverter))]
        public ReadOnlyCollection<VideoChannel> VideoChannels
        {
            get
            {
                // Byte 4 bits 0-3 give VideoActive and byte 5 bits 0-3 give OutOfRange for
                // channels 1-4, both active-low. For example, byte 5 = 0x0E marks only channel 1
                // out of range.
                _videoChannels[0].VideoActive = !_rawData[Main][4].BitIsSet(0);
                _videoChannels[0].OutOfRange = !_rawData[Main][5].BitIsSet(0);
                _videoChannels[1].VideoActive = !_rawData[Main][4].BitIsSet(1);
                _videoChannels[1].OutOfRange = !_rawData[Main][5].BitIsSet(1);
                _videoChannels[2].VideoActive = !_rawData[Main][4].BitIsSet(2);
                _videoChannels[2].OutOfRange = !_rawData[Main][5].BitIsSet(2);
                _videoChannels[3].VideoActive = !_rawData[Main][4].BitIsSet(3);
                _videoChannels[3].OutOfRange = !_rawData[Main][5].BitIsSet(3);
                return _videoChannels.AsReadOnly();
            }
            set { }
        }

        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            // Active-low, as on Fpga907Hdm2: ready when bit 0 of byte 6 is clear.
            get { return !_rawData[Main][6].BitIsSet(0); }
            set { }
        }

        [Category("SFP")]
        [DisplayName("SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        {
            // The SFP flags in bits 0-2 of byte 8 are read active-high, the opposite sense from
            // the video and link bits.
            get { return _rawData[Main][8].BitIsSet(0); }
            set { }
        }

        [Category("SFP")]
        [DisplayName("SFP LOS Status")]
        public bool SfpStatusLOS
        {
            get { return _rawData[Main][8].BitIsSet(1); }
            set { }
        }        

        [Category("SFP")]
        [DisplayName("SFP GND Status")]
        public bool SfpStatusGnd
        {
            get { return _rawData[Main][8].BitIsSet(2); }
            set { }
        }

        [Category("DIP Switches")]
        [DisplayName("DIP Switch Video and Data Mode Status")]
        public byte DipSwitchVideoAndDataMode
        {
            // Byte 9 splits into nibbles: the low four bits here and the high four in
            // DipSwitchSerdesMode. A value of 0xA5 gives 5 here and 10 there.
            get { return (byte)(_rawData[Main][9] & 0xF); }
            set { }
        }

        [Category("DIP Switches")]
        [DisplayName("DIP Switch SERDES Mode Status")]
        public byte DipSwitchSerdesMode
        {
            get { return (byte)((_rawData[Main][9] & 0xF0) >> 4); }
            set { }
        }

        [DisplayName("Loss of Lock Counter")]
        public byte LossOfLockCounter
        {
            // Raw byte 10, a count from 0 to 255.
            get { return _rawData[Main][10]; }
            set { }
        }
        #endregion

        #region Multi-drop
                
        [Category("Data Channels")]
        [DisplayName("Backplane Channels")]
        public ReadOnlyCollection<BackplaneChannel> BackplaneChannels
        {
            get
            {
                // Channel n reads its expansion-card flag from bit n of byte 0x0B (bits 0-5) and
                // its eight port flags from byte 0x0C + n, all active-high. Channel 2 uses byte
                // 0x0E, and a value of 0x81 there marks ports 0 and 7 active. PortActive must hold
                // at least NumPortsPerBackplaneChannel entries for the inner loop.
                int portStartByte = 0x0C;
                for (int channel = 0; channel < NumBackplaneChannels; channel++)
                {
                    _backPlaneChannels[channel].ExpansionCardActive = _rawData[Main][0x0B].BitIsSet(channel);

                    for (int port = 0; port < NumPortsPerBackplaneChannel; port++)
                    {
                        _backPlaneChannels[channel].PortActive[port] = _rawData[Main][portStartByte].BitIsSet(port);
                    }
                    // This advances in step with channel, so the six channels cover bytes
                    // 0x0C-0x11.
                    portStartByte++;
                }
                return _backPlaneChannels.AsReadOnly();
            }
            set { }
        }
        #endregion

        #region Console to LCD serial

        [Category("Data Channels")]
        [DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // Channel n takes Tx from bit n of byte 0x12 and Rx from bit n of byte 0x13, both
                // active-low. This is the reverse byte order of Fpga907Hdm2. With byte 0x12 =
                // 0x3E, only channel 1 shows Tx activity.
                _onboardSerialDataChannels[0].TxActivity = !_rawData[Main][0x12].BitIsSet(0);
                _onboardSerialDataChannels[0].RxActivity = !_rawData[Main][0x13].BitIsSet(0);
                _onboardSerialDataChannels[1].TxActivity = !_rawData[Main][0x12].BitIsSet(1);
                _onboardSerialDataChannels[1].RxActivity = !_rawData[Main][0x13].BitIsSet(1);
                _onboardSerialDataChannels[2].TxActivity = !_rawData[Main][0x12].BitIsSet(2);
                _onboardSerialDataChannels[2].RxActivity = !_rawData[Main][0x13].BitIsSet(2);
                _onboardSerialDataChannels[3].TxActivity = !_rawData[Main][0x12].BitIsSet(3);
                _onboardSerialDataChannels[3].RxActivity = !_rawData[Main][0x13].BitIsSet(3);
                _onboardSerialDataChannels[4].TxActivity = !_rawData[Main][0x12].BitIsSet(4);
                _onboardSerialDataChannels[4].RxActivity = !_rawData[Main][0x13].BitIsSet(4);
                _onboardSerialDataChannels[5].TxActivity = !_rawData[Main][0x12].BitIsSet(5);
                _onboardSerialDataChannels[5].RxActivity = !_rawData[Main][0x13].BitIsSet(5);

                return _onboardSerialDataChannels.AsReadOnly();
            }
            set { }
        }
        #endregion
    }
}
