using Calvero.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using MvvmFoundation.Wpf;


namespace Calvero.Model907.Diagnostics.Models
{
    [Serializable]
	public class Fpga907E : FormattedData, IFpga
	{
		private bool _backplaneEnable;
		private bool _backplaneRxError;
		private bool _backplaneTxError;

		private const string Main = "Main";
		public const int RawDataLengthMain = 256;

        public const int PortConfigEepromStatusReg = 0x90;
	
		/// <summary>
		/// Data structure that represents the layout of the raw data for the 907E FPGA. 
		/// Please note the data layout outlined here. Do not adjust it!
		/// The fields are as follows:
		/// Main[0-255]
		///             [0]   :	Id
		///             [2]   :	Version
		///             [3]   :	Dip sw. 1
		///             [4]   :	Dip sw. 2
		///             [80-95]: : Serial Number
		///             [96-111]:	Date Code
		///             [112-127]:	Assembly Number
		///             [128-143]:	PCB Number
		/// </summary>
		private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> { { Main, RawDataLengthMain } };

        private const int NumVideoChannels = 2;

        private const int NumOnboardSerialDataChannels = 4;

	    /// <summary>
	    /// Initializes a new instance of the <see cref="Fpga907E"/> class.
	    /// </summary>
	    public Fpga907E()
			: base(RawDataConfigs)
		{
			
		}



	    /// <summary>
	    /// Gets or sets the ID.
	    /// </summary>
	    /// <value>The ID.</value>
	    [DisplayName(@"ID")]
		public FpgaId Id
		{
			get
			{
				// Unrecognised ID bytes report Unknown instead of an undefined enum value.
				if (Enum.IsDefined(typeof(FpgaId), (int)(_rawData[Main][0])) == false)
				{
					return FpgaId.Unknown;
				}
				
                return (FpgaId)_rawData[Main][0];
			}
            set
            {
                // user is not allowed to set the value!
            }
		}

        public string Version
        {
            get
            {
                // Two upper-case hex digits, e.g. byte 0x0A shows as "0A".
                return String.Format("{0:X2}", _rawData[Main][2]).LettersAndDigitsOnly();
            }
            set
            {
                // the end user is not allowed to manually set the version!
            }
        }

        public string SerialNumber
        {
            get
            {
                // Each identity text is a fixed 16-byte ASCII field; padding and control bytes are
                // dropped by LettersAndDigitsOnly.
                return Encoding.ASCII.GetString(_rawData[Main], 80, 16).LettersAndDigitsOnly();
            }
            set
            {
                // end user is not allowed to set the value
            }
        }

        public string DateCode
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 96, 16).LettersAndDigitsOnly();
            }
            set 
            {
                // end user is not allowed to set the value
            }
        }

        public string AssemblyNumber
        {
            get 
            {
                return Encoding.ASCII.GetString(_rawData[Main], 112, 16).LettersAndDigitsOnly();
            }
            set 
            {
                // end user is not allowed to manually set the value
            }
        }

        public string PcbNumber
        {
            get 
            {
                return Encoding.ASCII.GetString(_rawData[Main], 128, 16).LettersAndDigitsOnly();
            }
            set
            {
                // end user is not allowed to manually set the value
            }
        }

        public Func<byte, byte[], bool> WriteData { get; set; }



        #region Miscellaneous

        [DisplayName(@"Dip Switch 1 Status")]
        public byte DipSw1
        {
            get { return _rawData[Main][0x03]; }
            set
            {
                // not allowed to manually set this
            }
        }

        [DisplayName(@"Dip Switch 2 Status")]
        public byte DipSw2
        {
            get { return _rawData[Main][0x04]; }
            set 
            {
                // not allowed to manually set this
            }
        }

        public bool IsConsole
        {
            get
            {
                // Bit 0 of switch 1 is active low: cleared means console.
                return !DipSw1.BitIsSet(0);
            }
        }

        #endregion

        
        [Category("Video")]
        [DisplayName(@"Video Channels")]
        [TypeConverter(typeof(VideoChannelConverter))]
        public ReadOnlyCollection<VideoIOChannel> VideoChannels
        {
            get
            {
                // Video status bits in byte 0x05 are active low, so a cleared bit reports active.
                // Bits 4 and 5 are inputs, 6 and 7 outputs.
                _videoChannels[0].VideoInputActive = !_rawData[Main][0x05].BitIsSet(4);   // input channel 1
                _videoChannels[0].VideoOutputActive = !_rawData[Main][0x05].BitIsSet(6);  // output channel 1
                _videoChannels[1].VideoInputActive = !_rawData[Main][0x05].BitIsSet(5);   // input channel 2
                _videoChannels[1].VideoOutputActive = !_rawData[Main][0x05].BitIsSet(7);  // output channel 2

                return _videoChannels.AsReadOnly();
            }
            set
            {
                // enduser not allowed to directly change values;
            }
        }
        private List<VideoIOChannel> _videoChannels = new List<VideoIOChannel>(NumVideoChannels)
                                                          {
                                                              new VideoIOChannel("Channel 1"),
                                                              new VideoIOChannel("Channel 2")
                                                          };

        [Category("Data Channels")]
        [DisplayName(@"Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // setup channel 1
                _onboardSerialDataChannels[0].TxActivity = !_rawData[Main][0x09].BitIsSet(0);  // CH_1_TXD Tx activity from device signal. True if activity is detected.
                _onboardSerialDataChannels[0].RxActivity = !_rawData[Main][0x09].BitIsSet(4);  // CH_1_RXD Rx activity from device signal. True if activity is detected.
                // Byte 0x04 carries two mode bits per channel (channel n uses bits 2n-2 and 2n-1),
                // while the timeout choice comes from bit 5 of byte 0x03 and is shared by all four
                // channels.
                _onboardSerialDataChannels[0].SerialMode = DecodeSerialTriMode(
                                                                                _rawData[Main][0x04].BitIsSet(0),   // bit 0 from Serial Comm Control reg setting TRI_0
                                                                                _rawData[Main][0x04].BitIsSet(1),   // bit 1 from Serial Comm Control reg setting TRI_1
                                                                                _rawData[Main][0x03].BitIsSet(5)    // SW-1 bit 6 which is used for setting the rs-485 timeout functionality ( 0=1msec, 1=Custom timeout via register 0x5)
                                                                                );


                // setup channel 2
                _onboardSerialDataChannels[1].TxActivity = !_rawData[Main][0x09].BitIsSet(1);  // CH_2_TXD Tx activity from device signal. True if activity is detected.
                _onboardSerialDataChannels[1].RxActivity = !_rawData[Main][0x09].BitIsSet(5);  // CH_2_RXD Rx activity from device signal. True if activity is detected.
                _onboardSerialDataChannels[1].SerialMode = DecodeSerialTriMode(
                                                                                _rawData[Main][0x04].BitIsSet(2),   // bit 2 from Serial Comm Control reg setting TRI_0
                                                                                _rawData[Main][0x04].BitIsSet(3),   // bit 3 from Serial Comm Control reg setting TRI_1
                                                                                _rawData[Main][0x03].BitIsSet(5)    // SW-1 bit 6 which is used for setting the rs-485 timeout functionality ( 0=1msec, 1=Custom timeout via register 0x5)
                                                                                );


                // setup channel 3
                _onboardSerialDataChannels[2].TxActivity = !_rawData[Main][0x09].BitIsSet(2);  // CH_3_TXD Tx activity from device signal. True if activity is detected.
                _onboardSerialDataChannels[2].RxActivity = !_rawData[Main][0x09].BitIsSet(6);  // CH_3_RXD Rx activity from device signal. True if activity is detected.
                _onboardSerialDataChannels[2].SerialMode = DecodeSerialTriMode(
                                                                                _rawData[Main][0x04].BitIsSet(4),   // bit 4 from Serial Comm Control reg setting TRI_0
                                                                                _rawData[Main][0x04].BitIsSet(5),   // bit 5 from Serial Comm Control reg setting TRI_1
                                                                                _rawData[Main][0x03].BitIsSet(5)    // SW-1 bit 6 which is used for setting the rs-485 timeout functionality ( 0=1msec, 1=Custom timeout via register 0x5)
                                                                                );


                // setup channel 4
                _onboardSerialDataChannels[3].TxActivity = !_rawData[Main][0x09].BitIsSet(3);  // CH_4_TXD Tx activity from device signal. True if activity is detected.
                _onboardSerialDataChannels[3].RxActivity = !_rawData[Main][0x09].BitIsSet(7);  // CH_4_RXD Rx activity from device signal. True if activity is detected.
                _onboardSerialDataChannels[3].SerialMode = DecodeSerialTriMode(
                                                                                _rawData[Main][0x04].BitIsSet(6),   // bit 6 from Serial Comm Control reg setting TRI_0
                                                                                _rawData[Main][0x04].BitIsSet(7),   // bit 7 from Serial Comm Control reg setting TRI_1
                                                                                _rawData[Main][0x03].BitIsSet(5)    // SW-1 bit 6 which is used for setting the rs-485 timeout functionality ( 0=1msec, 1=Custom timeout via register 0x5)
                                                                                );

                return _onboardSerialDataChannels.AsReadOnly();
            }
            set
            {
                // end user is not allowed to set
            }
        }
        private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels)
                                                                                {
                                                                                    new OnboardSerialDataChannel("Channel 1"),
                                                                                    new OnboardSerialDataChannel("Channel 2"),
                                                                                    new OnboardSerialDataChannel("Channel 3"),
                                                                                    new OnboardSerialDataChannel("Channel 4")
                                                                                };

        [DisplayName(@"Active Switch Settings SW 1")]
        public byte ActiveSwitchSettings1
        {
            get
            {
                // Low nibble of switch byte 0x03; the next property returns the high nibble, e.g.
                // 0xA5 gives 0x5 and 0xA.
                return (byte)(_rawData[Main][0x03] & 0xF);
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        [DisplayName(@"Active Switch Settings SW 2")]
        public byte ActiveSwitchSettings2
        {
            get
            {
                return (byte)(_rawData[Main][0x03] >> 4 & 0xF);
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        [DisplayName(@"Link Ready")]
        public bool LinkReady
        {
            get
            {
                return !_rawData[Main][0x06].BitIsSet(0);
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        [DisplayName(@"Optical Link Speed")]
        public string OpticalLinkSpeed
        {
            get
            {
                // Both set reports Unknown.
                bool bit3 = ActiveSwitchSettings1.BitIsSet(2);   // bit position 3 hence index of 2 (starts @ 0)
                bool bit2 = ActiveSwitchSettings1.BitIsSet(1);   // bit position 2 hence index of 1 (starts @ 0)

                if (bit3 && !bit2) return @"500 Mb/s";

                if (!bit3 && !bit2) return @"1 Gb/s";

                if (!bit3 && bit2) return @"2 Gb/s";

                return @"Unknown";
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        public bool LinkFault
        {
            get
            {
                return !_rawData[Main][0x06].BitIsSet(2);   // bit 2
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        public string OpticalSpeedIndicator
        {
            get
            {
                // All four combinations map to a rate, so this never reports unknown.
                bool bit1 = _rawData[Main][0x03].BitIsSet(4);

                bool bit0 = _rawData[Main][0x03].BitIsSet(5);

                if (!bit1 && !bit0) return @"625 MBaud";

                if (!bit1 && bit0) return @"1.250 GBaud";

                if (bit1 && !bit0) return @"2.500 GBaud";

                return @"3.125 GBaud"; 
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        public string ThroughputMode
        {
            get
            {
                bool bit1 = _rawData[Main][0x03].BitIsSet(6);   // bit 1 from hex64 for determining the throughput. This is sw3 from siwtch 1.

                if (bit1 == false)
                    return @"Maximum";   // in fair mode no attempts are made to resend extra packets. Good for forwarding network traffic

                return @"Fair";     // attempt to resend extra packet.

            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        [DisplayName(@"SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        {
            get
            {
                return _rawData[Main][0x08].BitIsSet(0);   // GBE SFP TX Disable Status/ Historical Status Used to disable the SFP transmitter. SW1-B6 Active High Setting SW1-B6 to high will disable the optical transmitter of the SFP module.
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        [DisplayName(@"SFP LOS Status")]
        public bool SfpStatusLOS
        {
            get
            {
                return _rawData[Main][0x08].BitIsSet(1);   // SFPLOS - Loss of Signal (Optical Detector)
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        [DisplayName(@"SFP GND Status")]
        public bool SfpStatusGnd
        {
            get
            {
                return _rawData[Main][0x08].BitIsSet(2);   // SFP_GND - Low specifies SFP is present connected in the SFP cage
            }
            set
            {
                // user is not allowed to manually set this. 
            }
        }

        /// <summary>
        /// Get DIP SW settings SWI1
        /// </summary>
        [DisplayName(@"DIP Switch 1 Status")]
        public byte DipSwitch1
        {
            get { return (_rawData[Main][0x03]); }
            set { }
        }

        /// <summary>
        /// Get DIP SW settings SWI2
        /// </summary>
        [DisplayName(@"DIP Switch 2 Status")]
        public byte DipSwitch2
        {
            get { return (_rawData[Main][0x04]); }
            set { }
        }

        /// <summary>
        /// Gets the Phy status.
        /// </summary>
        /// <value>The status of the phy.</value>
        public ReadOnlyCollection<GigabitEthernetPhy2> PhyStatus
        {
            get
            {
                // Copies 64 bytes starting at 0x98 into the single PHY's own buffer on each read,
                // so the collection reflects the latest image only after it is fetched again.
                Array.Copy(_rawData[Main], 0x98, _phyStatus[0][Main], 0, 0x40);
                
                return _phyStatus.AsReadOnly();
            }
            set{}
        }

        
        private List<GigabitEthernetPhy2> _phyStatus = new List<GigabitEthernetPhy2>(1) { new GigabitEthernetPhy2() { Name = "Port 1" } };





        public List<bool> PhySettingsControlActive
        {
            get
            {
                // setup channel 1
                _phySettingsControlActive[0] = _rawData[Main][0xF0].BitIsSet(5); 

                return _phySettingsControlActive;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        public List<bool> PhySettingsChangeMasterSlaveActive
        {
            get
            {
                // setup channel 1
                _phySettingsChangeMasterSlaveActive[0] = _rawData[Main][0xF0].BitIsSet(4); 

                return _phySettingsChangeMasterSlaveActive;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        public List<bool> PhySettingsMasterSlaveActive
        {
            get
            {
                // setup channel 1
                _phySettingsMasterSlaveActive[0] = _rawData[Main][0xF0].BitIsSet(3); 

                return _phySettingsMasterSlaveActive;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        public List<bool> PhySettings1000BTActive
        {
            get
            {
                // setup channel 1
                _phySetting1000BTActive[0] = !_rawData[Main][0xF0].BitIsSet(2); 

                return _phySetting1000BTActive;
            }
            set
            {
                // End user is not allowed to set
            }
        }
        public List<bool> PhySettings100BTActive
        {
            get
            {
                // setup channel 1
                _phySetting100BTActive[0] = !_rawData[Main][0xF0].BitIsSet(1); 

                return _phySetting100BTActive;
            }
            set
            {
                // End user is not allowed to set
            }
        }
        public List<bool> PhySettings10BTActive
        {
            get
            {
                // setup channel 1
                _phySetting10BTActive[0] = !_rawData[Main][0xF0].BitIsSet(0); 

                return _phySetting10BTActive;
            }
            set
            {
                // End user is not allowed to set
            }
        }


        /// <summary>
        /// Lists hold four entries for display binding, but only index 0 is ever refreshed; the
        /// rest stay false.
        /// </summary>
        private List<bool> _phySettingsControlActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettingsChangeMasterSlaveActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettingsMasterSlaveActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting1000BTActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting100BTActive = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting10BTActive = new List<bool>(4) { false, false, false, false };

        public List<bool> PhySettingsControlActiveE
        {
            get
            {
                // setup channel 1
                _phySettingsControlActiveE[0] = _rawData[Main][PortConfigEepromStatusReg].BitIsSet(5);

                return _phySettingsControlActiveE;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        public List<bool> PhySettingsChangeMasterSlaveActiveE
        {
            get
            {
                // setup channel 1
                _phySettingsChangeMasterSlaveActiveE[0] = _rawData[Main][PortConfigEepromStatusReg].BitIsSet(4);

                return _phySettingsChangeMasterSlaveActiveE;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        public List<bool> PhySettingsMasterSlaveActiveE
        {
            get
            {
                // setup channel 1
                _phySettingsMasterSlaveActiveE[0] = _rawData[Main][PortConfigEepromStatusReg].BitIsSet(3);

                return _phySettingsMasterSlaveActiveE;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        public List<bool> PhySettings1000BTActiveE
        {
            get
            {
                // setup channel 1
                _phySetting1000BTActiveE[0] = !_rawData[Main][PortConfigEepromStatusReg].BitIsSet(2);

                return _phySetting1000BTActiveE;
            }
            set
            {
                // End user is not allowed to set
            }
        }
        public List<bool> PhySettings100BTActiveE
        {
            get
            {
                // setup channel 1
                _phySetting100BTActiveE[0] = !_rawData[Main][PortConfigEepromStatusReg].BitIsSet(1);

                return _phySetting100BTActiveE;
            }
            set
            {
                // End user is not allowed to set
            }
        }
        public List<bool> PhySettings10BTActiveE
        {
            get
            {
                // setup channel 1
                _phySetting10BTActiveE[0] = !_rawData[Main][PortConfigEepromStatusReg].BitIsSet(0);

                return _phySetting10BTActiveE;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        private List<bool> _phySettingsControlActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettingsChangeMasterSlaveActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettingsMasterSlaveActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting1000BTActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting100BTActiveE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySetting10BTActiveE = new List<bool>(4) { false, false, false, false };


        public List<bool> PhySettingsChanged
        {
            get
            {
                // The same five-bit mask as CopyAllPortSettings; the port counts as changed
                // whenever the live settings at 0xF0 differ from the EEPROM copy at 0x90 in any of
                // bits 0 to 4. Bits 5 to 7 are ignored.
                byte mask = 0x1F;     //0001 1111b

                byte eepromSettings = (byte)(_rawData[Main][PortConfigEepromStatusReg] & mask);
                byte liveSettings = (byte)(_rawData[Main][0xF0] & mask);

                _phySettingsChanged[0] = (eepromSettings == liveSettings) ? false : true;

                return _phySettingsChanged;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        private List<bool> _phySettingsChanged = new List<bool>(4) { false, false, false, false };


        public List<string> PhyStatisticsPacketLoss
        {
            get
            {
                // Four little-endian 32-bit counters at 0x10, 0x14, 0x18 and 0x1C.
                _phyStatisticsPacketLoss[0] = _rawData[Main].ToUInt32(0x10, false).ToString();
                _phyStatisticsPacketLoss[1] = _rawData[Main].ToUInt32(0x14, false).ToString();
                _phyStatisticsPacketLoss[2] = _rawData[Main].ToUInt32(0x18, false).ToString();
                _phyStatisticsPacketLoss[3] = _rawData[Main].ToUInt32(0x1C, false).ToString();


                return _phyStatisticsPacketLoss;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        private List<string> _phyStatisticsPacketLoss = new List<string>(4) { "", "", "", "" };



        public bool BackplaneEnable
        {
            get
            {
                // Backplane enable needs both bit 1 and bit 7 of switch byte 0x03 set.
                _backplaneEnable = _rawData[Main][0x03].BitIsSet(1) && _rawData[Main][0x03].BitIsSet(7);
                return _backplaneEnable;
            }
            set 
            {
                // Dummy: user not allowed.
            }
        }
        public bool BackplaneRxError
        {
            get
            {
                // Reads the same byte-0x05 bits as the video outputs (6, 7); either cleared bit
                // reports an error.
                _backplaneRxError = !_rawData[Main][0x05].BitIsSet(7) || !_rawData[Main][0x05].BitIsSet(6);
                return _backplaneRxError;
            }
            set
            {
                // Dummy: user not allowed.
            }
        }
        public bool BackplaneTxError
        {
            get
            {
                // Shares bits 4 and 5 of byte 0x05 with the video inputs.
                _backplaneTxError = !_rawData[Main][0x05].BitIsSet(5) || !_rawData[Main][0x05].BitIsSet(4);
                return _backplaneTxError;
            }
            set
            {
                // Dummy: user not allowed.
            }
        }

        public List<bool> PhyPacketDropped
        {
            get
            {
                // setup channel 1
                _phyPacketDropped[0] = !_rawData[Main][0x05].BitIsSet(0);

                // setup channel 2
                _phyPacketDropped[1] = !_rawData[Main][0x05].BitIsSet(1);

                // setup channel 3
                _phyPacketDropped[2] = !_rawData[Main][0x05].BitIsSet(2);

                // setup channel 4
                _phyPacketDropped[3] = !_rawData[Main][0x05].BitIsSet(3);

                return _phyPacketDropped;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        private List<bool> _phyPacketDropped = new List<bool>(4) { false, false, false, false};

        public List<bool> PhyEthernetCuActivityRx
        {
            get
            {
                // setup channel 1
                _phyEthernetCuActivityRx[0] = !_rawData[Main][0x04].BitIsSet(0);

                // setup channel 2
                _phyEthernetCuActivityRx[1] = !_rawData[Main][0x04].BitIsSet(1);

                // setup channel 3
                _phyEthernetCuActivityRx[2] = !_rawData[Main][0x04].BitIsSet(2);

                // setup channel 4
                _phyEthernetCuActivityRx[3] = !_rawData[Main][0x04].BitIsSet(3);

                return _phyEthernetCuActivityRx;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        private List<bool> _phyEthernetCuActivityRx = new List<bool>(4) { false, false, false, false };

        public List<bool> PhyEthernetCuActivityTx
        {
            get
            {
                // setup channel 1
                _phyEthernetCuActivityTx[0] = !_rawData[Main][0x04].BitIsSet(4);

                // setup channel 2
                _phyEthernetCuActivityTx[1] = !_rawData[Main][0x04].BitIsSet(5);

                // setup channel 3
                _phyEthernetCuActivityTx[2] = !_rawData[Main][0x04].BitIsSet(6);

                // setup channel 4
                _phyEthernetCuActivityTx[3] = !_rawData[Main][0x04].BitIsSet(7);

                return _phyEthernetCuActivityTx;
            }
            set
            {
                // End user is not allowed to set
            }
        }

        private List<bool> _phyEthernetCuActivityTx = new List<bool>(4) { false, false, false, false };


	    #region Private ADC Conversion Methods

	    private const double ADCWarningLevel = 0.1;
		private const double ADCAlarmLevel = 0.2;

        [Category("A/D Values")]
        [Description(@"The voltage reading from the 1.2VDC rail on the card (V). Bytes[0-1]")]
        [DisplayName(@"Voltage 1.2V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage12
        {
            get
            {
                // The 12-bit-aligned ADC value sits in bits 4 to 11 of a big-endian word; masking
                // with 0x0FF0 and shifting keeps eight bits, so counts range 0 to 255. Example:
                // word 0x0320 gives 0x32 = 50 counts, 50 × 0.02578125 = 1.29 V.
                var adCounts = (_rawData[Main].ToInt16(0xDE, true) & 0x0FF0) >> 4;

                return new AnalogTag("1.2V Rail", "V")
                {
                    HighAlarm = 1.3,
                    HighWarning = 1.25,
                    Measured = ScaleAnalogValue(adCounts, 0.02578125, 2),
                    LowWarning = 1.15,
                    LowAlarm = 1.1,
                };
            }
            private set {}
        }


        [Category("A/D Values")]
        [Description(@"The voltage reading from the 12VDC rail on the card (V). Bytes[4-5]")]
        [DisplayName(@"voltage 12V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage12V
        {
            get
            {
                return new AnalogTag("12V Rail", "V")
                {
                    HighAlarm = 13,
                    HighWarning = 12.7,
                    Measured = ScaleAnalogValue(((_rawData[Main].ToInt16(0xDC, true) & 0x0FF0) >> 4), 0.0647109375, 2),
                    LowWarning = 10.8,
                    LowAlarm = 8
                };
            }
            private set {}
        }

        [Category("A/D Values")]
        [Description(@"The current reading from the 3.3VDC rail on the card (V). Bytes[2-3]")]
        [DisplayName(@"voltage 3.3V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage33
        {
            get
            {
                // Same scale as the 1.2 V rail, so full scale is about 6.57 V; 3.3 V reads near
                // 128 counts.
                int adCounts = (_rawData[Main].ToInt16(0xDA, true) & 0x0FF0) >> 4;

                return new AnalogTag("3.3V Rail", "V")
                {
                    HighAlarm = 3.4,
                    HighWarning = 3.35,
                    Measured = ScaleAnalogValue(adCounts, 0.02578125, 2),
                    LowWarning = 3.25,
                    LowAlarm = 3.2,
                };
            }
            private set {}
        }

        [Category("A/D Values")]
        [Description(@"The voltage reading from the 5VDC rail on the card (V). Bytes[6-7]")]
        [DisplayName(@"Voltage 5V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage5
        {
            get
            {
                return new AnalogTag("5V Rail", "V")
                {
                    HighAlarm = 5.7,
                    HighWarning = 5.65,
                    Measured = ScaleAnalogValue(((_rawData[Main].ToInt16(0xD8, true) & 0x0FF0) >> 4), 0.02578125, 2),
                    LowWarning = 4.55,
                    LowAlarm = 4.5
                };
            }
            private set {}
        }

		/// <summary>
		/// Rounds half to even, as Math.Round does by default with a decimal count.
		/// </summary>
		private double ScaleAnalogValue(double adCounts, double scaleFactor, int numDecimals)
		{
			return Math.Round(adCounts * scaleFactor, numDecimals);
		}

        #endregion

        /// <summary>
        /// Two mode bits select RS-232 (00), RS-422 (first only), or RS-485; for RS-485 the third
        /// bit picks the custom timeout, otherwise the timeout follows which RS-485 pattern was
        /// set. Unknown is unreachable since the four cases cover every combination.
        /// </summary>
        private OnboardSerialDataChannel.SerialCommunicationsMode DecodeSerialTriMode(bool swBitSetting1, bool swBitSetting2, bool swBitSetting3)
        {
            // sw 1 = tri0
            // sw 2 = tri1
            // sw 3 = 1msec/custom timeout setting
            if (!swBitSetting1 && !swBitSetting2)
            {
                return OnboardSerialDataChannel.SerialCommunicationsMode.RS232;
            }

            if (swBitSetting1 && !swBitSetting2)
            {
                return OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
            }

            if (!swBitSetting1 && swBitSetting2)
            {
                if (!swBitSetting3)
                {
                    return OnboardSerialDataChannel.SerialCommunicationsMode.RS485_NoTimeout;
                }

                return OnboardSerialDataChannel.SerialCommunicationsMode.RS485_CustomTimeout;
            }

            if (swBitSetting1 && swBitSetting2)
            {
                if (!swBitSetting3)
                {
                    return OnboardSerialDataChannel.SerialCommunicationsMode.RS485_1msTimeout;
                }

                return OnboardSerialDataChannel.SerialCommunicationsMode.RS485_CustomTimeout;
            }

            return OnboardSerialDataChannel.SerialCommunicationsMode.Unknown;
        }


        public bool TogglePhySettingsControl(int portNum, bool enablePhyControl)
        {
            // Every write path needs the WriteData delegate; without it the method throws before
            // touching the device.
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddress;

            byte bitSetting;

            int bitPosition = 5;     // bit 5 starting from 0 [0,1,2,3,4,5,6,7]

            // Only port 1 exists on this card; any other number throws before anything is written.
            if (portNum == 1)
            {
                regAddress = 0xF0;
            }
            else
            {
                throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
            if (enablePhyControl == true)
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].SetBit(bitPosition);
            }
            else
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].ClearBit(bitPosition);
            }

            return WriteData(regAddress, new byte[] { bitSetting });
        }

	    public bool TogglePhyChangeMasterSlave(int portNum, bool enablePhyChangeMasterSlave)
	    {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddress;

            byte bitSetting;

            int bitPosition = 4;     // bit 4 starting from 0 [0,1,2,3,4,5,6,7]

		    if (portNum == 1)
		    {
                regAddress = 0xF0;
		    }
		    else
		    {
                throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
		    }

            //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
            if (enablePhyChangeMasterSlave == true)
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].SetBit(bitPosition);
            }
            else
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].ClearBit(bitPosition);
            }

            return WriteData(regAddress, new byte[] { bitSetting });
	    }

        public bool TogglePhyMasterSlave(int portNum, bool enablePhyMasterSlave)
        {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddress;

            byte bitSetting;

            int bitPosition = 3;     // bit 3 starting from 0 [0,1,2,3,4,5,6,7]

            if (portNum == 1)
            {
                regAddress = 0xF0;
            }
            else
            {
                throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
            if (enablePhyMasterSlave == true)
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].SetBit(bitPosition);
            }
            else
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].ClearBit(bitPosition);
            }

            return WriteData(regAddress, new byte[] { bitSetting });
        }

        public bool TogglePhy1000BT(int portNum, bool enablePhy1000BT)
        {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddress;

            byte bitSetting;

            int bitPosition = 2;     // bit 2 starting from 0 [0,1,2,3,4,5,6,7]

            if (portNum == 1)
            {
                regAddress = 0xF0;
            }
            else
            {
				throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
            if (enablePhy1000BT == true)
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].ClearBit(bitPosition);
            }
            else
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].SetBit(bitPosition);
            }

            return WriteData(regAddress, new byte[] { bitSetting });
        }

        public bool TogglePhy100BT(int portNum, bool enablePhy100BT)
        {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddress;

            byte bitSetting;

            int bitPosition = 1;     // bit 1 starting from 0 [0,1,2,3,4,5,6,7]

            if (portNum == 1)
            {
                regAddress = 0xF0;
            }
            else
            {
				throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
            if (enablePhy100BT == true)
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].ClearBit(bitPosition);

            }
            else
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].SetBit(bitPosition);
            }
            return WriteData(regAddress, new byte[] { bitSetting });
        }

        public bool TogglePhy10BT(int portNum, bool enablePhy10BT)
        {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddress;

            byte bitSetting;

            int bitPosition = 0;     // bit 0 starting from 0 [0,1,2,3,4,5,6,7]

            if (portNum == 1)
            {
                regAddress = 0xF0;
            }
            else
            {
				throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
            if (enablePhy10BT == true)
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].ClearBit(bitPosition);
            }
            else
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].SetBit(bitPosition);
            }

            return WriteData(regAddress, new byte[] { bitSetting });
        }

        public bool ToggleResetStatistics(bool enableResetStatistics)
        {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddress;

            byte bitSetting;

            // Statistics reset lives in bit 0 of 0xFC; the caller sets and later clears it, since
            // this method writes only one level.
            regAddress = 0xFC;

            int bitPosition = 0;     // bit 0 starting from 0 [0,1,2,3,4,5,6,7]

            //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
            if (enableResetStatistics == true)
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].SetBit(bitPosition);

            }
            else
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].ClearBit(bitPosition);
            }
            return WriteData(regAddress, new byte[] { bitSetting });
        }

        public bool CopyAllPortSettings()
        {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddressDEST = 0xF0;
            byte regAddress = PortConfigEepromStatusReg;

            byte mask = 0x1F;     //0001 1111b
            byte maskInv = 0xE0;  //1110 0000b
            // Copies the five setting bits (control, change master/slave, master/slave, 1000BT,
            // 100BT, 10BT) from the EEPROM status register 0x90 into the live register 0xF0 while
            // keeping 0xF0's top three bits. Example: 0x90 = 0x15, 0xF0 = 0xC0 gives 0xC0 | 0x15 =
            // 0xD5.
            byte eepromSettings = (byte)(_rawData[Main][regAddress] & mask);
            
            byte writeValue = (byte)((_rawData[Main][regAddressDEST] & maskInv)  | eepromSettings);

            return WriteData(regAddressDEST, new byte[] { writeValue });
        }

        public bool WriteDataToPhy(byte regAddress, ushort regData)
        {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            ushort lowByteMask = 0x00ff;
            ushort highByteMask = 0xff00;

            byte phyRegAddressMask = 0x1f;
            byte selectCodeBitsMask = 0xe0;

            //0xF4 SelectControl (Reg)
            byte regAddrDEST = 0xF4;
            byte phyDataRegAddress = 0xF5;

            // Keeps the upper three bits of the select register from the cached image and replaces
            // only the low five with the PHY register address. Example: cached 0xA7, regAddress
            // 0x03 gives 0xA0 | 0x03 = 0xA3.
            byte upperSelectBits = (byte)(_rawData[Main][regAddrDEST] & selectCodeBitsMask);
            // Only five address bits survive, so PHY register numbers above 0x1F wrap; 0x23
            // becomes 0x03.
            byte phyRegAddress = (byte)(regAddress & phyRegAddressMask);  // register address
            byte selectRegValue = (byte)(upperSelectBits | phyRegAddress);     // this is the desitination address


            // Data goes out low byte first into 0xF5 and 0xF6. Example: 0x1234 sends { 0x34, 0x12
            // }.
            byte lowByte = Convert.ToByte(regData & lowByteMask);
            byte highByte = Convert.ToByte((regData & highByteMask) >> 8);

            bool wrPhyAddrResult = WriteData(regAddrDEST, new byte[] { selectRegValue });
            bool wrPhyDataResult = WriteData(phyDataRegAddress, new byte[] { lowByte,highByte });
		// The trigger bit at 0xF7 is first cleared and then set, each verified for up to 500 ms,
		// so the PHY sees a rising edge after address and data are in place. Writing address and
		// data before the trigger matters: the edge latches whatever 0xF4 and 0xF5 hold at that
		// moment.
		bool wrTriggerResult1 = WriteDataToPhyTrigger(false, true, 500);
		bool wrTriggerResult2 = WriteDataToPhyTrigger(true, true, 500);

		if (!wrTriggerResult1 || !wrTriggerResult2)
		{
			MessageBox.Show("Trigger Write to PHY FAIL!!... Please try again");
		}
		
            // Success needs all four writes to report true; the dialogs are shown from here, so
            // this method must run on the UI thread.
            bool wrSuccess = wrPhyAddrResult && wrPhyDataResult && wrTriggerResult1 && wrTriggerResult2;
            if (wrSuccess == true)
            {

                MessageBox.Show("Write To PHY Command: PASS" + "\n" + "Address: 0x" + selectRegValue.ToString("X2") + " Data: 0x" + highByte.ToString("X2") + lowByte.ToString("X2"));
            }
            else
            {
                MessageBox.Show("Write To PHY Command: FAIL!!! Please try again" + "\n" +
                                "Write Command Results:" + "\n" +
                                "wrPhyAddrResult: "+ wrPhyAddrResult.ToString() + "\n" + 
                                "wrPhyDataResult: "+ wrPhyDataResult.ToString() + "\n" + 
                                "wrTriggerResult1: "+ wrTriggerResult1.ToString() + "\n" + 
                                "wrTriggerResult2: "+ wrTriggerResult2.ToString()
                                );
            }

            return wrSuccess;
        }

        public bool WriteDataToPhyTrigger(bool writeToPhy, bool verify, long timeout)
        {
            if (WriteData == null)
            {
                // can't proceed without write accessability
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regAddress = 0xF7;

            byte bitSetting;

            int bitPosition = 0;     // bit 0 starting from 0 [0,1,2,3,4,5,6,7]

            //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
            if (writeToPhy == true)
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].SetBit(bitPosition);
            }
            else
            {
                //Read-Modify-Write operation to only toggle proper bit for targeted slot and port
                bitSetting = _rawData[Main][regAddress].ClearBit(bitPosition);
            }

            bool wrResult = WriteData(regAddress, new byte[] { bitSetting });
            if (verify == true)
            {
                return (VerifyWriteData(regAddress, bitPosition, writeToPhy, timeout));
            }
            else
            {
                return wrResult;
            }
        }

        /// <summary>
        /// Polls only the cached register image; nothing here rereads the device, so the loop can
        /// only succeed if another thread refreshes _rawData while it spins. It busy-waits without
        /// sleeping until timeout milliseconds pass, and returns true at once when the bit already
        /// matches.
        /// </summary>
        public bool VerifyWriteData(byte regNum, int bitNum, bool expectedValue, long timeout)
        {
            Stopwatch myTimer = new Stopwatch();
            bool success = false;

            // Fast path: when the cached bit already equals expectedValue, no timer is started.
            if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
            {
                return true;
            }
            myTimer.Reset();
            myTimer.Start();
            while (success == false && myTimer.ElapsedMilliseconds <= timeout)
            {
                if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
                {
                    myTimer.Stop();
                    success = true;
                }
                else
                {
                    success = false;
                }
            }

            return success;
        }

        public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(@"12V: [");
			sb.Append(Voltage12V.ToString());

			sb.Append(@"], 5V: [");
			sb.Append(Voltage5.ToString());

			sb.Append(@"], 3.3V: [");
			sb.Append(Voltage33.ToString());

			sb.Append(@"], 1.2V: [");
			sb.Append(Voltage12.ToString());
			sb.Append("]");

			return sb.ToString();
		}



    }
}
