/*
 * Models one FPGA of a 907 card as a 256-byte register image held by the FormattedData base under
 * the key "Main", where each byte offset equals a register address. Properties decode that image
 * on every read, mostly by testing single bits, and refill reusable lists and channel objects, so
 * repeated reads return the same instances with current values; their setters discard what is
 * assigned. Writes go through the caller-supplied WriteData delegate. Most writers take the cached
 * register byte, set or clear one bit, and send it; some then busy-wait and poll the image until
 * the expected value appears or a timeout passes. Several operations pulse a trigger bit by
 * setting and then clearing it, and FactoryDefaultCardConfiguration chains the individual writers
 * into a full default setup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Calvero.Utilities;
using System.Collections.ObjectModel;

namespace Calvero.Model907.Diagnostics.Models {
   /// <summary>
   /// Represents an FPGA on a 907 device.
   /// </summary>
   [Serializable]
   public class Fpga907E2 : FormattedData, IFpga {
      #region Constants
      /// <summary>
      /// Key of the only raw buffer. Every property and writer indexes _rawData[Main], and
      /// RawDataConfigs pairs this key with RawDataLengthMain so the base class knows what to
      /// allocate.
      /// </summary>
      private const string Main = "Main";

      /// <summary>
      /// With 256 bytes the buffer can be indexed directly by any byte-sized register address from
      /// 0 to 255. Writers rely on this when they read _rawData[Main][regAddress] to build a value,
      /// and WriteSwSetting relies on it when it stores the written byte back at that same index.
      /// </summary>
      public const int RawDataLengthMain = 256;

      /// <summary>
      /// RO_Cfg1 and RO_Cfg2 are returned whole as EepromDipSw1 and EepromDipSw2.
      /// EepromDipSwitchChanged compares them against RW_Cfg1 and RW_Cfg2, and ActiveDipSw1/2 fall
      /// back to them when SwitchTakeover is false.
      /// </summary>
      public const int RegNum_RO_Cfg1 = 57;
      public const int RegNum_RO_Cfg2 = 58;
      /// <summary>
      /// RO_Cfg3 packs several status bits. Bit 0 feeds SwitchTakeover, bit 1 feeds
      /// IgnoreVideoClamp, and bits 4–7 feed SerChTermination for channels 1–4. Register 221 holds
      /// the matching selected values at the same bit positions.
      /// </summary>
      public const int RegNum_RO_Cfg3 = 59;
      /// <summary>
      /// Bits 0–6 of this register are compared with register 240 by PhySettingsChanged and copied
      /// into register 240 by CopyAllPortSettings. Bit 5 on its own is read by
      /// PhySettingsControlActiveE.
      /// </summary>
      public const int PortConfigEepromStatusReg = 144;
      /// <summary>
      /// These are the only two registers WriteSwSetting accepts: switch 1 maps to RW_Cfg1 and
      /// switch 2 to RW_Cfg2. PreSavedEepromDipSw1/2 and Sw1/Sw2SettingControl read them back,
      /// either whole or bit by bit.
      /// </summary>
      public const int RegNum_RW_Cfg1 = 222;
      public const int RegNum_RW_Cfg2 = 223;

      /// <summary>
      /// Serves two roles. It is the busy-wait length in milliseconds passed to TransactionDelay
      /// after most writes, and it is the verify timeout in WriteSwitchTakeover and
      /// ClearLinkLossErrorCounter. Because of the &lt;= test in TransactionDelay, each wait blocks
      /// the calling thread for just over one second.
      /// </summary>
      public const long FPGATransactionDelay = 1000;

      private const int NumSwitchesSW1 = 8;
      private const int NumSwitchesSW2 = 8;
      private const int NumVideoChannels = 2;
      private const int NumBackplaneDataChannels = 6;
      private const int NumOnboardSerialDataChannels = 4;

      private const double ADCWarningLevel = 0.07;
      private const double ADCAlarmLevel = 0.09;
      #endregion
      #region Fields

      /// <summary>
      /// These three fields only keep the last value their getters computed; each read recomputes
      /// it from the image.
      /// </summary>
      private bool _backplaneEnable;
      private bool _backplaneRxError;
      private bool _backplaneTxError;

      /// <summary>
      /// Eight switch objects refreshed from DipSw1 each time OnboardDipSwitch1 is read. The same
      /// instances are handed out on every read, and AsReadOnly wraps this list, so a caller
      /// holding an earlier collection sees later refreshes.
      /// </summary>
      private List<OnboardDipSwitch> _onboardDipSwitch1 = new List<OnboardDipSwitch>(8) {
                                                                                            new OnboardDipSwitch("1"),
                                                                                            new OnboardDipSwitch("2"),
                                                                                            new OnboardDipSwitch("3"),
                                                                                            new OnboardDipSwitch("4"),
                                                                                            new OnboardDipSwitch("5"),
                                                                                            new OnboardDipSwitch("6"),
                                                                                            new OnboardDipSwitch("7"),
                                                                                            new OnboardDipSwitch("8")
                                                                                        };

      private List<OnboardDipSwitch> _onboardDipSwitch2 = new List<OnboardDipSwitch>(8) {
                                                                                            new OnboardDipSwitch("1"),
                                                                                            new OnboardDipSwitch("2"),
                                                                                            new OnboardDipSwitch("3"),
                                                                                            new OnboardDipSwitch("4"),
                                                                                            new OnboardDipSwitch("5"),
                                                                                            new OnboardDipSwitch("6"),
                                                                                            new OnboardDipSwitch("7"),
                                                                                            new OnboardDipSwitch("8")
                                                                                        };

      /// <summary>
      /// Scratch lists that the getters overwrite and then return. The list instance itself goes
      /// out to callers, so any edits a caller makes are overwritten on the next read.
      /// </summary>
      private List<bool> _sw1SettingControl = new List<bool>(8) { false, false, false, false, false, false, false, false };
      private List<bool> _sw2SettingControl = new List<bool>(8) { false, false, false, false, false, false, false, false };
      private List<bool> _serChTermination = new List<bool>(4) { false, false, false, false };
      private List<string> _serChTerminationStatus = new List<string>(4) { "", "", "", "" };
      private List<bool> _serChTerminationSelected = new List<bool>(4) { false, false, false, false };

      private List<VideoIOChannel> _videoChannels = new List<VideoIOChannel>(2) {
                                                                                    new VideoIOChannel("Channel 1"),
                                                                                    new VideoIOChannel("Channel 2")
                                                                                };

      /// <summary>
      /// Shared by BackplaneDataChannels and BackplaneDataChannels2. Depending on the FPGA version,
      /// one of them fills TxRxActivity and the other fills TxActivity and RxActivity on these same
      /// six objects.
      /// </summary>
      private List<OnboardSerialDataChannel> _backplaneDataChannels = new List<OnboardSerialDataChannel>(6) {
                                                                                    new OnboardSerialDataChannel("Backplane 1"),
                                                                                    new OnboardSerialDataChannel("Backplane 2"),
                                                                                    new OnboardSerialDataChannel("Backplane 3"),
                                                                                    new OnboardSerialDataChannel("Backplane 4"),
                                                                                    new OnboardSerialDataChannel("Backplane 5"),
                                                                                    new OnboardSerialDataChannel("Backplane 6")
                                                                                };

      private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(4) {
                                                                                    new OnboardSerialDataChannel("Channel 1"),
                                                                                    new OnboardSerialDataChannel("Channel 2"),
                                                                                    new OnboardSerialDataChannel("Channel 3"),
                                                                                    new OnboardSerialDataChannel("Channel 4")
                                                                                };

      private List<byte> _serChProgrammableDelayValue = new List<byte>(4) { 0, 0, 0, 0 };
      /// <summary>
      /// Sixteen slots used by CardConfigSummary as eight label/value pairs. Even indexes hold
      /// captions and odd indexes hold the decoded values.
      /// </summary>
      private List<string> _cardConfigSummary = new List<string>(16) {"","","","","","","","","","","","","","","",""};

      /// <summary>
      /// A single PHY view named "Port 1". PhyStatus copies 64 bytes of the raw image into this
      /// object's own Main buffer, and the E-suffixed PHY properties read its decoded members.
      /// </summary>
      private List<GigabitEthernetPhy2> _phyStatus = new List<GigabitEthernetPhy2>(1) {
                                                                                          new GigabitEthernetPhy2() {Name = "Port 1"}
                                                                                      };

      /// <summary>
      /// These lists have four slots, but each getter writes only index 0. This matches the Toggle
      /// methods, which accept only port 1.
      /// </summary>
      private List<bool> _phySettingsControlActive = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySettingsChangeMasterSlaveActive = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySettingsMasterSlaveActive = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySetting1000BTActive = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySetting100BTActive = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySetting10BTActive = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySettingsControlActiveE = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySettingsChangeMasterSlaveActiveE = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySettingsMasterSlaveActiveE = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySetting1000BTActiveE = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySetting100BTActiveE = new List<bool>(4) { false, false, false, false };
      private List<bool> _phySetting10BTActiveE = new List<bool>(4) { false, false, false, false };

      private List<bool> _phySettingsChanged = new List<bool>(4) { false, false, false, false };
      private List<string> _phyStatisticsPacketLoss = new List<string>(4) { "", "", "", "" };

      private List<bool> _phyPacketDropped = new List<bool>(4) { false, false, false, false };
      private List<bool> _phyEthernetCuActivityRx = new List<bool>(4) { false, false, false, false };
      private List<bool> _phyEthernetCuActivityTx = new List<bool>(4) { false, false, false, false };

      /// <summary>
      /// Static and shared by all instances. The base constructor receives it to learn which named
      /// buffers to allocate and how long each one is.
      /// </summary>
      private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> {
                                                                                                      {Main, RawDataLengthMain},
                                                                                                  };

      #endregion
      /// <summary>
      /// Initializes a new instance of the fpga
      /// </summary>
      public Fpga907E2() : base(RawDataConfigs) {

      }

      #region Properties
      [DisplayName("ID")]
      public FpgaId Id {
         get {
            // Byte 0 is cast to int for Enum.IsDefined. Any byte value that names no FpgaId member
            // comes back as FpgaId.Unknown rather than as an undefined enum value.
            return (Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0]) ? (FpgaId)_rawData[Main][0] : FpgaId.Unknown);
         }
         // The empty setters here and on most properties below accept and discard any value; every
         // readable state comes only from the raw image.
         set { }
      }

      public string Version {
         get {
            // Byte 2 is formatted as two uppercase hex digits, so 0xB2 becomes "B2".
            // BackplaneDataChannels and BackplaneDataChannels2 parse this string back as hex to
            // choose their register layout.
            return string.Format("{0:X2}", _rawData[Main][2]).LettersAndDigitsOnly();
         }
         set { }
      }

      public string SerialNumber {
         get {
            // Each identity string is 16 ASCII bytes at a fixed offset: 80, 96, 112 and 128, laid
            // back to back up to byte 143. LettersAndDigitsOnly filters the decoded text, so
            // spaces, padding and punctuation are dropped.
            return System.Text.Encoding.ASCII.GetString(_rawData[Main], 80, 16).LettersAndDigitsOnly();
         }
         set { }
      }

      public string DateCode {
         get {
            return System.Text.Encoding.ASCII.GetString(_rawData[Main], 96, 16).LettersAndDigitsOnly();
         }
         set { }
      }

      public string AssemblyNumber {
         get {
            return System.Text.Encoding.ASCII.GetString(_rawData[Main], 112, 16).LettersAndDigitsOnly();
         }
         set { }
      }

      public string PcbNumber {
         get {
            return System.Text.Encoding.ASCII.GetString(_rawData[Main], 128, 16).LettersAndDigitsOnly();
         }
         set { }
      }

      /// <summary>
      /// Must be assigned before any writer is used. It receives a register address and the bytes
      /// to write starting there, and returns whether the write succeeded; most writers throw
      /// ArgumentNullException when it is null.
      /// </summary>
      public Func<byte, byte[], bool> WriteData { get; set; }

      public bool IsConsole {
         get {
            // A clear bit 0 of DipSw1 means console and a set bit means remote. CardConfigSummary
            // and FactoryDefaultCardConfiguration both rely on this reading.
            return !DipSw1.BitIsSet(0);
         }
      }

      /// <summary>
      /// Gets/sets the dip switch 1 status bits.
      /// </summary>
      [DisplayName("Dip Switch 1 Status")]
      public byte DipSw1 {
         // DipSw1 and DipSw2 are bytes 3 and 4 of the image. ActiveDipSw1/2 use them only while
         // SwitchTakeover is true.
         get { return _rawData[Main][3]; }
         set { }
      }

      /// <summary>
      /// Gets/sets the dip switch 2 status bits.
      /// </summary>
      [DisplayName("Dip Switch 2 Status")]
      public byte DipSw2 {
         get { return _rawData[Main][4]; }
         set { }
      }
      
      [Category("Dip Switches")]
      [DisplayName("Onboard SW1")]
      public ReadOnlyCollection<OnboardDipSwitch> OnboardDipSwitch1 {
         get {
            // Each pair of lines sets the raw flag and its ON/OFF enum from the same bit. The
            // switch labelled "1" is bit 0 and the switch labelled "8" is bit 7, so label n always
            // maps to bit n−1.
            _onboardDipSwitch1[0].SwOn      = DipSw1.BitIsSet(0);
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

      [Category("Dip Switches")]
      [DisplayName("Onboard SW2")]
      public ReadOnlyCollection<OnboardDipSwitch> OnboardDipSwitch2 {
         get {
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

      public List<bool> Sw1SettingControl {
         get {
            // Bit n of RW_Cfg1 fills slot n. Slot 0 therefore reflects the pin that
            // WriteSwSetting(1, 0, ...) changes.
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
         set {
         }
      }

      public List<bool> Sw2SettingControl {
         get {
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
         set {
         }
      }

      /// <summary>
      /// Gets/sets the pre saved EEPROM dip switch 1 status bits.
      /// </summary>
      [DisplayName("Pre-Saved EEPROM Dip Switch 1 Status")]
      public byte PreSavedEepromDipSw1 {
         // Both PreSaved properties return whole RW registers, the ones WriteSwSetting edits; the
         // EepromDipSw properties below return the RO registers.
         get { return _rawData[Main][RegNum_RW_Cfg1]; }
         set {
         }
      }

      /// <summary>
      /// Gets/sets the pre saved dip switch 2 status bits.
      /// </summary>
      [DisplayName("Pre-Saved EEPROM Dip Switch 2 Status")]
      public byte PreSavedEepromDipSw2 {
         get { return _rawData[Main][RegNum_RW_Cfg2]; }
         set {
         }
      }

      /// <summary>
      /// Gets/sets the EEPROM dip switch 1 status bits.
      /// </summary>
      [DisplayName("EEPROM Dip Switch 1 Status")]
      public byte EepromDipSw1 {
         get { return _rawData[Main][RegNum_RO_Cfg1]; }
         set {
         }
      }

      /// <summary>
      /// Gets/sets the dip switch 2 status bits.
      /// </summary>
      [DisplayName("EEPROM Dip Switch 2 Status")]
      public byte EepromDipSw2 {
         get { return _rawData[Main][RegNum_RO_Cfg2]; }
         set {
         }
      }

      public bool EepromDipSwitchChanged {
         get {
             // Returns true as soon as either switch byte differs between its RW register and its
             // RO counterpart. For example, RW_Cfg1 = 0x05 and RO_Cfg1 = 0x04 differ in bit 0 and
             // give true even if switch 2 matches.
             if ((PreSavedEepromDipSw1 != EepromDipSw1) || (PreSavedEepromDipSw2 != EepromDipSw2)) {
                     return true;
                 }
             else
                 return false;
         }
         set {  
         }
      }

      [DisplayName("Active Dip Switch 1 Status")]
      public byte ActiveDipSw1 {
         // SwitchTakeover chooses the source: the onboard DipSw1 byte when true, the EEPROM copy
         // in RO_Cfg1 when false. OnboardSerialDataChannels and CardConfigSummary decode their
         // modes from these Active values, not from the raw switches.
         get { return SwitchTakeover ? DipSw1 : EepromDipSw1;}
         set { }
      }

      [DisplayName("Active Dip Switch 2 Status")]
      public byte ActiveDipSw2 {
         get { return SwitchTakeover ? DipSw2 : EepromDipSw2; }
         set { }
      }

      public bool ExtendedSettingsChanged {
         get {
             // Compares the selected termination bits 4–7 and the clamp bit 1 in register 221 with
             // their status copies in RO_Cfg3. Any single mismatch gives true.
             if ((SerChTerminationSelected[0] != SerChTermination[0]) ||
                 (SerChTerminationSelected[1] != SerChTermination[1]) ||
                 (SerChTerminationSelected[2] != SerChTermination[2]) ||
                 (SerChTerminationSelected[3] != SerChTermination[3]) ||
                 (IgnoreVideoClampSelected != IgnoreVideoClamp)) {
                 return true;
             }
             else
                 return false;
         }
         set { }
      }

      [Category("Data Channels")]
      [DisplayName("Onboard Termination Status")]
      public List<bool> SerChTermination {
         get {
             // Termination status for channels 1–4 comes from bits 4–7 of RO_Cfg3.
             // WriteSerChTerminator changes the same bit positions, but in register 221, which
             // SerChTerminationSelected reads.
             _serChTermination[0] = _rawData[Main][RegNum_RO_Cfg3].BitIsSet(4);
             _serChTermination[1] = _rawData[Main][RegNum_RO_Cfg3].BitIsSet(5);
             _serChTermination[2] = _rawData[Main][RegNum_RO_Cfg3].BitIsSet(6);
             _serChTermination[3] = _rawData[Main][RegNum_RO_Cfg3].BitIsSet(7);
             return _serChTermination;
         }
         set { }
     }

      [Category("Data Channels")]
      [DisplayName("Onboard Termination Status")]
      public List<string> SerChTerminationStatus {
         get {
             // Goes through SerChTermination, which re-reads RO_Cfg3, so these strings always
             // reflect the current image rather than the last list contents.
             _serChTerminationStatus[0] = (SerChTermination[0]) ? "120 Ohm Enabled" : "Disabled";
             _serChTerminationStatus[1] = (SerChTermination[1]) ? "120 Ohm Enabled" : "Disabled";
             _serChTerminationStatus[2] = (SerChTermination[2]) ? "120 Ohm Enabled" : "Disabled";
             _serChTerminationStatus[3] = (SerChTermination[3]) ? "120 Ohm Enabled" : "Disabled";
             return _serChTerminationStatus;
         }
         set { }
      }

     [Category("Data Channels")]
     [DisplayName("Onboard Termination Status")]
     public List<bool> SerChTerminationSelected {
         get {
             // Register 221 is also modified by WriteSerChTerminator, WriteIgnoreVideoClamp and
             // WriteSwitchTakeover. Here bits 4–7 give the selected termination for channels 1–4.
             const int serChTermination = 221;
             _serChTerminationSelected[0] = _rawData[Main][serChTermination].BitIsSet(4);
             _serChTerminationSelected[1] = _rawData[Main][serChTermination].BitIsSet(5);
             _serChTerminationSelected[2] = _rawData[Main][serChTermination].BitIsSet(6);
             _serChTerminationSelected[3] = _rawData[Main][serChTermination].BitIsSet(7);
             return _serChTerminationSelected;
         }
         set { }
     }

      [Category("Video")]
      [DisplayName("Ignore Video Clamps")]
      public bool IgnoreVideoClampSelected {
         get {
             // Bit 1 of register 221. WriteIgnoreVideoClamp(false) sets it and
             // WriteIgnoreVideoClamp(true) clears it, so this reads true after a call with false.
             return _rawData[Main][221].BitIsSet(1);
         }
         set { }
      }
    
      [Category("Video")]
      [DisplayName("Ignore Video Clamps Status")]
      public string IgnoreVideoClampStatus {
         get {
            // The text is chosen from the status bit in RO_Cfg3 via IgnoreVideoClamp, not from the
            // selected bit in register 221.
            return IgnoreVideoClamp ? "Video Clamp Enabled \n (Composite Video)" : "Video Clamp Disabled\n(Non-Video)";
         }
         set { }
      }

      [Category("Video")]
      [DisplayName("Ignore Video Clamps")]
      public bool IgnoreVideoClamp {
         get {
             return _rawData[Main][RegNum_RO_Cfg3].BitIsSet(1);
         }
         set { }
      }

      [DisplayName("HW Switch Takeover Status")]
      public bool HwSwitchTakeover {
         // Bit 1 of DipSw1. When set, it alone forces SwitchTakeover true, and CardConfigSummary
         // reports the configuration source as set by hardware.
         get { return DipSw1.BitIsSet(1); }
         set { }
      }

      [DisplayName("Switch Takeover Status")]
      public bool SwitchTakeover {
         // True if either the hardware switch bit or bit 0 of RO_Cfg3 is set. CardConfigSummary
         // reports the RO_Cfg3 case as takeover set by software.
         get { return HwSwitchTakeover || _rawData[Main][RegNum_RO_Cfg3].BitIsSet(0);}
         set { }
      }

      [DisplayName("Switch Takeover Selected")]
      public bool SwitchTakeoverSelected {
         get {
             // Bit 0 of register 221, written by WriteSwitchTakeover. Passing
             // enableEepromDipSwSettings true clears it, and passing false sets it.
             return _rawData[Main][221].BitIsSet(0);
         }
         set { }
      }

      /// <summary>
      /// Gets the active video inputs/outputs on the card.
      /// </summary>
      [Category("Video")]
      [DisplayName("Video Channels")]
      [TypeConverter(typeof(VideoChannelConverter))]
      public ReadOnlyCollection<VideoIOChannel> VideoChannels {
         get {
             // These activity bits are active low, so a clear bit means active. Channel 1 uses bit
             // 4 for input and bit 6 for output; channel 2 uses bits 5 and 7.
             _videoChannels[0].VideoInputActive = !_rawData[Main][5].BitIsSet(4);
             _videoChannels[0].VideoOutputActive = !_rawData[Main][5].BitIsSet(6);
             _videoChannels[1].VideoInputActive = !_rawData[Main][5].BitIsSet(5);
             _videoChannels[1].VideoOutputActive = !_rawData[Main][5].BitIsSet(7);

            // Return the collection in a read-only collection
            return _videoChannels.AsReadOnly();
         }
         set { }
      }

      [Category("Data Channels")]
      [DisplayName("Onboard Serial Data Channels")]
      public ReadOnlyCollection<OnboardSerialDataChannel> BackplaneDataChannels {
         get {
             // Version is parsed back from hex, so the cutoff 178 is version byte 0xB2. At or
             // below it, activity comes from byte 0x22; above it, this property returns null and
             // BackplaneDataChannels2 applies instead.
             if (Int32.Parse(Version, System.Globalization.NumberStyles.HexNumber) <= 178) 
             {
             // Bits 0–5 of byte 0x22 map to backplane channels 1–6. Unlike the onboard activity
             // bits, these are read as stored, so set means true.
             _backplaneDataChannels[0].TxRxActivity = _rawData[Main][0x22].BitIsSet(0);
             _backplaneDataChannels[1].TxRxActivity = _rawData[Main][0x22].BitIsSet(1);
             _backplaneDataChannels[2].TxRxActivity = _rawData[Main][0x22].BitIsSet(2);
             _backplaneDataChannels[3].TxRxActivity = _rawData[Main][0x22].BitIsSet(3);
             _backplaneDataChannels[4].TxRxActivity = _rawData[Main][0x22].BitIsSet(4);
             _backplaneDataChannels[5].TxRxActivity = _rawData[Main][0x22].BitIsSet(5);
            return _backplaneDataChannels.AsReadOnly();
            }
             else
             return null;
         }
         set { }
      }

      [Category("Data Channels")]
      [DisplayName("Onboard Serial Data Channels Tx and Rx")]
      public ReadOnlyCollection<OnboardSerialDataChannel> BackplaneDataChannels2 {
         get {
             // Mirror of the check in BackplaneDataChannels. For a version byte above 0xB2, such
             // as 0xB3 (179), Tx comes from bits 0–5 of byte 41 and Rx from bits 0–5 of byte 42.
             // At or below 0xB2 this property returns null.
             if (Int32.Parse(Version, System.Globalization.NumberStyles.HexNumber) > 178 ) 
             {
                _backplaneDataChannels[0].TxActivity = _rawData[Main][41].BitIsSet(0);
                _backplaneDataChannels[1].TxActivity = _rawData[Main][41].BitIsSet(1);
                _backplaneDataChannels[2].TxActivity = _rawData[Main][41].BitIsSet(2);
                _backplaneDataChannels[3].TxActivity = _rawData[Main][41].BitIsSet(3);
                _backplaneDataChannels[4].TxActivity = _rawData[Main][41].BitIsSet(4);
                _backplaneDataChannels[5].TxActivity = _rawData[Main][41].BitIsSet(5);
                _backplaneDataChannels[0].RxActivity = _rawData[Main][42].BitIsSet(0);
                _backplaneDataChannels[1].RxActivity = _rawData[Main][42].BitIsSet(1);
                _backplaneDataChannels[2].RxActivity = _rawData[Main][42].BitIsSet(2);
                _backplaneDataChannels[3].RxActivity = _rawData[Main][42].BitIsSet(3);
                _backplaneDataChannels[4].RxActivity = _rawData[Main][42].BitIsSet(4);
                _backplaneDataChannels[5].RxActivity = _rawData[Main][42].BitIsSet(5);
                return _backplaneDataChannels.AsReadOnly();
             }
             else
                 return null; 
         }
         set { }
      }

      /// <summary>
      /// Gets the active serial data inputs/outputs on the card.
      /// </summary>
      [Category("Data Channels")]
      [DisplayName("Onboard Serial Data Channels")]
      public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels {
         get {
            // Byte 9 holds Tx activity for channels 1–4 in bits 0–3 and Rx in bits 4–7, both
            // active low. Each channel's mode decodes a pair of ActiveDipSw2 bits, from (0,1) for
            // channel 1 up to (6,7) for channel 4, with ActiveDipSw1 bit 5 shared by all four
            // channels.
            _onboardSerialDataChannels[0].TxActivity = !_rawData[Main][9].BitIsSet(0);
            _onboardSerialDataChannels[0].RxActivity = !_rawData[Main][9].BitIsSet(4);
            _onboardSerialDataChannels[0].SerialMode = DecodeSerialTriMode(ActiveDipSw2.BitIsSet(0), ActiveDipSw2.BitIsSet(1), ActiveDipSw1.BitIsSet(5));
            _onboardSerialDataChannels[1].TxActivity = !_rawData[Main][9].BitIsSet(1);
            _onboardSerialDataChannels[1].RxActivity = !_rawData[Main][9].BitIsSet(5);
            _onboardSerialDataChannels[1].SerialMode = DecodeSerialTriMode(ActiveDipSw2.BitIsSet(2), ActiveDipSw2.BitIsSet(3), ActiveDipSw1.BitIsSet(5));
            _onboardSerialDataChannels[2].TxActivity = !_rawData[Main][9].BitIsSet(2);
            _onboardSerialDataChannels[2].RxActivity = !_rawData[Main][9].BitIsSet(6);
            _onboardSerialDataChannels[2].SerialMode = DecodeSerialTriMode(ActiveDipSw2.BitIsSet(4), ActiveDipSw2.BitIsSet(5), ActiveDipSw1.BitIsSet(5));
            _onboardSerialDataChannels[3].TxActivity = !_rawData[Main][9].BitIsSet(3);
            _onboardSerialDataChannels[3].RxActivity = !_rawData[Main][9].BitIsSet(7);
            _onboardSerialDataChannels[3].SerialMode = DecodeSerialTriMode(ActiveDipSw2.BitIsSet(6), ActiveDipSw2.BitIsSet(7), ActiveDipSw1.BitIsSet(5));

            return _onboardSerialDataChannels.AsReadOnly();
         }
         set { }
      }

      [Category("Data Channels")]
      [DisplayName("Onboard Serial Data Programmable Delay")]
      public List<byte> SerChProgrammableDelayValue {
         get {
             // Reads the four delay values from bytes 145–148 of the image.
             // WriteSerChProgrammableDelay writes to registers 248–251 instead.
             _serChProgrammableDelayValue[0] = _rawData[Main][145]; //Address is 0x91
             _serChProgrammableDelayValue[1] = _rawData[Main][146]; //Address is 0x92
             _serChProgrammableDelayValue[2] = _rawData[Main][147]; //Address is 0x93
             _serChProgrammableDelayValue[3] = _rawData[Main][148]; //Address is 0x94
             return _serChProgrammableDelayValue;
         }
         set {
         }
      }

      [DisplayName("Link Ready")]
      public bool LinkReady {
          get {
              // Both link flags are active low in byte 6. LinkReady is true when bit 0 is clear,
              // and LinkFault is true when bit 2 is clear.
              return !_rawData[Main][6].BitIsSet(0);
          }
          set {
        }
      }

      public bool LinkFault {
          get {
              return !_rawData[Main][6].BitIsSet(2);
        }
        set { 
        }
      }

      public OpticalLinkSpeed OpticalSpeed {
         get {
             // Bit 5 of byte 6 overrides everything else: when set, the result is Link625MOnly
             // whatever bits 3 and 4 hold. Otherwise, bits 4,3 = 0,0 give Link625M, 0,1 give
             // Link1G25, 1,0 give Link2G50, and 1,1 give LinkUnknown.
             bool bit3 = _rawData[Main][6].BitIsSet(3);
             bool bit4 = _rawData[Main][6].BitIsSet(4);

             if (!_rawData[Main][6].BitIsSet(5)) {
                 if (!bit4 && !bit3) {
                     return OpticalLinkSpeed.Link625M;
                 }
                 else if (!bit4 && (bit3 == true)) {
                     return OpticalLinkSpeed.Link1G25;
                 }
                 else if ((bit4 == true) && !bit3) {
                     return OpticalLinkSpeed.Link2G50;
                 }
                 else
                     return OpticalLinkSpeed.LinkUnknown;
             }
             else
                 return OpticalLinkSpeed.Link625MOnly;
         }
         set { }
      }

      public byte LinkLossCounter {
         get {
            return _rawData[Main][11];
         }
         set { }
      }
      /// <summary>
      /// Collection of card end, input voltage and mode configuration for summary page purpose
      /// </summary>
      public List<string> CardConfigSummary {
        get {
          // Every read rebuilds all sixteen strings from the current image and returns the same
          // list instance.
          _cardConfigSummary[0] = "Card End:";
          _cardConfigSummary[1] = (IsConsole) ? "Console" : "Remote";
          _cardConfigSummary[2] = "Input Voltage Config.:";
          _cardConfigSummary[3] = (InputVoltage5vOr12vn) ? "+5V" : "+12V";
          _cardConfigSummary[4] = "Configuration Source:";
          // A three-way choice. Hardware takeover (DipSw1 bit 1) wins first; otherwise
          // SwitchTakeover false means the EEPROM switches are in use; otherwise the only
          // remaining cause is RO_Cfg3 bit 0, reported as software takeover.
          _cardConfigSummary[5] = (HwSwitchTakeover) ? "On-Board DIP Switches\n(Set by Hardware)" : ((!SwitchTakeover) ? "EEPROM DIP Switches" : "On-Board DIP Switches\n(Set by Software)");
          _cardConfigSummary[6] = "Optical Speed:";
          _cardConfigSummary[7] = OpticalSpeed.Description();
          _cardConfigSummary[8] = "Video:";
          _cardConfigSummary[9] = "2 x " + ((IsConsole) ? "Video Output" : "Video Input");
          _cardConfigSummary[10] = "Serial Data:";
          // Reads OnboardSerialDataChannels once per channel. Each read refreshes all four
          // channels from the same image, so the joined text is consistent.
          _cardConfigSummary[11] = OnboardSerialDataChannels[0].ChannelName + ": " + OnboardSerialDataChannels[0].SerialMode + "\n" +
                          OnboardSerialDataChannels[1].ChannelName + ": " + OnboardSerialDataChannels[1].SerialMode + "\n" +
                          OnboardSerialDataChannels[2].ChannelName + ": " + OnboardSerialDataChannels[2].SerialMode + "\n" +
                          OnboardSerialDataChannels[3].ChannelName + ": " + OnboardSerialDataChannels[3].SerialMode;
          _cardConfigSummary[12] = "Programmable Serial Delay:";
          // ActiveDipSw1 bit 5 is the same bit that turns either RS485 mode into
          // RS485_CustomTimeout in DecodeSerialTriMode.
          _cardConfigSummary[13] = (ActiveDipSw1.BitIsSet(5)) ? "Active" : "Not Used";
          _cardConfigSummary[14] = "Ethernet:";
          // ActiveDipSw1 bits 6 and 7 select the Ethernet advertisement. Both clear gives
          // auto-negotiation, only bit 7 gives 10 Mbps, only bit 6 gives 100 Mbps, and both set
          // gives 1000 Mbps. When both are set on a Link625M card, for example ActiveDipSw1 =
          // 0xC0, the invalid-configuration text is shown instead.
          _cardConfigSummary[15] = ((OpticalSpeed == OpticalLinkSpeed.Link625M) && ActiveDipSw1.BitIsSet(6) && ActiveDipSw1.BitIsSet(7)) ? "Invalid Configuration!!!\n625M Card Version Does Not Support 1000 Mbps Enet" : ((!ActiveDipSw1.BitIsSet(6) && !ActiveDipSw1.BitIsSet(7)) ? "Auto-negotiation" : (!ActiveDipSw1.BitIsSet(6) && ActiveDipSw1.BitIsSet(7)) ? "Advertise Only 10 Mbps" : ActiveDipSw1.BitIsSet(6) && !ActiveDipSw1.BitIsSet(7) ? "Advertise Only 100 Mbps" : "Advertise Only 1000 Mbps");
          return _cardConfigSummary;
        }
        set {}
      }

      [DisplayName("SFP Tx Disable Status")]
      public bool SfpStatusTxDisable {
         // Byte 8 bits 0, 1 and 2 are returned as stored, so a set bit reads as true.
         get { return _rawData[Main][8].BitIsSet(0); }
         set { }
      }

      [DisplayName("SFP LOS Status")]
      public bool SfpStatusLOS {
         get { return _rawData[Main][8].BitIsSet(1); }
         set { }
      }

      [DisplayName("SFP GND Status")]
      public bool SfpStatusGnd {
         get { return _rawData[Main][8].BitIsSet(2); }
         set { }
      }

      public ReadOnlyCollection<GigabitEthernetPhy2> PhyStatus {
         get {
             // The copied block starts at byte 152 and is 64 bytes long, ending at byte 215.
             // Register 144 and register 240 therefore fall outside it and are read directly from
             // the image by the other PHY properties.
             Array.Copy(_rawData[Main], 152, _phyStatus[0][Main], 0, 64);

             // Return the collection in a read-only collection
             return _phyStatus.AsReadOnly();
         }
         set { }
      }

      public bool EnetLinkFaultPassThroughSelected {
         get {
             // Returns true when bit 6 of register 240 is clear. EnetLinkFaultPassThrough(true)
             // clears that bit, so the method and this property agree.
             return (!_rawData[Main][240].BitIsSet(6));
         }
         set { }
      }

      public List<bool> PhySettingsControlActive {
         get {
             // Register 240 holds the port 1 control bits: 5 control, 4 change master/slave (read
             // inverted), 3 master/slave (read inverted), 2 for 1000BT, 1 for 100BT and 0 for
             // 10BT. Each Toggle method uses the same polarity, so a value passed to a toggle
             // reads back unchanged once the image holds the written byte.
             _phySettingsControlActive[0] = _rawData[Main][240].BitIsSet(5);
             return _phySettingsControlActive;
         }
         set {
         }
      }

      public List<bool> PhySettingsChangeMasterSlaveActive {
         get {
             _phySettingsChangeMasterSlaveActive[0] = !_rawData[Main][240].BitIsSet(4);
             return _phySettingsChangeMasterSlaveActive;
         }
         set {
         }
      }

      public List<bool> PhySettingsMasterSlaveActive {
         get {
             _phySettingsMasterSlaveActive[0] = !_rawData[Main][240].BitIsSet(3);
             return _phySettingsMasterSlaveActive;
         }
         set {
         }
      }

      public List<bool> PhySettings1000BTActive {
         get {
             _phySetting1000BTActive[0] = _rawData[Main][240].BitIsSet(2);
             return _phySetting1000BTActive;
         }
         set {
         }
      }

      public List<bool> PhySettings100BTActive {
         get {
             _phySetting100BTActive[0] = _rawData[Main][240].BitIsSet(1);
             return _phySetting100BTActive;
         }
         set {
         }
      }

      public List<bool> PhySettings10BTActive {
         get {
             _phySetting10BTActive[0] = _rawData[Main][240].BitIsSet(0);
             return _phySetting10BTActive;
         }
         set {
         }
      }

      /// <summary>
      /// This is the only E property that reads register 144 directly, with bit 5 read as stored.
      /// The other E properties read the copied PHY block, so they are current only after PhyStatus
      /// has been read.
      /// </summary>
      public List<bool> PhySettingsControlActiveE {
         get {
             _phySettingsControlActiveE[0] = _rawData[Main][PortConfigEepromStatusReg].BitIsSet(5);
             return _phySettingsControlActiveE;
         }
         set {
         }
      }

      public List<bool> PhySettingsChangeMasterSlaveActiveE {
         get {
             _phySettingsChangeMasterSlaveActiveE[0] = (_phyStatus[0]).EnableMasterSlaveManualConfig;
             return _phySettingsChangeMasterSlaveActiveE;
         }
         set {
         }
      }

      public List<bool> PhySettingsMasterSlaveActiveE {
         get {
             _phySettingsMasterSlaveActiveE[0] = _phyStatus[0].PortTypeMs;
             return _phySettingsMasterSlaveActiveE;
         }
         set {
         }
      }

      public List<bool> PhySettings1000BTActiveE {
         get {
             _phySetting1000BTActiveE[0] = _phyStatus[0].Phy1000BTFullDuplexCapable;
             return _phySetting1000BTActiveE;
         }
         set {
         }
      }

      public List<bool> PhySettings100BTActiveE {
         get {
             _phySetting100BTActiveE[0] = _phyStatus[0].PaaCapableOf100MbpsFullDuplex;
             return _phySetting100BTActiveE;
         }
         set {
         }
      }

      public List<bool> PhySettings10BTActiveE {
         get {
             _phySetting10BTActiveE[0] = _phyStatus[0].PaaCapableOf10MbpsFullDuplex;
             return _phySetting10BTActiveE;
         }
         set {
         }
      }

      public List<bool> PhySettingsChanged {
         get {
             // The 0x7F mask ignores bit 7 in both registers, so only bits 0–6 decide. For
             // example, 144 = 0x25 and 240 = 0xA5 compare equal and give false.
             // CopyAllPortSettings writes exactly these seven bits.
             const byte mask = 0x7F;
             var eepromData = (byte)(_rawData[Main][PortConfigEepromStatusReg] & mask);
             var configData = (byte)(_rawData[Main][240] & mask);

             _phySettingsChanged[0] = (eepromData != configData);
             return _phySettingsChanged;
         }
         set {
         }
      }

      public List<string> PhyStatisticsPacketLoss {
         get {
             // Four 32-bit counters read at offsets 16, 20, 24 and 28 by the ToUInt32 helper and
             // rendered as decimal strings.
             _phyStatisticsPacketLoss[0] = _rawData[Main].ToUInt32(16u, false).ToString();
             _phyStatisticsPacketLoss[1] = _rawData[Main].ToUInt32(20u, false).ToString();
             _phyStatisticsPacketLoss[2] = _rawData[Main].ToUInt32(24u, false).ToString();
             _phyStatisticsPacketLoss[3] = _rawData[Main].ToUInt32(28u, false).ToString();

             return _phyStatisticsPacketLoss;
         }
         set {
         }
      }

      /// <summary>
      /// Gets the enable status of the backplane link.
      /// </summary>
      public bool BackplaneEnable {
          get {
          // A non-short-circuit & of two bits in byte 3: the result is true only when bit 1 and
          // bit 7 are both set.
          _backplaneEnable = _rawData[Main][3].BitIsSet(1) & _rawData[Main][3].BitIsSet(7);
            return _backplaneEnable;
         }
          set { }
      }

      /// <summary>
      /// Gets the receive error status of the backplane link.
      /// </summary>
      public bool BackplaneRxError {
          get {
          // True when either bit 7 or bit 6 of byte 5 is clear. BackplaneTxError applies the same
          // test to bits 5 and 4.
          _backplaneRxError = (!_rawData[Main][5].BitIsSet(7)) | (!_rawData[Main][5].BitIsSet(6));
            return _backplaneRxError;
         }
          set { }
      }

      /// <summary>
      /// Gets the transmit error status of the backplane link.
      /// </summary>
      public bool BackplaneTxError {
          get {
          _backplaneTxError = (!_rawData[Main][5].BitIsSet(5)) | (!_rawData[Main][5].BitIsSet(4));
            return _backplaneTxError;
         }
          set { }
      }

      public List<bool> PhyPacketDropped {
         get {
             // Bits 0–3 of byte 5, one per slot, active low: a clear bit reads as true.
             _phyPacketDropped[0] = !_rawData[Main][5].BitIsSet(0);
             _phyPacketDropped[1] = !_rawData[Main][5].BitIsSet(1);
             _phyPacketDropped[2] = !_rawData[Main][5].BitIsSet(2);
             _phyPacketDropped[3] = !_rawData[Main][5].BitIsSet(3);
            return _phyPacketDropped;
         }
          set { }
      }

      public List<bool> PhyEthernetCuActivityRx {
         get {
          // In byte 4, bits 0–3 give Rx activity and bits 4–7 give Tx activity for slots 0–3. Both
          // are active low.
          _phyEthernetCuActivityRx[0] = !_rawData[Main][4].BitIsSet(0);
          _phyEthernetCuActivityRx[1] = !_rawData[Main][4].BitIsSet(1);
          _phyEthernetCuActivityRx[2] = !_rawData[Main][4].BitIsSet(2);
          _phyEthernetCuActivityRx[3] = !_rawData[Main][4].BitIsSet(3);
            return _phyEthernetCuActivityRx;
         }
          set { }
      }

      public List<bool> PhyEthernetCuActivityTx {
          get {
              _phyEthernetCuActivityTx[0] = !_rawData[Main][4].BitIsSet(4);
              _phyEthernetCuActivityTx[1] = !_rawData[Main][4].BitIsSet(5);
              _phyEthernetCuActivityTx[2] = !_rawData[Main][4].BitIsSet(6);
              _phyEthernetCuActivityTx[3] = !_rawData[Main][4].BitIsSet(7);
              return _phyEthernetCuActivityTx;
          }
          set { }
      }

      /// <summary>
      /// Gets the value of the card's input voltage. True = 5V, False = 12V
      /// </summary>
      [DisplayName("Voltage Input")]
      public bool InputVoltage5vOr12vn {
          get {
          // Bit 5 of byte 10. CardConfigSummary shows a set bit as "+5V" and a clear bit as
          // "+12V".
          return _rawData[Main][10].BitIsSet(5);
         }
          set { }
      }

      [Category("A/D Values")]
      [Description("The voltage reading from the 1.2VDC rail on the card (V). Bytes[0-1]")]
      [DisplayName("Voltage 1.2V Rail (V)")]
      [TypeConverter(typeof (ExpandableObjectConverter))]
      public AnalogTag Voltage12 {
         get {
             // The 16-bit value at offset 30 is shifted right by 4 and masked to 8 bits, so the
             // count always lands in 0–255 whatever the sign of the short. Example: a raw value of
             // 0x02F0 gives 0x2F = 47 counts, and 47 × 0.02578125 = 1.21171875, rounded to 1.21 V.
             // That sits between LowWarning 1.15 and HighWarning 1.25.
             var adCounts = ((_rawData[Main].ToInt16(30u, true) >> 4) & 0xFF);
             return new AnalogTag("1.2V Rail", "V") {
                                                        HighAlarm = 1.3,
                                                        HighWarning = 1.25,
                                                        Measured = ScaleAnalogValue(adCounts, 0.02578125, 2),
                                                        LowWarning = 1.15,
                                                        LowAlarm = 1.1
                                                    };

         }
         private set { }
      }

      [Category("A/D Values")]
      [Description("The voltage reading from the 12VDC rail on the card (V). Bytes[4-5]")]
      [DisplayName("voltage 12V Rail (V)")]
      [TypeConverter(typeof(ExpandableObjectConverter))]
      public AnalogTag Voltage12V {
         get {
             // Same extraction at offset 28, but with a larger factor, so full scale (255 counts)
             // reads 16.50 V. Example: 186 counts × 0.0647109375 = 12.036…, rounded to 12.04 V,
             // inside the 11.16–12.84 warning band.
             var adCounts = ((_rawData[Main].ToInt16(28u, true) >> 4) & 0xFF);
             return new AnalogTag("12V Rail", "V") {
                                                        HighAlarm = 13.08,
                                                        HighWarning = 12.84,
                                                        Measured = ScaleAnalogValue(adCounts, 0.0647109375, 2),
                                                        LowWarning = 11.16,
                                                        LowAlarm = 10.92
                                                    };
         }
         private set { }
      }

      [Category("A/D Values")]
      [Description("The current reading from the 3.3VDC rail on the card (V). Bytes[2-3]")]
      [DisplayName("voltage 3.3V Rail (V)")]
      [TypeConverter(typeof(ExpandableObjectConverter))]
      public AnalogTag Voltage33 {
          get {
              // Same extraction at offset 26 with the 0.02578125 factor. Example: 128 counts gives
              // exactly 3.3 V, between the 3.25 and 3.35 warnings. Full scale is about 6.57 V.
              var adCounts = ((_rawData[Main].ToInt16(26u, true) >> 4) & 0xFF);
              return new AnalogTag("3.3V Rail", "V") {
                  HighAlarm = 3.4,
                  HighWarning = 3.35,
                  Measured = ScaleAnalogValue(adCounts, 0.02578125, 2),
                  LowWarning = 3.25,
                  LowAlarm = 3.2
              };
          }
          private set { }
      }

      [Category("A/D Values")]
      [Description("The voltage reading from the 5VDC rail on the card (V). Bytes[6-7]")]
      [DisplayName("Voltage 5V Rail (V)")]
      [TypeConverter(typeof(ExpandableObjectConverter))]
      public AnalogTag Voltage5 {
          get {
              // Same extraction at offset 24 and the same factor as the 1.2V and 3.3V rails.
              // Example: 194 counts gives 5.0015625, rounded to 5.0 V. A new AnalogTag with fixed
              // thresholds is built on every read.
              var adCounts = ((_rawData[Main].ToInt16(24u, true) >> 4) & 0xFF);
              return new AnalogTag("5V Rail", "V") {
                  HighAlarm = 5.7,
                  HighWarning = 5.65,
                  Measured = ScaleAnalogValue(adCounts, 0.02578125, 2),
                  LowWarning = 4.55,
                  LowAlarm = 4.5
              };
          }
          private set { }
      }
      #endregion

      #region Methods
      /// <summary>
      /// Math.Round(double, int) uses round-half-to-even by default, so an exact midpoint at the
      /// last kept decimal rounds to the even digit.
      /// </summary>
      private double ScaleAnalogValue(double adCounts, double scaleFactor, int numDecimals) {
         return Math.Round((adCounts * scaleFactor), numDecimals);
      }

      private OnboardSerialDataChannel.SerialCommunicationsMode DecodeSerialTriMode(bool swBitSetting1, bool swBitSetting2, bool swBitSetting3) {
          // The first two bits choose the mode, and the third matters only for RS485. 0,0 gives
          // RS232; 1,0 gives RS422; 0,1 gives RS485 without timeout; 1,1 gives RS485 with 1 ms
          // timeout. With the third bit set, both RS485 cases become RS485_CustomTimeout. Example:
          // ActiveDipSw2 = 0x06 with ActiveDipSw1 bit 5 clear decodes channel 1 as RS485_NoTimeout
          // and channel 2 as RS422.
          if (!swBitSetting1 && !swBitSetting2)
              return OnboardSerialDataChannel.SerialCommunicationsMode.RS232;
          else if ((swBitSetting1 && !swBitSetting2))
              return OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
          else if (!swBitSetting1 && swBitSetting2) {
              return (!swBitSetting3) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485_NoTimeout : OnboardSerialDataChannel.SerialCommunicationsMode.RS485_CustomTimeout;
          }
          else if (swBitSetting1 && swBitSetting2) {
              return (!swBitSetting3) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485_1msTimeout : OnboardSerialDataChannel.SerialCommunicationsMode.RS485_CustomTimeout;
          }
          else
              return OnboardSerialDataChannel.SerialCommunicationsMode.Unknown;
      }

      private OnboardDipSwitch.DipSwitchStatus DecodeSwitchStatus(bool swBitSetting) {
          if (swBitSetting)
              return OnboardDipSwitch.DipSwitchStatus.ON;
          else
              return OnboardDipSwitch.DipSwitchStatus.OFF;
      }

      /// <summary>
      /// Sets or clears one pin of RW_Cfg1 or RW_Cfg2 and writes the whole register byte. Only on
      /// success is the written byte stored back in the image, so the next call for another pin
      /// starts from this value; FactoryDefaultCardConfiguration's eight pin writes depend on that.
      /// On failure, the cached byte is left as it was.
      /// </summary>
      public bool WriteSwSetting(int dipSwNum, int swPin, bool swState)
      {
          if (WriteData == null) {
             throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
          }

          byte writeData;
          byte regAddress;

          switch (dipSwNum) {
              case 1: regAddress = RegNum_RW_Cfg1;
                  break;
              case 2: regAddress = RegNum_RW_Cfg2;
                  break;
              default:
                  throw new ArgumentOutOfRangeException("dipSwNum", "Invalid dip switch specified. [" + dipSwNum + "]");
          }

          // Example: with RW_Cfg1 cached as 0x01, swPin 2 and swState true give 0x05, while swPin
          // 0 and swState false give 0x00.
          writeData = (swState)
                         ? (_rawData[Main][(int) regAddress].SetBit(swPin))
                         : (_rawData[Main][(int) regAddress].ClearBit(swPin));

          var result = WriteData(regAddress, new[] {writeData});
          if (result) {
             _rawData[Main][(int) regAddress] = writeData;
          }
          return result;
      }

      public bool SaveAllSwSettings() {
          const byte snifferRegisterNum = 219;
          const int StoreDipSwValToEepromBitNum = 3;
          const int LoadDefaultDipSwValFromPcbBitNum = 4;
          // ~(0x08 | 0x10) is 0xE7. ANDing with it clears bits 3 and 4 and keeps every other bit
          // of register 219.
          const byte AndDouble4 = unchecked((byte)(~((1 << StoreDipSwValToEepromBitNum) | (1 << LoadDefaultDipSwValFromPcbBitNum))));
          const int tOutTime = 1000;

          // SetBit(3) | SetBit(4) on the same cached byte sets both bits while keeping the others.
          // For example, a cached 0x01 gives 0x09 | 0x11 = 0x19.
          byte writeDataBits = _rawData[Main][(int)snifferRegisterNum].SetBit(StoreDipSwValToEepromBitNum);
          writeDataBits |= _rawData[Main][(int)snifferRegisterNum].SetBit(LoadDefaultDipSwValFromPcbBitNum);
          // The delegate's return value is not consulted here. Success is decided by
          // VerifyWriteData, which compares the whole cached byte of register 219 with
          // writeDataBits after the fixed one-second delay.
          WriteData(snifferRegisterNum, new[] { writeDataBits });
          TransactionDelay(FPGATransactionDelay);
          if (!VerifyWriteData(snifferRegisterNum, writeDataBits, tOutTime))
              return false;

          // The clear step starts from the cached byte again. If the image now shows 0x19, the
          // write is 0x19 & 0xE7 = 0x01. A false return from the first verify skips this step, so
          // bits 3 and 4 stay as written.
          byte writeData = (byte)(_rawData[Main][(int)snifferRegisterNum] & AndDouble4);
           WriteData(snifferRegisterNum, new[] { writeData });
           TransactionDelay(FPGATransactionDelay);
           if (!VerifyWriteData(snifferRegisterNum, writeData, tOutTime))
               return false;

           return true;
       }

      public bool WriteSerChProgrammableDelay(int serChNum, byte byteData) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }

         // Channels 1–4 map to delay registers 248–251. The bit of register 252 whose number
         // equals the channel number (bits 1–4) is then pulsed.
         byte delayRegNum = 0;
         const byte transmitRegNum = 252;
         switch (serChNum) {
            case 1:
               delayRegNum = 248;
               break;
            case 2:
               delayRegNum = 249;
               break;
            case 3:
               delayRegNum = 250;
               break;
            case 4:
               delayRegNum = 251;
               break;
            default:
               throw new ArgumentOutOfRangeException("serChNum", "Invalid Serial Channel Number specified. [" + serChNum + "]");
         }

         const int tOutTime = 1000;
         // The order matters: write the delay, confirm the whole byte reads back within one
         // second, then set and clear the channel's bit in register 252. Any failing step returns
         // false immediately, so a failure after the set step leaves that bit set.
         if (!WriteData(delayRegNum, new[] { byteData }))
         {
             return false;
         }
         if (!VerifyWriteData(delayRegNum, byteData, tOutTime))
         {
             return false;
         }
         
         // Each trigger call waits the fixed one-second delay before its bit check, so a
         // successful call takes at least two seconds beyond the first verify.
         if (!WriteDataToFpgaTrigger(transmitRegNum, serChNum, true, true, tOutTime))
         {
             return false;
         }
         if (!WriteDataToFpgaTrigger(transmitRegNum, serChNum, false, true, tOutTime))
         {
             return false;
         }
         
         return true;
      }

      public bool WriteSerChTerminator(int serChNum, bool enableDisable) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }

         const byte serChTermRegNum = 221;    //Address 0xDD

         int serChNumBit = 0;
         switch (serChNum)
         {
            case 1:
               serChNumBit = 4;
               break;
            case 2:
               serChNumBit = 5;
               break;
            case 3:
               serChNumBit = 6;
               break;
            case 4:
               serChNumBit = 7;
               break;
            default:
               throw new ArgumentOutOfRangeException("serChNum", "Invalid Serial Channel Number specified. [" + serChNum + "]");
         }

         const int tOutTime = 1000;
         // Channel n maps to bit n+3 of register 221, from channel 1 at bit 4 to channel 4 at bit
         // 7, matching SerChTerminationSelected. Example: a cached 0x00 with channel 2 enabled
         // gives 0x20.
         var writeData = enableDisable ? _rawData[Main][(int)serChTermRegNum].SetBit(serChNumBit) : _rawData[Main][(int)serChTermRegNum].ClearBit(serChNumBit);
         var writeResult = WriteData(serChTermRegNum, new[] { writeData });
         // The delay runs before the write result is checked, so even a failed write blocks for
         // just over a second before returning false.
         TransactionDelay(FPGATransactionDelay);
         if (!writeResult)
         {
             return false;
         }
         if (!VerifyWriteData(serChTermRegNum, writeData, tOutTime))
         {
             return false;
         }
         
         return true;
      }

      public bool SaveAllSerChTerminator() {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         const byte snifferRegNum = 219;     //Address is 0xDB
         const int storeSerChTermBitNum = 2;
         const int tOutTime = 5000;

         // Pulses bit 2 of register 219, set and then clear, with 5-second verify timeouts.
         // SaveIgnoreVideoClampConfig and SaveExtendedSettings send the identical pulse.
         if (!WriteDataToFpgaTrigger(snifferRegNum, storeSerChTermBitNum, true, true, tOutTime))
         {
             return false;
         }
         if (!WriteDataToFpgaTrigger(snifferRegNum, storeSerChTermBitNum, false, true, tOutTime))
         {
             return false;
         }
         
         return true;
      }

      public bool WriteIgnoreVideoClamp(bool enableDisable) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }

         const byte ignoreCVRegNum = 221;
         const int ignoreBitNum = 1;
         const int tOutTime = 1000;
         // The polarity is inverted: enableDisable true clears bit 1 of register 221, and false
         // sets it. IgnoreVideoClampSelected therefore reads true after
         // WriteIgnoreVideoClamp(false).
         var writeData = !enableDisable ? _rawData[Main][(int)ignoreCVRegNum].SetBit(ignoreBitNum) : _rawData[Main][(int)ignoreCVRegNum].ClearBit(ignoreBitNum);
         var writeResult = WriteData(ignoreCVRegNum, new[] { writeData });
         TransactionDelay(FPGATransactionDelay);
         if (!writeResult)
         {
             return false;
         }
         if (!VerifyWriteData(ignoreCVRegNum, writeData, tOutTime))
         {
             return false;
         }
         
         return true;
      }

      public bool SaveIgnoreVideoClampConfig() {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         const byte snifferRegNum = 219;
         const int storecvClampEeBitNum = 2;
         const int tOutTime = 5000;

         if (!WriteDataToFpgaTrigger(snifferRegNum, storecvClampEeBitNum, true, true, tOutTime))
         {
             return false;
         }
         if (!WriteDataToFpgaTrigger(snifferRegNum, storecvClampEeBitNum, false, true, tOutTime))
         {
             return false;
         }
         return true;
      }

      public bool WriteSwitchTakeover(bool enableEepromDipSwSettings) {
         const byte sTkOvrRegNum = 221;
         const int sTkOvrBitNum = 0;
         // Both branches verify with FPGATransactionDelay as the timeout, after the 1000 ms delay
         // that WriteDataToFpgaTrigger always inserts, so each call blocks for at least a second.
         return (enableEepromDipSwSettings)
                   ? WriteDataToFpgaTrigger(sTkOvrRegNum, sTkOvrBitNum, false, true, FPGATransactionDelay)
                   : WriteDataToFpgaTrigger(sTkOvrRegNum, sTkOvrBitNum, true, true, FPGATransactionDelay);
      }

      public bool SaveExtendedSettings() {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         const byte snifferRegNum = 219;
         const int storeTkOvrEeBitNum = 2;
         const int tOutTime = 5000;

          if (!WriteDataToFpgaTrigger(snifferRegNum, storeTkOvrEeBitNum, true, true, tOutTime))
          {
              return false;
          }
          if (!WriteDataToFpgaTrigger(snifferRegNum, storeTkOvrEeBitNum, false, true, tOutTime))
          {
              return false;
          }

         return true;
      }

      public bool ClearLinkLossErrorCounter() {
         const byte txExternRegNum = 252;
         const int clearLlCntrBitNum = 5;
         // Sets and then clears bit 5 of register 252. If the set step fails, the clear is never
         // attempted.
         if (!WriteDataToFpgaTrigger(txExternRegNum, clearLlCntrBitNum, true, true, FPGATransactionDelay))
         {
             return false;
         }
         return WriteDataToFpgaTrigger(txExternRegNum, clearLlCntrBitNum, false, true, FPGATransactionDelay);
      }

      public bool EnetLinkFaultPassThrough(bool state) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         byte writeData;
         const byte enetCntrlRegNum = 240;
         const int bitNum = 6;
         // Passing state true clears bit 6 and passing false sets it. No delay or verify follows,
         // so only the delegate's result is returned.
         writeData = !state ? _rawData[Main][(int) enetCntrlRegNum].SetBit(bitNum) : _rawData[Main][(int) enetCntrlRegNum].ClearBit(bitNum);
         return WriteData(enetCntrlRegNum, new[] { writeData });
      }

      public bool TogglePhySettingsControl(int portNum, bool enablePhyControl) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         byte writeData;
         const int writeDataBit = 5;
         byte enetEOutCntrlRegAddr;
         // Only port 1 (register 240) is accepted. Any other value throws before anything is
         // written, and the other Toggle methods follow the same rule.
         switch (portNum) {
            case 1:
                enetEOutCntrlRegAddr = 240;
               break;
            default:
               throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
         }
         // Builds the new byte from the cached register 240. The image itself is not updated by
         // this method; only WriteSwSetting stores its written byte back.
         writeData = enablePhyControl ? _rawData[Main][(int)enetEOutCntrlRegAddr].SetBit(writeDataBit) : _rawData[Main][(int)enetEOutCntrlRegAddr].ClearBit(writeDataBit);
         return WriteData(enetEOutCntrlRegAddr, new[] { writeData });
      }

      public bool TogglePhyChangeMasterSlave(int portNum, bool enablePhyChangeMasterSlave) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         byte writeData;
         const int writeDataBit = 4;
         byte enetEOutCntrlRegAddr;

         switch (portNum)
         {
            case 1:
                enetEOutCntrlRegAddr = 240;
               break;
            default:
               throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
         }
         // Passing enable false sets bit 4 and passing true clears it, matching the inverted read
         // in PhySettingsChangeMasterSlaveActive. TogglePhyMasterSlave does the same with bit 3.
         writeData = !enablePhyChangeMasterSlave ? _rawData[Main][(int)enetEOutCntrlRegAddr].SetBit(writeDataBit) : _rawData[Main][(int)enetEOutCntrlRegAddr].ClearBit(writeDataBit);
         
         return WriteData(enetEOutCntrlRegAddr, new[] { writeData });
      }

      public bool TogglePhyMasterSlave(int portNum, bool enablePhyMasterSlave) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         byte writeData;
         const int writeDataBit = 3;
         byte enetEOutCntrlRegAddr;

         switch (portNum) {
            case 1:
                enetEOutCntrlRegAddr = 240;
               break;
            default:
               throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
         }
         writeData = !enablePhyMasterSlave ? _rawData[Main][(int)enetEOutCntrlRegAddr].SetBit(writeDataBit) : _rawData[Main][(int)enetEOutCntrlRegAddr].ClearBit(writeDataBit);
         
         return WriteData(enetEOutCntrlRegAddr, new[] { writeData });
      }

      public bool TogglePhy1000BT(int portNum, bool enablePhy1000BT) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         byte writeData;
         const int writeDataBit = 2;
         byte enetEOutCntrlRegAddr;

         switch (portNum)
         {
            case 1:
                enetEOutCntrlRegAddr = 240;
               break;
            default:
               throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
         }
         // The speed bits use direct polarity: enable true sets bit 2. The 100BT and 10BT methods
         // do the same with bits 1 and 0.
         writeData = !enablePhy1000BT ? _rawData[Main][(int)enetEOutCntrlRegAddr].ClearBit(writeDataBit) : _rawData[Main][(int)enetEOutCntrlRegAddr].SetBit(writeDataBit);
         
         return WriteData(enetEOutCntrlRegAddr, new[] { writeData });
      }

      public bool TogglePhy100BT(int portNum, bool enablePhy100BT) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         byte writeData;
         const int writeDataBit = 1;
         byte enetEOutCntrlRegAddr;

         switch (portNum)
         {
            case 1:
                enetEOutCntrlRegAddr = 240;
               break;
            default:
               throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
         }
         writeData = !enablePhy100BT ? _rawData[Main][(int)enetEOutCntrlRegAddr].ClearBit(writeDataBit) : _rawData[Main][(int)enetEOutCntrlRegAddr].SetBit(writeDataBit);
         
         return WriteData(enetEOutCntrlRegAddr, new[] { writeData });
      }

      public bool TogglePhy10BT(int portNum, bool enablePhy10BT) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         byte writeData;
         const int writeDataBit = 0;
         byte enetEOutCntrlRegAddr;

         switch (portNum)
         {
            case 1:
                enetEOutCntrlRegAddr = 240;
               break;
            default:
               throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
         }
         writeData = !enablePhy10BT ? _rawData[Main][(int)enetEOutCntrlRegAddr].ClearBit(writeDataBit) : _rawData[Main][(int)enetEOutCntrlRegAddr].SetBit(writeDataBit);

         return WriteData(enetEOutCntrlRegAddr, new[] { writeData });
      }

      public bool ToggleResetStatistics(bool enableResetStatistics) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }
         byte writeData;
         const byte txExternRegNum = 252;
         const int txBit0 = 0;
         // Bit 0 of register 252, which it shares with the serial-delay trigger bits 1–4 and the
         // link-loss clear bit 5. The other bits are carried over from the cached byte.
         writeData = enableResetStatistics ? _rawData[Main][(int) txExternRegNum].SetBit(txBit0) : _rawData[Main][(int) txExternRegNum].ClearBit(txBit0);

         return WriteData(txExternRegNum, new[] { writeData });
      }

      public bool CopyAllPortSettings() {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }

         const byte enetECntrlRegAddr = 240;
         const byte andSevens = 127;
         const byte andEight = 128;
         // Example: register 144 = 0x23 and register 240 = 0x85 give (0x85 & 0x80) | (0x23 & 0x7F)
         // = 0xA3. This keeps bit 7 of register 240 and takes bits 0–6 from register 144.
         var eepromControlData = (byte)(_rawData[Main][PortConfigEepromStatusReg] & andSevens);
         var writeData = (byte)((_rawData[Main][enetECntrlRegAddr] & andEight) | eepromControlData);

         return WriteData(enetECntrlRegAddr, new[] { writeData });
      }

      public bool WriteDataToPhy(byte regAddress, ushort regData) {
          if (WriteData == null) {
              throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
          }

          const ushort andHalfWord = 0x00FF;
          const ushort andUpper = 0xFF00;
          const byte andLowFiveBits = 0x1F;
          const byte andUpThreeBits = 0xE0;
          const byte txPhyAddrRegNum = 244;
          const byte txPhyDataRegNum = 245;

          // Only the low five bits of regAddress are used, and the top three bits of register 244
          // are preserved. For example, regAddress 0x0B with a cached 0x00 gives 0x0B, and an
          // address of 0x2B would land on 0x0B too.
          var originalUpperTxPhyAddrBits = (byte)(_rawData[Main][(int)txPhyAddrRegNum] & andUpThreeBits);
          var txPhysAddrLowerValue = (byte)(regAddress & andLowFiveBits);
          var txPhyAddrByte = (byte)(originalUpperTxPhyAddrBits | txPhysAddrLowerValue);
          // regData is split low byte first: 0x801D is sent as [0x1D, 0x80] in one two-byte write
          // starting at register 245.
          var txPhyDataLowByte = Convert.ToByte(regData & andHalfWord);
          var txPhyDataHighByte = Convert.ToByte((regData & andUpper) >> 8);

          var wrPhyAddrResult = WriteData(txPhyAddrRegNum, new[] { txPhyAddrByte });
          var wrPhyDataResult = WriteData(txPhyDataRegNum, new[] { txPhyDataLowByte, txPhyDataHighByte });
          // Bit 0 of register 247 is cleared and then set, and each step is verified within 500
          // ms. Both trigger calls run even if the address or data write failed.
          var wrTriggerResult1 = WriteDataToPhyTrigger(false, true, 500);
          var wrTriggerResult2 = WriteDataToPhyTrigger(true, true, 500);

          // A failing trigger shows this dialog and then the failure summary below, so the user
          // sees two modal dialogs. Each MessageBox.Show blocks until it is dismissed.
          if(!wrTriggerResult1 | !wrTriggerResult2)
             MessageBox.Show("Trigger Write to PHY FAIL!!... Please try again");

          bool allValuesSuccess = wrPhyAddrResult && wrPhyDataResult &&
                               wrTriggerResult1 && wrTriggerResult2;
          if (allValuesSuccess)
              MessageBox.Show("Write To PHY Command: PASS" + "\nAddress: 0x" + txPhyAddrByte.ToString("X2") + " Data: 0x" + txPhyDataHighByte.ToString("X2") + txPhyDataLowByte.ToString("X2"));
          else
              MessageBox.Show("Write To PHY Command: FAIL!!! Please try again" + "\nWrite Command Results:\nwrPhyAddrResult: " + wrPhyAddrResult.ToString() + "\nwrPhyDataResult: " + wrPhyDataResult.ToString() + "\nwrTriggerResult1: " + wrTriggerResult1.ToString() + "\nwrTriggerResult2: " + wrTriggerResult2.ToString());

          return allValuesSuccess;
      }

      public bool WriteDataToPhyTrigger(bool writeToPhy, bool verify, long timeout) {
          if (WriteData == null) {
              throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
          }

          byte writeData;
          const byte txPhyTriggerRegNum = 247;
          const int writeToPhyBitNum = 0;

          writeData = (writeToPhy) ? _rawData[Main][(int)txPhyTriggerRegNum].SetBit(writeToPhyBitNum) : _rawData[Main][(int)txPhyTriggerRegNum].ClearBit(writeToPhyBitNum);

          var wrResult = WriteData(txPhyTriggerRegNum, new[] { writeData });
          if (verify) {
              // When verify is true, the returned value comes only from the bit check of register
              // 247 bit 0, using the four-argument VerifyWriteData overload.
              return VerifyWriteData(txPhyTriggerRegNum, writeToPhyBitNum, writeToPhy, timeout);
          }
          return wrResult;
      }

      public bool VerifyWriteData(byte regNum, int bitNum, bool expectedValue, long timeout) {
         var sw = new Stopwatch();
         var verified = false;

         // Checks the cached bit once before starting the stopwatch, so a value that already
         // matches returns at once. Otherwise the loop spins without sleeping, re-reading the bit
         // until it matches or more than timeout ms have passed. VerifyWriteDataBit uses the same
         // logic.
         if (_rawData[Main][(int)regNum].BitIsSet(bitNum) == expectedValue) {
             return true;
         }
         sw.Reset();
         sw.Start();
         while (!verified && (sw.ElapsedMilliseconds <= timeout)) {
            if (_rawData[Main][(int)regNum].BitIsSet(bitNum) == expectedValue) {
               sw.Stop();
               verified = true;
            } else {
               verified = false;
            }
         }
         return verified;
      }      

      public bool PhyTest() {
          var wrPhyTestResult00 = WriteDataToPhy(0x00, 0x2100);
          TransactionDelay(10); //give it 10ms
          // C# evaluates left to right, and the non-short-circuit & runs all 28 WriteDataToPhy
          // calls in the listed order even after one fails. Each call shows its own result dialog.
          // Writes to addresses 0x0B and 0x0C come in pairs.
          var wrPhyTestResult = wrPhyTestResult00 &
          WriteDataToPhy(0x0B, 0x801D) & WriteDataToPhy(0x0C, 0x0AE8) &
          WriteDataToPhy(0x0B, 0x801F) & WriteDataToPhy(0x0C, 0x14E9) &
          WriteDataToPhy(0x0B, 0x8020) & WriteDataToPhy(0x0C, 0x06E8) &
          WriteDataToPhy(0x0B, 0x8022) & WriteDataToPhy(0x0C, 0x14E9) &
          WriteDataToPhy(0x0B, 0x8023) & WriteDataToPhy(0x0C, 0x0000) &
          WriteDataToPhy(0x0B, 0x8025) & WriteDataToPhy(0x0C, 0x0000) &
          WriteDataToPhy(0x0B, 0x8024) & WriteDataToPhy(0x0C, 0x0000) &
          WriteDataToPhy(0x0B, 0x80A2) & WriteDataToPhy(0x0C, 0x5294) &
          WriteDataToPhy(0x0B, 0x80A1) & WriteDataToPhy(0x0C, 0x1020) &
          WriteDataToPhy(0x0B, 0x8078) & WriteDataToPhy(0x0C, 0xB940) &
          WriteDataToPhy(0x0B, 0x80CA) & WriteDataToPhy(0x0C, 0x1002) &
          WriteDataToPhy(0x0B, 0x80BC) & WriteDataToPhy(0x0C, 0x01E8) &
          WriteDataToPhy(0x0B, 0x80A8) & WriteDataToPhy(0x0C, 0xA200) &
          WriteDataToPhy(0x00, 0x1100) &
          WriteDataToPhy(0x09, 0x0000) & WriteDataToPhy(0x00, 0x3300);
          if (wrPhyTestResult)
          {
              MessageBox.Show("All command written to PHY PASS");
              return wrPhyTestResult;
          }
          MessageBox.Show("A command written to PHY FAIL");
          return wrPhyTestResult;
      }

      /// <summary>
      /// Writes the factory configuration in a fixed order: SW1 bits, the save of the switch
      /// settings, the four serial delays, the four terminators, the video clamp, switch takeover,
      /// and then the extended-settings save. cardMode must be 1, 2 or 3; any other value throws
      /// after bits 0 and 1 of SW1 have already been written. Every step runs, and the method
      /// returns true only if all of them reported success.
      /// </summary>
      public bool FactoryDefaultCardConfiguration(int cardMode) {
         if (WriteData == null) {
            throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
         }

         // These are SW1 bit positions 0 to 3, passed as swPin.
         const int dipPinTargetCardEnd = 0;
         const int dipPinTargetFpgaTakeover = 1;
         const int dipPinTargetFactorySetting1 = 2;
         const int dipPinTargetFactorySetting2 = 3;

         const int serCh1Num = 1;
         const int serCh2Num = 2;
         const int serCh3Num = 3;
         const int serCh4Num = 4;

         // 1 << 7 is 0x80 (128). WriteSerChProgrammableDelay writes this same value to all four
         // delay registers.
         const byte delayValue = (1 << 7);
         const bool serChTermValue = true;
         const bool ignoreCvbVal = false;

         const bool swSwTkOvrPin = false;
         bool allOk = true;

         // Console cards clear SW1 bit 0 and remote cards set it. Since IsConsole is true when
         // DipSw1 bit 0 is clear, the written pin keeps the card end currently read from DipSw1.
         if (IsConsole) {
             allOk &= WriteSwSetting(1, dipPinTargetCardEnd, false);
         }
         else {
             allOk &= WriteSwSetting(1, dipPinTargetCardEnd, true);
         }
         allOk &= WriteSwSetting(1, dipPinTargetFpgaTakeover, false);
         // cardMode picks SW1 bits 2 and 3: mode 1 clears both, mode 2 sets only bit 3, and mode 3
         // sets only bit 2.
         switch (cardMode) {
             case 1: allOk &= WriteSwSetting(1, dipPinTargetFactorySetting1, false);
                   allOk &= WriteSwSetting(1, dipPinTargetFactorySetting2, false);
                   break;
             case 2: allOk &= WriteSwSetting(1, dipPinTargetFactorySetting1, false);
                   allOk &= WriteSwSetting(1, dipPinTargetFactorySetting2, true);
                   break;
             case 3: allOk &= WriteSwSetting(1, dipPinTargetFactorySetting1, true);
                   allOk &= WriteSwSetting(1, dipPinTargetFactorySetting2, false);
                   break;
             default:
                throw new ArgumentOutOfRangeException("cardMode", "Invalid Card Mode Number specified. [" + cardMode + "]");
         }
         allOk &= WriteSwSetting(1, 4, false);           //Pin 4
         allOk &= WriteSwSetting(1, 5, false);           //Pin 5
         allOk &= WriteSwSetting(1, 6, false);           //Pin 6
         allOk &= WriteSwSetting(1, 7, false);           //Pin 7
         // Runs only after all eight SW1 pins have been written, and each pin write builds on the
         // byte the previous successful one cached.
         allOk &= SaveAllSwSettings();
         allOk &= WriteSerChProgrammableDelay(serCh1Num, delayValue);
         allOk &= WriteSerChProgrammableDelay(serCh2Num, delayValue);
         allOk &= WriteSerChProgrammableDelay(serCh3Num, delayValue);
         allOk &= WriteSerChProgrammableDelay(serCh4Num, delayValue);
         allOk &= WriteSerChTerminator(serCh1Num, serChTermValue);
         allOk &= WriteSerChTerminator(serCh2Num, serChTermValue);
         allOk &= WriteSerChTerminator(serCh3Num, serChTermValue);
         allOk &= WriteSerChTerminator(serCh4Num, serChTermValue);
         allOk &= WriteIgnoreVideoClamp(ignoreCvbVal);

         // Passing false sets bit 0 of register 221, because WriteSwitchTakeover inverts its
         // argument.
         allOk &= WriteSwitchTakeover(swSwTkOvrPin);
         allOk &= SaveExtendedSettings();
         return allOk;
      }


      /// <summary>
      /// Each voltage property builds a new AnalogTag from the current image. The rails are
      /// appended in the order 12V, 5V, 3.3V, 1.2V.
      /// </summary>
      public override string ToString() {
         var result = new StringBuilder();
         result.Append("12V: [");
         result.Append(Voltage12V.ToString());
         result.Append("], 5V: [");
         result.Append(Voltage5.ToString());
         result.Append("], 3.3V: [");
         result.Append(Voltage33.ToString());
         result.Append("], 1.2V: [");
         result.Append(Voltage12.ToString());
         result.Append("]");

         return result.ToString();
      }
      #endregion

      /// <summary>
      /// Builds the register byte from the cached value with bitNum set when OneOrZero is true or
      /// cleared when it is false. It writes the byte and then always waits FPGATransactionDelay.
      /// With verify, the result comes only from VerifyWriteDataBit; without it, the delegate's
      /// result is returned.
      /// </summary>
      public bool WriteDataToFpgaTrigger(byte regNum, int bitNum, bool OneOrZero, bool verify, long timeout)
      {
          if (WriteData == null)
          {
              throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
          }

          bool wrResult = false;

          byte writeData = (OneOrZero)
                              ? (_rawData[Main][(int) regNum].SetBit(bitNum))
                              : (_rawData[Main][(int) regNum].ClearBit(bitNum));
          wrResult = WriteData(regNum, new[] {writeData});
          // This wait runs whether or not the write succeeded, so every call to this method costs
          // just over one second.
          TransactionDelay(FPGATransactionDelay);

          if(verify)
          {
              return VerifyWriteDataBit(regNum, bitNum, OneOrZero, timeout);
          }
        
          return wrResult;
      }

      public bool VerifyWriteDataBit(byte regNum, int bitNum, bool expectedValue, long timeout)
      {
          var sw = new Stopwatch();
          var verified = false;     

          if (_rawData[Main][(int)regNum].BitIsSet(bitNum) == expectedValue)
          {
              return true;
          }
          sw.Reset();
          sw.Start();
          while (!verified && (sw.ElapsedMilliseconds <= timeout))
          {
              if (_rawData[Main][(int)regNum].BitIsSet(bitNum) == expectedValue)
              {
                  sw.Stop();
                  verified = true;
              }
              else
              {
                  verified = false;
              }
          }
          return verified;
      }

      /// <summary>
      /// Whole-byte counterpart of the bit checks: it compares the full cached register byte with
      /// expectedValue instead of a single bit.
      /// </summary>
      public bool VerifyWriteData(byte regNum, byte expectedValue, long timeout)
      {
          var sw = new Stopwatch();
          var verified = false;

          if (_rawData[Main][(int)regNum] == expectedValue)
          {
              return true;
          }
          sw.Reset();
          sw.Start();
          // verified is set to true only on a match, so the loop ends either on success or when
          // the elapsed time passes timeout.
          while (!verified && (sw.ElapsedMilliseconds <= timeout))
          {
              if (_rawData[Main][(int)regNum] == expectedValue)
              {
                  sw.Stop();
                  verified = true;
              }
              else
              {
                  verified = false;
              }
          }
          return verified;
      }

      /// <summary>
      /// Busy-waits in an empty do-while until the elapsed time exceeds delay.
      /// TransactionDelay(1000) returns after at least 1001 ms and TransactionDelay(0) after at
      /// least 1 ms, keeping the calling thread busy the whole time.
      /// </summary>
      public void TransactionDelay(long delay)
      {
          var sw = new Stopwatch();
          sw.Reset();
          sw.Start();
          do { }
          while (sw.ElapsedMilliseconds <= delay);
          sw.Stop();
      }
   }
}
