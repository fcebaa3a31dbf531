using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Card model for the "Main" register image of 0x100 bytes. Each getter decodes bytes of that
    /// image on every read, and the setters are empty so that the property grid shows the values as
    /// read-only.
    /// </summary>
    [Serializable]
    public class Fpga907Plus : FormattedData, IFpga
    {
        #region Global Variables and Constructor
        // ********************************** PUBLIC CONSTANTS ************************************
        public const int RawDataLengthMain = 0x100;

        // ********************************** PRIVATE CONSTANTS ************************************
        private const string Main = "Main";
        /// <summary>
        /// These counts size the lists below and bound the decode loops. The list initialisers must
        /// hold exactly this many entries or the indexed writes in the getters go out of range.
        /// </summary>
        private const int NumVideoChannels = 4;
        private const int NumBackplaneChannels = 6;
        private const int NumPortsPerBackplaneChannel = 8;
        private const int NumOnboardSerialDataChannels = 6;

        private readonly List<VideoChannel> _videoChannels = new List<VideoChannel>(NumVideoChannels)
        {
            new VideoChannel("Channel 1"),
            new VideoChannel("Channel 2"),
            new VideoChannel("Channel 3"),
            new VideoChannel("Channel 4")
        };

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
        /// Six fixed slots, one per backplane channel. The getter overwrites them in place and
        /// never adds to the list.
        /// </summary>
        private readonly List<bool> _backplaneRxActivityChannels = new List<bool>(NumBackplaneChannels)
        {
            false,
            false,
            false,
            false,
            false,
            false
        };

        /// <summary>
        /// Channels 1 and 2 start as RS485, but the OnboardSerialDataChannels getter replaces their
        /// mode from the DIP switch. Channels 3 to 6 keep RS232.
        /// </summary>
        private readonly List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels)
        {
            new OnboardSerialDataChannel("Channel 1")
            {
                SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485
            },
            new OnboardSerialDataChannel("Channel 2")
            {
                SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485
            },
            new OnboardSerialDataChannel("Channel 3")
            {
                SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232
            },
            new OnboardSerialDataChannel("Channel 4")
            {
                SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232
            },
            new OnboardSerialDataChannel("Channel 5")
            {
                SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232
            },
            new OnboardSerialDataChannel("Channel 6")
            {
                SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS232
            }
        };

        /// <summary>
        /// The base class allocates one buffer per RawDataConfigs entry, so "Main" here must match
        /// the Main key used by every getter.
        /// </summary>
        public Fpga907Plus() : base(RawDataConfigs)
        {
        }

        // ********************************** PUBLIC PROPERTIES ************************************
        // This property was create to hold the parameters of the fpga in an agnostic fashion. The I2CDeviceConfig will not know the fpga type or internal
        // makeup that it's representing so this should allow to partition the underlying data in a more flexible way and expose it to the app.
        // rawData["Spi"][0-3] would represent the SPI transaction of the fpga if it had one.
        // rawData["I2c"][0-13] would represent the data from an I2C read transaction.
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> { { Main, RawDataLengthMain } };


        // In an FPGA Type and an ID value are returned. This tells what kind of FPGA or ASIC and rev of that part number is returned.
        // This is a modified read only version of the ID command.
        [Category("Card Info")]
        [DisplayName("ID")]
        public FpgaId Id
        {
            get
            {
                        // Byte 0 is checked against FpgaId first so that an unrecognised value
                        // shows as Unknown rather than as a bare number cast to the enum.
                        if ( ! Enum.IsDefined(typeof(FpgaId), (int) this._rawData[Main][0]))
                        {
                            return FpgaId.Unknown;
                        }
                        else { return (FpgaId) this._rawData[Main][0];}
            }
            // The setter is empty so the property grid treats this value as read-only display
            // data. The other empty setters in both classes serve the same purpose.
            set
            { 
            }
        }

        // The bits in the FPGA status MSB register indicate the FW version of the FPGA.
        [Category("Card Info")]
        [DisplayName("Version")]
        public string Version
        {
            get
            {
                // Formats as two uppercase hex digits, for example 0xA2 gives "A2". The card-info
                // getters parse this string back with HexNumber to compare revisions.
                return string.Format("{0:X2}", _rawData[Main][2]);
            }
            set
            {
            }
        }

        /// <summary>
        /// Each card-info string occupies a 16-byte ASCII field: serial at 0x50, date at 0x60,
        /// assembly at 0x70 and PCB at 0x80. Non-alphanumeric bytes are stripped from the result.
        /// </summary>
        [Category("Card Info")]
        [DisplayName("Serial Number")]
        public string SerialNumber
        {
            get
            {
                    // On version A1 the field is not read from the register image; the getter
                    // returns a pointer to the I2C device bytes instead.
                    if (int.Parse(Version, NumberStyles.HexNumber) == 0xA1)
                    {
                        return "See I2C Device 0x57, bytes[0x00-0x0F]";
                    }
                    return Encoding.ASCII.GetString(_rawData[Main], 0x50, 0x10).LettersAndDigitsOnly();
            }
            set
            {
            }
        }

        [Category("Card Info")]
        [DisplayName("Date Code")]
        public string DateCode
        {
            get
            {
                    if (int.Parse(Version, NumberStyles.HexNumber) == 0xA1)
                    {
                        return "See I2C Device 0x57, bytes[0x30-0x3F]";
                    }
                    return Encoding.ASCII.GetString(_rawData[Main], 0x60, 0x10).LettersAndDigitsOnly();
            }
            set
            {
            }
        }

        [Category("Card Info")]
        [DisplayName("Assembly Number")]
        public string AssemblyNumber
        {
            get
            {
                if (int.Parse(Version, NumberStyles.HexNumber) == 0xA1)
                {
                    return "See I2C Device 0x57, bytes[0x10-0x1F]";
                }
                return Encoding.ASCII.GetString(_rawData[Main], 0x70, 0x10).LettersAndDigitsOnly();
            }
            set
            {
            }
        }

        [Category("Card Info")]
        [DisplayName("PCB Number")]
        public string PcbNumber
        {
            get
            {
                if (int.Parse(Version, NumberStyles.HexNumber) == 0xA1)
                {
                    return "See I2C Device 0x57, bytes[0x20-0x2F]";
                }
                return Encoding.ASCII.GetString(_rawData[Main], 0x80, 0x10).LettersAndDigitsOnly();
            }
            set
            {
            }
        }

        /// <summary>
        /// This delegate must be set before any write method is called. It takes a start register
        /// and the bytes to write, and returns whether the write succeeded.
        /// </summary>
        public Func<byte, byte[], bool> WriteData { get; set; }

        // Tell what the external switches are set to. This list is buildable, so start off small and add more items as required.
        // This is a modified  version of the read only ACTIVE SWITCH SETTINGS command that now returns this FPGA revision only.
        [DisplayName("Active Switch Settings")]
        public ushort ActiveSwitchSettings
        {
            get
            {
                return (ushort)this._rawData[Main][3];
            }
            set
            {
            }
        }

        /// <summary>
        /// Each getter call refreshes the four cached channel objects in place, so callers holding
        /// the collection see the latest decode.
        /// </summary>
        [Category("Video")]
        [DisplayName("Video Channels")]
        [TypeConverter(typeof(VideoChannelConverter))]
        public ReadOnlyCollection<VideoChannel> VideoChannels
        {
            get
            {
                // Status bits are active-low. A cleared bit in byte 4 means video is present; a
                // cleared bit in byte 5 sets OutOfRange. Bit n maps to channel n+1.
                this._videoChannels[0].VideoActive = ! this._rawData[Main][4].BitIsSet(0);
                this._videoChannels[0].OutOfRange = ! this._rawData[Main][5].BitIsSet(0);

                this._videoChannels[1].VideoActive = ! this._rawData[Main][4].BitIsSet(1);
                this._videoChannels[1].OutOfRange = ! this._rawData[Main][5].BitIsSet(1);

                this._videoChannels[2].VideoActive = ! this._rawData[Main][4].BitIsSet(2);
                this._videoChannels[2].OutOfRange = ! this._rawData[Main][5].BitIsSet(2);

                this._videoChannels[3].VideoActive = ! this._rawData[Main][4].BitIsSet(3);
                this._videoChannels[3].OutOfRange = ! this._rawData[Main][5].BitIsSet(3);

                // This card implicitly knows the video mode based on the setting of DIP switch #1. So while this card reports the video mode status
                // for each channel we overrride this to present a unified picture of the selected video mode
                this._videoChannels[0].VideoModeVisible = true;
                this._videoChannels[1].VideoModeVisible = true;
                this._videoChannels[2].VideoModeVisible = true;
                this._videoChannels[3].VideoModeVisible = true;

                // The low two bits of the DIP nibble select the mode: 0 is composite on all four
                // channels, 1 is RGB on channels 1 to 3, 2 is two Y/C pairs, and 3 is YPrPb on
                // channels 1 to 3. Channel 4 is composite except in mode 2.
                var videoMode = (byte)( this.DipSwitchVideoAndDataMode & 0x03 );


                if (videoMode == 0)
                {
                    this._videoChannels[0].VideoMode = AnalogVideoMode.Composite;
                    this._videoChannels[1].VideoMode = AnalogVideoMode.Composite;
                    this._videoChannels[2].VideoMode = AnalogVideoMode.Composite;
                    this._videoChannels[3].VideoMode = AnalogVideoMode.Composite;
                }
                else if (videoMode == 1)
                {
                    this._videoChannels[0].VideoMode = AnalogVideoMode.RGB_G;
                    this._videoChannels[1].VideoMode = AnalogVideoMode.RGB_R;
                    this._videoChannels[2].VideoMode = AnalogVideoMode.RGB_B;
                    this._videoChannels[3].VideoMode = AnalogVideoMode.Composite;
                }
                else if (videoMode == 2)
                {
                    this._videoChannels[0].VideoMode = AnalogVideoMode.YC_Y;
                    this._videoChannels[1].VideoMode = AnalogVideoMode.YC_C;
                    this._videoChannels[2].VideoMode = AnalogVideoMode.YC_Y;
                    this._videoChannels[3].VideoMode = AnalogVideoMode.YC_C;
                }
                else  // videoMode == 3
                {
                    this._videoChannels[0].VideoMode = AnalogVideoMode.YPrPb_Y;
                    this._videoChannels[1].VideoMode = AnalogVideoMode.YPrPb_Pr;
                    this._videoChannels[2].VideoMode = AnalogVideoMode.YPrPb_Pb;
                    this._videoChannels[3].VideoMode = AnalogVideoMode.Composite;
                }
                return this._videoChannels.AsReadOnly();
            }
            set
            {
            }
        }

        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            get 
            { 
                // Active-low: a cleared bit 0 in byte 6 reports the link as ready.
                return ! this._rawData[Main][6].BitIsSet(0);
            }
            set
            {
            }
        }

        [Category("SFP")]
        [DisplayName("SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        {
            get 
            { 
                // Unlike the video and link bits, the SFP bits in byte 8 are read as active-high.
                return this._rawData[Main][8].BitIsSet(0);
            }
            set
            {
            }
        }

        [Category("SFP")]
        [DisplayName("SFP LOS Status")]
        public bool SfpStatusLOS
        {
            get
            {
                return this._rawData[Main][8].BitIsSet(1);
            }
            set
            {
            }
        }

        [Category("SFP")]
        [DisplayName("SFP GND Status")]
        public bool SfpStatusGnd
        {
            get 
            { 
                return this._rawData[Main][8].BitIsSet(2);
            }
            set
            {
            }
        }

        [Category("DIP Switches")]
        [DisplayName("DIP Switch Video and Data Mode Status")]
        public byte DipSwitchVideoAndDataMode
        {
            get
            {
                // The low nibble of byte 9 carries the video and data mode switches, and the high
                // nibble carries the SERDES switches.
                return (byte)(this._rawData[Main][9] & 0x0F);
            }
            set
            {
            }
        }

        [Category("DIP Switches")]
        [DisplayName("DIP Switch SERDES Mode Status")]
        public byte DipSwitchSerdesMode
        {
            get
            {
                return (byte)((this._rawData[Main][9] & 0xF0) >> 4);
            }
            set
            {
            }
        }

        [DisplayName("Loss of Lock Counter")]
        public byte LossOfLockCounter
        {
            get
            {
                return this._rawData[Main][10];
            }
            set
            {
            }
        }

        [Category("Data Channels")]
        [DisplayName("Backplane Channels")]
        public ReadOnlyCollection<BackplaneChannel> BackplaneChannels
        {
            get
            {
                // Port bytes run from 12 to 17, one byte per channel with bit j giving port j.
                // Byte 11 holds one expansion-card bit per channel.
                var byteNum = 12;
                for (var i = 0; i < NumBackplaneChannels; i++)
                {
                    this._backPlaneChannels[i].ExpansionCardActive = this._rawData[Main][11].BitIsSet(i);

                    for (var j = 0; j < NumPortsPerBackplaneChannel; j++)
                    {
                        this._backPlaneChannels[i].PortActive[j] = this._rawData[Main][byteNum].BitIsSet(j);
                    }
                    // Advance to the next parameter byte (grab x8 more bits with next iteration)
                    byteNum++;
                }
                return this._backPlaneChannels.AsReadOnly();
            }
            set
            {
            }
        }

        public List<bool> BackplaneRxActivityChannels
        {
            get
            {
                // Reads the same byte 11 bits that BackplaneChannels uses for ExpansionCardActive.
                // The returned list is the live internal list, not a copy.
                this._backplaneRxActivityChannels[0] = this._rawData[Main][11].BitIsSet(0);
                this._backplaneRxActivityChannels[1] = this._rawData[Main][11].BitIsSet(1);
                this._backplaneRxActivityChannels[2] = this._rawData[Main][11].BitIsSet(2);
                this._backplaneRxActivityChannels[3] = this._rawData[Main][11].BitIsSet(3);
                this._backplaneRxActivityChannels[4] = this._rawData[Main][11].BitIsSet(4);
                this._backplaneRxActivityChannels[5] = this._rawData[Main][11].BitIsSet(5);
                return this._backplaneRxActivityChannels;
            }
            set
            {
            }
        }

        [Category("Data Channels")]
        [DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // Versions below A2 return null rather than a collection, so callers must handle
                // null.
                if (int.Parse(Version, NumberStyles.HexNumber) < 0xA2)
                {
                    return null;
                }

                const byte expected485NoTimeout = 0x00;
                const byte expected485With1msTimeout = 0x01;
                const byte expectedRS422 = 0x03;

                // Determine whether the serial communications mode has been inverted to correspond
                // to the corrosponding hardware configuration (via front-panel DIP switches).
                var dipSwitchSetting = ((this.DipSwitchVideoAndDataMode >> 2) & 0x03);
                // In RS422 mode the receive bits for channels 1 and 2 are swapped: channel 1 reads
                // byte 19 bit 1, and channel 2 reads bit 0.
                if (dipSwitchSetting == expectedRS422)
                {
                    this._onboardSerialDataChannels[0].TxActivity = !this._rawData[Main][18].BitIsSet(0);
                    this._onboardSerialDataChannels[0].RxActivity = !this._rawData[Main][19].BitIsSet(1);
                    this._onboardSerialDataChannels[1].TxActivity = !this._rawData[Main][18].BitIsSet(1);
                    this._onboardSerialDataChannels[1].RxActivity = !this._rawData[Main][19].BitIsSet(0);
                }
                else
                {
                    this._onboardSerialDataChannels[0].TxActivity = ! this._rawData[Main][18].BitIsSet(0);
                    this._onboardSerialDataChannels[0].RxActivity = ! this._rawData[Main][19].BitIsSet(0);
                    this._onboardSerialDataChannels[1].TxActivity = ! this._rawData[Main][18].BitIsSet(1);
                    this._onboardSerialDataChannels[1].RxActivity = ! this._rawData[Main][19].BitIsSet(1);
                }

                // Tx activity comes from byte 18 and Rx activity from byte 19. Both are
                // active-low, with bit n giving channel n+1.
                this._onboardSerialDataChannels[2].TxActivity = !this._rawData[Main][18].BitIsSet(2);
                this._onboardSerialDataChannels[2].RxActivity = !this._rawData[Main][19].BitIsSet(2);

                this._onboardSerialDataChannels[3].TxActivity = ! this._rawData[Main][18].BitIsSet(3);
                this._onboardSerialDataChannels[3].RxActivity = ! this._rawData[Main][19].BitIsSet(3);

                this._onboardSerialDataChannels[4].TxActivity = ! this._rawData[Main][18].BitIsSet(4);
                this._onboardSerialDataChannels[4].RxActivity = ! this._rawData[Main][19].BitIsSet(4);

                this._onboardSerialDataChannels[5].TxActivity = ! this._rawData[Main][18].BitIsSet(5);
                this._onboardSerialDataChannels[5].RxActivity = ! this._rawData[Main][19].BitIsSet(5);

                if (dipSwitchSetting == expected485NoTimeout)
                {
                    this._onboardSerialDataChannels[0].SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485_NoTimeout;
                    this._onboardSerialDataChannels[1].SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485_NoTimeout;
                }
                else if (dipSwitchSetting == expected485With1msTimeout)
                {
                    this._onboardSerialDataChannels[0].SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485_1msTimeout;
                    this._onboardSerialDataChannels[1].SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485_NoTimeout;
                }
                else if (dipSwitchSetting == 2)
                {
                    this._onboardSerialDataChannels[0].SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485_1msTimeout;
                    this._onboardSerialDataChannels[1].SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS485_1msTimeout;
                }
                else
                {
                    this._onboardSerialDataChannels[0].SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
                    this._onboardSerialDataChannels[1].SerialMode = OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
                }

                return this._onboardSerialDataChannels.AsReadOnly();

            }
            set
            {
            }
        }

        #endregion

        #region  Public Functions
        /// <summary>
        /// Write data to the Aux IC's on the Backplane. 
        /// </summary>
        /// <param name="auxLine">
        /// Selection of the Backplane Aux line being addressed (1-4)</param>
        /// <param name="deviceTarget">
        /// I2C device target address for data commands (Write / Read)</param>
        /// <param name="byteTarget">
        /// Byte of register in target device to read or write to
        /// Address of device/ register to Write to (will update FPGA register)</param>
        /// <param name="byteData">
        /// Data to be written to the FPGA need to know how many bytes, and return the buffer
        /// </param>
        /// <param name="readTarget">
        /// I2C device address (on same Backplane) for who to expect next read transaction from</param>
        public bool WriteDataToAux(int auxLine, byte deviceTarget, byte byteTarget, byte byteData, byte readTarget)
        {
            if (this.WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte regNumAuxTx;
            byte regNumAuxByteTarget;
            byte regNumAuxByteData;
            byte regNumAuxAddrRead;
            byte regNumTrigger;
            int regBitTrigger = 0;
            // Each aux line owns four consecutive registers starting at 0xE0 + 4*(line-1). The
            // trigger is bit 0 of the fourth register, which is the same register as the read
            // address.
            switch (auxLine)
            {
                case 1:
                    regNumAuxTx = 0xE0;
                    regNumAuxByteTarget = 0xE1;
                    regNumAuxByteData = 0xE2;
                    regNumAuxAddrRead = 0xE3;
                    regNumTrigger = 0xE3;
                    break;
                case 2:
                    regNumAuxTx = 0xE4;
                    regNumAuxByteTarget = 0xE5;
                    regNumAuxByteData = 0xE6;
                    regNumAuxAddrRead = 0xE7;
                    regNumTrigger = 0xE7;
                    break;
                case 3:
                    regNumAuxTx = 0xE8;
                    regNumAuxByteTarget = 0xE9;
                    regNumAuxByteData = 0xEA;
                    regNumAuxAddrRead = 0xEB;
                    regNumTrigger = 0xEB;
                    break;
                case 4:
                    regNumAuxTx = 0xEC;
                    regNumAuxByteTarget = 0xED;
                    regNumAuxByteData = 0xEE;
                    regNumAuxAddrRead = 0xEF;
                    regNumTrigger = 0xEF;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("auxLine", "Invalid Aux line number specified. [" + auxLine + "]");
            }

            byte msbMask    = 0x7F; // Used to mask out the R/W bit
            byte msbSet     = 0x80; // Used to place the target address in the first byte
            byte devSet     = 0xFE; // Used to mask out the R/W bit

            // Update the I2C write address in the low-order byte containing the "Tx Used" (R/W) bit
            var lowOrderByte = (byte)(this._rawData[Main][regNumAuxTx] & msbSet);
            var devTarget = (byte)(deviceTarget & msbMask);
            devTarget = (byte)(lowOrderByte | devTarget);

            // Additional mask operations
            var readBit = (byte) (readTarget & devSet);

            var wrDataResult = false;
            var verifyWriteReadDataResult = false;
            var triggerWrFpgaPosEdgeResult = false;
            const int wrDataVerifyTimeout = 5000;

            // Sets all the data values in regsiter variables and sets Auxtx register bit high to capture and transfer 
            // data within AUX_STATE mahcine
            wrDataResult = WriteData(regNumAuxTx, new[] {devTarget, byteTarget, byteData, readBit});
            if (!wrDataResult)
            {
                MessageBox.Show("Write Data To FPGA Command FAIL!!... Please try again" + "\n" + "WrDataResult= " + wrDataResult);
                return false;
            }

            // Verifies all data was successfully written before triggering write to AUX device
            verifyWriteReadDataResult = VerifyWriteData(regNumAuxTx, devTarget, wrDataVerifyTimeout) &&
                                        VerifyWriteData(regNumAuxByteTarget, byteTarget, wrDataVerifyTimeout) &&
                                        VerifyWriteData(regNumAuxByteData, byteData, wrDataVerifyTimeout) &&
                                        VerifyWriteData(regNumAuxAddrRead, readBit, wrDataVerifyTimeout);
            if (!verifyWriteReadDataResult)
            {
                MessageBox.Show("Write Data To FPGA Verification FAIL!!... Please try again" + "\n" + "VerifyWriteDataResult= " + verifyWriteReadDataResult);
                return false;
            }

            // Triggers Aux state machine ** Trigger can only be used for testing/ development. 
            //      Formal test code will utilize hardware timing to fire
            triggerWrFpgaPosEdgeResult = WriteDataToFpgaTrigger(regNumTrigger, regBitTrigger, true, true, wrDataVerifyTimeout);
            if (!triggerWrFpgaPosEdgeResult)
            {
                MessageBox.Show("Trigger Write To FPGA Command FAIL!!... Please try again" + "\n" + "TriggerWrFpgaPosEdgeResult= " + triggerWrFpgaPosEdgeResult);
                return false;
            }
            MessageBox.Show("Write Data & Trigger Write To FPGA Command: PASS" + "\n" 
                            + "deviceTarget: 0x" + devTarget.ToString("X2") + "\n"
                            + "byteTarget: 0x" + byteTarget.ToString("X2") + "\n"
                            + "byteData: 0x" + byteData.ToString("X2") + "\n"
                            + "readTarget: 0x" + readBit.ToString("X2"));

            return true;
        }

        /// <summary>
        /// Perform FPGA command to set or clear a bit of a register, causing a rising or falling edge pulse
        /// </summary>
        /// <param name="regNum">The register address to write data to</param>
        /// <param name="bitNum">Bit to trigger (bit #)</param>
        /// <param name="OneOrZero">true/false to designate setting the bit to a 1 or 0</param>
        /// <param name="verify">true/false flag to designate if a verification step should occur after the I2C transaction occurs</param>
        public bool WriteDataToFpgaTrigger(byte regNum, int bitNum, bool OneOrZero, bool verify, long timeout)
        {
            if (this.WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // command to increment trigger register value as needed (positive or negative edge)
            Boolean Result = false;
            // Only the one bit is changed, starting from the cached register byte. The other bits
            // are written back as last read.
            byte writevalue = OneOrZero ? this._rawData[Main][regNum].SetBit(bitNum) : this._rawData[Main][regNum].ClearBit(bitNum);
            Result = WriteData(regNum, new[] { writevalue });

            if (verify)
            {
                return VerifyWriteDataBit(regNum, bitNum, OneOrZero, timeout);
            }
            // When verify is true, the result of the write itself is ignored, and only the bit
            // check decides the return value.
            return Result;
        }

        /// <remarks>This function verifies that a register contains a bit of expected value. Uses a Timeout
        /// since Aux Write commands are latent based on bus speed and clock </remarks>
        public bool VerifyWriteDataBit(byte regNum, int bitNum, Boolean expectedValue, long timeout)
        {
            var myStopWatch = new Stopwatch();
            Boolean passFail = false;

            // Verify that actual value of FPGA = int expectedValue
            // First try one time, if fail, then try many times
            if (this._rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
            {
                return true;
            }
            myStopWatch.Reset();
            myStopWatch.Start();
            while ((!passFail) && (myStopWatch.ElapsedMilliseconds <= timeout))    // Loop until pass or Timeout
            {
                // Perform check for expected value again!
                if (this._rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
                {
                    myStopWatch.Stop();
                    passFail = true;
                }
                else
                    passFail = false;
            }
            return passFail;
        }

        public bool VerifyWriteData(byte regNum, byte expectedValue, long timeout)
        {
            var myStopWatch = new Stopwatch();
            Boolean passFail = false;

            // Verify that actual value of FPGA = int expectedValue
            // First try one time, if fail, then try many times
            if (this._rawData[Main][regNum] == expectedValue)    
            {
                return true;
            }
            myStopWatch.Reset();
            myStopWatch.Start();
            while ((!passFail) && (myStopWatch.ElapsedMilliseconds <= timeout))    // Loop until pass or Timeout
            {
                // Perform check for expected value again!
                if (this._rawData[Main][regNum] == expectedValue)
                {
                    myStopWatch.Stop();

                    passFail = true;
                }
                else
                    passFail = false;
            }
            return passFail;
        }


        #endregion
    }
}
