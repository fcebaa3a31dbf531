using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Represents Dual Gigabit Ethernet firmware.
    /// </summary>
    /// <remarks>
    /// Raw Data Contents
    /// [Main][ 0] ID
    /// [Main][ 1]
    /// [Main][ 2] Firmware Version
    /// [Main][ 3] 3-0=switch settings SW1, 7-4=switch settings SW2
    /// [Main][ 4]
    /// [Main][ 5] High byte of status LEDs. see class <see cref="Shared907"/> for remaining fields.
    /// [Main][6] bit0=Link Fault where: 1=Failed, 0=Passed
    /// [Main][7] bit0=link ready, bit1=optical rx signal det, bit2=optical tx laser det, bit3=primary oscillator,
    /// [Main][8] Optical Link SFP status bits: 0=tx disabled, 1=LOS, 2=GND
    /// [Main][9] low nibble=DIP switch 1, high nibble=DIP switch 2
    /// [Main][10] Reserved?  Usually reads FF
    /// [Main][11] ???  Usually reads 00
    /// [Main][14,15] ? Usually reads 2B 11
    /// [Main][80-144) Composite Serial Number - standard tags
    /// [Main][144] (Port1 In) Control/Status of style GigabitEthernetPhy (14 bytes)
    /// [Main][160] (Port2 In) Control/Status of style GigabitEthernetPhy (14 bytes)
    /// </remarks>
    [Serializable]
    public class Fpga907DualGigabitEthernet : FormattedData, IFpga
    {
        #region Manage Raw Data

        /// <summary>
        /// Both boards read a single 256-byte block named Main, and every offset in this class
        /// indexes into it, so the highest index used here (175) must stay below RawDataLengthMain.
        /// </summary>
        static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> { { Main, RawDataLengthMain } };

        /// <summary>
        /// The key must match the entry registered in RawDataConfigs and the block key expected by
        /// GigabitEthernetPhy, because PortStatus copies into _portStatus[i][Main].
        /// </summary>
        private const string Main = "Main";
        /// <summary>Length of data block.</summary>
        /// <remarks>Multiple of 16!</remarks>
        public const int RawDataLengthMain = 256;

        #endregion

        /// <summary>Number of onboard DIP switches on switch setting board B (SW1).</summary>
        private const int NumSwitchesSW1 = 4;
        /// <summary>Number of onboard DIP switches on switch setting board a (SW2).</summary>
        private const int NumSwitchesSW2 = 4;

        /// <summary>
        /// These entries are reused on every read of OnboardDipSwitch1 and have their state
        /// overwritten there, so callers holding the returned collection see it change on the next
        /// read.
        /// </summary>
        private List<OnboardDipSwitch> _onboardDipSwitch1 = new List<OnboardDipSwitch> {
            new OnboardDipSwitch("1"),
            new OnboardDipSwitch("2"),
            new OnboardDipSwitch("3"),
            new OnboardDipSwitch("4")
    };
        private List<OnboardDipSwitch> _onboardDipSwitch2 = new List<OnboardDipSwitch> {
            new OnboardDipSwitch("1"),
            new OnboardDipSwitch("2"),
            new OnboardDipSwitch("3"),
            new OnboardDipSwitch("4")
    };
        /// <summary>
        /// The two port objects are cached and refilled from offsets 144 and 160 on each read of
        /// PortStatus; the order here is the order of those offsets.
        /// </summary>
        private List<GigabitEthernetPhy> _portStatus = new List<GigabitEthernetPhy> {
            new GigabitEthernetPhy(){ Name = "Port 1"},
            new GigabitEthernetPhy(){ Name = "Port 2"}
        };

        /// <summary>Initializes a new instance of the <see cref="Fpga907DualGigabitEthernet"/> class.</summary>
        public Fpga907DualGigabitEthernet()
            : base(RawDataConfigs)
        { }

        #region Design

        /// <summary>
        /// Gets firmware ID.
        /// </summary>
        [DisplayName("ID")]
        public FpgaId Id
        {
            // Byte 0 is cast to the enum only when it names a defined member, so an unrecognised
            // ID byte, such as 0xFF from an unread block, reports FpgaId.Unknown and never an
            // undefined enum value.
            get { return (Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0])) ? (FpgaId)_rawData[Main][0] : FpgaId.Unknown; }
            // Empty setters recur throughout these classes; every value is derived from the raw
            // block, so nothing written through a property is kept.
            set { }
        }

        /// <summary>
        /// Gets firmware verion.
        /// </summary>
        public string Version
        {
            // The version byte is shown as two hex digits; for example 0x1A becomes "1A" and 0x05
            // becomes "05".
            get { return string.Format("{0:X2}", _rawData[Main][2]).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// Gets Composite Serial Number - board serial number.
        /// </summary>
        public string SerialNumber
        {
            // Each serial field is a fixed 16-byte ASCII slot starting at 80, 96, 112 or 128,
            // filling bytes 80 to 143; stripping to letters and digits drops padding bytes.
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

        #endregion

        #region Switch Settings

        /// <summary>
        /// Gets onboard LVDS 1 link speed setting (SW1). Bits 0-3.
        /// </summary>
        /// <remarks>Note that active discrete switch settings are returned, not dip settings.  
        /// That is, bits 0-3 represent the pairs 0-2, 1-3, 2-0, 3-0.  In other words, bit0 is sw1 ON means switch OFF;
        /// bit 2 is sw1 ON means switch ON.  If sw1=ON, switch=waveguide, if sw1=OFF, switch=coax.
        /// </remarks>
        [DisplayName("Active Switch Settings SW 1")]
        public byte ActiveSwitchSettings1
        { get { return (byte)(_rawData[Main][3] & 15); } set { } }

        /// <summary>
        /// Gets onboard LVDS 2 link speed setting (SW2). Bits 0-3.
        /// </summary>
        /// <remarks>Note that active discrete switch settings are returned, not dip settings.  
        /// That is, bits 0-3 represent the pairs 0-2, 1-3, 2-0, 3-0.  In other words, bit0 is sw1 ON means switch OFF;
        /// bit 2 is sw1 ON means switch ON.  If sw1=ON, switch=waveguide, if sw1=OFF, switch=coax.
        /// </remarks>
        [DisplayName("Active Switch Settings SW 2")]
        public byte ActiveSwitchSettings2
        { get { return (byte)((_rawData[Main][3] >> 4) & 15); } set { } }

        /// <summary>
        /// Gets onboard LVDS 1 DIP setting (SW1). Bits 3-0.
        /// </summary>
        [Category("Dip Switches")]
        [DisplayName("Onboard SW1")]
        public ReadOnlyCollection<OnboardDipSwitch> OnboardDipSwitch1
        {
            get
            {
                // Bit n of the SW1 nibble drives switch n+1, so bit 0 is switch "1"; a set bit
                // gives both SwOn true and status ON.
                _onboardDipSwitch1[0].SwOn = ActiveSwitchSettings1.BitIsSet(0);
                _onboardDipSwitch1[0].SwitchStatus = DecodeSwitchStatus(ActiveSwitchSettings1.BitIsSet(0));

                _onboardDipSwitch1[1].SwOn = ActiveSwitchSettings1.BitIsSet(1);
                _onboardDipSwitch1[1].SwitchStatus = DecodeSwitchStatus(ActiveSwitchSettings1.BitIsSet(1));

                _onboardDipSwitch1[2].SwOn = ActiveSwitchSettings1.BitIsSet(2);
                _onboardDipSwitch1[2].SwitchStatus = DecodeSwitchStatus(ActiveSwitchSettings1.BitIsSet(2));

                _onboardDipSwitch1[3].SwOn = ActiveSwitchSettings1.BitIsSet(3);
                _onboardDipSwitch1[3].SwitchStatus = DecodeSwitchStatus(ActiveSwitchSettings1.BitIsSet(3));

                return _onboardDipSwitch1.AsReadOnly();
            }
            set { }
        }

        /// <summary>
        /// Gets onboard LVDS 2 DIP setting (SW2). Bits 7-4.
        /// </summary>
        [Category("Dip Switches")]
        [DisplayName("Onboard SW2")]
        public ReadOnlyCollection<OnboardDipSwitch> OnboardDipSwitch2
        {
            get
            {
                // SW2 comes from the high nibble of byte 3 after shifting, so bit 0 here is raw
                // bit 4.
                _onboardDipSwitch2[0].SwOn = ActiveSwitchSettings2.BitIsSet(0);
                _onboardDipSwitch2[0].SwitchStatus = DecodeSwitchStatus(ActiveSwitchSettings2.BitIsSet(0));

                _onboardDipSwitch2[1].SwOn = ActiveSwitchSettings2.BitIsSet(1);
                _onboardDipSwitch2[1].SwitchStatus = DecodeSwitchStatus(ActiveSwitchSettings2.BitIsSet(1));

                _onboardDipSwitch2[2].SwOn = ActiveSwitchSettings2.BitIsSet(2);
                _onboardDipSwitch2[2].SwitchStatus = DecodeSwitchStatus(ActiveSwitchSettings2.BitIsSet(2));

                _onboardDipSwitch2[3].SwOn = ActiveSwitchSettings2.BitIsSet(3);
                _onboardDipSwitch2[3].SwitchStatus = DecodeSwitchStatus(ActiveSwitchSettings2.BitIsSet(3));

                return _onboardDipSwitch2.AsReadOnly();
            }
            set { }
        }

        #endregion

        /// <summary>
        /// Combined onboard optical and Ethernet link status.
        /// </summary>
        [DisplayName("Link Ready")]
        public bool LinkReady
        { get { return !_rawData[Main][6].BitIsSet(0); } set { } }

        /// <summary>
        /// Opposite of LinkReady
        /// </summary>
        public bool LinkFault { get { return _rawData[Main][6].BitIsSet(0); } set { } }

        /// <summary>
        /// Gets the optical link speed.
        /// </summary>
        public OpticalLinkSpeed OpticalSpeed
        {
            get
            {
                // Only bits 0 and 2 of SW1 choose the speed. 0/1 gives 625M, 0/0 gives 1G25 and
                // 1/0 gives 2G50, so both bits set (for example nibble 0x5) yields LinkUnknown.
                var bit0 = ActiveSwitchSettings1.BitIsSet(0);
                var bit2 = ActiveSwitchSettings1.BitIsSet(2);
                // The single & is a non-short-circuit logical AND on bools, which gives the same
                // result as && here.
                if (!bit0 & bit2) return OpticalLinkSpeed.Link625M;
                if (!bit0 & !bit2) return OpticalLinkSpeed.Link1G25;
                if (bit0 & !bit2) return OpticalLinkSpeed.Link2G50;
                return OpticalLinkSpeed.LinkUnknown;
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
        /// Gets state of two DIP switches located on the external board. 
        /// Used for loop-back testing (4 combinations). Bit 3-0.  
        /// </summary>
        [DisplayName("DIP Switch 1 Status")]
        public byte DipSwitch1
        { get { return (byte)(_rawData[Main][9] & 15); } set { } }

        /// <summary>
        /// Gets state of two DIP switches located on the external board. 
        /// Used for loop-back testing (4 combinations).  Bit 7-4.  
        /// </summary>
        [DisplayName("DIP Switch 2 Status")]
        public byte DipSwitch2
        { get { return (byte)((_rawData[Main][9] >> 4) & 15); } set { } }

        /// <summary>
        /// Gets ethernet port status.
        /// </summary>
        public ReadOnlyCollection<GigabitEthernetPhy> PortStatus
        {
            get
            {
                // Each port holds 14 bytes, copied to the start of that port's block; port 2
                // starts 16 bytes after port 1, so bytes 158 and 159 are never read.
                Array.Copy(_rawData[Main], 144, _portStatus[0][Main], 0, 14);
                Array.Copy(_rawData[Main], 160, _portStatus[1][Main], 0, 14);

                return _portStatus.AsReadOnly();
            }
            set { }
        }

        /// <summary>
        /// This only maps a bit to ON or OFF, and true always gives ON.
        /// </summary>
        private OnboardDipSwitch.DipSwitchStatus DecodeSwitchStatus(bool swBitSetting1)
        {
            return swBitSetting1 ? OnboardDipSwitch.DipSwitchStatus.ON : OnboardDipSwitch.DipSwitchStatus.OFF;
        }
    }

}
