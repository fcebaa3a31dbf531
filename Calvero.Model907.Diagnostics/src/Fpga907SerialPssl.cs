/*
 * Decodes the 256-byte "Main" register table of a 907 serial FPGA into display properties:
 * identity and version bytes, four 16-byte ASCII identification strings, link side, backplane
 * switch settings and eight onboard serial channels. Every getter reads _rawData["Main"] at call
 * time, so values follow whatever bytes the base class currently holds, and setters are empty. The
 * backplane properties share five string fields that DecodeSW2 refills from byte 3 on each read.
 * The channel list holds eight long-lived objects that the OnboardSerialDataChannels getter
 * updates in place from bytes 4, 8, 10 and 11.
 */
using Calvero.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;

namespace Calvero.Model907.Diagnostics.Models
{
    [Serializable()]
    public class Fpga907SerialPssl : FormattedData, IFpga
    {
        /// <summary>
        /// Key of the single raw table; every getter indexes _rawData with it.
        /// </summary>
        private const string Main = "Main";
        public const int RawDataLengthMain = 256;

        /// <summary>
        /// Only sets the list's initial capacity; the eight channels come from the collection
        /// initializer itself.
        /// </summary>
        private const int NumOnboardSerialDataChannels = 8;

        /// <summary>
        /// Maps the table key to its byte length and is handed to the FormattedData constructor.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
		{
			{Main, RawDataLengthMain}
		};

        /// <summary>
        /// Scratch fields written by DecodeSW2 and read straight afterwards by the matching getter.
        /// They hold nothing meaningful until one of those getters has run.
        /// </summary>
        private string _backplaneMode;
        private string _activeIOChannels;
        private string _backplaneChannels;
        private string _maxBaudRate;
        private string _sampleRate;

        /// <summary>
        /// List position is the bit number used for that channel in bytes 4, 8, 10 and 11, so index
        /// 0 ("Channel 1A") maps to bit 0 and index 7 ("Channel 4B") to bit 7. Reordering the
        /// entries changes which bits each name reports.
        /// </summary>
        private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels)
        { new OnboardSerialDataChannel("Channel 1A"), 
          new OnboardSerialDataChannel("Channel 1B"),
          new OnboardSerialDataChannel("Channel 2A"),
          new OnboardSerialDataChannel("Channel 2B"),
          new OnboardSerialDataChannel("Channel 3A"),
          new OnboardSerialDataChannel("Channel 3B"),
          new OnboardSerialDataChannel("Channel 4A"),
          new OnboardSerialDataChannel("Channel 4B") };

        public Fpga907SerialPssl() : base(RawDataConfigs) { }

        /// <summary>
        /// The FPGA Design ID
        /// </summary>
        [DisplayName("ID")]
        public FpgaId Id
        {
            // Byte 0 is cast only if it matches a defined FpgaId value. An undefined code yields
            // FpgaId.Unknown rather than an unnamed enum value.
            get { return Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0]) ? (FpgaId)_rawData[Main][0] : FpgaId.Unknown; }
            set { }
        }

        /// <summary>
        /// The FPGA version
        /// </summary>
        [DisplayName("Version")]
        public string Version
        {
            // Byte 2 is shown as two uppercase hex digits, e.g. 0x1A gives "1A" and 0x05 gives
            // "05".
            get { return string.Format("{0:X2}", _rawData[Main][2]).LettersAndDigitsOnly(); }
            set { }
        }

        #region Serial Identification Properties

        /// <summary>
        /// The simplex serial number
        /// </summary>
        public string SerialNumber
        {
            // The four identity strings are consecutive 16-byte ASCII fields at offsets 80, 96,
            // 112 and 128.
            get { return Encoding.ASCII.GetString(_rawData[Main], 80, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// The device date code
        /// </summary>
        public string DateCode
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 96, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// The assembly library number
        /// </summary>
        public string AssemblyNumber
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 112, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// The embedded PCB Number
        /// </summary>
        public string PcbNumber
        {
            get { return Encoding.ASCII.GetString(_rawData[Main], 128, 16).LettersAndDigitsOnly(); }
            set { }
        }

        public Func<byte, byte[], bool> WriteData { get; set; }
        #endregion

        /// <summary>
        /// Indicates whether the 907 is the console end or remote end of the link
        /// </summary>
        [DisplayName("Board Mode")]
        public LinkSide BoardMode
        {
            // Bit 0 of byte 7 set means Console; clear means Remote.
            get { return _rawData[Main][7].BitIsSet(0) ? LinkSide.Console : LinkSide.Remote; }
            set { }
        }

        [DisplayName("Backplane Mode")]
        public string BackplaneMode
        {
            // DecodeSW2 must run before the field is read so the value matches the current byte 3.
            // The other four backplane getters keep the same order.
            get { DecodeSW2(); return _backplaneMode; }
            set { }
        }

        [DisplayName("Active IO Channels")]
        public string ActiveIOChannels
        {
            get { DecodeSW2(); return _activeIOChannels; }
            set { }
        }

        [DisplayName("Backplane Channels")]
        public string BackplaneChannels
        {
            get { DecodeSW2(); return _backplaneChannels; }
            set { }
        }

        [DisplayName("Maximum Baud Rate")]
        public string MaxBaudRate
        {
            get { DecodeSW2(); return _maxBaudRate; }
            set { }
        }

        [DisplayName("Sample Rate")]
        public string SampleRate
        {
            get { DecodeSW2(); return _sampleRate; }
            set { }
        }

        /// <summary>
        /// List of FPGA onboard serial data channels
        /// </summary>
        [Category("Data Channels"), DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // Activity flags are inverted: a clear bit means activity. For example, byte 10 =
                // 0xFE leaves only bit 0 clear, so channel 1A reports TxActivity true and the
                // other seven report false.
                _onboardSerialDataChannels[0].TxActivity = !_rawData[Main][10].BitIsSet(0);
                _onboardSerialDataChannels[0].RxActivity = !_rawData[Main][11].BitIsSet(0);
                // For channel n, bit n of byte 8 is passed as the switch setting and bit n of byte
                // 4 as the 422 flag.
                _onboardSerialDataChannels[0].SerialMode = DecodeSerialMode(_rawData[Main][8].BitIsSet(0), _rawData[Main][4].BitIsSet(0));
                _onboardSerialDataChannels[1].TxActivity = !_rawData[Main][10].BitIsSet(1);
                _onboardSerialDataChannels[1].RxActivity = !_rawData[Main][11].BitIsSet(1);
                _onboardSerialDataChannels[1].SerialMode = DecodeSerialMode(_rawData[Main][8].BitIsSet(1), _rawData[Main][4].BitIsSet(1));
                _onboardSerialDataChannels[2].TxActivity = !_rawData[Main][10].BitIsSet(2);
                _onboardSerialDataChannels[2].RxActivity = !_rawData[Main][11].BitIsSet(2);
                _onboardSerialDataChannels[2].SerialMode = DecodeSerialMode(_rawData[Main][8].BitIsSet(2), _rawData[Main][4].BitIsSet(2));
                _onboardSerialDataChannels[3].TxActivity = !_rawData[Main][10].BitIsSet(3);
                _onboardSerialDataChannels[3].RxActivity = !_rawData[Main][11].BitIsSet(3);
                _onboardSerialDataChannels[3].SerialMode = DecodeSerialMode(_rawData[Main][8].BitIsSet(3), _rawData[Main][4].BitIsSet(3));
                _onboardSerialDataChannels[4].TxActivity = !_rawData[Main][10].BitIsSet(4);
                _onboardSerialDataChannels[4].RxActivity = !_rawData[Main][11].BitIsSet(4);
                _onboardSerialDataChannels[4].SerialMode = DecodeSerialMode(_rawData[Main][8].BitIsSet(4), _rawData[Main][4].BitIsSet(4));
                _onboardSerialDataChannels[5].TxActivity = !_rawData[Main][10].BitIsSet(5);
                _onboardSerialDataChannels[5].RxActivity = !_rawData[Main][11].BitIsSet(5);
                _onboardSerialDataChannels[5].SerialMode = DecodeSerialMode(_rawData[Main][8].BitIsSet(5), _rawData[Main][4].BitIsSet(5));
                _onboardSerialDataChannels[6].TxActivity = !_rawData[Main][10].BitIsSet(6);
                _onboardSerialDataChannels[6].RxActivity = !_rawData[Main][11].BitIsSet(6);
                _onboardSerialDataChannels[6].SerialMode = DecodeSerialMode(_rawData[Main][8].BitIsSet(6), _rawData[Main][4].BitIsSet(6));
                _onboardSerialDataChannels[7].TxActivity = !_rawData[Main][10].BitIsSet(7);
                _onboardSerialDataChannels[7].RxActivity = !_rawData[Main][11].BitIsSet(7);
                _onboardSerialDataChannels[7].SerialMode = DecodeSerialMode(_rawData[Main][8].BitIsSet(7), _rawData[Main][4].BitIsSet(7));
                // Wraps the same mutated objects, so a channel reference a caller kept from an
                // earlier read changes on the next read.
                return _onboardSerialDataChannels.AsReadOnly();
            }
            set { }
        }

        /// <summary>
        /// The 422 flag takes precedence over the switch setting: both set gives RS422, switch only
        /// gives RS485, neither gives RS232.
        /// </summary>
        private OnboardSerialDataChannel.SerialCommunicationsMode DecodeSerialMode(bool switchSetting, bool is422mode)
        {
            if (is422mode) return OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
            else if (switchSetting) return OnboardSerialDataChannel.SerialCommunicationsMode.RS485;
            else return OnboardSerialDataChannel.SerialCommunicationsMode.RS232;
        }

        private void DecodeSW2()
        {
            // Only the low two bits of byte 3 count, so the masked value is 0–3 and the default
            // branch covers just 3. For example, byte 3 = 0x06 masks to 2, selecting backplane
            // channel 5 (Slot 3).
            switch (_rawData[Main][3] & 0x03)
            {
                // Cases 0–2 differ only in the backplane channel and slot text.
                case 0:
                    _backplaneMode = "8:1 Mux/Demux";
                    _activeIOChannels = "1A thru 4B";
                    _backplaneChannels = "1 (Slot 1)";
                    _maxBaudRate = "250 KBaud";
                    _sampleRate = "1.5 MHz";
                    break;
                case 1:
                    _backplaneMode = "8:1 Mux/Demux";
                    _activeIOChannels = "1A thru 4B";
                    _backplaneChannels = "3 (Slot 2)";
                    _maxBaudRate = "250 KBaud";
                    _sampleRate = "1.5 MHz";
                    break;
                case 2:
                    _backplaneMode = "8:1 Mux/Demux";
                    _activeIOChannels = "1A thru 4B";
                    _backplaneChannels = "5 (Slot 3)";
                    _maxBaudRate = "250 KBaud";
                    _sampleRate = "1.5 MHz";
                    break;
                default:
                    _backplaneMode = "Unknown";
                    _activeIOChannels = "Unknown";
                    _backplaneChannels = "Unknown";
                    _maxBaudRate = "Unknown";
                    _sampleRate = "Unknown";
                    break;
            }
        }
    }
}
