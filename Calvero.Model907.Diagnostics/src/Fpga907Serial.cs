/*
 * Models the 907 serial FPGA for a diagnostics UI. It reads a 256-byte register image held by
 * FormattedData and turns it into identity strings, channel activity, serial protocol modes,
 * backplane mode and DIP switch states. It writes switch and mode changes back through the
 * WriteData delegate. Most read properties decode the current _rawData[Main] bytes on each access
 * and refill a cached list or field, so callers see the latest image without a separate refresh
 * call. Writes go to the takeover registers at 0xF0 and 0xF1, are optionally verified by polling
 * the image, and are committed by pulsing FpgaRegWriteEnable in SaveAllSwSettings; WriteData must
 * be assigned before any write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Calvero.Utilities;
using MvvmFoundation.Wpf;

namespace Calvero.Model907.Diagnostics.Models
{
  using System.Collections.ObjectModel;

  /// <summary>
  /// Switch bits in the physical, takeover and saved registers are active-low: a clear bit reads as
  /// ON, and WriteSwSetting clears a bit to turn a switch ON. Serial-protocol bits are set for
  /// RS485 (or RS422) and clear for RS232.
  /// </summary>
  [Serializable]
  public class Fpga907Serial : FormattedData, IFpga
  {
    /*FPGA Register for READ and WRITE*/
    public const byte FpgaRegFinalSettingSw1 = 0x07;
    /// <summary>
    /// The final-setting registers are only read here: bit 0 of 0x07 gives BoardMode, 0x08 holds
    /// one switch-selected protocol bit per channel, and the lower nibble of 0x09 drives DecodeSW2.
    /// </summary>
    public const byte FpgaRegFinalSettingSw34 = 0x08;
    public const byte FpgaRegFinalSettingSw2 = 0x09;
    /// <summary>
    /// The physical-setting registers feed DipSw. 0x0C and 0x0E give switches 1 and 2 from their
    /// lower nibbles, and 0x0D packs switch 3 in its lower nibble and switch 4 in its upper nibble.
    /// </summary>
    public const byte FpgaRegPhysicalSettingSw1 = 0x0C;
    public const byte FpgaRegPhysicalSettingSw34 = 0x0D;
    public const byte FpgaRegPhysicalSettingSw2 = 0x0E;
    /// <summary>
    /// These takeover registers are what WriteSwSetting, WriteBpModeReg and WriteSerialProtocolReg
    /// write. 0xF0 holds SW1 in bits 0–3 and SW2 (backplane mode) in bits 4–7; 0xF1 holds SW3 in
    /// bits 0–3 and SW4 in bits 4–7, one bit per channel.
    /// </summary>
    public const byte FpgaRegTakeoverSw12 = 0xF0;
    public const byte FpgaRegTakeoverSw34 = 0xF1;
    /// <summary>
    /// SaveAllSwSettings sets bits 0 and 1 of this register to commit, then clears them again.
    /// </summary>
    public const byte FpgaRegWriteEnable = 0xF8;
    //Serial Number of Module 907-10-1313-01
    public const byte FpgaRegSerNumMemStart = 0x50;
    /// <summary>
    /// All values returned should be trimmed of errant bytes (ex. when registers haven't been set).
    /// </summary>
    private const string Main = "Main";
    /// <summary>
    /// Every register constant here indexes this buffer. The four 16-byte identity strings starting
    /// at 0x50 end at 0x8F, just below the saved switch bytes at 0x90 and 0x91.
    /// </summary>
    public const int RawDataLengthMain = 256;

    // current configuration
    private string _backplaneMode;
    /// <summary>
    /// DecodeSW2 overwrites these strings each time one of the backplane description properties is
    /// read, so they hold whatever the register showed at the last such read.
    /// </summary>
    private string _activeIOChannels;
    private string _backplaneChannels;
    private string _maxBaudRate;
    private string _sampleRate;
    /// <summary>
    /// Each channel list below holds this many entries, indexed 0–7 in the order 1A, 1B, 2A, 2B,
    /// 3A, 3B, 4A, 4B. That order is also the bit order in the channel registers and in
    /// SerialDataChannelsBitsToByte.
    /// </summary>
    private const int NumOnboardSerialDataChannels = 8;

    // Set once per object, so EepromDipSwitchChanged loads the saved switch settings on its first
    // evaluation after the card is detected, and keeps later edits.
    private volatile bool _dataRefreshRequired = true;

    //Serial Board Backplane Modes
    public enum SerBackplaneMode
    {
      /// <summary>
      /// Each value is an SW2 nibble as stored in the upper half of FpgaRegTakeoverSw12.
      /// BackplaneModes lists these descriptions in ascending numeric order, so Unknown comes
      /// first.
      /// </summary>
      [Description("0xXX: Mode=Unknown       IOs=Unknown     BPs=?   MaxBR=Unknown   SR=Unknown")]
      Unknown = 0x00,
      [Description("0x02: Mode=4:4 Router    IOs=1A,2A,3A,4A BPs=1-4 MaxBR=2.5 MBaud SR=15 MHz ")]
      BP_Mode2 = 0x02,
      [Description("0x03: Mode=4:4 Router    IOs=1B,2B,3B,4B BPs=3-6 MaxBR=2.5 MBaud SR=15 MHz ")]
      BP_Mode3 = 0x03,
      [Description("0x04: Mode=4:1 Mux/Demux IOs=1B,2B,3B,4B BPs=5   MaxBR=400 KBaud SR=2.5 MHz")]
      BP_Mode4 = 0x04,
      [Description("0x05: Mode=4:1 Mux/Demux IOs=1B,2B,3B,4B BPs=1   MaxBR=400 KBaud SR=2.5 MHz")]
      BP_Mode5 = 0x05,
      [Description("0x06: Mode=4:1 Mux/Demux IOs=1A thru 4B  BPs=1-2 MaxBR=400 KBaud SR=2.5 MHz")]
      BP_Mode6 = 0x06,
      [Description("0x07: Mode=4:1 Mux/Demux IOs=1A thru 4B  BPs=5-6 MaxBR=400 KBaud SR=2.5 MHz")]
      BP_Mode7 = 0x07,
      [Description("0x08 (DEFAULT): Mode=8:1 Mux/Demux IOs=1A thru 4B  BPs=1   MaxBR=250 KBaud SR=1.5 MHz")]
      BP_Mode8 = 0x08,
      [Description("0x09: Mode=8:1 Mux/Demux IOs=1A thru 4B  BPs=1   MaxBR=250 KBaud SR=1.5 MHz")]
      BP_Mode9 = 0x09,
      [Description("0x0A: Mode=8:1 Mux/Demux IOs=1A thru 4B  BPs=2   MaxBR=250 KBaud SR=1.5 MHz")]
      BP_ModeA = 0x0A,
      [Description("0x0B: Mode=8:1 Mux/Demux IOs=1A thru 4B  BPs=3   MaxBR=250 KBaud SR=1.5 MHz")]
      BP_ModeB = 0x0B,
      [Description("0x0C: Mode=8:1 Mux/Demux IOs=1A thru 4B  BPs=4   MaxBR=250 KBaud SR=1.5 MHz")]
      BP_ModeC = 0x0C,
      [Description("0x0D: Mode=8:1 Mux/Demux IOs=1A thru 4B  BPs=5   MaxBR=250 KBaud SR=1.5 MHz")]
      BP_ModeD = 0x0D,
      [Description("0x0E: Mode=8:1 Mux/Demux IOs=1A thru 4B  BPs=6   MaxBR=250 KBaud SR=1.5 MHz")]
      BP_ModeE = 0x0E,
      [Description("0x0F: Mode=8:1 Mux/Demux IOs=1A thru 4B  BPs=6   MaxBR=250 KBaud SR=1.5 MHz")]
      BP_ModeF = 0x0F
    }

    /// <summary>
    /// Holds the last result of BackplaneModeActive; the getter recomputes it on every read.
    /// </summary>
    private SerBackplaneMode _backplaneModeActive;

    /// <summary>
    /// Four switches of four pins each. Because both counts are four, NumOfDipSwitches also bounds
    /// the pin loops in the SwNSettingControl getters.
    /// </summary>
    private const int NumOfDipSwitches = 4;
    private const int NumSwitches = 4;

    /// <summary>
    /// Block layout handed to FormattedData: a single block named Main of RawDataLengthMain bytes,
    /// which _rawData[Main] exposes.
    /// </summary>
    private readonly static Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            { Main, RawDataLengthMain },
        };

    /// <summary>
    /// These are the argument values for the RelayCommands. swOn and swOff are passed as swState to
    /// WriteSwSetting, swDipIO1to4 names dip switch 3 (whose pins carry channels 1–4, as in
    /// WriteSerialProtocol), and swPin1 is pin 0.
    /// </summary>
    private bool swOn = true;
    private bool swOff = false;
    private int swDipIO1to4 = 3;
    private int swDipIO5to8 = 4;
    private int swPin2 = 1;
    private int swPin3 = 2;
    private int swPin4 = 3;
    private int swPin1 = 0;

    /// <summary>
    /// Each command field stays null until its property is first read, and from then on holds that
    /// same instance.
    /// </summary>
    private RelayCommand _serialProtocolRS232Ch1;
    private RelayCommand _serialProtocolRS485Ch1;
    private RelayCommand _physicalSwControlCommand;
    private RelayCommand _eepromControlCommand;
    private RelayCommand _backwardCompatibilityOnCommand = null;
    private RelayCommand _backwardCompatibilityOffCommand = null;
    private RelayCommand _saveSerialProtocolCommand = null;
    private RelayCommand _reloadDipSwSettingsFromEepromCommand = null;
    private RelayCommand<object> _setSerialProtocolCommand = null;
    private RelayCommand<object> _setBpModeCommand = null;

    /// <summary>
    /// These status objects are reused for every read of OnboardSerialDataChannels; the getter
    /// overwrites their flags rather than creating new ones.
    /// </summary>
    private List<OnboardSerialDataChannel> _onboardSerialDataChannels = new List<OnboardSerialDataChannel>(NumOnboardSerialDataChannels)
        {
            new OnboardSerialDataChannel("Channel 1A"),
            new OnboardSerialDataChannel("Channel 1B"),
            new OnboardSerialDataChannel("Channel 2A"),
            new OnboardSerialDataChannel("Channel 2B"),
            new OnboardSerialDataChannel("Channel 3A"),
            new OnboardSerialDataChannel("Channel 3B"),
            new OnboardSerialDataChannel("Channel 4A"),
            new OnboardSerialDataChannel("Channel 4B")
        };

    /// <summary>
    /// Backing list for Is422Mode, refilled from register 0x04 on each read; callers always get
    /// this same instance.
    /// </summary>
    private List<bool> _is422Mode = new List<bool>(NumOnboardSerialDataChannels){ false, false, false, false, false, false, false, false};

    /// <summary>
    /// Per-channel protocol choices edited from outside. Unlike the other lists, their SerialMode
    /// values persist between reads, and they are the source for SerialDataChannelsBitsToByte and
    /// WriteSerialProtocol. Lists assigned through the setter should keep eight channels in this
    /// order, since the getter pairs entry i with Is422Mode[i] and the bit-packing methods use
    /// position as the bit number.
    /// </summary>
    private List<SerialDataChannel> _serialDataChannels = new List<SerialDataChannel>(NumOnboardSerialDataChannels)
        {
            new SerialDataChannel("Channel 1A"),
            new SerialDataChannel("Channel 1B"),
            new SerialDataChannel("Channel 2A"),
            new SerialDataChannel("Channel 2B"),
            new SerialDataChannel("Channel 3A"),
            new SerialDataChannel("Channel 3B"),
            new SerialDataChannel("Channel 4A"),
            new SerialDataChannel("Channel 4B")
        };
     
    /// <summary>
    /// Four nibbles, one per switch, refreshed by DipSw from the physical-setting registers.
    /// </summary>
    private List<byte> _dipSw = new List<byte>(){0x00, 0x00, 0x00, 0x00};

    /// <summary>
    /// Indexed [switch][pin], both zero-based, so _onboardDipSwitch[1][2] is SW2:3 and reflects bit
    /// 2 of DipSw[1].
    /// </summary>
    private List<List<OnboardDipSwitch>> _onboardDipSwitch = new List<List<OnboardDipSwitch>>(NumOfDipSwitches)
        {
            new List<OnboardDipSwitch>(NumSwitches)
                {
                    new OnboardDipSwitch("SW1:1"),
                    new OnboardDipSwitch("SW1:2"),
                    new OnboardDipSwitch("SW1:3"),
                    new OnboardDipSwitch("SW1:4"),
                },
             new List<OnboardDipSwitch>(NumSwitches)
                {
                    new OnboardDipSwitch("SW2:1"),
                    new OnboardDipSwitch("SW2:2"),
                    new OnboardDipSwitch("SW2:3"),
                    new OnboardDipSwitch("SW2:4"),
                },
             new List<OnboardDipSwitch>(NumSwitches)
                {
                    new OnboardDipSwitch("SW3:1"),
                    new OnboardDipSwitch("SW3:2"),
                    new OnboardDipSwitch("SW3:3"),
                    new OnboardDipSwitch("SW3:4"),
                },
             new List<OnboardDipSwitch>(NumSwitches)
                {
                    new OnboardDipSwitch("SW4:1"),
                    new OnboardDipSwitch("SW4:2"),
                    new OnboardDipSwitch("SW4:3"),
                    new OnboardDipSwitch("SW4:4"),
                }                
        };

    /// <summary>
    /// Nibble caches for three switch views. _preEepromDipSw combines takeover SW1/SW2 with the UI
    /// channel choices, _preSavedEepromDipSw reads the takeover registers, and _eepromDipSw reads
    /// the saved bytes at 0x90/0x91.
    /// </summary>
    private List<byte> _preEepromDipSw = new List<byte>() { 0x00, 0x00, 0x00, 0x00 };
    private List<byte> _preSavedEepromDipSw = new List<byte>() { 0x00, 0x00, 0x00, 0x00 };
    private List<byte> _eepromDipSw = new List<byte>() { 0x00, 0x00, 0x00, 0x00 };

    /// <summary>
    /// Per-pin ON flags for each switch, taken from the takeover registers through
    /// PreSavedEepromDipSw.
    /// </summary>
    private List<bool> _sw1SettingControl = new List<bool>() { false, false, false, false };
    private List<bool> _sw2SettingControl = new List<bool>() { false, false, false, false };
    private List<bool> _sw3SettingControl = new List<bool>() { false, false, false, false };
    private List<bool> _sw4SettingControl = new List<bool>() { false, false, false, false };    

    #region Construction

    /// <summary>
    /// Passes the one-block layout to FormattedData, which owns _rawData. All getters index
    /// _rawData[Main] and return whatever that buffer currently holds.
    /// </summary>
    public Fpga907Serial()
        : base(Fpga907Serial.RawDataConfigs)
    {
    }

    #endregion

    #region Properties

    [DisplayName("ID")]
    public FpgaId Id
    {
      get
      {
        // Byte 0 holds the FPGA identity. A byte with no FpgaId member is reported as Unknown
        // rather than cast to an undefined enum value.
        if (!Enum.IsDefined(typeof(FpgaId), (int)_rawData[Main][0x00]))
        {
          // the 907 currently only supports the 907 ADC, DAC, and SERIAL fpga
          return FpgaId.Unknown;          
        }
        return (FpgaId)_rawData[Main][0x00];
      }
      // Assignments to this and the other empty setters are discarded; the value always comes from
      // the register image.
      set { }
    }

    [DisplayName("Version")]
    public string Version
    {
      // Formats byte 0x02 as two uppercase hex digits, so 0xA4 gives "A4".
      get { return string.Format("{0:X2}", _rawData[Main][0x02]).LettersAndDigitsOnly(); }
      set { }
    }

    public ushort FwVersion
    {
      get
      {
        ushort val = 0;
        // Parses the hex text back to a number, so "A4" becomes 164 (0xA4), which
        // EepromDipSwitchChanged compares against 0xA4. If parsing fails, val is 0, which is below
        // that threshold.
        UInt16.TryParse(Version, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out val);
        return val;
      }
      set { }
    }

    public string SerialNumber
    {
      // The identity strings are four consecutive 16-byte ASCII fields: serial number at
      // 0x50–0x5F, date code at 0x60–0x6F, assembly number at 0x70–0x7F and PCB number at
      // 0x80–0x8F. Each is filtered to letters and digits so unset or padding bytes drop out.
      get { return Encoding.ASCII.GetString(_rawData[Main], FpgaRegSerNumMemStart, 16).LettersAndDigitsOnly(); }
      set { }
    }
    
    public string DateCode
    {
      get { return Encoding.ASCII.GetString(_rawData[Main], FpgaRegSerNumMemStart + 16, 16).LettersAndDigitsOnly(); }
      set { }
    }

    public string AssemblyNumber
    {
      get { return Encoding.ASCII.GetString(_rawData[Main], FpgaRegSerNumMemStart + 32, 16).LettersAndDigitsOnly(); }
      set { }
    }

    public string PcbNumber
    {
      get { return Encoding.ASCII.GetString(_rawData[Main], FpgaRegSerNumMemStart + 48, 16).LettersAndDigitsOnly(); }
      set { }
    }

    /// <summary>
    /// Sends bytes to a register, taking the start register and the data and returning success. The
    /// write methods that check it throw ArgumentNullException when it is unset.
    /// </summary>
    public Func<byte, byte[], bool> WriteData { get; set; }

    #endregion

    #region Auto-generated

    [DisplayName("Board Mode")]
    public LinkSide BoardMode
    {
      // Bit 0 of register 0x07: clear means Remote, set means Console.
      get { return ((_rawData[Main][0x07] & 1 << 0) == 0x00) ? LinkSide.Remote : LinkSide.Console; }
      set { }
    }

    public Int64 FPGATransactionDelay
    {
      // Value in milliseconds, used both for TransactionDelay waits and as the verify timeout:
      // 1000 for a Remote board, 3000 for a Console board.
      get { return (BoardMode == LinkSide.Remote) ? 1000 : 3000; }
      set { }
    }

    public bool IsDataRefreshRequired
    {
      get
      {
        // Stays true until the first EepromDipSwitchChanged read on a Serial FPGA at firmware 0xA4
        // or later, and never returns to true for this object.
        return _dataRefreshRequired;
      }
    }

    [DisplayName("Backplane Mode")]
    public string BackplaneMode
    {
      get
      {
        // Re-decodes register 0x09 on every read. The five backplane properties each decode
        // separately, so they can disagree if the image changes between reads.
        DecodeSW2();
        return _backplaneMode;
      }
      set { }
    }

    [DisplayName("Active IO Channels")]
    public string ActiveIOChannels
    {
      get
      {
        DecodeSW2();
        return _activeIOChannels;
      }
      set { }
    }

    [DisplayName("Backplane Channels")]
    public string BackplaneChannels
    {
      get
      {
        DecodeSW2();
        return _backplaneChannels;
      }
      set { }
    }

    [DisplayName("Maximum Baud Rate")]
    public string MaxBaudRate
    {
      get
      {
        DecodeSW2();
        return _maxBaudRate;
      }
      set { }
    }

    [DisplayName("Sample Rate")]
    public string SampleRate
    {
      get
      {
        DecodeSW2();
        return _sampleRate;
      }
      set { }
    }

    [Category("Data Channels")]
    [DisplayName("Onboard Serial Data Channels")]    
    public ReadOnlyCollection<OnboardSerialDataChannel> OnboardSerialDataChannels
    {
      get
      {
        // Activity flags are active-low: a clear bit in 0x0A (Tx) or 0x0B (Rx) means activity.
        // Channel i uses bit i of every register, so 1B uses bit 1. Its mode comes from bit i of
        // 0x08 (switch setting) and bit i of 0x04 (RS422 flag), the same per-channel layout
        // WriteSerialProtocol uses for 0xF1.
        _onboardSerialDataChannels[0].TxActivity = ((_rawData[Main][0x0A] & (1 << 0)) == 0x00) ? true : false;
        _onboardSerialDataChannels[0].RxActivity = ((_rawData[Main][0x0B] & (1 << 0)) == 0x00) ? true : false;
        _onboardSerialDataChannels[0].SerialMode = DecodeSerialMode(((_rawData[Main][0x08] & (1 << 0)) != 0x00) ? true : false, ((_rawData[Main][0x04] & (1 << 0)) != 0x00) ? true : false);

        _onboardSerialDataChannels[1].TxActivity = ((_rawData[Main][0x0A] & (1 << 1)) == 0x00) ? true : false;
        _onboardSerialDataChannels[1].RxActivity = ((_rawData[Main][0x0B] & (1 << 1)) == 0x00) ? true : false;
        _onboardSerialDataChannels[1].SerialMode = DecodeSerialMode(((_rawData[Main][0x08] & (1 << 1)) != 0x00) ? true : false, ((_rawData[Main][0x04] & (1 << 1)) != 0x00) ? true : false);

        _onboardSerialDataChannels[2].TxActivity = ((_rawData[Main][0x0A] & (1 << 2)) == 0x00) ? true : false;
        _onboardSerialDataChannels[2].RxActivity = ((_rawData[Main][0x0B] & (1 << 2)) == 0x00) ? true : false;
        _onboardSerialDataChannels[2].SerialMode = DecodeSerialMode(((_rawData[Main][0x08] & (1 << 2)) != 0x00) ? true : false, ((_rawData[Main][0x04] & (1 << 2)) != 0x00) ? true : false);

        _onboardSerialDataChannels[3].TxActivity = ((_rawData[Main][0x0A] & (1 << 3)) == 0x00) ? true : false;
        _onboardSerialDataChannels[3].RxActivity = ((_rawData[Main][0x0B] & (1 << 3)) == 0x00) ? true : false;
        _onboardSerialDataChannels[3].SerialMode = DecodeSerialMode(((_rawData[Main][0x08] & (1 << 3)) != 0x00) ? true : false, ((_rawData[Main][0x04] & (1 << 3)) != 0x00) ? true : false);

        _onboardSerialDataChannels[4].TxActivity = ((_rawData[Main][0x0A] & (1 << 4)) == 0x00) ? true : false;
        _onboardSerialDataChannels[4].RxActivity = ((_rawData[Main][0x0B] & (1 << 4)) == 0x00) ? true : false;
        _onboardSerialDataChannels[4].SerialMode = DecodeSerialMode(((_rawData[Main][0x08] & (1 << 4)) != 0x00) ? true : false, ((_rawData[Main][0x04] & (1 << 4)) != 0x00) ? true : false);

        _onboardSerialDataChannels[5].TxActivity = ((_rawData[Main][0x0A] & (1 << 5)) == 0x00) ? true : false;
        _onboardSerialDataChannels[5].RxActivity = ((_rawData[Main][0x0B] & (1 << 5)) == 0x00) ? true : false;
        _onboardSerialDataChannels[5].SerialMode = DecodeSerialMode(((_rawData[Main][0x08] & (1 << 5)) != 0x00) ? true : false, ((_rawData[Main][0x04] & (1 << 5)) != 0x00) ? true : false);

        _onboardSerialDataChannels[6].TxActivity = ((_rawData[Main][0x0A] & (1 << 6)) == 0x00) ? true : false;
        _onboardSerialDataChannels[6].RxActivity = ((_rawData[Main][0x0B] & (1 << 6)) == 0x00) ? true : false;
        _onboardSerialDataChannels[6].SerialMode = DecodeSerialMode(((_rawData[Main][0x08] & (1 << 6)) != 0x00) ? true : false, ((_rawData[Main][0x04] & (1 << 6)) != 0x00) ? true : false);

        _onboardSerialDataChannels[7].TxActivity = ((_rawData[Main][0x0A] & (1 << 7)) == 0x00) ? true : false;
        _onboardSerialDataChannels[7].RxActivity = ((_rawData[Main][0x0B] & (1 << 7)) == 0x00) ? true : false;
        _onboardSerialDataChannels[7].SerialMode = DecodeSerialMode(((_rawData[Main][0x08] & (1 << 7)) != 0x00) ? true : false, ((_rawData[Main][0x04] & (1 << 7)) != 0x00) ? true : false);


        // The wrapper is read-only, but the channel objects inside it are shared and change on the
        // next read.
        return _onboardSerialDataChannels.AsReadOnly();
      }
      set { }
    }

    public List<bool> Is422Mode
    {
      get
      {
        byte reg = 0x04;
        for (int i = 0; i < NumOnboardSerialDataChannels; i++)
        {
          // A set bit i in register 0x04 means channel i is in RS422 mode. For example, 0x05 marks
          // 1A and 2A.
          _is422Mode[i] = !((_rawData[Main][reg] & (1 << i)) == 0x00);
        }

        return _is422Mode;
      }
      set { }
    }
    
    public List<SerialDataChannel> SerialDataChannels
    {
      get
      {
        for (int i = 0; i < _serialDataChannels.Count; i++)
        {
          // IsEnable is false for RS422 channels, and their mode is forced to RS422. Other
          // channels keep whatever SerialMode was last assigned, so a channel whose 0x04 bit
          // clears keeps RS422 until something assigns a new mode. Is422Mode is recomputed on each
          // access here.
          _serialDataChannels[i].IsEnable = !Is422Mode[i];

          if (Is422Mode[i])
          {
            _serialDataChannels[i].SerialMode = SerialProtocolMode.RS422;
          }
        }

        return _serialDataChannels;
      }
      set 
      {
        // Replaces the list and raises change notification; the next get applies the RS422 rules
        // to the new list.
        _serialDataChannels = value;
        OnPropertyChanged("SerialDataChannels");
      }
    }

    public IEnumerable<string> BackplaneModes
    {
      get
      {
        // Builds a fresh list of enum descriptions on each read, in Enum.GetValues order
        // (ascending value).
        var items = new List<string>();
        foreach (var item in Enum.GetValues(typeof(SerBackplaneMode)))
        {
          items.Add((item as Enum).Description());
        }
        return items.AsReadOnly();
      }
    }

    public SerBackplaneMode BackplaneModeActive
    {
      get
      {
        // Reads the SW2 nibble from the upper half of takeover register 0xF0 through
        // PreEepromDipSw. A nibble of 0x00 yields Unknown because that is Unknown's value, and
        // 0x01 yields Unknown because it has no member.
        var mode = PreEepromDipSw[1];
        _backplaneModeActive = Enum.IsDefined(typeof(SerBackplaneMode), (int)mode) ? (SerBackplaneMode)mode : SerBackplaneMode.Unknown;

        return _backplaneModeActive;
      }
      set { }
    }

    public bool IsBoardPhysicalSwCtr
    {
      // True when bit 3 of the physical SW1 nibble is set, which under the active-low rule means
      // pin SW1:4 is OFF.
      get { return ((DipSw[0] & (1 << 3)) != 0x00) ? true : false; }
      set { }
    }

    [DisplayName("Dip Switches Status")]
    public List<byte> DipSw
    {
      get
      {
        const byte sw1PhysicalSettingReg = FpgaRegPhysicalSettingSw1;
        const byte sw2PhysicalSettingReg = FpgaRegPhysicalSettingSw2;
        const byte sw34PhysicalSettingReg = FpgaRegPhysicalSettingSw34;

        const byte lowerNibbleMask = 0x0F;
        const byte upperNibbleMask = 0xF0;

        // Switches 1 and 2 take the lower nibbles of 0x0C and 0x0E. 0x0D carries both 3 and 4, so
        // for 0x0D = 0xA5, DipSw[2] is 0x5 and DipSw[3] is 0xA.
        _dipSw[0] = (byte)(lowerNibbleMask & _rawData[Main][sw1PhysicalSettingReg]);
        _dipSw[1] = (byte)(lowerNibbleMask & _rawData[Main][sw2PhysicalSettingReg]);
        _dipSw[2] = (byte)(lowerNibbleMask & _rawData[Main][sw34PhysicalSettingReg]);
        _dipSw[3] = (byte)((upperNibbleMask & _rawData[Main][sw34PhysicalSettingReg]) >> 4);

        return _dipSw;
      }
      set { }
    }
    
    [Category("Dip Switches")]
    [DisplayName("Onboard SW")]
    public ReadOnlyCollection<List<OnboardDipSwitch>> OnboardDipSw
    {
      get
      {
        int numOfSwitches = 4;
        int numOfDips = 4;

        for (int i = 0; i < numOfSwitches; i++)
        {
          for (int j = 0; j < numOfDips; j++)
          {
            // A clear bit means ON. Each of the two DipSw calls per pin re-reads the physical
            // registers.
            _onboardDipSwitch[i][j].SwOn = ((DipSw[i] & (1 << j)) == 0x00);
            _onboardDipSwitch[i][j].SwitchStatus = DecodeSwitchStatus(((DipSw[i] & (1 << j)) == 0x00));
          }
        }

        return _onboardDipSwitch.AsReadOnly();
      }
      set { }
    }

    [DisplayName("Dip Switch Status from UI")]
    public List<byte> PreEepromDipSw
    {
      get
      {
        const byte sw12FinalSettingReg = FpgaRegTakeoverSw12;

        const byte lowerNibbleMask = 0x0F;
        const byte upperNibbleMask = 0xF0;

        // SW1 and SW2 come from takeover register 0xF0, but SW3 and SW4 come from the UI channel
        // choices rather than 0xF1. So this list differs from EepromDipSw while channel edits are
        // unsaved. For example, RS485 on 1A and RS422 on 2B gives 0x09, so [2] is 0x9 and [3] is
        // 0x0.
        _preEepromDipSw[0] = (byte)(lowerNibbleMask & _rawData[Main][sw12FinalSettingReg]);
        _preEepromDipSw[1] = (byte)((upperNibbleMask & _rawData[Main][sw12FinalSettingReg]) >> 4);
        _preEepromDipSw[2] = (byte)(lowerNibbleMask & SerialDataChannelsBitsToByte());
        _preEepromDipSw[3] = (byte)((upperNibbleMask & SerialDataChannelsBitsToByte()) >> 4);

        return _preEepromDipSw;
      }
      set { }
    }

    [DisplayName("Dip Switch Status from pre-EEPROM")]
    public List<byte> PreSavedEepromDipSw
    {
      get
      {
        const byte sw12FinalSettingReg = FpgaRegTakeoverSw12;
        const byte sw34FinalSettingReg = FpgaRegTakeoverSw34;

        const byte lowerNibbleMask = 0x0F;
        const byte upperNibbleMask = 0xF0;

        // Uses the same nibble split as PreEepromDipSw, but all four nibbles come from the
        // takeover registers 0xF0 and 0xF1 as last read into the image.
        _preSavedEepromDipSw[0] = (byte)(lowerNibbleMask & _rawData[Main][sw12FinalSettingReg]);
        _preSavedEepromDipSw[1] = (byte)((upperNibbleMask & _rawData[Main][sw12FinalSettingReg]) >> 4);
        _preSavedEepromDipSw[2] = (byte)(lowerNibbleMask & _rawData[Main][sw34FinalSettingReg]);
        _preSavedEepromDipSw[3] = (byte)((upperNibbleMask & _rawData[Main][sw34FinalSettingReg]) >> 4);

        return _preSavedEepromDipSw;
      }
      set { }
    }

    [DisplayName("Dip Switch Status from EEPROM")]
    public List<byte> EepromDipSw
    {
      get
      {
        // The saved switch bytes sit right after the identity strings: 0x90 packs SW1 low and SW2
        // high, and 0x91 packs SW3 low and SW4 high.
        const byte sw12MemSetReg = 0x90;
        const byte sw34MemSetReg = 0x91;

        const byte lowerNibbleMask = 0x0F;
        const byte upperNibbleMask = 0xF0;

        _eepromDipSw[0] = (byte)(lowerNibbleMask & _rawData[Main][sw12MemSetReg]);
        _eepromDipSw[1] = (byte)((upperNibbleMask & _rawData[Main][sw12MemSetReg]) >> 4);
        _eepromDipSw[2] = (byte)(lowerNibbleMask & _rawData[Main][sw34MemSetReg]);
        _eepromDipSw[3] = (byte)((upperNibbleMask & _rawData[Main][sw34MemSetReg]) >> 4);

        return _eepromDipSw;
      }
      set { }
    }
    
    public List<bool> Sw1SettingControl
    {
      get
      {
        int swNum = 1;

        for (int i = 0; i < NumOfDipSwitches; i++)
        {
          // True when bit i of this switch's takeover nibble is clear, meaning pin i is ON. The
          // four SwN getters differ only in swNum.
          _sw1SettingControl[i] = ((PreSavedEepromDipSw[swNum - 1] & (1 << i)) == 0x00);
        }

        return _sw1SettingControl;
      }
      set { }
    }

    public List<bool> Sw2SettingControl
    {
      get
      {
        int swNum = 2;

        for (int i = 0; i < NumOfDipSwitches; i++)
        {
          _sw2SettingControl[i] = ((PreSavedEepromDipSw[swNum - 1] & (1 << i)) == 0x00);
        }

        return _sw2SettingControl;
      }
      set { }
    }

    public List<bool> Sw3SettingControl
    {
      get
      {
        int swNum = 3;

        for (int i = 0; i < NumOfDipSwitches; i++)
        {
          _sw3SettingControl[i] = ((PreSavedEepromDipSw[swNum - 1] & (1 << i)) == 0x00);
        }

        return _sw3SettingControl;
      }
      set { }
    }

    public List<bool> Sw4SettingControl
    {
      get
      {
        int swNum = 4;

        for (int i = 0; i < NumOfDipSwitches; i++)
        {
          _sw4SettingControl[i] = ((PreSavedEepromDipSw[swNum - 1] & (1 << i)) == 0x00);
        }

        return _sw4SettingControl;
      }
      set { }
    }

    /// <summary>
    /// Reading this property can write to the device: on the first qualifying read it pushes the
    /// saved switch bytes into the takeover registers.
    /// </summary>
    public bool EepromDipSwitchChanged
    {
      get
      {
        // Reloading from saved memory happens once, and only for the Serial FPGA at firmware 0xA4
        // or later.
        if (_dataRefreshRequired && Id == FpgaId.Serial && FwVersion >= 0xA4)
        {
          // Only for 907 Serial with FW Version 0xA4 or later, and Data refresh required
          ReloadDipSwSettingsFromEeprom();
          // Cleared even if the reload returned false, so the reload is attempted only once. An
          // FPGA that is not Serial, or that reports older firmware, leaves the flag set and is
          // rechecked on every read.
          _dataRefreshRequired = false;
        }

        // Compares nibble by nibble, so it reports true when either the takeover SW1/SW2 nibbles
        // or the UI channel choices differ from the saved bytes. For example, a saved 0x91 of 0x00
        // with 1A switched to RS485 gives [2] 0x1 against 0x0, so the result is true.
        if ((PreEepromDipSw[0] != EepromDipSw[0]) || (PreEepromDipSw[1] != EepromDipSw[1]) || (PreEepromDipSw[2] != EepromDipSw[2]) || (PreEepromDipSw[3] != EepromDipSw[3]))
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
    
    #endregion

    #region Method Private

    /// <summary>
    /// RS422 takes precedence over the switch bit; otherwise a set bit selects RS485 and a clear
    /// bit selects RS232.
    /// </summary>
    private OnboardSerialDataChannel.SerialCommunicationsMode DecodeSerialMode(bool switchSetting, bool is422mode)
    {
      if (is422mode)
      {
        return OnboardSerialDataChannel.SerialCommunicationsMode.RS422;
      }

      return (switchSetting) ? OnboardSerialDataChannel.SerialCommunicationsMode.RS485 : OnboardSerialDataChannel.SerialCommunicationsMode.RS232;
    }

    private void DecodeSW2()
    {
      // Only the lower nibble of register 0x09 is used, giving 0–15 with one case each. Nibbles
      // 0x00 and 0x01 describe 8:4 layouts that have no SerBackplaneMode member.
      switch (_rawData[Main][0x09] & 0x0F)
      {
        case 0x00:  // Mode_ 0
          _backplaneMode = "8:4 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "1, 2, 3, 4";
          _maxBaudRate = "600 KBaud";
          _sampleRate = "3.75 MHz";
          break;

        case 0x01:  // Mode_ 1
          _backplaneMode = "8:4 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "3, 4, 5, 6";
          _maxBaudRate = "600 KBaud";
          _sampleRate = "3.75 MHz";
          break;

        case 0x02:  // Mode_ 2
          _backplaneMode = "4:4 Router";
          _activeIOChannels = "1A, 2A, 3A, 4A";
          _backplaneChannels = "1, 2, 3, 4";
          _maxBaudRate = "2.5 MBaud";
          _sampleRate = "15 MHz";
          break;

        case 0x03:  // Mode_ 3
          _backplaneMode = "4:4 Router";
          _activeIOChannels = "1B, 2B, 3B, 4B";
          _backplaneChannels = "3, 4, 5, 6";
          _maxBaudRate = "2.5 MBaud";
          _sampleRate = "15 MHz";
          break;

        case 0x04:  // Mode_ 4
          _backplaneMode = "4:1 Mux/Demux";
          _activeIOChannels = "1B, 2B, 3B, 4B";
          _backplaneChannels = "5";
          _maxBaudRate = "400 KBaud";
          _sampleRate = "2.5 MHz";
          break;

        case 0x05:  // Mode_ 5
          _backplaneMode = "4:1 Mux/Demux";
          _activeIOChannels = "1B, 2B, 3B, 4B";
          _backplaneChannels = "1";
          _maxBaudRate = "400 KBaud";
          _sampleRate = "2.5 MHz";
          break;

        case 0x06:  // Mode_ 6
          _backplaneMode = "4:1 Mux/Demux";
          _activeIOChannels = "1B,2B,3B,4B, 1A,2A,3A,4A";
          _backplaneChannels = "1, 2";
          _maxBaudRate = "400 KBaud";
          _sampleRate = "2.5 MHz";
          break;

        case 0x07:  // Mode_ 7
          _backplaneMode = "4:1 Mux/Demux";
          _activeIOChannels = "1B,2B,3B,4B, 1A,2A,3A,4A";
          _backplaneChannels = "5, 6";
          _maxBaudRate = "400 KBaud";
          _sampleRate = "2.5 MHz";
          break;

        case 0x08:  // Mode_ 8
          _backplaneMode = "8:1 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "1";
          _maxBaudRate = "250 KBaud";
          _sampleRate = "1.5 MHz";
          break;

        case 0x09:  // Mode_ 9
          _backplaneMode = "8:1 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "1";
          _maxBaudRate = "250 KBaud";
          _sampleRate = "1.5 MHz";
          break;

        case 0x0A:  // Mode_ A
          _backplaneMode = "8:1 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "2";
          _maxBaudRate = "250 KBaud";
          _sampleRate = "1.5 MHz";
          break;

        case 0x0B:  // Mode_ B
          _backplaneMode = "8:1 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "3";
          _maxBaudRate = "250 KBaud";
          _sampleRate = "1.5 MHz";
          break;

        case 0x0C:  // Mode_ C
          _backplaneMode = "8:1 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "4";
          _maxBaudRate = "250 KBaud";
          _sampleRate = "1.5 MHz";
          break;

        case 0x0D:  // Mode_ D
          _backplaneMode = "8:1 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "5";
          _maxBaudRate = "250 KBaud";
          _sampleRate = "1.5 MHz";
          break;

        case 0x0E:  // Mode_ E
          _backplaneMode = "8:1 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "6";
          _maxBaudRate = "250 KBaud";
          _sampleRate = "1.5 MHz";
          break;

        case 0x0F:  // Mode_ F
          _backplaneMode = "8:1 Mux/Demux";
          _activeIOChannels = "1A thru 4B";
          _backplaneChannels = "6";
          _maxBaudRate = "250 KBaud";
          _sampleRate = "1.5 MHz";
          break;

        default:  // Mode_ Unknown
          _backplaneMode = "Unknown";
          _activeIOChannels = "Unknown";
          _backplaneChannels = "Unknown";
          _maxBaudRate = "Unknown";
          _sampleRate = "Unknown";
          break;
      }
    }

    private OnboardDipSwitch.DipSwitchStatus DecodeSwitchStatus(bool swBitSetting)
    {
      // The caller has already applied the active-low rule, so true (bit clear) maps to ON.
      return (swBitSetting) ? OnboardDipSwitch.DipSwitchStatus.ON : OnboardDipSwitch.DipSwitchStatus.OFF;
    }

    #endregion

    #region Method Public

    /// <summary>
    /// Performs a read-modify-write of one pin in a takeover register: the current byte from the
    /// image keeps every other pin, and only the chosen bit changes. It returns WriteData's result
    /// with no delay or verify.
    /// </summary>
    public bool WriteSwSetting(int dipSwNum, int swPin, bool swState)
    {
      if (WriteData == null)
      {
        throw new ArgumentNullException(
            "The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
      }

      byte newSwSetting;
      int pinNum = swPin;
      byte reg;

      // Maps a switch and a zero-based pin (0–3) to a register bit: SW1 uses bits 0–3 and SW2 bits
      // 4–7 of 0xF0, while SW3 uses bits 0–3 and SW4 bits 4–7 of 0xF1. For example, switch 4, pin
      // 2 becomes bit 6 of 0xF1.
      switch (dipSwNum)
      {
        case 1:
          reg = FpgaRegTakeoverSw12;
          break;

        case 2:
          pinNum = pinNum + 4;
          reg = FpgaRegTakeoverSw12;
          break;

        case 3:
          reg = FpgaRegTakeoverSw34;
          break;

        case 4:
          pinNum = pinNum + 4;
          reg = FpgaRegTakeoverSw34;
          break;

        default:
          throw new ArgumentOutOfRangeException("dipSwNum", "Invalid dip switch specified. [" + dipSwNum + "]");
      }

      // swState true means ON, which is a cleared bit; false sets the bit.
      newSwSetting = (swState == true) ? _rawData[Main][reg].ClearBit(pinNum) : _rawData[Main][reg].SetBit(pinNum);
      return WriteData(reg, new[] {newSwSetting});
    }

    /// <summary>
    /// chNum is one-based: channels 1–4 map to SW3 pins 0–3 and channels 5–8 to SW4 pins 0–3, so
    /// channel 6 becomes SW4 pin 1, which is bit 5 of 0xF1. Any other number returns false without
    /// writing.
    /// </summary>
    public bool WriteSerialProtocol(int chNum)
    {
      int dipSwNum = 0;
      int swPin = 0;

      switch (chNum)
      {
        case 1:
        case 2:
        case 3:
        case 4:
          dipSwNum = 3;
          swPin = chNum - 1;
          break;

        case 5:
        case 6:
        case 7:
        case 8:
          dipSwNum = 4;
          swPin = chNum - 5;
          break;
            
        default:
          return false;
      }

      // RS232 is written as ON (bit cleared), and RS485 or RS422 as OFF (bit set), matching
      // SerialDataChannelsBitsToByte. Reading SerialDataChannels here applies the RS422 override
      // first.
      bool swSetting = (SerialDataChannels[chNum-1].SerialMode == SerialProtocolMode.RS232) ? true : false;

      return WriteSwSetting(dipSwNum, swPin, swSetting);
    }

    /// <summary>
    /// Writes all eight channel bits to 0xF1 in one write, replacing both SW3 and SW4. It then
    /// waits a fixed 1000 ms before polling for the new value, with FPGATransactionDelay as the
    /// timeout.
    /// </summary>
    public bool WriteSerialProtocolReg()
    {
      const byte sw34StoreReg = FpgaRegTakeoverSw34;      
      var newByteToWrite = SerialDataChannelsBitsToByte();

      bool success = WriteData(sw34StoreReg, new[] { newByteToWrite });
      TransactionDelay(1000);
      success &= VerifyWriteData(sw34StoreReg, newByteToWrite, FPGATransactionDelay);

      return success;
    }

    /// <summary>
    /// Skips the write and returns true when the takeover SW2 nibble already equals the mode;
    /// otherwise delegates to WriteBpModeReg.
    /// </summary>
    public bool WriteBpMode(SerBackplaneMode mode)
    {
      byte newValue = (byte)mode;

      if(PreEepromDipSw[1] == newValue)
      {
        return true;
      }
      else
      {
        return WriteBpModeReg(newValue);
      }
    }

    public bool WriteBpModeReg(byte newValue)
    {
      const byte sw12StoreReg = FpgaRegTakeoverSw12;
      byte byteToWriteBpToEnd = (EepromDipSw[0]);
      var bitWisePosition = 4;

      // Puts the mode in the upper nibble and the saved SW1 nibble from 0x90 in the lower nibble,
      // not the current takeover SW1. For example, mode 0x08 with EepromDipSw[0] = 0x3 gives 0x83.
      // Mode values above 0x0F lose their high bits in the byte cast.
      newValue = (byte)((newValue << bitWisePosition) | byteToWriteBpToEnd);

      // No TransactionDelay precedes the verify here; VerifyWriteData polls for up to
      // FPGATransactionDelay ms instead.
      bool success = WriteData(sw12StoreReg, new[] { newValue });
      success &= VerifyWriteData(sw12StoreReg, newValue, FPGATransactionDelay);

      return success;
    }

    /// <summary>
    /// Bit i is set when channel i is RS485 or RS422 and clear for RS232, so RS485 on 1A and RS422
    /// on 2B gives 0x09. Because it reads through SerialDataChannels, channels flagged RS422 in
    /// 0x04 also count as set.
    /// </summary>
    public byte SerialDataChannelsBitsToByte()
    {
      byte serialModeMask = 0;
      int bitPosition = 0;

      foreach (var dataChannel in SerialDataChannels)
      {
        if (dataChannel.SerialMode == SerialProtocolMode.RS485 || dataChannel.SerialMode == SerialProtocolMode.RS422)
        {
          serialModeMask = serialModeMask.SetBit(bitPosition);
        }

        bitPosition++;
      }

      return serialModeMask;
    }

    /// <summary>
    /// Reverses SerialDataChannelsBitsToByte for eight bits, except that a set bit always becomes
    /// RS485; the SerialDataChannels getter restores RS422 from register 0x04 on the next read. For
    /// 0x09, channels 1A and 2B become RS485.
    /// </summary>
    public void ReloadSerialDataChannelMode(byte val)
    {
      var numOfChannels = NumOnboardSerialDataChannels;
      for (int i = 0; i < numOfChannels; i++)
      {
        if (val.BitIsSet(i))
        {
          SerialDataChannels[i].SerialMode = SerialProtocolMode.RS485;
        }
        else
        {
          SerialDataChannels[i].SerialMode = SerialProtocolMode.RS232;
        }
      }
    }

    /// <summary>
    /// Commits in two steps: set bits 0 and 1 of FpgaRegWriteEnable, wait and verify, then clear
    /// them and verify again. The disable step runs only after a confirmed enable, and a failed
    /// verify returns false at once. Success is judged by the verify steps alone.
    /// </summary>
    public bool SaveAllSwSettings()
    {
      const byte writeEnableReg = FpgaRegWriteEnable;
      const int executeEepromWriteBitPos = 0;
      const int takeOverSwitchSetBitPos = 1;
      const byte writeDisable = 0xFC;
      var hwDelay = (int)FPGATransactionDelay;


      // Apply SW setting using Shadow SW logic & Write to EEPROM
      var fpgaRegSetting = (_rawData[Main][writeEnableReg].SetBit(executeEepromWriteBitPos));
      fpgaRegSetting = (fpgaRegSetting.SetBit(takeOverSwitchSetBitPos));

      WriteData(writeEnableReg, new[] { fpgaRegSetting });
      TransactionDelay(FPGATransactionDelay);

      if (!VerifyWriteData(writeEnableReg, fpgaRegSetting, hwDelay))
      {
        return false;
      }
      

      // Disable EEPROM/ShadowSW writing mode
      var eepromRegDisableSetting = (byte)(_rawData[Main][writeEnableReg] & writeDisable);
      // Masking with 0xFC keeps bits 2–7 from the current image and clears bits 0 and 1, so 0x07
      // becomes 0x04.
      WriteData(writeEnableReg, new[] { eepromRegDisableSetting });
      TransactionDelay(FPGATransactionDelay);

      if (!VerifyWriteData(writeEnableReg, eepromRegDisableSetting, hwDelay))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Copies the saved bytes back into the takeover registers. The nibbles rebuild exactly the
    /// bytes at 0x90 and 0x91; for example, EepromDipSw [0x3, 0x8, 0x9, 0x0] gives 0x83 and 0x09,
    /// sent as one two-byte write starting at 0xF0. On success, the UI channel modes are reset from
    /// the SW3/SW4 byte, replacing any unsaved channel edits.
    /// </summary>
    public bool ReloadDipSwSettingsFromEeprom()
    {
      if (WriteData == null)
      {
        throw new ArgumentNullException(
            "The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
      }

      const byte sw12StoreReg = FpgaRegTakeoverSw12;
      var memoryRegSw12 = (EepromDipSw[1] << 4) | EepromDipSw[0];
      var memoryRegSw34 = (EepromDipSw[3] << 4) | EepromDipSw[2];
      var success = WriteData(sw12StoreReg, new[] { (byte)memoryRegSw12, (byte)memoryRegSw34 });
      if (success)
      {
        ReloadSerialDataChannelMode((byte)memoryRegSw34);
      }

      return success;
    }

    /// <summary>
    /// Sets or clears one bit by read-modify-write, then waits FPGATransactionDelay. When verify is
    /// true it returns only the bit-poll result; otherwise it returns WriteData's result.
    /// </summary>
    public bool WriteDataToFpgaTrigger(byte regNum, int bitNum, bool OneOrZero, bool verify, long timeout)
    {
      if (WriteData == null)
      {
        throw new ArgumentNullException(
            "The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
      }

      var success = false;
      var value = (OneOrZero) ? _rawData[Main][regNum].SetBit(bitNum) : _rawData[Main][regNum].ClearBit(bitNum);

      success = WriteData(regNum, new[] {value});
      TransactionDelay(FPGATransactionDelay);
      if (verify)
      {
        return VerifyWriteDataBit(regNum, bitNum, OneOrZero, timeout);
      }

      return success;
    }

    public bool VerifyWriteDataBit(byte regNum, int bitNum, bool expectedValue, long timeout)
    {
      var stopwatch = new Stopwatch();
      var boolResult = false;

      // Returns true at once if the image already shows the expected bit. Otherwise it polls the
      // same cached byte in a busy loop until it matches or more than timeout ms pass. The loop
      // reads only _rawData, so it can succeed only if that buffer is refreshed while it spins,
      // and it holds the calling thread meanwhile.
      if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
      {
        // kick out if we have expectedValue when Function Init is called
        return true;
      }

      stopwatch.Reset();
      stopwatch.Start();
      while ((boolResult==false) && (stopwatch.ElapsedMilliseconds <= timeout))
      {
        if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
        {
          stopwatch.Stop();
          boolResult = true;
        }
        else
        {
          boolResult = false;
        }
      }
        
      return boolResult;
    }

    /// <summary>
    /// Byte-wide counterpart of VerifyWriteDataBit, with the same immediate check and busy-wait
    /// polling of the cached register.
    /// </summary>
    public bool VerifyWriteData(byte regNum, byte expectedValue, long timeout)
    {
      var stopwatch = new Stopwatch();
      var boolResult = false;

      if (_rawData[Main][regNum] == expectedValue)
      {
        // kick out if we have expectedValue when Function Init is called
        return true;
      }

      stopwatch.Reset();
      stopwatch.Start();
      while ((boolResult == false) && (stopwatch.ElapsedMilliseconds <= timeout))
      {
        if (_rawData[Main][regNum] == expectedValue)
        {
          stopwatch.Stop();
          boolResult = true;
        }
        else
        {
          boolResult = false;
        }
      }

      return boolResult;
    }

    /// <summary>
    /// Spins the CPU rather than sleeping, blocking the calling thread until strictly more than
    /// delay ms have elapsed.
    /// </summary>
    public void TransactionDelay(Int64 delay)
    {
      var stopwatch = new Stopwatch();

      stopwatch.Reset();
      stopwatch.Start();

      do
      {
      } while (stopwatch.ElapsedMilliseconds <= delay);

      stopwatch.Stop();
    }

    public RelayCommand SerialProtocolRS232Ch1
    {
      get
      {
        // Turning SW3 pin 0 ON (clearing bit 0 of 0xF1) selects RS232 for channel 1A; the RS485
        // command below sets the same bit.
        return _serialProtocolRS232Ch1 ?? (_serialProtocolRS232Ch1 = new RelayCommand(() =>
        {
          WriteSwSetting(swDipIO1to4, swPin1, swOn);
        }));
      }
    }

    public RelayCommand SerialProtocolRS485Ch1
    {
      get
      {
        return _serialProtocolRS485Ch1 ?? (_serialProtocolRS485Ch1 = new RelayCommand(() =>
        {
          WriteSwSetting(swDipIO1to4, swPin1, swOff);
        }));
      }
    }

    public RelayCommand PhysicalSwControlCommand
    {
      get
      {
        // Sets bit 3 of 0xF0 (SW1 pin 3 OFF); EEPROMControlCommand clears the same bit.
        return _physicalSwControlCommand ?? (_physicalSwControlCommand = new RelayCommand(() =>
        {
          var swPos = 1;
          var swPin = 3;
          var swSetting = false;
          WriteSwSetting(swPos, swPin, swSetting);
        }));
      }
    }

    public RelayCommand EEPROMControlCommand
    {
      get
      {
        return _eepromControlCommand ?? (_eepromControlCommand = new RelayCommand(() =>
        {
          var swPos = 1;
          var swPin = 3;
          var swSetting = true;
          WriteSwSetting(swPos, swPin, swSetting);
        }));
      }
    }

    public RelayCommand BackwardCompatibilityOnCommand
    {
      get
      {
        // BackwardCompatibilityOnCommand sets bit 2 of 0xF0 (SW1 pin 2 OFF), and
        // BackwardCompatibilityOffCommand clears it.
        return _backwardCompatibilityOnCommand ?? (_backwardCompatibilityOnCommand = new RelayCommand(() =>
        {
          var swPos = 1;
          var swPin = 2;
          var swSetting = false;
          WriteSwSetting(swPos, swPin, swSetting);
        }));
      }
    }

    public RelayCommand BackwardCompatibilityOffCommand
    {
      get
      {
        return _backwardCompatibilityOffCommand ?? (_backwardCompatibilityOffCommand = new RelayCommand(() =>
        {
          var swPos = 1;
          var swPin = 2;
          var swSetting = true;
          WriteSwSetting(swPos, swPin, swSetting);
        }));
      }
    }

    public RelayCommand SaveSerialProtocolCommand
    {
      get
      {
        // Writes the channel byte to 0xF1 first and then commits with SaveAllSwSettings. The
        // commit runs even if the first step fails, because &= on bools does not short-circuit.
        return _saveSerialProtocolCommand ?? (_saveSerialProtocolCommand = new RelayCommand(() =>
        {
          bool boolResult = true;

          boolResult &= WriteSerialProtocolReg();
          boolResult &= SaveAllSwSettings();
        }));
      }
    }

    public RelayCommand ReloadDipSwSettingsFromEepromCommand
    {
      get
      {
        return _reloadDipSwSettingsFromEepromCommand ?? (_reloadDipSwSettingsFromEepromCommand = new RelayCommand(() =>
        {
          Console.WriteLine("You reached ReloadDipSwSettingsFromEepromCommand");
          ReloadDipSwSettingsFromEeprom();
        }));
      }
    }

    public RelayCommand<object> SetSerialProtocolCommand
    {
      get
      {
        return _setSerialProtocolCommand ?? (_setSerialProtocolCommand = new RelayCommand<object>(p =>
          {
            // The parameter is a hex string packing switch, pin and state nibbles. For example,
            // "321" gives switch 3, pin 2 and state nibble 1, which passes swState false and sets
            // bit 2 of 0xF1. Any other state nibble passes true and clears the bit. A parse
            // failure or a zero value leaves parsedVal at 0, and nothing is written.
            ushort parsedVal = 0;
            UInt16.TryParse(p.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parsedVal);
            int dipswnum = (parsedVal & 0x0F00) >> 8;   // Switch Number
            int swpin = (parsedVal & 0x00F0) >> 4;      // Pin Number
            bool swsetting = ((parsedVal & 0x000F) == 0x01) ? false : true;   // 1-ON, 0-OFF
            if(parsedVal != 0x00)
              WriteSwSetting(dipswnum, swpin, swsetting);
          }));
      }
    }

    public RelayCommand<object> SetBpModeCommand
    {
      get
      {
        return _setBpModeCommand ?? (_setBpModeCommand = new RelayCommand<object>(p =>
        {
          byte parsedVal = 0;
          // Parses a hex mode such as "A" and calls WriteBpModeReg directly, so unlike WriteBpMode
          // it writes even when the mode is unchanged. "A" with EepromDipSw[0] = 0x3 writes 0xA3
          // to 0xF0.
          if (Byte.TryParse(p.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parsedVal))
          {
            this.WriteBpModeReg(parsedVal);
          }
        }));
      }
    }
    #endregion
  }
}
