/*
 * Decodes a 256-byte register image of the card's FPGA, held in _rawData under the block name
 * Main, into bindable status, DIP-switch, data-channel, Ethernet PHY and rail-voltage properties,
 * and writes settings back through the WriteData delegate. Every getter recomputes from _rawData
 * on each read and every setter is empty, so the displayed values follow whatever bytes are
 * currently stored. Write methods build each outgoing byte by changing bits of the stored copy of
 * the target register and send the whole byte with WriteData; many then pause with
 * TransactionDelay and poll the stored copy through VerifyWriteData or VerifyWriteDataBit.
 * Settings reach the EEPROM in two steps: a Write method changes a working register, then a Save
 * method raises and lowers trigger bits of register 0xDB. Results come back as bools, while bad
 * channel, switch or port numbers throw ArgumentOutOfRangeException before anything is sent.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Calvero.Utilities;
using System.Text;
using System.Collections.Generic;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Serializable model over the FormattedData block store. The constructor hands the base a
    /// single block, Main, of RawDataLengthMain (256) bytes. Every offset read or written below
    /// falls inside it, the highest being 0xFC.
    /// </summary>
    [Serializable]
    public class Fpga907E3 : FormattedData, IFpga
    {
        #region Constants

        // Named blocks of memory in the raw data definition.
        private const string Main = "Main";

        // EEPROM Register Locations/Bit Settings
        public const int RawDataLengthMain = 256;

        /// <summary>
        /// Status offsets read back from the card. Cfg1 and Cfg2 are the EEPROM DIP switch bytes.
        /// Cfg3 carries the takeover, video-clamp and termination bits. Cfg4 to Cfg6 carry one bit
        /// per backplane channel in bits 0-5. No constant is defined for 0x3C.
        /// </summary>
        public const int RegNum_RO_Cfg1 = 0x39;
        public const int RegNum_RO_Cfg2 = 0x3A;
        public const int RegNum_RO_Cfg3 = 0x3B;
        public const int RegNum_RO_Cfg4 = 0x3D;
        public const int RegNum_RO_Cfg5 = 0x3E;
        public const int RegNum_RO_Cfg6 = 0x3F;

        /// <summary>
        /// Bits 0-6 of this register are compared with, and copied into, the same bits of 0xF0 by
        /// PhySettingsChanged and CopyAllPortSettings.
        /// </summary>
        public const int PortConfigEepromStatusReg = 0x90; // Port configuration settings saved in the EEPROM are read through this register.
        /// <summary>
        /// Working registers changed by the Write methods. Cfg1 and Cfg2 (0xDE, 0xDF) pair with RO
        /// Cfg1 and Cfg2. Cfg3 to Cfg5 (0xD8 to 0xDA) pair bit for bit with RO Cfg4 to Cfg6. The
        /// register one below Cfg1, 0xDD, is the working counterpart of the RO Cfg3 bits.
        /// </summary>
        public const int RegNum_RW_Cfg1 = 0xDE;
        public const int RegNum_RW_Cfg2 = 0xDF;
        public const int RegNum_RW_Cfg3 = 0xD8;
        public const int RegNum_RW_Cfg4 = 0xD9;
        public const int RegNum_RW_Cfg5 = 0xDA;

        /// <summary>
        /// Both values are milliseconds, because TransactionDelay and the verify loops compare them
        /// with Stopwatch.ElapsedMilliseconds. Each delay therefore spins the calling thread for
        /// just over one second.
        /// </summary>
        public const long FPGATransactionDelay = 1000;
        public const long WriteVerifyTimeout = 1000;

        // Card model specific constants
        private const int NumSwitchesSW1 = 8;
        /// <summary>
        /// These counts are used only as List capacities below. The element count of each list
        /// comes from its initializer, and the getters index fixed positions.
        /// </summary>
        private const int NumSwitchesSW2 = 8;
        private const int NumBackplaneDataChannels = 6;
        private const int NumOnboardSerialDataChannels = 4;

        #endregion Constants

        #region Bindable Properties

        // Firmware Status
        [DisplayName("ID")]
        public FpgaId Id
        {
            // Byte 0 is cast to FpgaId only when that integer is a defined member of the enum. An
            // undefined byte yields FpgaId.Unknown rather than an unnamed enum value.
            get
            {
                return Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0]) 
                    ? (FpgaId)_rawData[Main][0] 
                    : FpgaId.Unknown;
            }
            // Like every other setter in this class, assignments are discarded; the value always
            // comes from _rawData.
            set { }
        }

        public string Version
        {
            get
            {
                // Byte 2 becomes two uppercase hex digits before LettersAndDigitsOnly is applied.
                // For example, 0x1A gives "1A" and 0x05 gives "05".
                byte fpgaVersionByte = _rawData[Main][2];
                return string.Format("{0:X2}", fpgaVersionByte).LettersAndDigitsOnly();
            }
            set { }
        }

        public string SerialNumber
        {
            get
            {
                // Bytes 0x50 through 0x5F are decoded as ASCII, where any byte above 0x7F turns
                // into '?'. The next three properties use the same 16-byte pattern at 0x60, 0x70
                // and 0x80.
                byte[] serialNumberBytes = new byte[16];
                Array.Copy(_rawData[Main], 0x50, serialNumberBytes, 0, 16);
                return Encoding.ASCII.GetString(serialNumberBytes).LettersAndDigitsOnly();
            }
            set { }
        }

        public string DateCode
        {
            get
            {
                byte[] dateCodeBytes = new byte[16];
                Array.Copy(_rawData[Main], 0x60, dateCodeBytes, 0, 16);
                return Encoding.ASCII.GetString(dateCodeBytes).LettersAndDigitsOnly();
            }
            set { }
        }

        public string AssemblyNumber
        {
            get
            {
                byte[] assemblyNumberBytes = new byte[16];
                Array.Copy(_rawData[Main], 0x70, assemblyNumberBytes, 0, 16);
                return Encoding.ASCII.GetString(assemblyNumberBytes).LettersAndDigitsOnly();
            }
            set { }
        }

        public string PcbNumber
        {
            get
            {
                byte[] pcbNumberBytes = new byte[16];
                Array.Copy(_rawData[Main], 0x80, pcbNumberBytes, 0, 16);
                return Encoding.ASCII.GetString(pcbNumberBytes).LettersAndDigitsOnly();
            }
            set { }
        }

        /// <summary>
        /// Receives a register number and one or more bytes and reports success. The three-byte
        /// writes below are followed by checks of three consecutive registers starting at the given
        /// one. Most write methods throw ArgumentNullException when it is unset.
        /// </summary>
        public Func<byte, byte[], bool> WriteData { get; set; }

        public bool IsConsole
        {
            get
            {
                // A card counts as console when bit 0 of the on-board DIP switch 1 byte is clear.
                // FactoryDefaultCardConfiguration reads this so it can write the same card end
                // back.
                return !DipSw1.BitIsSet(0);
            }
        }

        [DisplayName("Dip Switch 1 Status")]
        public byte DipSw1
        {
            // On-board switch 1 is byte 3 of the image. BackplaneEnable and HwSwitchTakeover read
            // bits of this same byte.
            get { return _rawData[Main][0x03]; }
            set { }
        }

        [DisplayName("Dip Switch 2 Status")]
        public byte DipSw2
        {
            get { return _rawData[Main][0x04]; }
            set { }
        }

        [Category("Dip Switches")]
        [DisplayName("Onboard SW1")]
        public ReadOnlyCollection<OnboardDipSwitch> OnboardDipSwitch1
        {
            get
            {
                // The same eight OnboardDipSwitch objects are updated in place on every read and
                // then wrapped with AsReadOnly, which wraps the list without copying it. Anyone
                // holding an earlier collection therefore sees the new states. Entry n mirrors bit
                // n of byte 3; for example, 0x05 turns on the switches named "1" and "3".
                _onboardDipSwitch1[0].SwOn = DipSw1.BitIsSet(0);
                _onboardDipSwitch1[0].SwitchStatus = DecodeSwitchStatus(DipSw1.BitIsSet(0));
                _onboardDipSwitch1[1].SwOn = DipSw1.BitIsSet(1);
                _onboardDipSwitch1[1].SwitchStatus = DecodeSwitchStatus(DipSw1.BitIsSet(1));
                _onboardDipSwitch1[2].SwOn = DipSw1.BitIsSet(2);
                _onboardDipSwitch1[2].SwitchStatus = DecodeSwitchStatus(DipSw1.BitIsSet(2));
                _onboardDipSwitch1[3].SwOn = DipSw1.BitIsSet(3);
                _onboardDipSwitch1[3].SwitchStatus = DecodeSwitchStatus(DipSw1.BitIsSet(3));
                _onboardDipSwitch1[4].SwOn = DipSw1.BitIsSet(4);
                _onboardDipSwitch1[4].SwitchStatus = DecodeSwitchStatus(DipSw1.BitIsSet(4));
                _onboardDipSwitch1[5].SwOn = DipSw1.BitIsSet(5);
                _onboardDipSwitch1[5].SwitchStatus = DecodeSwitchStatus(DipSw1.BitIsSet(5));
                _onboardDipSwitch1[6].SwOn = DipSw1.BitIsSet(6);
                _onboardDipSwitch1[6].SwitchStatus = DecodeSwitchStatus(DipSw1.BitIsSet(6));
                _onboardDipSwitch1[7].SwOn = DipSw1.BitIsSet(7);
                _onboardDipSwitch1[7].SwitchStatus = DecodeSwitchStatus(DipSw1.BitIsSet(7));

                return _onboardDipSwitch1.AsReadOnly();
            }
            set { }
        }

        /// <summary>
        /// Names run "1" to "8" while indices run 0 to 7, so the switch named "k" reflects bit k-1.
        /// </summary>
        private List<OnboardDipSwitch> _onboardDipSwitch1 = new List<OnboardDipSwitch>(NumSwitchesSW1) 
        { 
            new OnboardDipSwitch("1"), 
            new OnboardDipSwitch("2"), 
            new OnboardDipSwitch("3"), 
            new OnboardDipSwitch("4"), 
            new OnboardDipSwitch("5"),
            new OnboardDipSwitch("6"), 
            new OnboardDipSwitch("7"), 
            new OnboardDipSwitch("8")
        };

        [Category("Dip Switches")]
        [DisplayName("Onboard SW2")]
        public ReadOnlyCollection<OnboardDipSwitch> OnboardDipSwitch2
        {
            get
            {
                // Same scheme as switch 1, fed from byte 4 through DipSw2.
                _onboardDipSwitch2[0].SwOn = DipSw2.BitIsSet(0);
                _onboardDipSwitch2[0].SwitchStatus = DecodeSwitchStatus(DipSw2.BitIsSet(0));
                _onboardDipSwitch2[1].SwOn = DipSw2.BitIsSet(1);
                _onboardDipSwitch2[1].SwitchStatus = DecodeSwitchStatus(DipSw2.BitIsSet(1));
                _onboardDipSwitch2[2].SwOn = DipSw2.BitIsSet(2);
                _onboardDipSwitch2[2].SwitchStatus = DecodeSwitchStatus(DipSw2.BitIsSet(2));
                _onboardDipSwitch2[3].SwOn = DipSw2.BitIsSet(3);
                _onboardDipSwitch2[3].SwitchStatus = DecodeSwitchStatus(DipSw2.BitIsSet(3));
                _onboardDipSwitch2[4].SwOn = DipSw2.BitIsSet(4);
                _onboardDipSwitch2[4].SwitchStatus = DecodeSwitchStatus(DipSw2.BitIsSet(4));
                _onboardDipSwitch2[5].SwOn = DipSw2.BitIsSet(5);
                _onboardDipSwitch2[5].SwitchStatus = DecodeSwitchStatus(DipSw2.BitIsSet(5));
                _onboardDipSwitch2[6].SwOn = DipSw2.BitIsSet(6);
                _onboardDipSwitch2[6].SwitchStatus = DecodeSwitchStatus(DipSw2.BitIsSet(6));
                _onboardDipSwitch2[7].SwOn = DipSw2.BitIsSet(7);
                _onboardDipSwitch2[7].SwitchStatus = DecodeSwitchStatus(DipSw2.BitIsSet(7));

                return _onboardDipSwitch2.AsReadOnly();
            }
            set { }
        }

        private List<OnboardDipSwitch> _onboardDipSwitch2 = new List<OnboardDipSwitch>(NumSwitchesSW2) 
        { 
            new OnboardDipSwitch("1"), 
            new OnboardDipSwitch("2"), 
            new OnboardDipSwitch("3"), 
            new OnboardDipSwitch("4"), 
            new OnboardDipSwitch("5"),
            new OnboardDipSwitch("6"), 
            new OnboardDipSwitch("7"), 
            new OnboardDipSwitch("8")
        };

        public List<bool> Sw1SettingControl
        {
            get 
            {
                // Unpacks the working register 0xDE, which WriteSwSetting(1, ...) writes, into
                // eight flags, bit n into entry n. The cached list itself is returned, so a
                // caller's changes to it are overwritten on the next read.
                _sw1SettingControl[0] = _rawData[Main][RegNum_RW_Cfg1].BitIsSet(0); 
                _sw1SettingControl[1] = _rawData[Main][RegNum_RW_Cfg1].BitIsSet(1); 
                _sw1SettingControl[2] = _rawData[Main][RegNum_RW_Cfg1].BitIsSet(2); 
                _sw1SettingControl[3] = _rawData[Main][RegNum_RW_Cfg1].BitIsSet(3); 
                _sw1SettingControl[4] = _rawData[Main][RegNum_RW_Cfg1].BitIsSet(4); 
                _sw1SettingControl[5] = _rawData[Main][RegNum_RW_Cfg1].BitIsSet(5); 
                _sw1SettingControl[6] = _rawData[Main][RegNum_RW_Cfg1].BitIsSet(6); 
                _sw1SettingControl[7] = _rawData[Main][RegNum_RW_Cfg1].BitIsSet(7);
                return _sw1SettingControl;
            }
            set { }
        }

        private List<bool> _sw1SettingControl = new List<bool>(NumSwitchesSW1)
        { 
            false, 
            false, 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        public List<bool> Sw2SettingControl
        {
            get
            {
                // Same unpacking for 0xDF, the register that WriteSwSetting(2, ...) writes.
                _sw2SettingControl[0] = _rawData[Main][RegNum_RW_Cfg2].BitIsSet(0);
                _sw2SettingControl[1] = _rawData[Main][RegNum_RW_Cfg2].BitIsSet(1);
                _sw2SettingControl[2] = _rawData[Main][RegNum_RW_Cfg2].BitIsSet(2);
                _sw2SettingControl[3] = _rawData[Main][RegNum_RW_Cfg2].BitIsSet(3);
                _sw2SettingControl[4] = _rawData[Main][RegNum_RW_Cfg2].BitIsSet(4);
                _sw2SettingControl[5] = _rawData[Main][RegNum_RW_Cfg2].BitIsSet(5);
                _sw2SettingControl[6] = _rawData[Main][RegNum_RW_Cfg2].BitIsSet(6);
                _sw2SettingControl[7] = _rawData[Main][RegNum_RW_Cfg2].BitIsSet(7);
                return _sw2SettingControl;
            }
            set { }
        }

        private List<bool> _sw2SettingControl = new List<bool>(NumSwitchesSW2)
        { 
            false, 
            false, 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        [DisplayName("Pre-Saved EEPROM Dip Switch 1 Status")]
        public byte PreSavedEepromDipSw1
        {
            // The working switch 1 byte 0xDE, either as last read or as last written by
            // WriteSwSetting, which updates the stored copy when the write succeeds.
            get { return _rawData[Main][RegNum_RW_Cfg1]; }
            set { }
        }

        [DisplayName("Pre-Saved EEPROM Dip Switch 2 Status")]
        public byte PreSavedEepromDipSw2
        {
            get { return _rawData[Main][RegNum_RW_Cfg2]; }
            set { }
        }

        [DisplayName("EEPROM Dip Switch 1 Status")]
        public byte EepromDipSw1
        {
            // The EEPROM switch 1 byte at 0x39. EepromDipSwitchChanged compares it with the
            // working byte 0xDE.
            get { return _rawData[Main][RegNum_RO_Cfg1]; }
            set { }
        }

        [DisplayName("EEPROM Dip Switch 2 Status")]
        public byte EepromDipSw2
        {
            get { return _rawData[Main][RegNum_RO_Cfg2]; }
            set { }
        }

        public bool EepromDipSwitchChanged
        {
            get
            {
                // True when either working byte differs from its EEPROM counterpart. For example,
                // 0xDE = 0x05 against 0x39 = 0x04 reports a change, and identical pairs report
                // none.
                if (PreSavedEepromDipSw1 != EepromDipSw1 || PreSavedEepromDipSw2 != EepromDipSw2)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set { }
        }

        [DisplayName("Active Dip Switch 1 Status")]
        public byte ActiveDipSw1
        {
            get 
            {
                // The switch byte the decoders use: the on-board byte 3 when SwitchTakeover holds,
                // otherwise the EEPROM byte 0x39. OnboardSerialDataChannels and CardConfigSummary
                // both depend on this choice.
                if (SwitchTakeover)
                {
                    return DipSw1;
                }
                else
                {
                    return EepromDipSw1;
                }
            }
            set { }
        }

        [DisplayName("Active Dip Switch 2 Status")]
        public byte ActiveDipSw2
        {
            get
            {
                // Same selection for switch 2: on-board byte 4 under takeover, otherwise EEPROM
                // byte 0x3A.
                if (SwitchTakeover)
                {
                    return DipSw2;
                }
                else
                {
                    return EepromDipSw2;
                }
            }
            set { }
        }
        
        public bool ExtendedSettingsChanged
        {
            get 
            {
                // Compares the working bits in 0xDD with the status bits in 0x3B: the four
                // termination bits 4-7 and the video-clamp bit 1. Bit 0, the takeover bit, is not
                // part of this comparison.
                if ((SerChTerminationSelected[0] != SerChTermination[0])
                    || (SerChTerminationSelected[1] != SerChTermination[1])
                    || (SerChTerminationSelected[2] != SerChTermination[2])
                    || (SerChTerminationSelected[3] != SerChTermination[3])
                    || (IgnoreVideoClampSelected != IgnoreVideoClamp)
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set { }
        }
  
        [Category("Data Channels")]
        [DisplayName("Onboard Termination Status")]
        public List<bool> SerChTermination
        {
            get
            {
                // Serial channels 1-4 map to bits 4-7 of 0x3B. WriteSerChTerminator changes the
                // matching bits of 0xDD, which SerChTerminationSelected reads.
                _serChTermination[0] = _rawData[Main][RegNum_RO_Cfg3].BitIsSet(4);
                _serChTermination[1] = _rawData[Main][RegNum_RO_Cfg3].BitIsSet(5);
                _serChTermination[2] = _rawData[Main][RegNum_RO_Cfg3].BitIsSet(6);
                _serChTermination[3] = _rawData[Main][RegNum_RO_Cfg3].BitIsSet(7);
                return _serChTermination;
            }
            set { }
        }

        private List<bool> _serChTermination = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        [Category("Data Channels")]
        [DisplayName("Onboard Termination Status")]
        public List<string> SerChTerminationStatus
        {
            get
            {
                // Rebuilt from SerChTermination on each read. A set bit reads "120 Ohm Enabled"
                // and a clear bit reads "Disabled".
                _serChTerminationStatus[0] = SerChTermination[0] ? "120 Ohm Enabled" : "Disabled";
                _serChTerminationStatus[1] = SerChTermination[1] ? "120 Ohm Enabled" : "Disabled";
                _serChTerminationStatus[2] = SerChTermination[2] ? "120 Ohm Enabled" : "Disabled";
                _serChTerminationStatus[3] = SerChTermination[3] ? "120 Ohm Enabled" : "Disabled";
                return _serChTerminationStatus;
            }
            set { }
        }

        private List<string> _serChTerminationStatus = new List<string>(NumOnboardSerialDataChannels)
        { 
            "", 
            "", 
            "", 
            ""
        };

        [Category("Data Channels")]
        [DisplayName("Onboard Termination Status")]
        public List<bool> SerChTerminationSelected
        {
            get
            {
                // 0xDD, one below RW_Cfg1, is the working register modified by
                // WriteSerChTerminator, WriteIgnoreVideoClamp and WriteSwitchTakeover. Bits 4-7
                // here are the selected terminations for channels 1-4.
                int dipSwFromEepromRegNum = RegNum_RW_Cfg1 - 1;
                _serChTerminationSelected[0] = _rawData[Main][dipSwFromEepromRegNum].BitIsSet(4);
                _serChTerminationSelected[1] = _rawData[Main][dipSwFromEepromRegNum].BitIsSet(5);
                _serChTerminationSelected[2] = _rawData[Main][dipSwFromEepromRegNum].BitIsSet(6);
                _serChTerminationSelected[3] = _rawData[Main][dipSwFromEepromRegNum].BitIsSet(7);
                return _serChTerminationSelected;
            }
            set { }
        }

        private List<bool> _serChTerminationSelected = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        [Category("Video")]
        [DisplayName("Ignore Video Clamps")]
        public bool IgnoreVideoClampSelected
        {
            get
            {
                // Bit 1 of 0xDD as stored. WriteIgnoreVideoClamp sets this bit when passed false
                // and clears it when passed true, so this property reads as the inverse of the
                // last value passed.
                int dipSwFromEepromRegNum = RegNum_RW_Cfg1 - 1;
                return _rawData[Main][dipSwFromEepromRegNum].BitIsSet(1);
            }
            set { }
        }

        [Category("Video")]
        [DisplayName("Ignore Video Clamps Status")]
        public string IgnoreVideoClampStatus
        {
            get
            {
                // A set bit 1 in 0x3B yields the "Video Clamp Enabled" text and a clear bit yields
                // "Video Clamp Disabled".
                if (IgnoreVideoClamp)
                {
                    return "Video Clamp Enabled \n (Composite Video)";
                }
                else
                {
                    return "Video Clamp Disabled\n(Non-Video)";
                }
            }
            set { }
        }

        [Category("Video")]
        [DisplayName("Ignore Video Clamps")]
        public bool IgnoreVideoClamp
        {
            // Status counterpart of IgnoreVideoClampSelected, read from bit 1 of 0x3B;
            // ExtendedSettingsChanged compares the two.
            get { return _rawData[Main][RegNum_RO_Cfg3].BitIsSet(1); }
            set { }
        }

        [DisplayName("HW Switch Takeover Status")]
        public bool HwSwitchTakeover
        {
            // Bit 1 of the on-board switch 1 byte. When it is set, it forces SwitchTakeover true
            // regardless of register 0x3B.
            get { return DipSw1.BitIsSet(1); }
            set { }
        }

        [DisplayName("Switch Takeover Status")]
        public bool SwitchTakeover
        {
            get
            {
                // Hardware is checked first, then software: the on-board switch wins, and only
                // when it is clear does bit 0 of 0x3B decide. For example, byte 3 = 0x00 with 0x3B
                // = 0x01 gives true, which CardConfigSummary reports as set by software.
                if (HwSwitchTakeover)
                {
                    return true;
                }
                else
                {
                    return _rawData[Main][RegNum_RO_Cfg3].BitIsSet(0);
                }
            }
            set { }
        }

        [DisplayName("Switch Takeover Selected")]
        public bool SwitchTakeoverSelected
        {
            get 
            {
                // Bit 0 of 0xDD. WriteSwitchTakeover(false) sets it and WriteSwitchTakeover(true)
                // clears it.
                int dipSwFromEepromRegNum = RegNum_RW_Cfg1 - 1;
                return _rawData[Main][dipSwFromEepromRegNum].BitIsSet(0); 
            }
            set { }
        }

        public bool BackplaneSettingsChanged
        {
            get
            {
                // RegNum_RO_Cfg6 equals 0x3F, so it serves here as a mask for bits 0-5, one bit
                // per backplane channel. For example, 0x3D = 0xC5 and 0xD8 = 0x05 mask to 0x05 on
                // both sides and count as unchanged, because bits 6-7 never take part.
                byte bitMask = RegNum_RO_Cfg6; // 5,4,3,2,1,0
                if (((_rawData[Main][RegNum_RO_Cfg4] & bitMask) != (_rawData[Main][RegNum_RW_Cfg3] & bitMask))
                    || ((_rawData[Main][RegNum_RO_Cfg5] & bitMask) != (_rawData[Main][RegNum_RW_Cfg4] & bitMask))
                    || ((_rawData[Main][RegNum_RO_Cfg6] & bitMask) != (_rawData[Main][RegNum_RW_Cfg5] & bitMask)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set { }
        }

        // Backplane Specific Settings

        [Category("Data Channels")]
        [DisplayName("BP Sample Rate")]
        public List<bool> BpSampleRate
        {
            get
            {
                // Live sample-rate bits from 0x3D; backplane channel n+1 is bit n.
                _bpSampleRate[0] = _rawData[Main][RegNum_RO_Cfg4].BitIsSet(0);
                _bpSampleRate[1] = _rawData[Main][RegNum_RO_Cfg4].BitIsSet(1);
                _bpSampleRate[2] = _rawData[Main][RegNum_RO_Cfg4].BitIsSet(2);
                _bpSampleRate[3] = _rawData[Main][RegNum_RO_Cfg4].BitIsSet(3);
                _bpSampleRate[4] = _rawData[Main][RegNum_RO_Cfg4].BitIsSet(4);
                _bpSampleRate[5] = _rawData[Main][RegNum_RO_Cfg4].BitIsSet(5);
                return _bpSampleRate;
            }
            set { }
        }

        private List<bool> _bpSampleRate = new List<bool>(NumBackplaneDataChannels)
        { 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        [Category("Data Channels")]
        [DisplayName("BP Sample Rate Status")]
        public List<string> BpSampleRateStatus
        {
            get
            {
                // A set bit reads "Standard Sample Rate" and a clear bit "High Sample Rate". The
                // inclusive bound of 5 covers all six backplane channels.
                const string StandardSample = "Standard Sample Rate";
                const string HighSample = "High Sample Rate";
                for (int i = 0; i <= 5; ++i)
                {
                    _bpSampleRateStatus[i] = (BpSampleRate[i]) ? StandardSample : HighSample;
                }
                return _bpSampleRateStatus;
            }
            set { }
        }

        private List<string> _bpSampleRateStatus = new List<string>(NumBackplaneDataChannels)
        { 
            "", 
            "", 
            "", 
            "",
            "", 
            ""
        };

        [Category("Data Channels")]
        [DisplayName("BP Sample Rate Selected")]
        public List<bool> BpSampleRateSelected
        {
            get
            {
                // Working sample-rate bits from 0xD8, changed by WriteBpSampleRateMode and
                // compared with BpSampleRate by BackplaneSettingsChanged.
                _bpSampleRateSelected[0] = _rawData[Main][RegNum_RW_Cfg3].BitIsSet(0);
                _bpSampleRateSelected[1] = _rawData[Main][RegNum_RW_Cfg3].BitIsSet(1);
                _bpSampleRateSelected[2] = _rawData[Main][RegNum_RW_Cfg3].BitIsSet(2);
                _bpSampleRateSelected[3] = _rawData[Main][RegNum_RW_Cfg3].BitIsSet(3);
                _bpSampleRateSelected[4] = _rawData[Main][RegNum_RW_Cfg3].BitIsSet(4);
                _bpSampleRateSelected[5] = _rawData[Main][RegNum_RW_Cfg3].BitIsSet(5);
                return _bpSampleRateSelected;
            }
            set { }
        }

        private List<bool> _bpSampleRateSelected = new List<bool>(NumBackplaneDataChannels)
        { 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        [Category("Data Channels")]
        [DisplayName("BP Duplex Mode")]
        public List<bool> BpDuplexMode
        {
            get
            {
                // Live duplex bits from 0x3E, bits 0-5 for channels 1-6.
                _bpDuplexMode[0] = _rawData[Main][RegNum_RO_Cfg5].BitIsSet(0);
                _bpDuplexMode[1] = _rawData[Main][RegNum_RO_Cfg5].BitIsSet(1);
                _bpDuplexMode[2] = _rawData[Main][RegNum_RO_Cfg5].BitIsSet(2);
                _bpDuplexMode[3] = _rawData[Main][RegNum_RO_Cfg5].BitIsSet(3);
                _bpDuplexMode[4] = _rawData[Main][RegNum_RO_Cfg5].BitIsSet(4);
                _bpDuplexMode[5] = _rawData[Main][RegNum_RO_Cfg5].BitIsSet(5);
                return _bpDuplexMode;
            }
            set { }
        }

        private List<bool> _bpDuplexMode = new List<bool>(NumBackplaneDataChannels)
        { 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        [Category("Data Channels")]
        [DisplayName("BP Duplex Mode Status")]
        public List<string> BpDuplexModeStatus
        {
            get
            {
                const string FullDuplex = "Full Duplex";
                const string HalfDuplex = "Half Duplex";
                const string DieByDipSwStatus = "-";
                // Duplex text is shown only for a channel whose live sample-rate bit is clear;
                // otherwise the entry is "-". For example, 0x3D = 0x01 and 0x3E = 0x03 give
                // channel 1 "-" and channel 2 "Full Duplex".
                for (int i = 0; i <= 5; ++i)
                {
                    if (BpSampleRate[i] == false)
                    {
                        _bpDuplexModeStatus[i] = (BpDuplexMode[i]) ? FullDuplex : HalfDuplex;
                    }
                    else
                    {
                        _bpDuplexModeStatus[i] = DieByDipSwStatus;
                    }
                }
                return _bpDuplexModeStatus;
            }
            set { }
        }

        private List<string> _bpDuplexModeStatus = new List<string>(NumBackplaneDataChannels)
        { 
            "", 
            "", 
            "", 
            "",
            "", 
            ""
        };

        [Category("Data Channels")]
        [DisplayName("BP Duplex Mode Status")]
        public List<bool> BpDuplexModeSelected
        {
            get
            {
                // Working duplex bits from 0xD9, changed by WriteBpDuplexMode.
                _bpDuplexModeSelected[0] = _rawData[Main][RegNum_RW_Cfg4].BitIsSet(0);
                _bpDuplexModeSelected[1] = _rawData[Main][RegNum_RW_Cfg4].BitIsSet(1);
                _bpDuplexModeSelected[2] = _rawData[Main][RegNum_RW_Cfg4].BitIsSet(2);
                _bpDuplexModeSelected[3] = _rawData[Main][RegNum_RW_Cfg4].BitIsSet(3);
                _bpDuplexModeSelected[4] = _rawData[Main][RegNum_RW_Cfg4].BitIsSet(4);
                _bpDuplexModeSelected[5] = _rawData[Main][RegNum_RW_Cfg4].BitIsSet(5);
                return _bpDuplexModeSelected;
            }
            set { }
        }

        private List<bool> _bpDuplexModeSelected = new List<bool>(NumBackplaneDataChannels)
        { 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        [Category("Data Channels")]
        [DisplayName("BP Duplex Mode Status")]
        public List<bool> BpDuplexModeEnable
        {
            get
            {
                // Each entry is the inverse of the selected sample-rate bit in 0xD8. Duplex is
                // therefore offered for a channel only while that bit is clear.
                _bpDuplexModeEnable[0] = (BpSampleRateSelected[0]) ? false : true;
                _bpDuplexModeEnable[1] = (BpSampleRateSelected[1]) ? false : true;
                _bpDuplexModeEnable[2] = (BpSampleRateSelected[2]) ? false : true;
                _bpDuplexModeEnable[3] = (BpSampleRateSelected[3]) ? false : true;
                _bpDuplexModeEnable[4] = (BpSampleRateSelected[4]) ? false : true;
                _bpDuplexModeEnable[5] = (BpSampleRateSelected[5]) ? false : true;
                return _bpDuplexModeEnable;
            }
            set { }
        }

        private List<bool> _bpDuplexModeEnable = new List<bool>(NumBackplaneDataChannels)
        { 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        [Category("Data Channels")]
        [DisplayName("BP Delay")]
        public List<bool> BpDelay
        {
            get
            {
                // Live delay bits from 0x3F, bits 0-5 for channels 1-6.
                _bpDelay[0] = _rawData[Main][RegNum_RO_Cfg6].BitIsSet(0);
                _bpDelay[1] = _rawData[Main][RegNum_RO_Cfg6].BitIsSet(1);
                _bpDelay[2] = _rawData[Main][RegNum_RO_Cfg6].BitIsSet(2);
                _bpDelay[3] = _rawData[Main][RegNum_RO_Cfg6].BitIsSet(3);
                _bpDelay[4] = _rawData[Main][RegNum_RO_Cfg6].BitIsSet(4);
                _bpDelay[5] = _rawData[Main][RegNum_RO_Cfg6].BitIsSet(5);
                return _bpDelay;
            }
            set { }
        }

        private List<bool> _bpDelay = new List<bool>(NumBackplaneDataChannels)
        { 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        [Category("Data Channels")]
        [DisplayName("BP Delay Status")]
        public List<string> BpDelayStatus
        {
            get
            {
                const string Delay350ns = "350 ns";
                const string Delay1ms = "1 ms";
                const string DieByDipSwStatus = "-";
                // Delay text appears only when both the live sample-rate bit and the live duplex
                // bit are clear. A set delay bit then reads "350 ns" and a clear one "1 ms". For
                // example, channel 3 with bit 2 clear in 0x3D and 0x3E and 0x3F = 0x04 shows "350
                // ns".
                for (int i = 0; i <= 5; ++i)
                {
                    if (BpSampleRate[i] == false && BpDuplexMode[i] == false)
                    {
                        _bpDelayStatus[i] = (BpDelay[i]) ? Delay350ns : Delay1ms;
                    }
                    else
                    {
                        _bpDelayStatus[i] = DieByDipSwStatus;
                    }
                }
                return _bpDelayStatus;
            }
            set { }
        }

        private List<string> _bpDelayStatus = new List<string>(NumBackplaneDataChannels)
        { 
            "", 
            "", 
            "", 
            "",
            "", 
            ""
        };

        [Category("Data Channels")]
        [DisplayName("BP Delay Status")]
        public List<bool> BpDelaySelected
        {
            get
            {
                // Working delay bits from 0xDA, changed by WriteBpDelay.
                _bpDelaySelected[0] = _rawData[Main][RegNum_RW_Cfg5].BitIsSet(0);
                _bpDelaySelected[1] = _rawData[Main][RegNum_RW_Cfg5].BitIsSet(1);
                _bpDelaySelected[2] = _rawData[Main][RegNum_RW_Cfg5].BitIsSet(2);
                _bpDelaySelected[3] = _rawData[Main][RegNum_RW_Cfg5].BitIsSet(3);
                _bpDelaySelected[4] = _rawData[Main][RegNum_RW_Cfg5].BitIsSet(4);
                _bpDelaySelected[5] = _rawData[Main][RegNum_RW_Cfg5].BitIsSet(5);
                return _bpDelaySelected;
            }
            set { }
        }

        private List<bool> _bpDelaySelected = new List<bool>(NumBackplaneDataChannels)
        { 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };

        [Category("Data Channels")]
        [DisplayName("BP HS and HD Status")]
        public List<bool> BpHighSampleAndHalfDuplexSelected
        {
            get
            {
                // True only when neither the selected sample-rate bit (0xD8) nor the selected
                // duplex bit (0xD9) is set for the channel. For example, 0xD8 = 0x01 and 0xD9 =
                // 0x02 make channels 1 and 2 false and channels 3-6 true.
                _bpHighSampleAndHalfDuplexSelected[0] = ((BpSampleRateSelected[0] || BpDuplexModeSelected[0])
                    ? false
                    : true);
                _bpHighSampleAndHalfDuplexSelected[1] = ((BpSampleRateSelected[1] || BpDuplexModeSelected[1])
                    ? false
                    : true);
                _bpHighSampleAndHalfDuplexSelected[2] = ((BpSampleRateSelected[2] || BpDuplexModeSelected[2])
                    ? false
                    : true);
                _bpHighSampleAndHalfDuplexSelected[3] = ((BpSampleRateSelected[3] || BpDuplexModeSelected[3])
                    ? false
                    : true);
                _bpHighSampleAndHalfDuplexSelected[4] = ((BpSampleRateSelected[4] || BpDuplexModeSelected[4])
                    ? false
                    : true);
                _bpHighSampleAndHalfDuplexSelected[5] = ((BpSampleRateSelected[5] || BpDuplexModeSelected[5])
                    ? false
                    : true);
                return _bpHighSampleAndHalfDuplexSelected;
            }
            set { }
        }

        private List<bool> _bpHighSampleAndHalfDuplexSelected = new List<bool>(NumBackplaneDataChannels)
        { 
            false, 
            false, 
            false, 
            false,
            false, 
            false
        };
        
        [Category("Data Channels")]
        [DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> BackplaneDataChannels
        {
            get
            {
                // Activity for backplane channels 1-6 comes from bits 0-5 of byte 0x22 as stored,
                // without the inversion the onboard channels use.
                _backplaneDataChannels[0].TxRxActivity = _rawData[Main][0x22].BitIsSet(0);
                _backplaneDataChannels[1].TxRxActivity = _rawData[Main][0x22].BitIsSet(1);
                _backplaneDataChannels[2].TxRxActivity = _rawData[Main][0x22].BitIsSet(2);
                _backplaneDataChannels[3].TxRxActivity = _rawData[Main][0x22].BitIsSet(3);
                _backplaneDataChannels[4].TxRxActivity = _rawData[Main][0x22].BitIsSet(4);
                _backplaneDataChannels[5].TxRxActivity = _rawData[Main][0x22].BitIsSet(5);
                return _backplaneDataChannels.AsReadOnly();
            }
            set { }
        }

        private List<OnboardSerialDataChannel> _backplaneDataChannels = new List<OnboardSerialDataChannel>(NumBackplaneDataChannels) 
        { 
            new OnboardSerialDataChannel("Backplane 1"), 
            new OnboardSerialDataChannel("Backplane 2"), 
            new OnboardSerialDataChannel("Backplane 3"),
            new OnboardSerialDataChannel("Backplane 4"), 
            new OnboardSerialDataChannel("Backplane 5"), 
            new OnboardSerialDataChannel("Backplane 6")
        };

        [Category("Data Channels")]
        [DisplayName("Onboard Serial Data Channels")]
        public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
        {
            get
            {
                // Byte 9 carries activity inverted: bits 0-3 are Tx for channels 1-4 and bits 4-7
                // are Rx, so a clear bit means activity. Each channel's mode comes from a bit pair
                // of ActiveDipSw2 (0-1, 2-3, 4-5, 6-7) plus bit 5 of ActiveDipSw1, which all four
                // channels share.
                _onboardSerialDataChannels[0].TxActivity = !(_rawData[Main][0x09].BitIsSet(0));
                _onboardSerialDataChannels[0].RxActivity = !(_rawData[Main][0x09].BitIsSet(4));
                _onboardSerialDataChannels[0].SerialMode = DecodeSerialTriMode(
                    ActiveDipSw2.BitIsSet(0),
                    ActiveDipSw2.BitIsSet(1),
                    ActiveDipSw1.BitIsSet(5)
                );
                _onboardSerialDataChannels[1].TxActivity = !(_rawData[Main][0x09].BitIsSet(1));
                _onboardSerialDataChannels[1].RxActivity = !(_rawData[Main][0x09].BitIsSet(5));
                _onboardSerialDataChannels[1].SerialMode = DecodeSerialTriMode(
                    ActiveDipSw2.BitIsSet(2),
                    ActiveDipSw2.BitIsSet(3),
                    ActiveDipSw1.BitIsSet(5)
                );
                _onboardSerialDataChannels[2].TxActivity = !(_rawData[Main][0x09].BitIsSet(2));
                _onboardSerialDataChannels[2].RxActivity = !(_rawData[Main][0x09].BitIsSet(6));
                _onboardSerialDataChannels[2].SerialMode = DecodeSerialTriMode(
                    ActiveDipSw2.BitIsSet(4),
                    ActiveDipSw2.BitIsSet(5),
                    ActiveDipSw1.BitIsSet(5)
                );
                _onboardSerialDataChannels[3].TxActivity = !(_rawData[Main][0x09].BitIsSet(3));
                _onboardSerialDataChannels[3].RxActivity = !(_rawData[Main][0x09].BitIsSet(7));
                _onboardSerialDataChannels[3].SerialMode = DecodeSerialTriMode(
                    ActiveDipSw2.BitIsSet(6),
                    ActiveDipSw2.BitIsSet(7),
                    ActiveDipSw1.BitIsSet(5)
                );
                return _onboardSerialDataChannels.AsReadOnly();
            }
            set { }
        }

        private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels) 
        { 
            new OnboardSerialDataChannel("Channel 1"), 
            new OnboardSerialDataChannel("Channel 2"), 
            new OnboardSerialDataChannel("Channel 3"),
            new OnboardSerialDataChannel("Channel 4")
        };

        [Category("Data Channels")]
        [DisplayName("Onboard Serial Data Programmable Delay")]
        public List<byte> SerChProgrammableDelayValue
        {
            get
            {
                // Delay values for channels 1-4 are read from 0x91-0x94, the bytes just after
                // PortConfigEepromStatusReg. WriteSerChProgrammableDelay sends values to
                // 0xF8-0xFB.
                _serChProgrammableDelayValue[0] = _rawData[Main][0x91];
                _serChProgrammableDelayValue[1] = _rawData[Main][0x92];
                _serChProgrammableDelayValue[2] = _rawData[Main][0x93];
                _serChProgrammableDelayValue[3] = _rawData[Main][0x94];
                return _serChProgrammableDelayValue;
            }
            set { }
        }

        private List<byte> _serChProgrammableDelayValue = new List<byte>(NumOnboardSerialDataChannels)
        { 
            0,
            0,
            0,
            0,
        };

        // Optical Card Status (Bytes 6-8)
        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            // Active low: bit 0 of byte 6 clear means the link is ready. LinkFault below reads bit
            // 2 the same way and returns true when that bit is clear.
            get { return !_rawData[Main][6].BitIsSet(0); }
            set { }
        }

        public bool LinkFault
        {
            get { return !_rawData[Main][6].BitIsSet(2); }
            set { }
        }

        public OpticalLinkSpeed OpticalSpeed
        {
            get
            {
                // Bit 5 of byte 6 overrides the rest and gives Link625MOnly. Otherwise bits 4 and
                // 3 select the speed: 00 is 625M, 01 is 1G25, 10 is 2G50 and 11 is LinkUnknown.
                // For example, byte 6 = 0x08 gives Link1G25.
                var speed1 = _rawData[Main][6].BitIsSet(3);
                var speed2 = _rawData[Main][6].BitIsSet(4);
                var selByte = _rawData[Main][6].BitIsSet(5);

                if (selByte == false)
                {
                    if ((speed2 == false) && (speed1 == false))
                    {
                        return OpticalLinkSpeed.Link625M;
                    }
                    else if ((speed2 == false) && (speed1 == true))
                    {
                        return OpticalLinkSpeed.Link1G25;
                    }
                    else if ((speed2 == true) && (speed1 == false))
                    {
                        return OpticalLinkSpeed.Link2G50;
                    }
                    else return OpticalLinkSpeed.LinkUnknown;
                }
                else
                {
                    return OpticalLinkSpeed.Link625MOnly;
                }
            }
            set { }
        }

        public byte LinkLossCounter
        {
            // Raw byte 11, so the count runs 0-255. ClearLinkLossErrorCounter pulses bit 5 of
            // 0xFC.
            get { return _rawData[Main][11]; }
            set { }
        }

        public List<string> CardConfigSummary
        {
            get 
            {
                // Fills indices 0-13 as alternating label and value strings, leaving 14 and 15
                // empty. Every value is recomputed from _rawData on each read, including
                // OnboardSerialDataChannels on each of its eight uses in the serial-data entry.
                _cardConfigSummary[0] = "Card End:";
                _cardConfigSummary[1] = (IsConsole) ? "Console" : "Remote";
                _cardConfigSummary[2] = "Input Voltage Config.:";
                _cardConfigSummary[3] = (InputVoltage5vOr12vn) ? "+5V" : "+12V";
                _cardConfigSummary[4] = "Configuration Source:";
                // Hardware takeover is reported first, then EEPROM when SwitchTakeover is false,
                // else the software-takeover text. This follows the same order SwitchTakeover uses
                // internally.
                _cardConfigSummary[5] = (HwSwitchTakeover)
                    ? "On-Board DIP Switches\n(Set by Hardware)"
                    : (SwitchTakeover == false)
                          ? "EEPROM DIP Switches"
                          : "On-Board DIP Switches\n(Set by Software)";
                _cardConfigSummary[6] = "Optical Speed:";
                _cardConfigSummary[7] = OpticalSpeed.Description();
                _cardConfigSummary[8] = "Serial Data:";
                _cardConfigSummary[9] = OnboardSerialDataChannels[0].ChannelName + ": " + OnboardSerialDataChannels[0].SerialMode
                    + "\n"
                    + OnboardSerialDataChannels[1].ChannelName + ": " + OnboardSerialDataChannels[1].SerialMode
                    + "\n"
                    + OnboardSerialDataChannels[2].ChannelName + ": " + OnboardSerialDataChannels[2].SerialMode
                    + "\n"
                    + OnboardSerialDataChannels[3].ChannelName + ": " + OnboardSerialDataChannels[3].SerialMode;
                _cardConfigSummary[10] = "Programmable Serial Delay:";
                // The same bit 5 of the active switch 1 byte that makes DecodeSerialTriMode choose
                // RS485_CustomTimeout.
                _cardConfigSummary[11] = (ActiveDipSw1.BitIsSet(5)) ? "Active" : "Not Used";
                _cardConfigSummary[12] = "Ethernet:";
                // Bits 6 and 7 of DIP switch 1 decode as follows: 00 is
                // auto-negotiation, 01 is 10 Mbps, 10 is 100 Mbps and 11 is 1000 Mbps.
                _cardConfigSummary[13] = (OpticalSpeed == OpticalLinkSpeed.Link625M && ActiveDipSw1.BitIsSet(6) && ActiveDipSw1.BitIsSet(7))
                    ? "Invalid Configuration!!!\n625M Card Version Does Not Support 1000 Mbps Enet"
                    : (ActiveDipSw1.BitIsSet(6) == false && ActiveDipSw1.BitIsSet(7) == false)
                          ? "Auto-negotiation"
                          : (ActiveDipSw1.BitIsSet(6) == false && ActiveDipSw1.BitIsSet(7))
                                ? "Advertise Only 10 Mbps"
                                : (ActiveDipSw1.BitIsSet(6) && ActiveDipSw1.BitIsSet(7) == false)
                                      ? "Advertise Only 100 Mbps"
                                      : "Advertise Only 1000 Mbps";


                return _cardConfigSummary;
            }
            set { }
        }

        private List<string> _cardConfigSummary = new List<string>(16)
        {
            "", 
            "", 
            "", 
            "",
            "", 
            "",
            "", 
            "",
            "", 
            "",
            "", 
            "",
            "", 
            "",
            "", 
            "" 
        };

        [DisplayName("SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        {
            // The three SFP flags are bits 0, 1 and 2 of byte 8, returned as stored without
            // inversion.
            get { return _rawData[Main][8].BitIsSet(0); }
            set { }
        }

        [DisplayName("SFP LOS Status")]
        public bool SfpStatusLOS
        {
            get { return _rawData[Main][8].BitIsSet(1); }
            set { }
        }

        [DisplayName("SFP GND Status")]
        public bool SfpStatusGnd
        {
            get { return _rawData[Main][8].BitIsSet(2); }
            set { }
        }

        public ReadOnlyCollection<GigabitEthernetPhy2> PhyStatus
        {
            get
            {
                // Copies 0x40 bytes, offsets 0x98 through 0xD7, into the Main block of the single
                // GigabitEthernetPhy2 at offset 0; Array.Copy throws if that block is shorter than
                // 0x40 bytes. The E properties below read this same object, so they reflect the
                // bytes copied by the most recent PhyStatus read.
                Array.Copy(_rawData[Main], 0x98, _phyStatus[0][Main], 0, 0x40);
                return _phyStatus.AsReadOnly();
            }
            set { }
        }

        /// <summary>
        /// One entry for the single port; every Toggle method below accepts only port 1.
        /// </summary>
        private List<GigabitEthernetPhy2> _phyStatus = new List<GigabitEthernetPhy2>(1)
        { 
            new GigabitEthernetPhy2 {Name = "Port 1"}, 
        };

        #endregion Bindable Properties

        /// <summary>
        /// Passes the static RawDataConfigs layout to FormattedData. Static fields are initialised
        /// before any instance constructor runs, so the dictionary is already populated at this
        /// point.
        /// </summary>
        public Fpga907E3()
            : base(RawDataConfigs)
        {
        }

        #region Compact Card Specific Functions

        public bool EnetLinkFaultPassThroughSelected
        {
            get
            {
                // Active low: bit 6 of 0xF0 clear means pass-through is selected.
                // EnetLinkFaultPassThrough(true) clears the bit and (false) sets it, so the read
                // and write sides agree.
                return !_rawData[Main][0xF0].BitIsSet(6);
            }
            set { }
        }

        public List<bool> PhySettingsControlActive
        {
            get
            {
                // Bit 5 of 0xF0 as stored. Only element 0 is refreshed, for the single port, while
                // elements 1-3 keep their initial false; the same holds for every Phy list below.
                _phySettingsControlActive[0] = _rawData[Main][0xF0].BitIsSet(5);
                return _phySettingsControlActive;
            }
            set { }
        }

        private List<bool> _phySettingsControlActive = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettingsChangeMasterSlaveActive
        {
            get
            {
                // Inverted: a clear bit 4 of 0xF0 reads as active, matching
                // TogglePhyChangeMasterSlave, which clears the bit when passed true.
                _phySettingsChangeMasterSlaveActive[0] = !(_rawData[Main][0xF0].BitIsSet(4));
                return _phySettingsChangeMasterSlaveActive;
            }
            set { }
        }

        private List<bool> _phySettingsChangeMasterSlaveActive = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };


        public List<bool> PhySettingsMasterSlaveActive
        {
            get
            {
                // Inverted like the previous flag, on bit 3 of 0xF0, matching
                // TogglePhyMasterSlave.
                _phySettingsMasterSlaveActive[0] = !(_rawData[Main][0xF0].BitIsSet(3));
                return _phySettingsMasterSlaveActive;
            }
            set { }
        }

        private List<bool> _phySettingsMasterSlaveActive = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettings1000BTActive
        {
            get
            {
                // Bit 2 of 0xF0, not inverted; TogglePhy1000BT sets it when passed true.
                _phySetting1000BTActive[0] = _rawData[Main][0xF0].BitIsSet(2);
                return _phySetting1000BTActive;
            }
            set { }
        }

        private List<bool> _phySetting1000BTActive = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettings100BTActive
        {
            get
            {
                // Bit 1 of 0xF0, not inverted; TogglePhy100BT sets it when passed true.
                _phySetting100BTActive[0] = _rawData[Main][0xF0].BitIsSet(1);
                return _phySetting100BTActive;
            }
            set { }
        }

        private List<bool> _phySetting100BTActive = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettings10BTActive
        {
            get
            {
                // Bit 0 of 0xF0, not inverted; TogglePhy10BT sets it when passed true.
                _phySetting10BTActive[0] = _rawData[Main][0xF0].BitIsSet(0);
                return _phySetting10BTActive;
            }
            set { }
        }

        private List<bool> _phySetting10BTActive = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettingsControlActiveE
        {
            get
            {
                // Bit 5 of the saved register 0x90, read as stored, like bit 5 of 0xF0 in
                // PhySettingsControlActive.
                _phySettingsControlActiveE[0] = _rawData[Main][PortConfigEepromStatusReg].BitIsSet(5);
                return _phySettingsControlActiveE;
            }
            set { }
        }

        private List<bool> _phySettingsControlActiveE = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettingsChangeMasterSlaveActiveE
        {
            get
            {
                // Read from the GigabitEthernetPhy2 that PhyStatus fills, not from register 0x90.
                // Read PhyStatus first so this reflects the current image.
                _phySettingsChangeMasterSlaveActiveE[0] = _phyStatus[0].EnableMasterSlaveManualConfig;
                return _phySettingsChangeMasterSlaveActiveE;
            }
            set { }
        }

        private List<bool> _phySettingsChangeMasterSlaveActiveE = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };


        public List<bool> PhySettingsMasterSlaveActiveE
        {
            get
            {
                // Also taken from the object PhyStatus last filled, so it has the same ordering
                // need.
                _phySettingsMasterSlaveActiveE[0] = _phyStatus[0].PortTypeMs;
                return _phySettingsMasterSlaveActiveE;
            }
            set { }
        }

        private List<bool> _phySettingsMasterSlaveActiveE = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettings1000BTActiveE
        {
            get
            {
                // From the PhyStatus object; it stays at whatever the last copy produced until
                // PhyStatus is read again.
                _phySetting1000BTActiveE[0] = _phyStatus[0].Phy1000BTFullDuplexCapable;
                return _phySetting1000BTActiveE;
            }
            set { }
        }

        private List<bool> _phySetting1000BTActiveE = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettings100BTActiveE
        {
            get
            {
                // From the PhyStatus object, like the other E flags.
                _phySetting100BTActiveE[0] = _phyStatus[0].PaaCapableOf100MbpsFullDuplex;
                return _phySetting100BTActiveE;
            }
            set { }
        }

        private List<bool> _phySetting100BTActiveE = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettings10BTActiveE
        {
            get
            {
                // From the PhyStatus object, like the other E flags.
                _phySetting10BTActiveE[0] = _phyStatus[0].PaaCapableOf10MbpsFullDuplex;
                return _phySetting10BTActiveE;
            }
            set { }
        }

        private List<bool> _phySetting10BTActiveE = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhySettingsChanged
        {
            get
            {
                // Mask 0x7F drops bit 7, the bit that CopyAllPortSettings carries over unchanged,
                // and compares bits 0-6 of the saved 0x90 with the live 0xF0. For example, 0x90 =
                // 0x25 and 0xF0 = 0xA5 both mask to 0x25, so no change is reported.
                const byte BitMask = 0x7F;

                byte eepromPortSettings = (byte)(_rawData[Main][PortConfigEepromStatusReg] & BitMask);
                byte livePortSettings = (byte)(_rawData[Main][0xF0] & BitMask);
                _phySettingsChanged[0] = (eepromPortSettings == livePortSettings) ? false : true;

                return _phySettingsChanged;
            }
            set { }
        }

        private List<bool> _phySettingsChanged = new List<bool>(NumOnboardSerialDataChannels) 
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<string> PhyStatisticsPacketLoss
        {
            get
            {
                // Four 32-bit counters at 0x10, 0x14, 0x18 and 0x1C. Each is read with ToUInt32
                // with its second argument false and rendered as decimal text.
                _phyStatisticsPacketLoss[0] = _rawData[Main].ToUInt32(0x10, false).ToString();
                _phyStatisticsPacketLoss[1] = _rawData[Main].ToUInt32(0x14, false).ToString();
                _phyStatisticsPacketLoss[2] = _rawData[Main].ToUInt32(0x18, false).ToString();
                _phyStatisticsPacketLoss[3] = _rawData[Main].ToUInt32(0x1C, false).ToString();
                return _phyStatisticsPacketLoss;
            }
            set { }
        }

        private List<string> _phyStatisticsPacketLoss = new List<string>(NumOnboardSerialDataChannels)
        { 
            "",
            "",
            "",
            "",
        };

        private bool _backplaneEnable = false;
        public bool BackplaneEnable
        {
            get
            {
                // Byte 3, the same byte DipSw1 returns, must have both bit 1 and bit 7 set. For
                // example, 0x82 gives true and 0x02 gives false. The field only keeps the last
                // computed value.
                _backplaneEnable = _rawData[Main][3].BitIsSet(1) & _rawData[Main][3].BitIsSet(7);
                return _backplaneEnable;
            }
            set { }
        }

        private bool _backplaneRxError = false;
        public bool BackplaneRxError
        {
            get
            {
                // Either bit 7 or bit 6 of byte 5 being clear reports an error; both bits set is
                // the only error-free case. BackplaneTxError below applies the same rule to bits 5
                // and 4.
                _backplaneRxError = !_rawData[Main][5].BitIsSet(7) | !_rawData[Main][5].BitIsSet(6);
                return _backplaneRxError;
            }
            set { }
        }

        private bool _backplaneTxError = false;
        public bool BackplaneTxError
        {
            get
            {
                _backplaneTxError = !_rawData[Main][5].BitIsSet(5) | !_rawData[Main][5].BitIsSet(4);
                return _backplaneTxError;
            }
            set { }
        }

        public List<bool> PhyPacketDropped
        {
            get
            {
                // Bits 0-3 of byte 5, active low, so a clear bit marks a dropped packet for that
                // entry.
                _phyPacketDropped[0] = !_rawData[Main][5].BitIsSet(0);
                _phyPacketDropped[1] = !_rawData[Main][5].BitIsSet(1);
                _phyPacketDropped[2] = !_rawData[Main][5].BitIsSet(2);
                _phyPacketDropped[3] = !_rawData[Main][5].BitIsSet(3);
                return _phyPacketDropped;
            }
            set { }
        }

        private List<bool> _phyPacketDropped = new List<bool>(NumOnboardSerialDataChannels) 
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhyEthernetCuActivityRx
        {
            get
            {
                // Bits 0-3 of byte 4, the byte DipSw2 returns, inverted so a clear bit means
                // activity. The Tx list below uses bits 4-7 the same way.
                _phyEthernetCuActivityRx[0] = !_rawData[Main][4].BitIsSet(0);
                _phyEthernetCuActivityRx[1] = !_rawData[Main][4].BitIsSet(1);
                _phyEthernetCuActivityRx[2] = !_rawData[Main][4].BitIsSet(2);
                _phyEthernetCuActivityRx[3] = !_rawData[Main][4].BitIsSet(3);
                return _phyEthernetCuActivityRx;
            }
            set { }
        }

        private List<bool> _phyEthernetCuActivityRx = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        public List<bool> PhyEthernetCuActivityTx
        {
            get
            {
                _phyEthernetCuActivityTx[0] = !_rawData[Main][4].BitIsSet(4);
                _phyEthernetCuActivityTx[1] = !_rawData[Main][4].BitIsSet(5);
                _phyEthernetCuActivityTx[2] = !_rawData[Main][4].BitIsSet(6);
                _phyEthernetCuActivityTx[3] = !_rawData[Main][4].BitIsSet(7);
                return _phyEthernetCuActivityTx;
            }
            set { }
        }

        private List<bool> _phyEthernetCuActivityTx = new List<bool>(NumOnboardSerialDataChannels)
        { 
            false, 
            false, 
            false, 
            false
        };

        [DisplayName("Voltage Input")]
        public bool InputVoltage5vOr12vn
        {
            // Bit 5 of byte 10. A set bit shows as "+5V" in CardConfigSummary and a clear bit as
            // "+12V".
            get { return _rawData[Main][10].BitIsSet(5); }
            set { }
        }

        private const double ADCWarningLevel = 0.07;
        private const double ADCAlarmLevel = 0.09;

        [Category("A/D Values")]
        [Description("The voltage reading from the 1.2VDC rail on the card (V). Bytes[0-1]")]
        [DisplayName("Voltage 1.2V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage12
        {
            get
            {
                // Takes bits 4-11 of the 16-bit value at 0x1E by shifting right 4 and keeping 8
                // bits, giving 0-255 counts. For example, 0x02F0 gives 0x2F = 47 counts, and 47 ×
                // 0.02578125 = 1.2117, rounded to 1.21.
                int adc = (_rawData[Main].ToInt16(0x1E, true) >> 4) & 0xFF;
                return new AnalogTag("1.2V Rail", "V")
                           {
                               HighAlarm = 1.300,
                               HighWarning = 1.250,
                               Measured = ScaleAnalogValue(adc, 0.02578125, 2),
                               LowWarning = 1.150,
                               LowAlarm = 1.100
                           };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("The voltage reading from the 12VDC rail on the card (V). Bytes[4-5]")]
        [DisplayName("voltage 12V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage12V
        {
            get
            {
                // Same extraction at 0x1C with a larger step of 0.0647109375 V per count. For
                // example, 186 counts give 12.0362, rounded to 12.04; full scale, 255 counts,
                // gives 16.5.
                int adc = (_rawData[Main].ToInt16(0x1C, true) >> 4) & 0xFF;
                return new AnalogTag("12V Rail", "V")
                           {
                               HighAlarm = 13.080,
                               HighWarning = 12.840,
                               Measured = ScaleAnalogValue(adc, 0.0647109375, 2),
                               LowWarning = 11.160,
                               LowAlarm = 10.920
                           };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("The current reading from the 3.3VDC rail on the card (V). Bytes[2-3]")]
        [DisplayName("voltage 3.3V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage33
        {
            get
            {
                // Same extraction at 0x1A with the 0.02578125 step. 128 counts give exactly 3.30,
                // and full scale gives 6.57.
                int adc = (_rawData[Main].ToInt16(0x1A, true) >> 4) & 0xFF;
                return new AnalogTag("3.3V Rail", "V")
                {
                    HighAlarm = 3.400,
                    HighWarning = 3.350,
                    Measured = ScaleAnalogValue(adc, 0.02578125, 2),
                    LowWarning = 3.250,
                    LowAlarm = 3.200
                };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("The voltage reading from the 5VDC rail on the card (V). Bytes[6-7]")]
        [DisplayName("Voltage 5V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage5
        {
            get
            {
                // Same extraction at 0x18 with the 0.02578125 step. For example, 194 counts give
                // 5.0016, rounded to 5.00.
                int adc = (_rawData[Main].ToInt16(0x18, true) >> 4) & 0xFF;
                return new AnalogTag("5V Rail", "V")
                           {
                               HighAlarm = 5.700,
                               HighWarning = 5.650,
                               Measured = ScaleAnalogValue(adc, 0.02578125, 2),
                               LowWarning = 4.550,
                               LowAlarm = 4.500
                           };
            }
            private set { }
        }

        private double ScaleAnalogValue(double adCounts, double scaleFactor, int numDecimals)
        {
            // Math.Round with a digit count uses MidpointRounding.ToEven by default. An exact tie
            // such as 1.125 at two places therefore becomes 1.12. The int counts passed by callers
            // convert implicitly to double.
            return Math.Round((adCounts * scaleFactor), numDecimals);
        }

        #endregion Compact Card Specific Functions

        #region Helper Methods

        /// <summary>
        /// The first two flags pick the interface: both clear gives RS232, only the first set gives
        /// RS422, and any case with the second set gives an RS485 mode. For RS485, the third flag
        /// (bit 5 of switch 1) chooses RS485_CustomTimeout; without it, the first flag picks
        /// RS485_1msTimeout over RS485_NoTimeout. For example, ActiveDipSw2 = 0x0E with bit 5 clear
        /// gives channel 1 (bits 0,1 = 0,1) RS485_NoTimeout and channel 2 (bits 2,3 = 1,1)
        /// RS485_1msTimeout.
        /// </summary>
        private OnboardSerialDataChannel.SerialCommunicationsMode DecodeSerialTriMode(
            bool swBitSetting1, bool swBitSetting2, bool swBitSetting3)
        {
            if (swBitSetting1 == false && swBitSetting2 == false)
            {
                return OnboardSerialDataChannel.SerialCommunicationsMode.RS232;
            }
            if (swBitSetting1 && swBitSetting2 == false)
            {
                return OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
            }
            if (swBitSetting1 == false && swBitSetting2)
            {
                return swBitSetting3
                           ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485_CustomTimeout
                           : OnboardSerialDataChannel.SerialCommunicationsMode.RS485_NoTimeout;
            }
            if (swBitSetting1 && swBitSetting2)
            {
                return swBitSetting3
                           ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485_CustomTimeout
                           : OnboardSerialDataChannel.SerialCommunicationsMode.RS485_1msTimeout;
            }
            else
            {
                return OnboardSerialDataChannel.SerialCommunicationsMode.Unknown;
            }
        }

        private OnboardDipSwitch.DipSwitchStatus DecodeSwitchStatus(bool swBitSetting)
        {
            if (swBitSetting)
            {
                return OnboardDipSwitch.DipSwitchStatus.ON;
            }
            else
            {
                return OnboardDipSwitch.DipSwitchStatus.OFF;
            }
        }

        #endregion Helper Methods

        #region Write Functions

        /// <summary>
        /// Maps each block name to its length and is handed to the base constructor. Every _rawData
        /// access in this class uses the single Main block it defines.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            {Main, RawDataLengthMain}
        };


        /// <summary>
        /// Write the setting of one dip switch bit to the configuration shadow memory within the compact card. 
        /// Function does not verify writes into the eeprom.
        /// Warning, Will Clear Any Other Pending Dip Switch Writes in the Configuration Memory Shadow Register.
        /// </summary>
        /// <param name="dipSwNum">Dip switch number that is to be written to the (1 or 2)</param>
        /// <param name="swPin">Dip switch bit position to be written (0 through 7)</param>
        /// <param name="swState">Boolean state (true = on, false = off)</param>
        /// <returns></returns>
        public bool WriteSwSetting(int dipSwNum, int swPin, bool swState)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            byte writeRegNum;
            int writeBitPosition = swPin;

            // Switch 1 targets 0xDE and switch 2 targets 0xDF. Any other number throws before
            // anything is sent.
            switch (dipSwNum)
            {
                case 1:
                    writeRegNum = RegNum_RW_Cfg1;
                    break;
                case 2:
                    writeRegNum = RegNum_RW_Cfg2;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("dipSwNum",
                        "Invalid dip switch specified. [" + dipSwNum.ToString() + "]");
            }

            // The byte is rebuilt from the last copy read from the card, and the whole byte is
            // written back. A successful write updates that copy, so consecutive calls keep each
            // other's bits; a bit changed on the card since the last read is overwritten.
            writeByteData = (swState)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            var result = WriteData(writeRegNum, new byte[] { writeByteData });
            if (result)
            {
                _rawData[Main][writeRegNum] = writeByteData;
            }
            return result;
        }

        /// <summary>
        /// Save All 16 Dip Switch Settings To EEPROM Memory. 16 Bit Values Write/Verify
        /// </summary>
        /// <returns></returns>
        public bool SaveAllSwSettings()
        {
            // 0xDB gathers the EEPROM triggers: bits 3 and 4 here, bit 2 in the extended-settings
            // save methods, and bits 5-7 in SaveAllBpSettings.
            const byte EnableEEPROM16BitWritesRegNum = 0xDB; // 219
            const int EnableEEPROM16BitWritesRegNumBitPos = 3;
            const int ToggleWriteEepromRegNumBitPos = 4; // Set FPGA to write to EEPROM
            const byte ClearToggleWriteEepromToMemAndEnable16BitWritesOff = 0xE7; // 231
            byte RegTempValue;

            // Turn on Write to EEPROM and Verify
            RegTempValue =
                _rawData[Main][EnableEEPROM16BitWritesRegNum].SetBit(EnableEEPROM16BitWritesRegNumBitPos);
            // OR-ing two copies, each with one extra bit set, yields the stored byte with both
            // bits 3 and 4 set. For example, 0x01 becomes 0x19.
            RegTempValue |=
                _rawData[Main][EnableEEPROM16BitWritesRegNum].SetBit(ToggleWriteEepromRegNumBitPos);
            // The delegate's return value is not examined here. The outcome rests on
            // VerifyWriteData comparing the stored copy after the delay.
            WriteData(EnableEEPROM16BitWritesRegNum, new byte[] { RegTempValue });
            TransactionDelay(FPGATransactionDelay);
            if (!VerifyWriteData(EnableEEPROM16BitWritesRegNum, RegTempValue, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            // clear off the write to memory bit
            RegTempValue = (byte)(_rawData[Main][EnableEEPROM16BitWritesRegNum] & ClearToggleWriteEepromToMemAndEnable16BitWritesOff);
            // 0xE7 is 1110 0111, so it clears bits 3 and 4 and keeps the rest; for example, 0x19
            // becomes 0x01. It masks the stored copy, which the verify above has just found equal
            // to the raised value.
            WriteData(EnableEEPROM16BitWritesRegNum, new byte[] { RegTempValue });
            TransactionDelay(FPGATransactionDelay);
            if (!VerifyWriteData(EnableEEPROM16BitWritesRegNum, RegTempValue, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;
        }


        /// <summary>
        /// Write Programmable Delay Values for on-board serial channel 1,2,3 or 4.
        /// Function verifies write and toggles write to EEPROM.
        /// </summary>
        /// <param name="serChNum"></param>
        /// <param name="byteData">A single byte value. LSB = 5us increment.  MSB = Multiply LSB by 128 and add to current k value.</param>
        /// <returns></returns>
        public bool WriteSerChProgrammableDelay(int serChNum, byte byteData)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // Channel n writes its value to 0xF7 + n (0xF8-0xFB) and then pulses bit n of 0xFC.
            // Bits 0 and 5 of that register belong to ToggleResetStatistics and
            // ClearLinkLossErrorCounter.
            byte writeRegNum = 0x00;
            const byte toggleBitRegNum = 0xFC; // 252
            int writeBitPosition = serChNum;
            switch (serChNum)
            {
                case 1:
                    writeRegNum = 0xF8; // 248
                    break;
                case 2:
                    writeRegNum = 0xF9; // 249
                    break;
                case 3:
                    writeRegNum = 0xFA; // 250
                    break;
                case 4:
                    writeRegNum = 0xFB; // 251
                    break;
                default:
                    throw new ArgumentOutOfRangeException("serChNum",
                        "Invalid Serial Channel Number specified. [" + serChNum.ToString() + "]");
            }

            // Write to register K value.
            if (!WriteData(writeRegNum, new byte[] { byteData }))
            {
                return false; // write failed
            }
            // Compares the stored copy of the channel register with byteData, polling for up to
            // WriteVerifyTimeout milliseconds. No TransactionDelay precedes this check.
            if (!VerifyWriteData(writeRegNum, byteData, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            // FPGA Logic Notes:
            // Use a register setting to both clear and save the K value to EEPROM. 
            // When the start toggle bit is set, it sets both the save to EEPROM and clear bits.
            // Both the Save/Clear bits are fed to the module to generate an active high pulse.

            // Write then clear the start toggle bit.
            if (!WriteDataToFpgaTrigger(toggleBitRegNum, writeBitPosition, true, true, WriteVerifyTimeout))
            {
                return false;
            }
            if (!WriteDataToFpgaTrigger(toggleBitRegNum, writeBitPosition, false, true, WriteVerifyTimeout))
            {
                return false;
            }

            return true;
        }

        public bool WriteSerChTerminator(int serChNum, bool enableDisable)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // Channels 1-4 map to bits 4-7 of 0xDD, the bits SerChTerminationSelected reads. An
            // invalid number throws before any write.
            const byte writeRegNum = 0xDD; // 221 SW2_Write_0
            int writeBitPosition = 0x00;
            switch (serChNum)
            {
                case 1:
                    writeBitPosition = 0x04;
                    break;
                case 2:
                    writeBitPosition = 0x05;
                    break;
                case 3:
                    writeBitPosition = 0x06;
                    break;
                case 4:
                    writeBitPosition = 0x07;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("serChNum",
                        "Invalid Serial Channel Number specified. [" + serChNum.ToString() + "]");
            }

            byte writeByteData;


            writeByteData = (enableDisable)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            var writeResult = WriteData(writeRegNum, new byte[] { writeByteData });

            // should try for at least 1uS
            TransactionDelay(FPGATransactionDelay);


            // The delay above runs before the result is examined, so even a failed write costs
            // about one second.
            if (!writeResult)
            {
                return false; // write failed
            }

            // Passes only if the stored copy of 0xDD equals the byte sent within
            // WriteVerifyTimeout. This method does not update that copy itself.
            if (!VerifyWriteData(writeRegNum, writeByteData, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;
        }

        /// <summary>
        /// Save All Four On-Board Serial Data Channels Terminator Settings To EEPROM Memory (0 = disabled, 1 = write).
        /// </summary>
        /// <returns></returns>
        public bool SaveAllSerChTerminator()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // Raises and then lowers bit 2 of 0xDB, with a 5000 ms verify on each step.
            // SaveIgnoreVideoClampConfig and SaveExtendedSettings perform this identical sequence.
            const byte writeRegNum = 0xDB; // 219 Cfg_Misc3
            const int writeBitPosition = 0x02; // 2 EEPROM_Write
            const long writeVerifyTimeout = 5000;

            // FPGA logic does not write back into registers (duh), we just singal a trigger high and then set back to low.
            // Write the toggle bit two times to flop the sequencial 'DFF' as a O/P of '0 <= 1 <= 0' (i think)
            if (!WriteDataToFpgaTrigger(writeRegNum, writeBitPosition, true, true, writeVerifyTimeout))
            {
                return false; // write failed
            }
            // Lowering the bit again leaves 0xDB bit 2 clear, so a later save can raise it afresh.
            if (!WriteDataToFpgaTrigger(writeRegNum, writeBitPosition, false, true, writeVerifyTimeout))
            {
                return false; // write failed
            }

            return true;
        }

        /// <summary>
        /// Write Enable/Disable Setting to On-Board Serial Data Channels IgnoreVideoClamp Register (0 = video clamping enabled). 
        /// Function verifies write and toggles write to EEPROM.
        /// </summary>
        /// <param name="enableDisable"></param>
        /// <returns></returns>
        public bool WriteIgnoreVideoClamp(bool enableDisable)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // Bit 1 of 0xDD. FactoryDefaultCardConfiguration passes false, which sets this bit.
            const byte writeRegNum = 0xDD; // 221 SW2_Write_0
            const int writeBitPosition = 0x01;
            byte writeByteData;


            writeByteData = (!enableDisable) // Bit logic is reversed for Ignore Video Clampin (1 = Ignore Clamero)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            var writeResult = WriteData(writeRegNum, new byte[] { writeByteData });

            // should try for at least 1uS
            TransactionDelay(FPGATransactionDelay);

            if (!writeResult)
            {
                return false; // write failed
            }

            // Same verify rule as the terminator write: the stored copy of 0xDD must equal the
            // byte sent.
            if (!VerifyWriteData(writeRegNum, writeByteData, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;
        }

        /// <summary>
        /// Save Ignore Video Clamp  Setting to EEPROM. Function verifies EEPROM write.
        /// </summary>
        /// <returns></returns>
        public bool SaveIgnoreVideoClampConfig()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // The same bit 2 pulse of 0xDB as SaveAllSerChTerminator and SaveExtendedSettings, so
            // any of the three sends an identical trigger.
            const byte writeRegNum = 0xDB; // 219 Cfg_Misc3
            const int writeBitPosition = 0x02; // 2 EEPROM_Write
            const long writeVerifyTimeout = 5000;

            // FPGA logic does not write back into registers (duh), we just singal a trigger high and then set back to low.
            // Write the toggle bit two times to flop the sequencial 'DFF' as a O/P of '0 <= 1 <= 0' (i think)
            if (!WriteDataToFpgaTrigger(writeRegNum, writeBitPosition, true, true, writeVerifyTimeout))
            {
                return false; // write failed
            }
            if (!WriteDataToFpgaTrigger(writeRegNum, writeBitPosition, false, true, writeVerifyTimeout))
            {
                return false; // write failed
            }

            return true;
        }

        /// <summary>
        /// Write Switch Takeover Setting For the On-Board Serial Data Channels Dip Switch Settings. 
        /// Function verifies that write overide and causes write con EEPROM if EEPROM overide is selected (single pulse for 0 takes place).
        /// </summary>
        /// <param name="enableEepromDipSwSettings"></param>
        /// <returns></returns>
        public bool WriteSwitchTakeover(bool enableEepromDipSwSettings)
        {
            // WriteDataToFpgaTrigger performs the null check for this method. A true argument
            // clears bit 0 of 0xDD and false sets it, each followed by a delay and a bit verify.
            const byte writeRegNum = 0xDD; // 221 SW2_Write_0
            const int writeBitPosition = 0x00;

            // take away switch override
            if (enableEepromDipSwSettings)
            {
                return WriteDataToFpgaTrigger(writeRegNum, writeBitPosition, false, true, WriteVerifyTimeout);
            }
            else
            {
                return WriteDataToFpgaTrigger(writeRegNum, writeBitPosition, true, true, WriteVerifyTimeout);
            }
        }

        /// <summary>
        /// Save All Extended Dip Switch Settings To EEPROM Memory.
        /// </summary>
        /// <returns></returns>
        public bool SaveExtendedSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // Identical pulse on bit 2 of 0xDB, used last by FactoryDefaultCardConfiguration after
            // the 0xDD changes.
            const byte writeRegNum = 0xDB; // 219 Cfg_Misc3
            const int writeBitPosition = 0x02; // 2 EEPROM_Write
            const long writeVerifyTimeout = 5000;

            // FPGA logic does not write back into registers (duh), we just singal a trigger high and then set back to low.
            // Write the toggle bit two times to flop the sequencial 'DFF' as a O/P of '0 <= 1 <= 0' (i think)
            if (!WriteDataToFpgaTrigger(writeRegNum, writeBitPosition, true, true, writeVerifyTimeout))
            {
                return false; // write failed
            }
            if (!WriteDataToFpgaTrigger(writeRegNum, writeBitPosition, false, true, writeVerifyTimeout))
            {
                return false; // write failed
            }

            return true;
        }

        // Backplane Specific Settings

        /// <summary>
        /// Write ChNum Sample Rate Mode Setting For Backplane Data Channels (0 = high sample rate, 1 = Standard Sample Rate). 
        /// Confirms that write to eeprom.
        /// </summary>
        /// <param name="chNum"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public bool WriteBpSampleRateMode(int chNum, bool setting)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // Channel n (1-6) maps to bit n-1 of 0xD8, leaving bits 6 and 7 untouched. For
            // example, channel 3 with setting true turns a stored 0x01 into 0x05.
            const byte writeRegNum = RegNum_RW_Cfg3; // 216 BP_SampleRate_Reg
            int writeBitPosition;

            switch (chNum)
            {
                case 1:
                    writeBitPosition = 0x00;
                    break;
                case 2:
                    writeBitPosition = 0x01;
                    break;
                case 3:
                    writeBitPosition = 0x02;
                    break;
                case 4:
                    writeBitPosition = 0x03;
                    break;
                case 5:
                    writeBitPosition = 0x04;
                    break;
                case 6:
                    writeBitPosition = 0x05;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("ChNum",
                        "Invalid Channel Number specified. [" + chNum.ToString() + "]");
            }

            byte writeByteData;


            writeByteData = (setting)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            var writeResult = WriteData(writeRegNum, new byte[] { writeByteData });

            // should try for at least 1uS
            TransactionDelay(FPGATransactionDelay);

            if (!writeResult)
            {
                return false; // write failed
            }

            // The Bp write methods succeed only if the stored copy equals the byte sent within
            // WriteVerifyTimeout. The delay before this check runs whether or not the write
            // reported success.
            if (!VerifyWriteData(writeRegNum, writeByteData, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;

        }

        /// <summary>
        /// Write ChNum Duplex Mode Setting For Backplane Data Channels (0 = full duplex, 1 = half duplex). 
        /// Confirms that write to eeprom.
        /// </summary>
        /// <param name="chNum"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public bool WriteBpDuplexMode(int chNum, bool setting)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // Same channel-to-bit mapping as WriteBpSampleRateMode, applied to 0xD9.
            const byte writeRegNum = RegNum_RW_Cfg4; // 217 BP_HalfDuplex_Reg
            int writeBitPosition;

            switch (chNum)
            {
                case 1:
                    writeBitPosition = 0x00;
                    break;
                case 2:
                    writeBitPosition = 0x01;
                    break;
                case 3:
                    writeBitPosition = 0x02;
                    break;
                case 4:
                    writeBitPosition = 0x03;
                    break;
                case 5:
                    writeBitPosition = 0x04;
                    break;
                case 6:
                    writeBitPosition = 0x05;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("ChNum",
                        "Invalid Channel Number specified. [" + chNum.ToString() + "]");
            }

            byte writeByteData;


            writeByteData = (setting)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            var writeResult = WriteData(writeRegNum, new byte[] { writeByteData });

            // should try for at least 1uS
            TransactionDelay(FPGATransactionDelay);

            if (!writeResult)
            {
                return false; // write failed
            }

            if (!VerifyWriteData(writeRegNum, writeByteData, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;

        }

        /// <summary>
        /// Write ChNum Dealy Setting For Backplane Data Channels (0 = 350ns, 1 = 1ms). 
        /// Confirms that write to eeprom.
        /// </summary>
        /// <param name="chNum"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public bool WriteBpDelay(int chNum, bool setting)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // Same channel-to-bit mapping, applied to 0xDA.
            const byte writeRegNum = RegNum_RW_Cfg5; // 218 BP_Delay_Reg
            int writeBitPosition;

            switch (chNum)
            {
                case 1:
                    writeBitPosition = 0x00;
                    break;
                case 2:
                    writeBitPosition = 0x01;
                    break;
                case 3:
                    writeBitPosition = 0x02;
                    break;
                case 4:
                    writeBitPosition = 0x03;
                    break;
                case 5:
                    writeBitPosition = 0x04;
                    break;
                case 6:
                    writeBitPosition = 0x05;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("ChNum",
                        "Invalid Channel Number specified. [" + chNum.ToString() + "]");
            }

            byte writeByteData;


            writeByteData = (setting)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            var writeResult = WriteData(writeRegNum, new byte[] { writeByteData });

            // should try for at least 1uS
            TransactionDelay(FPGATransactionDelay);

            if (!writeResult)
            {
                return false; // write failed
            }

            if (!VerifyWriteData(writeRegNum, writeByteData, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;

        }

        /// <summary>
        /// Writes To All Backplane Data Channel Update Registers (216,217, and 218 At Once) 
        /// to Recall Default Settings by setting the six channel bits (0-5) of each register
        /// (BP_SampleRate_Reg, BP_HalfDuplex_Reg, BP_Delay_Reg). 
        /// Confirms that write to eeprom.
        /// </summary>
        /// <returns></returns>
        public bool WriteBpDefaultSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const byte writeRegNum1 = RegNum_RW_Cfg3; // 216 BP_SampleRate_Reg
            const byte writeRegNum2 = RegNum_RW_Cfg4; // 217 BP_HalfDuplex_Reg
            const byte writeRegNum3 = RegNum_RW_Cfg5; // 218 BP_Delay_Reg

            // 0x3F sets bits 0-5 in each of the three working registers, while OR keeps bits 6-7
            // as stored. For example, a stored 0xC0 becomes 0xFF.
            const byte channelBitsMask = (byte)RegNum_RO_Cfg6; // 5,4,3,2,1,0

            byte defaultHighSampleRate = (byte)(_rawData[Main][writeRegNum1] | channelBitsMask);
            byte defaultHalfDuplexMode = (byte)(_rawData[Main][writeRegNum2] | channelBitsMask);
            byte defaultSlowDelay = (byte)(_rawData[Main][writeRegNum3] | channelBitsMask);




            // One call sends three bytes starting at 0xD8. The checks that follow expect them in
            // 0xD8, 0xD9 and 0xDA, in that order.
            var writeResult = WriteData(writeRegNum1, new byte[] { defaultHighSampleRate, defaultHalfDuplexMode, defaultSlowDelay });
            TransactionDelay(FPGATransactionDelay);

            if (!writeResult)
            {
                return false; // write failed
            }

            // Each register is polled separately, so after a mismatch the worst case waits three
            // times WriteVerifyTimeout on top of the delay.
            if (!VerifyWriteData(writeRegNum1, defaultHighSampleRate, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            if (!VerifyWriteData(writeRegNum2, defaultHalfDuplexMode, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            if (!VerifyWriteData(writeRegNum3, defaultSlowDelay, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;

        }

        /// <summary>
        /// Writes To All Three Backplane Data Channel Update Registers (216,217, and 218 At Once) to Recall the Current Settings 
        /// (BP_SampleRate_Reg, BP_HalfDuplex_Reg, BP_Delay_Reg). 
        /// Confirms that write to eeprom.
        /// </summary>
        /// <returns></returns>
        public bool WriteBpRecallSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const byte writeRegNum1 = RegNum_RW_Cfg3; // 216 BP_SampleRate_Reg
            const byte writeRegNum2 = RegNum_RW_Cfg4; // 217 BP_HalfDuplex_Reg
            const byte writeRegNum3 = RegNum_RW_Cfg5; // 218 BP_Delay_Reg

            const byte readDipSwitchRegMask = (byte) RegNum_RO_Cfg6; // 5,4,3,2,1,0
            const byte readEepromDipSwitchRegMask = 0xC0; // 7,6

            // Bits 0-5 come from the live status registers 0x3D-0x3F and bits 6-7 from the working
            // registers, which resets the working channel bits to what is in effect. For example,
            // 0x3D = 0x2A and 0xD8 = 0xC1 give (0xC1 & 0xC0) | 0x2A = 0xEA. Once the stored copy
            // reflects this, BackplaneSettingsChanged reports false.
            byte currentBpSampleRate = (byte)(_rawData[Main][RegNum_RO_Cfg4] & readDipSwitchRegMask);
            byte currentBpHalfDuplexMode = (byte)(_rawData[Main][RegNum_RO_Cfg5] & readDipSwitchRegMask);
            byte currentBpDelayMode = (byte)(_rawData[Main][RegNum_RO_Cfg6] & readDipSwitchRegMask);

            byte activeEepromRegVal1 = (byte)(_rawData[Main][writeRegNum1] & readEepromDipSwitchRegMask);
            byte activeEepromRegVal2 = (byte)(_rawData[Main][writeRegNum2] & readEepromDipSwitchRegMask);
            byte activeEepromRegVal3 = (byte)(_rawData[Main][writeRegNum3] & readEepromDipSwitchRegMask);

            byte writeRegVal1 = (byte)(activeEepromRegVal1 | currentBpSampleRate);
            byte writeRegVal2 = (byte)(activeEepromRegVal2 | currentBpHalfDuplexMode);
            byte writeRegVal3 = (byte)(activeEepromRegVal3 | currentBpDelayMode);

            
            var writeResult = WriteData(writeRegNum1, new byte[] { writeRegVal1, writeRegVal2, writeRegVal3 });
            TransactionDelay(FPGATransactionDelay);

            if (!writeResult)
            {
                return false; // write failed
            }

            if (!VerifyWriteData(writeRegNum1, writeRegVal1, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            if (!VerifyWriteData(writeRegNum2, writeRegVal2, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            if (!VerifyWriteData(writeRegNum3, writeRegVal3, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;

        }

        /// <summary>
        /// Save All Six Backplane Data Channel Settings To EEPROM Memory. 8 Bit Values Write/Verify.
        /// </summary>
        /// <returns></returns>
        public bool SaveAllBpSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const byte writeRegNum = 0xDB; // 219
            const int writeBitPositionBPSRate = 0x05;
            const int writeBitPositionBPDMode = 0x06;
            const int writeBitPositionBPDelay = 0x07;

            const byte clearEepromBpWrite = 0x1F; // clears down all eeprom write bits
            byte writeTmp;

            // Bits 5, 6 and 7 of 0xDB are raised together; for example, a stored 0x04 becomes
            // 0xE4.
            writeTmp = _rawData[Main][writeRegNum].SetBit(writeBitPositionBPSRate);
            writeTmp |= _rawData[Main][writeRegNum].SetBit(writeBitPositionBPDMode);
            writeTmp |= _rawData[Main][writeRegNum].SetBit(writeBitPositionBPDelay);

            // The delegate's return value is not examined; only the verify decides.
            WriteData(writeRegNum, new byte[] { writeTmp });
            TransactionDelay(FPGATransactionDelay);

            if (!VerifyWriteData(writeRegNum, writeTmp, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            // then clear all Write to EEPROM Bits
            writeTmp = (byte)(_rawData[Main][writeRegNum] & clearEepromBpWrite);
            // 0x1F keeps bits 0-4 and clears bits 5-7; for example, 0xE4 becomes 0x04. It masks
            // the stored copy that the verify above found equal to the raised value.
            WriteData(writeRegNum, new byte[] { writeTmp });
            TransactionDelay(FPGATransactionDelay);

            if (!VerifyWriteData(writeRegNum, writeTmp, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;
        }


        /// <summary>
        /// Clear the counter for the packet loss on the backplane.
        /// </summary>
        /// <returns></returns>
        public bool ClearLinkLossErrorCounter()
        {
            // Pulses bit 5 of 0xFC high and then low, each step delayed and verified.
            // WriteDataToFpgaTrigger supplies the null check.
            const byte WriteRegNum = 0xFC; // 252
            const int WriteBitPosition = 5;

            // FPGA logic does not write back into registers (duh), we just singal a trigger high and then set back to low.
            // Write the toggle bit two times to flop the sequencial 'DFF' as a O/P of '0 <= 1 <= 0' (i think)
            if (!WriteDataToFpgaTrigger(WriteRegNum, WriteBitPosition, true, true, WriteVerifyTimeout))
            {
                return false; // write failed
            }
            if (!WriteDataToFpgaTrigger(WriteRegNum, WriteBitPosition, false, true, WriteVerifyTimeout))
            {
                return false; // write failed
            }

            return true;
        }

        #endregion Write Functions

        #region Compact Card Specific Write Functions

        public bool EnetLinkFaultPassThrough(bool state)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const byte writeRegNum = 0xF0; //  240
            const int writeBitPosition = 0x06;

            // Inverted like the read side: true clears bit 6 of 0xF0. There is no delay or verify,
            // the delegate's result is returned directly, and the stored copy is left unchanged.
            writeByteData = (!state)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            return WriteData(writeRegNum, new byte[] { writeByteData });
        }

        /// <summary>
        /// Write Enable/Disable Phy Settings Control
        /// </summary>
        /// <param name="portNum"></param>
        /// <param name="enablePhyControl"></param>
        /// <returns></returns>
        public bool TogglePhySettingsControl(int portNum, bool enablePhyControl)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const int writeBitPosition = 0x05;

            byte writeRegNum;
            // Only port 1 exists and it maps to 0xF0. Any other portNum throws before anything is
            // written.
            if (portNum == 1)
            {
                writeRegNum = 0xF0; //  240
            }
            else
            {
                throw new ArgumentOutOfRangeException("portNum",
                    "Invalid port number specified. [" + portNum.ToString() + "]");
            }

            // The whole byte is rebuilt from the stored copy of 0xF0 with one bit changed, and
            // that copy is not updated here. Two toggles made before the copy is refreshed
            // therefore both start from the same byte.
            writeByteData = (enablePhyControl)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            return WriteData(writeRegNum, new byte[] { writeByteData });
        }

        public bool TogglePhyChangeMasterSlave(int portNum, bool enablePhyChangeMasterSlave)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const int writeBitPosition = 0x04;

            byte writeRegNum;
            if (portNum == 1)
            {
                writeRegNum = 0xF0; //  240
            }
            else
            {
                throw new ArgumentOutOfRangeException("portNum",
                    "Invalid port number specified. [" + portNum.ToString() + "]");
            }

            // Inverted: true clears bit 4 of 0xF0 and false sets it, matching
            // PhySettingsChangeMasterSlaveActive.
            writeByteData = (!enablePhyChangeMasterSlave)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            return WriteData(writeRegNum, new byte[] { writeByteData });
        }

        public bool TogglePhyMasterSlave(int portNum, bool enablePhyMasterSlave)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const int writeBitPosition = 0x03;

            byte writeRegNum;
            if (portNum == 1)
            {
                writeRegNum = 0xF0; //  240
            }
            else
            {
                throw new ArgumentOutOfRangeException("portNum",
                    "Invalid port number specified. [" + portNum.ToString() + "]");
            }

            // Inverted on bit 3 of 0xF0: true clears it, matching PhySettingsMasterSlaveActive.
            writeByteData = (!enablePhyMasterSlave)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            return WriteData(writeRegNum, new byte[] { writeByteData });
        }

        public bool TogglePhy1000BT(int portNum, bool enablePhy1000BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const int writeBitPosition = 0x02;

            byte writeRegNum;
            if (portNum == 1)
            {
                writeRegNum = 0xF0; //  240
            }
            else
            {
                throw new ArgumentOutOfRangeException("portNum",
                    "Invalid port number specified. [" + portNum.ToString() + "]");
            }

            // Not inverted despite the negated test: true sets bit 2 of 0xF0 and false clears it.
            writeByteData = (!enablePhy1000BT)
                               ? _rawData[Main][writeRegNum].ClearBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].SetBit(writeBitPosition);

            return WriteData(writeRegNum, new byte[] { writeByteData });
        }

        public bool TogglePhy100BT(int portNum, bool enablePhy100BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const int writeBitPosition = 0x01;

            byte writeRegNum;
            if (portNum == 1)
            {
                writeRegNum = 0xF0; //  240
            }
            else
            {
                throw new ArgumentOutOfRangeException("portNum",
                    "Invalid port number specified. [" + portNum.ToString() + "]");
            }

            // Same direct mapping on bit 1: true sets it.
            writeByteData = (!enablePhy100BT)
                               ? _rawData[Main][writeRegNum].ClearBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].SetBit(writeBitPosition);

            return WriteData(writeRegNum, new byte[] { writeByteData });
        }

        public bool TogglePhy10BT(int portNum, bool enablePhy10BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const int writeBitPosition = 0x00;

            byte writeRegNum;
            if (portNum == 1)
            {
                writeRegNum = 0xF0; //  240
            }
            else
            {
                throw new ArgumentOutOfRangeException("portNum",
                    "Invalid port number specified. [" + portNum.ToString() + "]");
            }

            // Same direct mapping on bit 0: true sets it.
            writeByteData = (!enablePhy10BT)
                               ? _rawData[Main][writeRegNum].ClearBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].SetBit(writeBitPosition);

            return WriteData(writeRegNum, new byte[] { writeByteData });
        }

        public bool ToggleResetStatistics(bool enableResetStatistics)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const byte writeRegNum = 0xFC; //  252
            const int writeBitPosition = 0x00;

            // Bit 0 of 0xFC is written once as a level, not pulsed, so lowering it again takes a
            // second call with false.
            writeByteData = (enableResetStatistics)
                               ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                               : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            return WriteData(writeRegNum, new byte[] { writeByteData });
        }

        public bool CopyAllPortSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const byte writeRegNum = 0xF0; //  240
            const byte clearControlActiveReading = 0x7F; // ~(1<<7), active of all other port settings is not required         
            const byte setCopyPortSettingToRegisters = 0x80; // (1<<7), Copy everything else in the listed bits

            // For example, with 0x90 = 0xA5 and 0xF0 = 0x80, the result is (0x80 & 0x80) | (0xA5 &
            // 0x7F) = 0x80 | 0x25 = 0xA5. Bits 0-6 of the saved settings land in 0xF0 while its
            // bit 7 keeps its stored state.
            byte currentPortSettings = (byte)(_rawData[Main][PortConfigEepromStatusReg] & clearControlActiveReading);
            byte writeByteData = (byte)((_rawData[Main][writeRegNum] & setCopyPortSettingToRegisters) | currentPortSettings);
            return WriteData(writeRegNum, new byte[] { writeByteData });

        }

        public bool WriteDataToPhy(byte regAddress, UInt16 regData)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const UInt16 dataLowBitMask = 0xFF;
            const UInt16 dataHighBitMask = 0xFF00;
            const byte regMask = 0x1F;
            const byte preserveCodeBits = 0xE0;

            const byte phyRegAddressReg = 0xF4; // 244
            const byte phyRegDataLowReg = 0xF5; // 245

            // 1. Write data to PHY register/memory address.
            // phy register is 5 bits wide so upper 3 bits are control codes
            byte codeReg = (byte)(_rawData[Main][phyRegAddressReg] & preserveCodeBits);
            // Bits 5-7 of 0xF4 are kept from the stored copy and bits 0-4 take the register
            // address. For example, a stored 0xA3 and regAddress 0x29 give 0xA0 | 0x09 = 0xA9,
            // dropping the address's bit 5.
            byte phyRegAddress = (byte)(regAddress & regMask);
            byte writeByteDataPhyRegAddressLow = (byte)(codeReg | phyRegAddress);
            
            // regData is split into its low and high bytes, for example 0x1234 into 0x34 and 0x12.
            // They are sent low byte first to 0xF5 in a single call.
            byte writeDataPhyRegDataLow = Convert.ToByte(regData & dataLowBitMask);
            byte writeDataPhyRegDataHigh = Convert.ToByte((regData & dataHighBitMask) >> 8);

            // These results are kept, and the trigger still runs even if these writes fail; all
            // four outcomes are combined below.
            var writePhyMemAddressResult = WriteData(phyRegAddressReg, new byte[] { writeByteDataPhyRegAddressLow });
            var writePhyWriteDataResult = WriteData(phyRegDataLowReg, new byte[] { writeDataPhyRegDataLow, writeDataPhyRegDataHigh });

            // 2. Clear then Set the trigger bits to write data to PHY
            var writeTriggerResult1 = WriteDataToPhyTrigger(false, true, 500);
            var writeTriggerResult2 = WriteDataToPhyTrigger(true, true, 500);
            // A trigger failure shows this box and then the overall FAIL box, so the user sees two
            // messages.
            if (!writeTriggerResult1 || !writeTriggerResult2 )
            {
                MessageBox.Show("Trigger Write to PHY FAIL!!... Please try again");
            }

            var writeResult = writePhyMemAddressResult && writePhyWriteDataResult && writeTriggerResult1 && writeTriggerResult2 ? true : false;

            if (writeResult == true)
            {
                // Both outcomes show a modal MessageBox, so the caller is blocked until the user
                // closes it. The address shown includes the preserved upper code bits.
                MessageBox.Show("Write To PHY Command: PASS" + "\n" + "Address: 0x" + writeByteDataPhyRegAddressLow.ToString("X2") + " Data: 0x" + writeDataPhyRegDataHigh.ToString("X2") + writeDataPhyRegDataLow.ToString("X2"));
            }
            else
            {
                MessageBox.Show("Write To PHY Command: FAIL!!! Please try again" + "\n" + "Write Command Results:" + "\n" 
                    + "wrPhyAddrResult: " + writePhyMemAddressResult.ToString() + "\n" 
                    + "wrPhyDataResult: " + writePhyWriteDataResult.ToString() + "\n" 
                    + "wrTriggerResult1: " + writeTriggerResult1.ToString() + "\n"
                    + "wrTriggerResult2: " + writeTriggerResult2.ToString());
            }

            return writeResult;
        }

        public bool WriteDataToPhyTrigger(bool writeToPhy, bool verify, long timeout)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte writeByteData;
            const byte writeRegNum = 0xF7; // 247
            const int writeBitPosition = 0x00;

            // Bit 0 of 0xF7. WriteDataToPhy passes false and then true, each with a 500 ms verify.
            // Unlike WriteDataToFpgaTrigger, no TransactionDelay is taken here.
            writeByteData = (writeToPhy)
                                ? _rawData[Main][writeRegNum].SetBit(writeBitPosition)
                                : _rawData[Main][writeRegNum].ClearBit(writeBitPosition);

            var writeResult = WriteData(writeRegNum, new byte[] { writeByteData });

            // When verify is true, only the bit check decides the result; the delegate's return
            // value is used only when verify is false.
            if (verify)
            {
                return VerifyWriteData(writeRegNum, writeBitPosition, writeToPhy, timeout);
            }
            else
            {
                return writeResult;
            }
        }

        #endregion Compact Card Specific Functions

        #region Verify Write Function

        /// <summary>
        /// Write a single trigger bit of an FPGA register, wait for the transaction, and optionally verify the bit.
        /// </summary>
        /// <param name="regNum"></param>
        /// <param name="bitNum"></param>
        /// <param name="OneOrZero"></param>
        /// <param name="verify"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool WriteDataToFpgaTrigger(byte regNum, int bitNum, bool OneOrZero, bool verify, long timeout)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            bool writeResult = false;
            // Changes one bit of the stored copy of regNum and sends the whole byte, so every
            // other bit goes out as last stored.
            byte writeByteData = (OneOrZero)
                                ? _rawData[Main][regNum].SetBit(bitNum)
                                : _rawData[Main][regNum].ClearBit(bitNum);

            writeResult = WriteData(regNum, new byte[] { writeByteData });
            // The delay always runs, at just over one second with FPGATransactionDelay, before
            // either return path.
            TransactionDelay(FPGATransactionDelay);

            // With verify true, the outcome is the bit check alone; writeResult is returned only
            // when verify is false.
            if (verify)
            {
                return VerifyWriteDataBit(regNum, bitNum, OneOrZero, timeout);
            }
            else
            {
                return writeResult;
            }
        }

        /// <summary>
        /// Verify that the register bit reaches the expected value within the timeout.
        /// </summary>
        /// <param name="regNum"></param>
        /// <param name="bitNum"></param>
        /// <param name="expectedValue"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool VerifyWriteDataBit(byte regNum, int bitNum, bool expectedValue, long timeout)
        {
            // Forwards to the bit overload of VerifyWriteData, chosen because the third argument
            // is a bool.
            return VerifyWriteData(regNum, bitNum, expectedValue, timeout);
        }

        /// <summary>
        /// Verify that the register bit reaches the expected value within the timeout.
        /// </summary>
        /// <param name="regNum"></param>
        /// <param name="bitNum"></param>
        /// <param name="expectedValue"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool VerifyWriteData(byte regNum, int bitNum, bool expectedValue, long timeout)
        {
            // Checks the stored copy once, then busy-polls that same copy without sleeping until
            // the bit matches or more than timeout milliseconds have elapsed. The loop reads only
            // _rawData, so it can succeed after the first check only if that array changes during
            // the wait.
            var verifyTimer = new Stopwatch();
            bool verifyResult = false;
            
            // if successfully verified right away... then exit
            if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
            {
                return true;
            }
            else // if a timeout is specified... then retry to see if it is verified within the defined limit
            {
                verifyTimer.Reset();
                verifyTimer.Start();
                // Because the condition is <=, a timeout of 1000 keeps polling until 1001 ms have
                // elapsed. A negative timeout skips the loop and returns false after the first
                // check.
                while (!verifyResult && verifyTimer.ElapsedMilliseconds <= timeout)
                {
                    if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
                    {
                        verifyTimer.Stop();
                        verifyResult = true;
                    }
                    else
                    {
                        verifyResult = false;
                    }
                }
            }
            return verifyResult;
        }


        /// <summary>
        /// Verify that the register reaches the expected value within the timeout.
        /// </summary>
        /// <param name="regNum"></param>
        /// <param name="expectedValue"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool VerifyWriteData(byte regNum, byte expectedValue, long timeout)
        {
            // Same polling as the bit overload, but it compares the whole stored byte, so every
            // other bit must also match the expected value.
            var verifyTimer = new Stopwatch();
            bool verifyResult = false;

            // if successfully verified right away... then exit
            if (_rawData[Main][regNum] == expectedValue)
            {
                return true;
            }
            else // if a timeout is specified... then retry to see if it is verified within the defined limit
            {
                verifyTimer.Reset();
                verifyTimer.Start();
                while (!verifyResult && verifyTimer.ElapsedMilliseconds <= timeout)
                {
                    if (_rawData[Main][regNum] == expectedValue)
                    {
                        verifyTimer.Stop();
                        verifyResult = true;
                    }
                    else
                    {
                        verifyResult = false;
                    }
                }
            }
            return verifyResult;
        }

        public void TransactionDelay(long delay)
        {
            // Spins on a Stopwatch with no sleep, holding the calling thread and one CPU core
            // until more than delay milliseconds have passed. With FPGATransactionDelay, each call
            // lasts just over one second.
            var transCounter = new Stopwatch();
            transCounter.Reset();
            transCounter.Start();

            do {} while (transCounter.ElapsedMilliseconds <= delay);
            transCounter.Stop();
        }

        #endregion Verify Write Function

        #region Factory Write Commands

        public bool FactoryDefaultCardConfiguration(int cardMode)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            // All pin constants are bit positions in DIP switch 1, working register 0xDE, since
            // every WriteSwSetting call below uses switch 1.
            const int dipPinTargetCardEnd = 0;
            const int dipPinTargetFpgaTakeover = 1;

            const int dipPinTargetFactorySetting1 = 2;
            const int dipPinTargetFactorySetting2 = 3;
            const int dipPinTargetFactorySetting3 = 4;
            const int dipPinTargetFactorySetting4 = 5;
            const int dipPinTargetFactorySetting5 = 6;
            const int dipPinTargetFactorySetting6 = 7;

            const int fpgaChToModifyErrorMode = 1; // this is ch 2 on the FPGA Reg I/O Sheet, FpgaChxx enum has ch 1 = 0 offset
            const int fpgaChToModifySlvTrig = 2; // this is ch 3 on the FPGA Reg I/O Sheet, FpgaChxx enum has ch 1 = 0 offset
            const int fpgaChToModifyMstrSlv = 3; // this is ch 4 on the FPGA Reg I/O Sheet, FpgaChxx enum has ch 1 = 0 offset
            const int fpgaChToModifyRemoteInt = 4; // this is ch 5 on the FPGA Reg I/O Sheet, FpgaChxx enum has ch 1 = 0 offset

            // This 128 and the termination enable below go to channels 1-4, because the four
            // channel constants above are 1, 2, 3 and 4. The delays land in 0xF8-0xFB and the
            // terminations in bits 4-7 of 0xDD.
            byte serChDelayTarget = 128;

            var serChTerminationEnable = true;

            var ignoreVideoClamp = false;
            var enableEepromDipSwSettings = false;
            // Combined with &=, which evaluates its right side every time. Every step therefore
            // runs even after an earlier one fails, and the result is true only if all succeed.
            bool allOk = true;

            // Set card Config to default Dip SW Settings
            if (IsConsole)
            {
                allOk &= WriteSwSetting(1, dipPinTargetCardEnd, false); // 0 is a console card
            }
            else
            {
                // Copies the on-board card-end switch, as seen by IsConsole, into bit 0 of the
                // working register, so the card end is kept.
                allOk &= WriteSwSetting(1, dipPinTargetCardEnd, true);
            }
            allOk &= WriteSwSetting(1, dipPinTargetFpgaTakeover, false); // 0 enables HW takeover

            // cardMode picks bits 2 and 3: 1 gives 00, 2 sets only bit 3, and 3 sets only bit 2.
            // Any other value throws after bits 0 and 1 have already been sent.
            switch (cardMode)
            {
                case 1: // Local CTRL
                    {
                        allOk &= WriteSwSetting(1, dipPinTargetFactorySetting1, false);
                        allOk &= WriteSwSetting(1, dipPinTargetFactorySetting2, false);
                        
                        break;
                    }
                case 2: // Passive
                    {
                        allOk &= WriteSwSetting(1, dipPinTargetFactorySetting1, false);
                        allOk &= WriteSwSetting(1, dipPinTargetFactorySetting2, true);

                        break;
                    }
                case 3: // Enet/SLV CLOCK
                    {
                        allOk &= WriteSwSetting(1, dipPinTargetFactorySetting1, true);
                        allOk &= WriteSwSetting(1, dipPinTargetFactorySetting2, false);
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException("cardMode", "Invalid Card Mode Number specified. [" + cardMode.ToString() + "]");
            }
            // Bits 4-7 are cleared for every mode before SaveAllSwSettings saves switch 1's byte.
            allOk &= WriteSwSetting(1, dipPinTargetFactorySetting3, false);
            allOk &= WriteSwSetting(1, dipPinTargetFactorySetting4, false);
            allOk &= WriteSwSetting(1, dipPinTargetFactorySetting5, false);
            allOk &= WriteSwSetting(1, dipPinTargetFactorySetting6, false);
            // From here on there are 18 delays of about one second each: 2 here, 8 for the four
            // serial delays, 4 for the terminators, 1 for the clamp, 1 for takeover and 2 for the
            // final save.
            allOk &= SaveAllSwSettings();

            // Preset the programmable serial delay
            allOk &= WriteSerChProgrammableDelay(fpgaChToModifyErrorMode, serChDelayTarget);
            allOk &= WriteSerChProgrammableDelay(fpgaChToModifySlvTrig, serChDelayTarget);
            allOk &= WriteSerChProgrammableDelay(fpgaChToModifyMstrSlv, serChDelayTarget);
            allOk &= WriteSerChProgrammableDelay(fpgaChToModifyRemoteInt, serChDelayTarget);
             
            // Preset terminator to enabled
            allOk &= WriteSerChTerminator(fpgaChToModifyErrorMode, serChTerminationEnable);
            allOk &= WriteSerChTerminator(fpgaChToModifySlvTrig, serChTerminationEnable);
            allOk &= WriteSerChTerminator(fpgaChToModifyMstrSlv, serChTerminationEnable);
            allOk &= WriteSerChTerminator(fpgaChToModifyRemoteInt, serChTerminationEnable);

            // Preset Ignore Video Clamp to 0 to ignore the clamps
            allOk &= WriteIgnoreVideoClamp(ignoreVideoClamp);

            // Ensure the Backplaned is not taking over
            allOk &= WriteSwitchTakeover(enableEepromDipSwSettings);

            //  Write EEPROM for The Changes Above
            allOk &= SaveExtendedSettings();

            return allOk;
        }
        #endregion Factory Write Commands

        public override string ToString()
        {
            // Lists the rails in the order 12V, 5V, 3.3V, 1.2V. Each AnalogTag is built fresh from
            // _rawData and formatted by its own ToString.
            var s = new StringBuilder();
            s.Append("12V: [");
            s.Append(Voltage12V.ToString());
            s.Append("], 5V: [");
            s.Append(Voltage5.ToString());
            s.Append("], 3.3V: [");
            s.Append(Voltage33.ToString());
            s.Append("], 1.2V: [");
            s.Append(Voltage12.ToString());
            s.Append("]");
            return s.ToString();
        }
    }
}
