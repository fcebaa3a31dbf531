using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Represents the two channel high definition video FPGA.
    /// </summary>
    /// <remarks>
    /// Raw Data Contents
    /// [Main][ 0] ID
    /// [Main][ 1]
    /// [Main][ 2] Firmware Version
    /// [Main][ 3]
    /// [Main][ 4] ...
    /// [Main][ 5] Serial data channel activity: bit0/1=channel 1 tx/rx, bit2/3=channel 2, bit4/5=channel 3, bit6/7=channel 4.
    /// [Main][6] Front Panel LEDs. bit0=Link Ready, bit1=Backplane, bit2=No Link, bit3=HD Video.
    /// [Main][7] USB ports status: bit1-4:Port1-4 connect/Disconnect, bit5:Console USB link, bit6:Remote USB link.
    /// [Main][8] Optical Link SFP status bits: 0=tx disabled, 1=LOS, 2=GND
    /// [Main][9] bits: 1=Console, 2=serial mode channels 1 and 2, 3=serial mode channels 3 and 4, 4,5,6,7=hardware ID
    /// [Main][10] reserved?  Usually reads FF
    /// [Main][11] ???  Usually reads 00
    /// [Main][12,13,14,15] reserved?  Usually reads FF
    /// [Main][16] Control/Status of GemComm Serializer objects (26 bytes). use Serializer class.
    /// [Main][48] Control/Status of GemComm Deserializer objects (22 bytes). use Deserializer class.
    /// [Main][80-144) Composite Serial Number
    /// [Main][0xFB] bit0=RS485 channel 1 timeout correction enabled, bit1=RS485 channel 2 timeout correction enabled
    /// [Main][0xFC,0xFD] ushort 907 Channel 1 software time out counter
    /// [Main][0xFE,0xFF] ushort 907 Channel 2 software time out counter
    /// </remarks>
    [Serializable]
    public class Fpga907Hdm : FormattedData, IFpga
    {
        #region Manage Raw Data

        /// <summary>
        /// The Hdm block uses the same 256-byte layout size; indexes 251 to 255 are the last bytes,
        /// so a shorter block would break the timeout properties.
        /// </summary>
        static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> { { Main, RawDataLengthMain } };

        private const string Main = "Main";
        /// <summary>Length of data block.</summary>
        /// <remarks>Multiple of 16!</remarks>
        public const int RawDataLengthMain = 256;

        #endregion

        private const int NumOnboardSerialDataChannels = 4;

        /// <summary>
        /// The serializer and deserializer are cached and refilled on each property read, so a
        /// returned instance changes when the property is read again.
        /// </summary>
        private HdmSerializer _serializer = new HdmSerializer();
        private HdmDeserializer _deserializer = new HdmDeserializer();
        private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel> {
            new OnboardSerialDataChannel("Channel 1"),
            new OnboardSerialDataChannel("Channel 2"),
            new OnboardSerialDataChannel("Channel 3"),
            new OnboardSerialDataChannel("Channel 4")
        };

        /// <summary>Initializes a new instance of the <see cref="Fpga907Hdm"/> class.</summary>
        public Fpga907Hdm()
            : base(RawDataConfigs)
        { }

        #region Design

        /// <summary>
        /// Gets firmware ID.
        /// </summary>
        [DisplayName("ID")]
        public FpgaId Id
        {
            // An undefined ID byte falls back to FpgaId.Unknown rather than casting to an unnamed
            // value.
            get { return (Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0])) ? (FpgaId)_rawData[Main][0] : FpgaId.Unknown; }
            set { }
        }

        /// <summary>
        /// Version number.
        /// </summary>
        [DisplayName("Version")]
        public string Version
        {
            get { return string.Format("{0:X2}", _rawData[Main][2]).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// Gets Composite Serial Number - board serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 80, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// Gets Composite Serial Number - manufacturing date code.
        /// </summary>
        public string DateCode
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 96, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// Gets Composite Serial Number - assembly number.
        /// </summary>
        public string AssemblyNumber
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 112, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// Gets Composite Serial Number - PCB serial number.
        /// </summary>
        public string PcbNumber
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 128, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// Gets or sets write data to register.
        /// </summary>
        public Func<byte, byte[], bool> WriteData { get; set; }

        /// <summary>
        /// Indicates if the device is a console device
        /// </summary>
        /// <remarks>If console device, print more registers</remarks>
        public bool IsConsole { get { return _rawData[Main][9].BitIsSet(1); } }

        /// <summary>
        /// Gets image transmitter control/status.
        /// </summary>
        /// <remarks>Bytes 0,1,2 - odd, 3,4,5 - even, 6,7,8 - blanking,
        /// 9-11 - Luma, 12-14 - Chroma-R, 15-17 - Chroma-B, 
        /// 18 - IMAGE XMTR FAULT REGISTER, usually 0x3F.</remarks>
        [DisplayName("Video Serializer")]
        public HdmSerializer Serializer
        {
            get
            {
                // The 26 bytes from offset 16 end at 41; the deserializer region starts at 48.
                Array.Copy(_rawData[Main], 16, _serializer[Main], 0, 26);
                return _serializer;
            }
            set { }
        }

        /// <summary>
        /// Gets image receiver control/status.
        /// </summary>
        /// <remarks>Status 0,1 - port status details, 2-6 - odd pixels, black, 
        /// 7-11 - even pixels, 12-16 - Y, YODD, YEVEN, CHROMA-R, CHROMA-G, 
        /// 17 - IMAGE RCVR FAULT REGISTER, usually 0x3F.</remarks>
        [DisplayName("Video Deserializer")]
        public HdmDeserializer Deserializer
        {
            get
            {
                // The 22 bytes from offset 48 end at 69, before the serial number region at 80.
                Array.Copy(_rawData[Main], 48, _deserializer[Main], 0, 22);
                return _deserializer;
            }
            set { }
        }

        /// <summary>
        /// Gets four onboard serial data channels (diagnostic header JP6).
        /// </summary>
        [DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // Byte 5 packs two bits per channel, tx in the even bit and rx in the odd bit;
                // channel n uses bits 2(n-1) and 2(n-1)+1, so channel 3 uses bits 4 and 5.
                _onboardSerialDataChannels[0].TxActivity = _rawData[Main][5].BitIsSet(0);
                _onboardSerialDataChannels[0].RxActivity = _rawData[Main][5].BitIsSet(1);
                // Byte 9 bit 2 sets the mode for channels 1 and 2 together and bit 3 for channels
                // 3 and 4, so paired channels always report the same mode. A set bit means RS485
                // and a clear bit means RS422.
                _onboardSerialDataChannels[0].SerialMode = _rawData[Main][9].BitIsSet(2) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS422;

                _onboardSerialDataChannels[1].TxActivity = _rawData[Main][5].BitIsSet(2);
                _onboardSerialDataChannels[1].RxActivity = _rawData[Main][5].BitIsSet(3);
                _onboardSerialDataChannels[1].SerialMode = _rawData[Main][9].BitIsSet(2) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS422;

                _onboardSerialDataChannels[2].TxActivity = _rawData[Main][5].BitIsSet(4);
                _onboardSerialDataChannels[2].RxActivity = _rawData[Main][5].BitIsSet(5);
                _onboardSerialDataChannels[2].SerialMode = _rawData[Main][9].BitIsSet(3) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS422;

                _onboardSerialDataChannels[3].TxActivity = _rawData[Main][5].BitIsSet(6);
                _onboardSerialDataChannels[3].RxActivity = _rawData[Main][5].BitIsSet(7);
                _onboardSerialDataChannels[3].SerialMode = _rawData[Main][9].BitIsSet(3) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS422;

                return _onboardSerialDataChannels.AsReadOnly();
            }
            set { }
        }

        /// <summary>
        /// Gets receiver optical link ready LED.
        /// </summary>
        [DisplayName("Rx Optical Link LED")]
        public bool LinkReady
        { get { return _rawData[Main][6].BitIsSet(0); } set { } }

        /// <summary>
        /// Gets backplane link ready LED (LED name is Backplane).
        /// </summary>
        [DisplayName("Link Ready Backplane")]
        public bool LinkReadyBackplane
        { get { return !_rawData[Main][6].BitIsSet(1); } set { } }

        /// <summary>
        /// If the fiber link is not established, the red LED will be illuminated.
        /// </summary>
        [DisplayName("No Link Led")]
        public bool NoLinkLed
        { get { return _rawData[Main][6].BitIsSet(2); } set { } }

        /// <summary>
        /// Pattern generation. 
        /// Figure pattern active LED illuminates when a figure pattern is being 
        /// generated. Since the Graph mode (battery/thermocouple display) overwrites 
        /// the figure output, the figure pattern could be inactive in Graph mode. 
        /// However, once the user exits the Graph mode, the figure pattern resumes. 
        /// Camera link port active LED illuminates when the camera link external 
        /// input is active. Setting timing pattern active LED illuminates when write 
        /// registers are being generated. You can set the register values in Shell mode. 
        /// Battery status for console units displays the current battery as 
        /// illustrated below, when the power has been on for 5 continuous seconds.
        /// ------------------------------------
        /// |     FIGURE   TIMING     MISC    |
        /// | BEZ  CL  RS 170A  RGsB SHBLK ALM |
        /// |:HD  SDI   SD Test   CAL   BAT   :|
        /// |:TC                            !!:|
        /// ------------------------------------
        /// For remote only units, the pattern LEDs are:
        /// ----------------------------------
        /// |     FIGURE   TIMING     MISC   |
        /// | BEZ  CL  RS 170A  RGsB SHBLK ALM|
        /// |    SDI-1 SDI-2 SD-1 SD-2       |
        /// ----------------------------------
        /// </summary>
        [DisplayName("HD Video Led")]
        public bool HdVideoLed
        { get { return !_rawData[Main][6].BitIsSet(3); } set { } }

        /// <summary>
        /// USB port 1. Remote Only
        /// </summary>
        [DisplayName("USB Port 1 Ok (Remote Only)")]
        public bool UsbPort1Ok
        { get { return !_rawData[Main][7].BitIsSet(1); } set { } }

        /// <summary>
        /// USB port 2. Console and Remote
        /// </summary>
        [DisplayName("USB Port 2 Ok (Console & Remote)")]
        public bool UsbPort2Ok
        { get { return !_rawData[Main][7].BitIsSet(2); } set { } }

        /// <summary>
        /// USB port 3. Remote Only
        /// </summary>
        [DisplayName("USB Port 3 Ok (Remote Only)")]
        public bool UsbPort3Ok
        { get { return !_rawData[Main][7].BitIsSet(3); } set { } }

        /// <summary>
        /// USB port 4. Remote Only
        /// </summary>
        [DisplayName("USB Port 4 Ok (Remote Only)")]
        public bool UsbPort4Ok
        { get { return !_rawData[Main][7].BitIsSet(4); } set { } }

        /// <summary>
        /// USB link to the host.
        /// </summary>
        /// <remarks>For Console = Byte 7 bit 5.  For Remote = Byte 7 bit 6. </remarks>
        [DisplayName("USB Link Ok")]
        public bool UsbLinkOk
        {
            get
            {
                // The host link bit depends on the console flag in byte 9 bit 1, using bit 5 for
                // console and bit 6 otherwise. Like the USB port bits, a clear bit reads as OK.
                return !IsConsole ? !_rawData[Main][7].BitIsSet(6) : !_rawData[Main][7].BitIsSet(5);
            }
            set { }
        }

        /// <summary>
        /// Gets SFP transmitter disable line. bit 0. Read = 1 if SFP transmitter is disabled.
        /// </summary>
        [DisplayName("SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        { get { return _rawData[Main][8].BitIsSet(0); } set { } }

        /// <summary>
        /// Gets SFP receiver Loss Of Signal. low nibble, bit 1. Read = 1 if no light from SFP receiver.
        /// </summary>
        [DisplayName("SFP LOS Status")]
        public bool SfpStatusLOS
        { get { return _rawData[Main][8].BitIsSet(1); } set { } }

        /// <summary>
        /// Gets SFP GND. low nibble, bit 2. Read = 1 SFP GND.
        /// </summary>
        [DisplayName("SFP GND Status")]
        public bool SfpStatusGnd
        { get { return _rawData[Main][8].BitIsSet(2); } set { } }

        /// <summary>
        /// Gets RS485 channel 2 timeout correction enabled.  bit 1.
        /// </summary>
        public bool Rs485SoftwareTimeoutEnabledChannel2
        { get { return _rawData[Main][251].BitIsSet(1); } set { } }

        /// <summary>
        /// Gets RS485 channel 1 timeout correction enabled.  bit 0.
        /// </summary>
        public bool Rs485SoftwareTimeoutEnabledChannel1
        { get { return _rawData[Main][251].BitIsSet(0); } set { } }

        /// <summary>
        /// Gets RS485 channel 1 timeout counter.
        /// </summary>
        public ushort RS485TimeoutChannel1
        { get { return _rawData[Main].ToUInt16(252); } set { } }

        /// <summary>
        /// Gets RS485 channel 2 timeout counter.
        /// </summary>
        public int RS485TimeoutChannel2
        { get { return _rawData[Main].ToUInt16(254); } set { } }

        #endregion
    }
}
