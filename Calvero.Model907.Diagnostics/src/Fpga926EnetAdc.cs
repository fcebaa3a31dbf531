namespace Calvero.Model907.Diagnostics.Models
{
    using Calvero.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// Class implements the FPGA interface for the 907_EM_F_ADC Fpga.
    /// </summary>
    [Serializable]
    public class Fpga926EnetAdc : FormattedData, IFpga
    {
        #region Fields

        private static bool _guiReadingIntFlag = false;

        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            { Main, RawDataLengthMain } 
        };

        private const string Main = "Main";

        //Match to HDL from MemoryMap
        public const int RawDataLengthMain = 256;

        /// <summary>
        /// This is in milliseconds. It is used both as the fixed post-write wait and as the
        /// verification timeout, so each verified pulse can take about two seconds.
        /// </summary>
        public const long FPGATransactionDelay = 1000; //Time is in Milliseconds

        //Map the controls for the MMD
        public const byte FpgaPhyRegAdd = 0xF9;
        public const byte FpgaPhyRegValLsb = 0xFA;
        public const byte FpgaPhyRegValMsb = 0xFB;
        public const byte FpgaPhyRegWrEnable = 0xFD;

        //Memory Addresses for the Virtual Registers in the PHY (we write these to access the VR indirectly)
        public const byte PhyStdRegMddControl = 0x0D;
        public const byte PhyStdRegMddData = 0x0E;

        //Pull Off PHY Data
        public const byte Phy0Reg0x0D_lsb = 0xD0;
        public const byte Phy0Reg0x0D_msb = 0xD1;
        public const byte Phy0Reg0x0E_lsb = 0xD4;
        public const byte Phy0Reg0x0E_msb = 0xD5;
        public const byte Phy1Reg0x0D_lsb = 0xD2;
        public const byte Phy1Reg0x0D_msb = 0xD3;
        public const byte Phy1Reg0x0E_lsb = 0xD6;
        public const byte Phy1Reg0x0E_msb = 0xD7;

        //Map the new feature to read out extended register status
        public const byte FpgaExtLinkReg = 0x07; //Direct Map via Fpga's MemoryMap (Read Only)

        #region For the ADC Addressing Tables

        private byte[] _adcRegs = 
        {
                0x19,0x18, 0x1B,0x1A, 0x1D,0x1C, 0x1F,0x1E, //5V, 2.5V, 3.3V, 1.2V
                0xD9,0xD8, 0xDB,0xDA, 0x2D,0x2C, 0x2F,0x2E, //TOP VBUS Sense, BOTTOM VBUS Sense, P1 Pwr Out mon, P2 Pwr Out mon
                0x31,0x30, 0x33,0x32, 0x3D,0x3C, 0x3F,0x3E,
                0x41,0x40, 0x43,0x42, 0x45,0x44, 0x4F,0x4E,
                0xB1,0xB0, 0xB3,0xB2, 0xB5,0xB4, 0xB7,0xB6,
                0xB9,0xB8, 0xBB,0xBA, 0xBD,0xBC, 0xBF,0xBE,
                0xC1,0xC0, 0xC3,0xC2, 0xC5,0xC4, 0xC7,0xC6,
                0xC9,0xC8, 0xCB,0xCA, 0xCD,0xCC, 0xCF,0xCE
        };

        #region For the ADC Status

        private List<Adc> _adcStatus = new List<Adc>(32)
        {
            new Adc
            {
                Name = "ADC 1",
                ChNumber = 1,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 1",
                ChNumber = 2,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc 
            {
                Name = "ADC 1",
                ChNumber = 3,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 1",
                ChNumber = 4,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 1",
                ChNumber = 5,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 1",
                ChNumber = 6,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 1",
                ChNumber = 7,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 1",
                ChNumber = 8,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc 
            {
                Name = "ADC 2",
                ChNumber = 9,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc 
            {
                Name = "ADC 2",
                ChNumber = 10,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 2",
                ChNumber = 11,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 2",
                ChNumber = 12,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 2",
                ChNumber = 13,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 2",
                ChNumber = 14,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 2",
                ChNumber = 15,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 2",
                ChNumber = 16,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 3",
                ChNumber = 17,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 3",
                ChNumber = 18,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 3",
                ChNumber = 19,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 3",
                ChNumber = 20,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 3",
                ChNumber = 21,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 3",
                ChNumber = 22,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 3",
                ChNumber = 23,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 3",
                ChNumber = 24,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc 
            {
                Name = "ADC 4",
                ChNumber = 25,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 4",
                ChNumber = 26,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 4",
                ChNumber = 27,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 4",
                ChNumber = 28,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 4",
                ChNumber = 29,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 4",
                ChNumber = 30,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc 
            {
                Name = "ADC 4",
                ChNumber = 31,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            },
            new Adc
            {
                Name = "ADC 4",
                ChNumber = 32,
                ScaleFactor = _scaleFactor,
                AlarmHighLevel = _alarmHighLevel,
                AlarmLowLevel = _alarmLowLevel,
                WarningHighLevel = _warningHighLevel,
                WarningLowLevel = _warningLowLevel
            }
        };

        private const int _adcTotalChannels = 32;

        private List<Adc> _adcCh1to8 = new List<Adc>(8)
        {
            new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc()
        };

        private List<Adc> _adcCh9to16 = new List<Adc>(8)
        {
            new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc()
        };

        private List<Adc> _adcCh17to24 = new List<Adc>(8)
        {
            new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc()
        };

        private List<Adc> _adcCh25to32 = new List<Adc>(8)
        {
            new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc(), new Adc()
        };

        private const string _adcName = "";

        private const string _adc1Name = "ADC 1";
        private const string _adc2Name = "ADC 2";
        private const string _adc3Name = "ADC 3";
        private const string _adc4Name = "ADC 4";

        #endregion

        private List<AnalogTag> _adcChannels = new List<AnalogTag>(32)
        {
            new AnalogTag
            {
                Description = "CH: 01", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 02", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 03", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 04", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 05", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 06", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 07", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 08", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 09", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 10", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 11", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 12", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 13", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 14", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 15", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 16", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 17", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 18", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 19", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 20", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 21", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 22", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 23", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 24", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 25", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 26", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 27", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 28", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 29", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 30", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 31", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            },
            new AnalogTag
            {
                Description = "CH: 32", 
                HighAlarm = _alarmHighLevel,
                LowAlarm = _alarmLowLevel,
                HighWarning = _warningHighLevel,
                LowWarning = _warningLowLevel
            }
        };

        #endregion
        #region For Tags

        private const double ADCWarningLevel = 0.1;
        private const double ADCAlarmLevel = 0.2;
        private static double _alarmHighLevel = 1.125;
        private static double _warningHighLevel = 1;
        private static double _warningLowLevel = -1;
        private static double _alarmLowLevel = -1.125;
        /// <summary>
        /// _scaleFactor is 2.5 / 65536 per count, so the 16-bit range spans 0 to 2.5. The static
        /// threshold fields are read by the _adcStatus and _adcChannels initializers, and static
        /// fields are always set before any instance field initializer runs.
        /// </summary>
        private static double _scaleFactor = 0.000038146972656250;

        #endregion
        #region For the form backing fields


        #region For the ADC Port Phy

        private string _mmdPhySelect;
        private string _mmdDeviceAddress;
        private string _mmdRegisterAddress;
        private string _mmdRegisterValue;
        private string _mmdRegisterValueRead;

        private List<GigabitEthernetPhy2> _portStatus = new List<GigabitEthernetPhy2>(2)
        {
            new GigabitEthernetPhy2{Name = "P0 (Ctrl)"},
            new GigabitEthernetPhy2{Name = "P1 (Sens)"}  
        };

        /// <summary>
        /// Each PHY image starts as a placeholder array, and every read of RawDataEthernetPhy
        /// replaces it with a new 64-byte one.
        /// </summary>
        private List<byte[]> _rawDataEthernetPhy = new List<byte[]>(2){ new byte[1],new byte[1] };

        private bool _backplaneEnable;

        private bool _backplaneRxError;

        private bool _backplaneTxError;

        /// <summary>
        /// Each of these lists holds one entry per port, 1-4, and is refilled in place on every
        /// read. Callers hold the same list instance between reads.
        /// </summary>
        private List<bool> _phySettingsControlActive = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySettingsChangeMasterSlaveActive = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySettingsMasterSlaveActive = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySetting1000BTActive = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySetting100BTActive = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySetting10BTActive = new List<bool>(4){ false,false,false,false };
        private List<bool> _phySetting10BTActiveHalf = new List<bool>(4){ false, false, false, false };
        private List<bool> _phySetting100BTActiveHalf = new List<bool>(4){ false, false, false, false };

        //Edited defition so that Extended FPGA Diag supported is not needed
        //If Register E is there, use it.  Else, use the original PortStatus Definition
        private List<bool> _phySettingsControlActiveE = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySettingsChangeMasterSlaveActiveE = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySettingsMasterSlaveActiveE = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySetting1000BTActiveE = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySetting100BTActiveE = new List<bool>(4){ false,false,false,false }; 
        private List<bool> _phySetting10BTActiveE = new List<bool>(4){ false,false,false,false };
        private List<bool> _phySettings10BTActiveHalfE = new List<bool>(4) { false, false, false, false };
        private List<bool> _phySettings100BTActiveHalfE = new List<bool>(4) { false, false, false, false };
       

        //Backplane Rx/Tx Bits Removed from this as well.  Standardize between them for FPGA's EnetDiag

        private List<bool> _phySettingsChanged = new List<bool>(4) { false, false, false, false };

        private List<string> _phyStatisticsPacketLoss = new List<string>(4) { "", "", "", "" };

        private List<bool> _phyPacketDropped = new List<bool>(4) { false, false, false, false };

        private List<bool> _phyEthernetCuActivityRx = new List<bool>(4) { false, false, false, false };

        private List<bool> _phyEthernetCuActivityTx = new List<bool>(4) { false, false, false, false };

        #endregion

        //Since Extended Diag is Only for 1.6 forward, the Registers change there
        //phy0: E0  phy1: E1   phy2: E2   phy3: E3
        //Isolate the Registers
        private int PhyStatusReg0 = 0xE0;
        private int PhyStatusReg1 = 0xE1;
        private int PhyStatusReg2 = 0xE2;
        private int PhyStatusReg3 = 0xE3;

        #endregion

        #endregion


        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="Fpga926EnetAdc"/> class.
        /// </summary>
        public Fpga926EnetAdc()
            : base(RawDataConfigs)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the ID that should be assigned for this fpga when generating
        /// a folder structure.  Top level folder is the [Model]\[ID] and then
        /// the version is added if we are generating a populated folder structure.
        /// For example:
        /// 1:926-536\A
        /// 1:926-536\A\D0
        /// 2:926-536\B
        /// 2:926-536\B\D0
        /// </summary>
        [DisplayName("ID")]
        public FpgaId Id
        {
            get
            {
                // Any ID byte that is not a defined FpgaId member is reported as 99, so the cast
                // on return never carries an arbitrary raw value.
                var toReturn = (!Enum.IsDefined(typeof (FpgaId), (int) _rawData[Main][0])
                    ? 99
                    : _rawData[Main][0]);

                //Refresh the memory locations
                FpgaMemoryMapReferenceRefresh();

                return (FpgaId) toReturn;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the FPGA version.  This is read from an actual FPGA.
        /// This value will be derived from the register map of the FPGA.  It will
        /// not be read from memory.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version
        {
            get
            {
                // The version is byte 2 written as exactly two hex digits. Example: 0xA3 becomes
                // "A3". IsExtendedFpgaDiagSupported and FpgaMemoryMapReferenceRefresh parse this
                // string back as hex.
                return String.Format("{0:X2}", _rawData[Main][2]).LettersAndDigitsOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber
        {
            get
            {
                // Each identity string is a fixed 16-byte ASCII field. The serial number is at
                // 0x50, the date code at 0x60, the assembly number at 0x70 and the PCB number at
                // 0x80. Padding and any non-alphanumeric characters are stripped.
                return (System.Text.Encoding.ASCII.GetString(_rawData[Main], 0x50, 16)).LettersAndDigitsOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the date code.
        /// </summary>
        /// <value>
        /// The date code.
        /// </value>
        public string DateCode
        {
            get
            {
                return (System.Text.Encoding.ASCII.GetString(_rawData[Main], 0x60, 16)).LettersAndDigitsOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the assembly number.
        /// </summary>
        /// <value>
        /// The assembly number.
        /// </value>
        public string AssemblyNumber
        {
            get
            {
                return (System.Text.Encoding.ASCII.GetString(_rawData[Main], 0x70, 16)).LettersAndDigitsOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the PCB number.
        /// </summary>
        /// <value>
        /// The PCB number.
        /// </value>
        public string PcbNumber
        {
            get
            {
                return (System.Text.Encoding.ASCII.GetString(_rawData[Main], 0x80, 16)).LettersAndDigitsOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the write data.
        /// </summary>
        /// <value>
        /// The write data.
        /// </value>
        public Func<byte, byte[], bool> WriteData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the active settings of switch 1 (lower nibble of byte 3).
        /// </summary>
        /// <value>
        /// The switch settings.
        /// </value>
        [DisplayName("Active Switch Settings SW 1")]
        public Byte ActiveSwitchSettings1
        {
            get
            {
                return (byte)((_rawData[Main][3])&0x0F);
            }

            set { }
        }

        /// <summary>
        /// Gets the active settings of switch 2 (upper nibble of byte 3).
        /// </summary>
        /// <value>
        /// The switch settings.
        /// </value>
        [DisplayName("Active Switch Settings SW 2")]
        public byte ActiveSwitchSettings2
        {
            get
            {
                return (byte)((_rawData[Main][3] & 0xF0)>>4);
            }

            set { }
        }

        /// <summary>
        /// Gets or sets the Link Active bits of this fpga.
        /// </summary>
        /// <value>
        /// TRUE if the link is ready.
        /// </value>
        [DisplayName("Link Ready")]
        public bool LinkReady
        {
            get
            {
                // Link ready and link fault are both active-low. A cleared bit 0 of byte 6 means
                // ready, and a cleared bit 2 means fault.
                return !_rawData[Main][6].BitIsSet(0);
            }

            set { }
        }

        /// <summary>
        /// Gets the optical link speed derived from the switch 1 settings.
        /// </summary>
        /// <value>
        /// The optical link speed.
        /// </value>
        [DisplayName("Optical Link Speed")]
        public string OpticalLinkSpeed
        {
            get
            {
                // Bit 2 and bit 1 of the switch 1 nibble select the speed: 10 is 500 Mb/s, 00 is 1
                // Gb/s and 01 is 2 Gb/s. When both bits are set, the result is "Unknown".
                var s0 = ActiveSwitchSettings1.BitIsSet(2);
                var s1 = ActiveSwitchSettings1.BitIsSet(1);

                if ((s0) && (!s1))
                {return "500 Mb/s";}

                if ((!s0) && (!s1))
                { return "1 Gb/s"; }

                if((!s0) && (s1))
                { return "2 Gb/s"; }

                return "Unknown";
            }

            set { }
        }

        /// <summary>
        /// Gets the link fault state of this fpga.
        /// </summary>
        /// <value>
        /// TRUE if a link fault is reported.
        /// </value>
        public bool LinkFault
        {
            get
            {
                return !_rawData[Main][6].BitIsSet(2);
            }

            set { }
        }

        /// <summary>
        /// Gets the optical speed indicator of this fpga.
        /// </summary>
        /// <value>
        /// The optical baud rate.
        /// </value>
        public string OpticalSpeedIndicator
        {
            get
            {
                // Bits 4 and 5 of byte 3 encode four baud rates. When both bits are set, the
                // result falls through to 3.125 GBaud.
                var s0 = _rawData[Main][3].BitIsSet(4);
                var s1 = _rawData[Main][3].BitIsSet(5);

                if((!s0) && (!s1))
                { return "625 MBaud"; }

                if ((!s0) && (s1))
                { return "1.250 GBaud"; }

                if ((s0) && (!s1))
                { return "2.500 GBaud"; }

                return "3.125 GBaud";
            }

            set { }
        }

        /// <summary>
        /// Gets the throughput mode of this fpga.
        /// </summary>
        /// <value>
        /// The throughput mode.
        /// </value>
        public string ThroughputMode
        {
            get
            {
                // A clear bit 6 of byte 3 means "Maximum" throughput, and a set bit means "Fair".
                if (!_rawData[Main][3].BitIsSet(6))
                { return "Maximum"; }

                return "Fair";
            }

            set { }
        }

        /// <summary>
        /// Gets the link loss error counter of this fpga.
        /// </summary>
        /// <value>
        /// The link loss error count.
        /// </value>
        public byte LinkLossCounter
        {
            get { return _rawData[Main][11]; }
            set { }
        }

        /// <summary>
        /// Gets the P0 controller heartbeat bit.
        /// </summary>
        /// <value>
        /// The controller heartbeat.
        /// </value>
        public bool P0ControllerHeartbeat
        {
            get
            {
                return _rawData[Main][7].BitIsSet(0);
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the P0 controller error bit.
        /// </summary>
        /// <value>
        /// The controller error.
        /// </value>
        public bool P0ControllerError
        {
            get
            {
                return _rawData[Main][7].BitIsSet(1);
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the ADC sample rate.
        /// </summary>
        /// <value>
        /// The ADC sample rate.
        /// </value>
        public string AdcSampleRate
        {
            get
            {
                string rate;
                var sampleRate = _rawData[Main][7];
                const byte mask = 0x0C;

                // The mask keeps only bits 2-3 of byte 7, so the value is always 0-3. Each step up
                // doubles the rate, starting from 15 KHz.
                sampleRate = (byte)((sampleRate & mask) >> 2);

                switch (sampleRate)
                {
                    case 0:
                        rate = "15 KHz";
                        break;
                    case 1:
                        rate = "30 KHz";
                        break;
                    case 2:
                        rate = "60 KHz";
                        break;
                    case 3:
                        rate = "120 KHz";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("sampleRate", "Invalid Sample Rate specified. [" + sampleRate + "]");
                }

                return rate;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the micro reset.
        /// </summary>
        /// <value>
        /// The micro reset.
        /// </value>
        public bool MicroReset
        {
            get
            {
                // The micro reset flag is active-low on bit 4 of byte 7.
                return !_rawData[Main][7].BitIsSet(4);
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets whether the extended FPGA diagnostics are supported (version 0xA0 or higher).
        /// </summary>
        public bool IsExtendedFpgaDiagSupported
        {
            get
            {
                // This is true from version byte 0xA0 upward. The same threshold is used in
                // FpgaMemoryMapReferenceRefresh, so the two must change together.
                if (int.Parse(Version, NumberStyles.HexNumber) < 0xA0)
                {
                    return false;
                }
                else
                {
                    return true; //it is supported, since the Version is A0 HEX or higher
                }
            }

            set { }
        }

        #region SFP Status Byte and Bits

        /// <summary>
        /// Gets or sets the SFP Tx Disable Bit.
        /// </summary>
        /// <value>
        /// TRUE if the transmitter on the SFP is enabled.
        /// </value>
        [DisplayName("SFP Tx Disable Status")]
        public bool SfpStatusTxDisable
        {
            get
            {
                return _rawData[Main][8].BitIsSet(0);
            }

            set { }
        }

        /// <summary>
        /// Gets or sets the SFP LOS Bit.
        /// /// </summary>
        /// <value>
        /// TRUE if the LOS on the SFP is ready.
        /// </value>
        [DisplayName("SFP LOS Status")]
        public bool SfpStatusLOS
        {
            get
            {
                return _rawData[Main][8].BitIsSet(1);
            }

            set { }
        }

        /// <summary>
        /// Gets or sets the SFP GND Bit.
        /// /// </summary>
        /// <value>
        /// TRUE if the Driver contact on the SFP is ready.
        /// </value>
        [DisplayName("SFP GND Status")]
        public bool SfpStatusGnd
        {
            get
            {
                return _rawData[Main][8].BitIsSet(2);
            }

            set { }
        }

        #endregion

        #region Dip Switch Values

        /// <summary>
        /// Gets or sets the DIP Switch byte
        /// </summary>
        /// <value>
        /// RJ-45 jacks config 
        /// </value>
        [DisplayName("DIP Switch 1 Status")]
        public Byte DipSwitch1
        {
            get
            {
                return (byte)((_rawData[Main][9]) & 0x0F);
            }

            set { }
        }

        /// <summary>
        /// Gets or sets the DIP Switch 2 byte
        /// </summary>
        /// <value>
        /// RJ-45 jacks config 
        /// </value>
        [DisplayName("DIP Switch 2 Status")]
        public Byte DipSwitch2
        {
            get
            {
                return (byte)((_rawData[Main][9] & 0xF0) >> 4);
            }

            set { }
        }

        #endregion

        /// <summary>
        /// Gets or sets the ADC channel values.
        /// </summary>
        /// <value>
        /// The ADC channel values.
        /// </value>
        public ReadOnlyCollection<Adc> AdcStatus
        {
            get
            {
                //Check if the register addresses are valid
                //Then See if the GUI bit has been latched
                if (_adcRegs != null)
                {

                    // Bit 7 of 0xFD is the handshake bit that GuiReadingAdcData toggles. Counts
                    // are copied into _adcStatus only while that bit reads set. Otherwise the
                    // previous counts are returned unchanged.
                    if(_rawData[Main][0xFD].BitIsSet(7))
                    {
                        // The flag makes the copy happen once per period in which bit 7 stays set.
                        // Later reads in the same period return the values already latched. The
                        // flag is static, so every instance shares one latch.
                        if (_guiReadingIntFlag == false)
                        {
                            for (var i = 0; i < _adcTotalChannels; i++)
                            {
                                var lsb = _rawData[Main][_adcRegs[i * 2]];
                                var msb = _rawData[Main][_adcRegs[(i * 2) + 1]];

                                // The two bytes are joined as high byte << 8 | low byte. Example:
                                // a high byte of 0x12 and a low byte of 0x34 give 0x1234, which is
                                // 4660 counts.
                                var val = (msb << 8) | lsb;

                                var max = 65536;

                                // This turns the 16-bit value into a signed count. Anything above
                                // 32768 has 65536 subtracted, so 0xFFFE (65534) becomes -2.
                                // Exactly 32768 stays positive.
                                val = val > (max / 2) ? val - max : val;

                                _adcStatus[i].AdcCounts = val;
                            }

                            _guiReadingIntFlag = true;
                        }
                    }

                    else
                    {
                        // Clearing the flag whenever bit 7 drops arms the latch for the next time
                        // the bit is set.
                        _guiReadingIntFlag = false;
                    }

                }
                return _adcStatus.AsReadOnly();
            }

             set
            {
            }
        }
            

       
        /// <summary>
        /// Gets or sets the ADC channels from 1-8
        /// </summary>
        /// <value>
        /// The ADC channel values.
        /// </value>
        public ReadOnlyCollection<Adc> AdcCh1to8
        {
            get
            {
                const int firstShow = 1;
                var lastShow = 8;

                // Each element is a reference to the matching _adcStatus entry, not a copy. Each
                // pass reads the AdcStatus property, so the latch in that getter can run during
                // this loop.
                for (var i = firstShow - 1; i < lastShow; i++) //System.Array is zero based, must negate the first item
                {
                    _adcCh1to8[i - (firstShow - 1)] = AdcStatus[i];
                }

                return _adcCh1to8.AsReadOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the ADC channels from 9-16
        /// </summary>
        /// <value>
        /// The ADC channel values.
        /// </value>
        public ReadOnlyCollection<Adc> AdcCh9to16
        {
            get
            {
                const int firstShow = 9;
                const int lastShow = 16;

                for (var i = firstShow - 1; i < lastShow; i++) //array is zero based, must negate the first item
                {
                    _adcCh9to16[i - (firstShow - 1)] = AdcStatus[i];

                }

                return _adcCh9to16.AsReadOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the ADC channels from 17-24
        /// </summary>
        /// <value>
        /// The ADC channel values.
        /// </value>
        public ReadOnlyCollection<Adc> AdcCh17to24
        {
            get
            {
                const int firstShow = 17;
                const int lastShow = 24;

                for (var i = firstShow - 1; i < lastShow; i++) //array is zero based, must negate the first item
                {
                    // The offset maps channels 17-24 to list slots 0-7. Example: i = 16 fills slot
                    // 0 with channel 17.
                    _adcCh17to24[i - (firstShow - 1)] = AdcStatus[i];
                }

                return _adcCh17to24.AsReadOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the ADC channels from 25-32
        /// </summary>
        /// <value>
        /// The ADC channel values.
        /// </value>
        public ReadOnlyCollection<Adc> AdcCh25to32
        {
            get
            {
                const int firstShow = 25;
                const int lastShow = _adcTotalChannels;
                
                for (var i = firstShow - 1; i < lastShow; i++) //array is zero based, must negate the first item
                {
                    // The last bound is _adcTotalChannels, so this group ends at channel 32.
                    _adcCh25to32[i - (firstShow - 1)] = AdcStatus[i];

                }

                return _adcCh25to32.AsReadOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the ADC channels from 1-32 in order
        /// </summary>
        /// <value>
        /// The ADC channel values.
        /// </value>
        public ReadOnlyCollection<AnalogTag> AdcChannels
        {
            get
            {
                if (_adcRegs != null)
                {

                        for (var i = 0; i < _adcTotalChannels; i++)
                        {
                            var lsb = _rawData[Main][_adcRegs[i * 2]];
                            var msb = _rawData[Main][_adcRegs[(i * 2) + 1]];

                            var val = (msb << 8) | lsb;

                            // Unlike AdcStatus, this path has no sign conversion and no handshake
                            // check. The full unsigned 0-65535 count is scaled every time.
                            // Example: 32768 counts times _scaleFactor gives 1.25, and 65535
                            // counts gives about 2.50 after rounding to two decimals.
                            _adcChannels[i].Measured = ScaleAnalogValue(val, _scaleFactor, 2);
                        }
                    }
                return _adcChannels.AsReadOnly();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the analog output (AD) voltage.
        /// </summary>
        /// <value>
        /// The analog output voltage.
        /// </value>
        [Category("A/D Values")]
        [Description("The voltage reading of ADC channel 1.")]
        [DisplayName("ADC Voltage (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag VoltageAdcCh1
        {
            get
            {
                // The shift binds tighter than the &, so the 16-bit word is shifted right by 4 and
                // then masked to 8 bits. Example: a word of 0x0C30 gives 0xC3 = 195, and 195 ×
                // 0.02578125 ≈ 5.03 V. The factor 0.02578125 is 6.6 / 256.
                var adc = 255 & _rawData[Main].ToInt16(0xD0, true) >> 4;

                return new AnalogTag("5V Rail", "V")
                {
                    HighAlarm = 5.7,
                    HighWarning = 5.65,
                    Measured = ScaleAnalogValue(adc, 0.02578125, 2),
                    LowWarning = 4.55,
                    LowAlarm = 4.5
                };
            }
            // ReSharper disable once ValueParameterNotUsed
            private set
            { 
            }
        }

        /// <summary>
        /// Gets or sets the Support for Gigabit Ethernet PHY.
        /// </summary>
        /// <value>
        /// The support for Gigabit Ethernet PHY.
        /// </value>
        public ReadOnlyCollection<GigabitEthernetPhy2> PortStatus
        {
            get
            {
                // Each port copies the full 64-byte image, so the PHY image length must stay at 64
                // for Array.Copy to fill exactly this span.
                Array.Copy(RawDataEthernetPhy[0], 0, _portStatus[0][Main], 0, 64);
                Array.Copy(RawDataEthernetPhy[1], 0, _portStatus[1][Main], 0, 64);

                return _portStatus.AsReadOnly();
            }

            set
            {
            }
        }


        /// <summary>
        /// Removed the non-physical PHY addresses from the bytes
        /// IE, Phy Address5 is Not a Valid PHY Register 0x32 - 0x33
        /// Reconstruct the reads from the Memory Map
        /// </summary>
        /// <value>
        /// Raw PHY Data.
        /// </value>
        public List<byte[]> RawDataEthernetPhy
        {
            get
            {
                // Each PHY image is 64 bytes, which is 32 registers of 2 bytes each. A register's
                // bytes sit at index register × 2 and register × 2 + 1.
                var PHYLength = 64;
                var reads = 2;

                //Fill the array
                var idle = 0xff;
                _rawDataEthernetPhy[0] = new byte[PHYLength];
                _rawDataEthernetPhy[1] = new byte[PHYLength];

                //Table is the bits that we will pull, new add 28 to the line
                var phyAddressRead = new byte[] { 0x01, 0x02, 0x03, 0x05, 
                                                  0x0A, 0x0F, 0x1C, 0x1F  };

                //Initialize the Array to Full +4 Addresses out of the PHY
                for(var phyNumber = 0; phyNumber < reads; phyNumber++)
                {
                    for(var arrayByte = 0; arrayByte < PHYLength; arrayByte++)
                    {
                        // Every byte starts as 0xFF. Registers not in phyAddressRead therefore
                        // read as 0xFFFF rather than zero.
                        _rawDataEthernetPhy[phyNumber][arrayByte] = (byte)idle;
                    }
                }

                //Create the base reference in the board of where the bytes come from
                //The VR's in the PHY start at 1

                var bramByte = 0x90;

                //Array to the value that we want and pull the data out
                for(var phyNumber = 0; phyNumber < reads; phyNumber++)
                {
                    //New add "28" to the register list, so the index across is valid
                    if(phyNumber == 0)
                    { bramByte = 0x90; }

                    else
                    { bramByte = 0xA0; }

                    for(var regHex = 0; regHex < phyAddressRead.Length; regHex++)
                    {
                        // The board stores the eight listed registers back to back, starting at
                        // 0x90 for PHY 0 and at 0xA0 for PHY 1. Example: register 0x1F is the
                        // eighth entry, so it comes from 0x9E-0x9F for PHY 0 and lands at image
                        // index 62-63.
                        _rawDataEthernetPhy[phyNumber][phyAddressRead[regHex] * 2] = _rawData[Main][(regHex * 2) + bramByte];
                        _rawDataEthernetPhy[phyNumber][(phyAddressRead[regHex] * 2) + 1] = _rawData[Main][(regHex * 2) + bramByte + 1];
                    }
                }

                return _rawDataEthernetPhy;

            }
        }

        /// <summary>
        /// Gets or sets the MDD Phy Number .
        /// </summary>
        /// <value>
        /// The MDD Phy.
        /// </value>
        [Category("MMD Access")]
        [Description("Phy Selection")]
        [DisplayName("Phy")]
        public string MmdPhySelect
        {
            get
            {
                return _mmdPhySelect;
            }

            set
            {
                if (OnlyHexInString(value))
                {
                    _mmdPhySelect = value;
                    OnPropertyChanged("MmdPhySelect");
                }
            }
        }

        /// <summary>
        /// Gets or sets the MDD Device Address.
        /// </summary>
        /// <value>
        /// The MDD Device Address.
        /// </value>
        [Category("MMD Access")]
        [Description("The MMD Device Address (0-31)")]
        [DisplayName("Device Address")]
        public string MmdDeviceAddress
        {
            get
            {
                return _mmdDeviceAddress;
            }

            set
            {
                if (OnlyHexInString(value))
                {
                    _mmdDeviceAddress = value;
                    OnPropertyChanged("MmdDeviceAddress");
                }
            }
        }

        /// <summary>
        /// Gets or sets the MDD Register Address.
        /// </summary>
        /// <value>
        /// The MDD Register Address.
        /// </value>
        [Category("MMD Access")]
        [Description("The MMD Register Address")]
        [DisplayName("Register Address")]
        public string MmdRegisterAddress
        {
            get
            {
                return _mmdRegisterAddress;
            }

            set
            {
                if (OnlyHexInString(value))
                {
                    _mmdRegisterAddress = value;
                    OnPropertyChanged("MmdRegisterAddress");
                }
            }
        }

        /// <summary>
        /// Gets or sets the MDD Register Value.
        /// </summary>
        /// <value>
        /// The MDD Register Value.
        /// </value>
        [Category("MMD Access")]
        [Description("The MMD Register Value")]
        [DisplayName("Register Value")]
        public string MmdRegisterValue
        {
            get
            {
                return _mmdRegisterValue;
            }

            set
            {
                if (OnlyHexInString(value))
                {
                    _mmdRegisterValue = value;
                    OnPropertyChanged("MmdRegisterValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the mmd register value read.
        /// </summary>
        /// <value>
        /// The mmd register value read.
        /// </value>
        [Category("MMD Access")]
        [Description("The MMD Register Value")]
        [DisplayName("Register Value")]
        public string MmdRegisterValueRead
        {
            get
            {
                var phy0String = "Phy 0, Register 0x0E = ";
                var phy1String = "Phy 1, Register 0x0E = ";

                // The high byte is printed first, so a 16-bit value of 0x1234 reads "1234".
                var phy0Read = _rawData[Main][Phy0Reg0x0E_msb].ToString("X2") + _rawData[Main][Phy0Reg0x0E_lsb].ToString("X2");
                var phy1Read = _rawData[Main][Phy1Reg0x0E_msb].ToString("X2") + _rawData[Main][Phy1Reg0x0E_lsb].ToString("X2");

                _mmdRegisterValueRead = phy0String + phy0Read + "\n" + phy1String + phy1Read;

                return _mmdRegisterValueRead;
            }

            set
            {
            }
        }

        public List<bool> PhySettingsControlActive
        {
            get
            {
                // Bits 0-7 of 0xF0-0xF3 hold the settings for ports 1-4 respectively. The property
                // names each read one bit position across those four registers.
                _phySettingsControlActive[0] = _rawData[Main][0xF0].BitIsSet(5);
                _phySettingsControlActive[1] = _rawData[Main][0xF1].BitIsSet(5);
                _phySettingsControlActive[2] = _rawData[Main][0xF2].BitIsSet(5);
                _phySettingsControlActive[3] = _rawData[Main][0xF3].BitIsSet(5);
                return _phySettingsControlActive;
            }

            set { }
        }

        public List<bool> PhySettingsChangeMasterSlaveActive
        {
            get
            {
                _phySettingsChangeMasterSlaveActive[0] = _rawData[Main][0xF0].BitIsSet(4);
                _phySettingsChangeMasterSlaveActive[1] = _rawData[Main][0xF1].BitIsSet(4);
                _phySettingsChangeMasterSlaveActive[2] = _rawData[Main][0xF2].BitIsSet(4);
                _phySettingsChangeMasterSlaveActive[3] = _rawData[Main][0xF3].BitIsSet(4);
                return _phySettingsChangeMasterSlaveActive;
            }

            set { }
        }

        public List<bool> PhySettingsMasterSlaveActive
        {
            get
            {
                _phySettingsMasterSlaveActive[0] = _rawData[Main][0xF0].BitIsSet(3);
                _phySettingsMasterSlaveActive[1] = _rawData[Main][0xF1].BitIsSet(3);
                _phySettingsMasterSlaveActive[2] = _rawData[Main][0xF2].BitIsSet(3);
                _phySettingsMasterSlaveActive[3] = _rawData[Main][0xF3].BitIsSet(3);
                return _phySettingsMasterSlaveActive;
            }

            set { }
        }

        public List<bool> PhySettings1000BTActive
        {
            get
            {
                // The speed enables are active-low. A cleared bit means the speed is enabled, and
                // the Toggle methods write the same inverted polarity.
                _phySetting1000BTActive[0] = !_rawData[Main][0xF0].BitIsSet(2);
                _phySetting1000BTActive[1] = !_rawData[Main][0xF1].BitIsSet(2);
                _phySetting1000BTActive[2] = !_rawData[Main][0xF2].BitIsSet(2);
                _phySetting1000BTActive[3] = !_rawData[Main][0xF3].BitIsSet(2);
                return _phySetting1000BTActive;
            }

            set { }
        }

        public List<bool> PhySettings100BTActive
        {
            get
            {
                _phySetting100BTActive[0] = !_rawData[Main][0xF0].BitIsSet(1);
                _phySetting100BTActive[1] = !_rawData[Main][0xF1].BitIsSet(1);
                _phySetting100BTActive[2] = !_rawData[Main][0xF2].BitIsSet(1);
                _phySetting100BTActive[3] = !_rawData[Main][0xF3].BitIsSet(1);
                return _phySetting100BTActive;
            }

            set { }
        }

        public List<bool> PhySettings10BTActive
        {
            get
            {
                _phySetting10BTActive[0] = !_rawData[Main][0xF0].BitIsSet(0);
                _phySetting10BTActive[1] = !_rawData[Main][0xF1].BitIsSet(0);
                _phySetting10BTActive[2] = !_rawData[Main][0xF2].BitIsSet(0);
                _phySetting10BTActive[3] = !_rawData[Main][0xF3].BitIsSet(0);
                return _phySetting10BTActive;
            }

            set { }
        }

        public List<bool> PhySettings10BTActiveHalf
        {
            get
            {
                // Bit 6 is 10BASE-T half duplex and bit 7 is 100BASE-T half duplex, both
                // active-low like the full-duplex bits 0-2.
                _phySetting10BTActiveHalf[0] = !_rawData[Main][0xF0].BitIsSet(6);
                _phySetting10BTActiveHalf[1] = !_rawData[Main][0xF1].BitIsSet(6);
                _phySetting10BTActiveHalf[2] = !_rawData[Main][0xF2].BitIsSet(6);
                _phySetting10BTActiveHalf[3] = !_rawData[Main][0xF3].BitIsSet(6);
                return _phySetting10BTActiveHalf;
            }

            set { }
        }

        public List<bool> PhySettings100BTActiveHalf
        {
            get
            {
                _phySetting100BTActiveHalf[0] = !_rawData[Main][0xF0].BitIsSet(7);
                _phySetting100BTActiveHalf[1] = !_rawData[Main][0xF1].BitIsSet(7);
                _phySetting100BTActiveHalf[2] = !_rawData[Main][0xF2].BitIsSet(7);
                _phySetting100BTActiveHalf[3] = !_rawData[Main][0xF3].BitIsSet(7);
                return _phySetting100BTActiveHalf;
            }

            set { }
        }

        public List<bool> PhySettingsControlActiveE
        {
            get
            {
                // The "E" properties decode the same bit layout as 0xF0-0xF3. They read it from
                // the status registers that FpgaMemoryMapReferenceRefresh selected.
                _phySettingsControlActiveE[0] = _rawData[Main][PhyStatusReg0].BitIsSet(5);
                _phySettingsControlActiveE[1] = _rawData[Main][PhyStatusReg1].BitIsSet(5);
                _phySettingsControlActiveE[2] = _rawData[Main][PhyStatusReg2].BitIsSet(5);
                _phySettingsControlActiveE[3] = _rawData[Main][PhyStatusReg3].BitIsSet(5);
                return _phySettingsControlActiveE;
            }

            set { }
        }

        public List<bool> PhySettingsChangeMasterSlaveActiveE
        {
            get
            {
                _phySettingsChangeMasterSlaveActiveE[0] = _rawData[Main][PhyStatusReg0].BitIsSet(4);
                _phySettingsChangeMasterSlaveActiveE[1] = _rawData[Main][PhyStatusReg1].BitIsSet(4);
                _phySettingsChangeMasterSlaveActiveE[2] = _rawData[Main][PhyStatusReg2].BitIsSet(4);
                _phySettingsChangeMasterSlaveActiveE[3] = _rawData[Main][PhyStatusReg3].BitIsSet(4);
                return _phySettingsChangeMasterSlaveActiveE;
            }

            set { }
        }

        public List<bool> PhySettingsMasterSlaveActiveE
        {
            get
            {
                _phySettingsMasterSlaveActiveE[0] = _rawData[Main][PhyStatusReg0].BitIsSet(3);
                _phySettingsMasterSlaveActiveE[1] = _rawData[Main][PhyStatusReg1].BitIsSet(3);
                _phySettingsMasterSlaveActiveE[2] = _rawData[Main][PhyStatusReg2].BitIsSet(3);
                _phySettingsMasterSlaveActiveE[3] = _rawData[Main][PhyStatusReg3].BitIsSet(3);
                return _phySettingsMasterSlaveActiveE;
            }

            set { }
        }

        public List<bool> PhySettings1000BTActiveE
        {
            get
            {
                _phySetting1000BTActiveE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(2);
                _phySetting1000BTActiveE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(2);
                _phySetting1000BTActiveE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(2);
                _phySetting1000BTActiveE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(2);
                return _phySetting1000BTActiveE;
            }

            set { }
        }

        public List<bool> PhySettings100BTActiveE
        {
            get
            {
                _phySetting100BTActiveE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(1);
                _phySetting100BTActiveE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(1);
                _phySetting100BTActiveE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(1);
                _phySetting100BTActiveE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(1);
                return _phySetting100BTActiveE;
            }

            set { }
        }

        public List<bool> PhySettings10BTActiveE
        {
            get
            {
                _phySetting10BTActiveE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(0);
                _phySetting10BTActiveE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(0);
                _phySetting10BTActiveE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(0);
                _phySetting10BTActiveE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(0);
                return _phySetting10BTActiveE;
            }

            set { }
        }

        public List<bool> PhySettings10BTActiveHalfE
        {
            get
            {
                _phySettings10BTActiveHalfE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(6);
                _phySettings10BTActiveHalfE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(6);
                _phySettings10BTActiveHalfE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(6);
                _phySettings10BTActiveHalfE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(6);
                return _phySettings10BTActiveHalfE;
            }

            set { }
        }

        public List<bool> PhySettings100BTActiveHalfE
        {
            get
            {
                _phySettings100BTActiveHalfE[0] = !_rawData[Main][PhyStatusReg0].BitIsSet(7);
                _phySettings100BTActiveHalfE[1] = !_rawData[Main][PhyStatusReg1].BitIsSet(7);
                _phySettings100BTActiveHalfE[2] = !_rawData[Main][PhyStatusReg2].BitIsSet(7);
                _phySettings100BTActiveHalfE[3] = !_rawData[Main][PhyStatusReg3].BitIsSet(7);
                return _phySettings100BTActiveHalfE;
            }

            set { }
        }

        public List<bool> PhySettingsChanged
        {
            get
            {
                //Compare only bits 1-4, to see if PORT's Phy settings OR FPGA's Phy settings differ
                byte phySettingBitsMask = 0x1E; //0x1E is 0001111x

                // The mask 0x1E keeps bits 1-4. A port counts as changed when those bits differ
                // between its status register and its settings register. Bits 0, 5, 6 and 7 never
                // affect the result.
                byte dataPhyStatus0 = (byte)(_rawData[Main][PhyStatusReg0] & phySettingBitsMask);
                byte dataPhyStatus1 = (byte)(_rawData[Main][PhyStatusReg1] & phySettingBitsMask);
                byte dataPhyStatus2 = (byte)(_rawData[Main][PhyStatusReg2] & phySettingBitsMask);
                byte dataPhyStatus3 = (byte)(_rawData[Main][PhyStatusReg3] & phySettingBitsMask);

                byte dataFpgaTable0 = (byte)(_rawData[Main][0xF0] & phySettingBitsMask); //phy0, phy1, phy2, phy3 diag status settings
                byte dataFpgaTable1 = (byte)(_rawData[Main][0xF1] & phySettingBitsMask);
                byte dataFpgaTable2 = (byte)(_rawData[Main][0xF2] & phySettingBitsMask);
                byte dataFpgaTable3 = (byte)(_rawData[Main][0xF3] & phySettingBitsMask);



                _phySettingsChanged[0] = dataPhyStatus0 != dataFpgaTable0;
                _phySettingsChanged[1] = dataPhyStatus1 != dataFpgaTable1;
                _phySettingsChanged[2] = dataPhyStatus2 != dataFpgaTable2;
                _phySettingsChanged[3] = dataPhyStatus3 != dataFpgaTable3;

                return _phySettingsChanged;
            }

            set { }
        }

        public List<string> PhyStatisticsPacketLoss
        {
            get
            {
                // There are four 32-bit counters, one per port, in consecutive 4-byte slots
                // starting at 0x10.
                _phyStatisticsPacketLoss[0] = _rawData[Main].ToUInt32(0x10, false).ToString();
                _phyStatisticsPacketLoss[1] = _rawData[Main].ToUInt32(0x14, false).ToString();
                _phyStatisticsPacketLoss[2] = _rawData[Main].ToUInt32(0x18, false).ToString();
                _phyStatisticsPacketLoss[3] = _rawData[Main].ToUInt32(0x1C, false).ToString();
                return _phyStatisticsPacketLoss;
            }

            set { }
        }

        public bool BackplaneEnable
        {
            get
            {
                // Both bit 1 and bit 7 of byte 3 must be set for the backplane to count as
                // enabled.
                _backplaneEnable = _rawData[Main][0x03].BitIsSet(1) & (_rawData[Main][0x03].BitIsSet(7));

                return _backplaneEnable;
            }

            set { }
        }

        public bool BackplaneRxError
        {
            get
            {
                // The error bits are active-low. Either cleared bit in the pair reports an error:
                // bits 7/6 of byte 5 for Rx and bits 5/4 for Tx.
                _backplaneRxError = (!_rawData[Main][0x05].BitIsSet(7)) | (!_rawData[Main][0x05].BitIsSet(6));

                return _backplaneRxError;
            }

            set { }
        }

        public bool BackplaneTxError
        {
            get
            {
                _backplaneTxError = (!_rawData[Main][0x05].BitIsSet(5)) | (!_rawData[Main][0x05].BitIsSet(4));

                return _backplaneTxError;
            }

            set { }
        }

        public List<bool> PhyPacketDropped
        {
            get
            {
                // Bits 0-3 of byte 5 are the per-port dropped-packet flags, and they are
                // active-low.
                _phyPacketDropped[0] = !_rawData[Main][0x05].BitIsSet(0);
                _phyPacketDropped[1] = !_rawData[Main][0x05].BitIsSet(1);
                _phyPacketDropped[2] = !_rawData[Main][0x05].BitIsSet(2);
                _phyPacketDropped[3] = !_rawData[Main][0x05].BitIsSet(3);

                return _phyPacketDropped;
            }

            set { }
        }

        public List<bool> PhyEthernetCuActivityRx
        {
            get
            {
               // Byte 4 holds Rx activity in bits 0-3 and Tx activity in bits 4-7, one bit per
               // port, and all are active-low.
               _phyEthernetCuActivityRx[0] = !_rawData[Main][0x04].BitIsSet(0);
               _phyEthernetCuActivityRx[1] = !_rawData[Main][0x04].BitIsSet(1);
               _phyEthernetCuActivityRx[2] = !_rawData[Main][0x04].BitIsSet(2);
               _phyEthernetCuActivityRx[3] = !_rawData[Main][0x04].BitIsSet(3);

                return _phyEthernetCuActivityRx;
            }

            set { }
        }

        public List<bool> PhyEthernetCuActivityTx
        {
            get
            {
                _phyEthernetCuActivityTx[0] = !_rawData[Main][0x04].BitIsSet(4);
                _phyEthernetCuActivityTx[1] = !_rawData[Main][0x04].BitIsSet(5);
                _phyEthernetCuActivityTx[2] = !_rawData[Main][0x04].BitIsSet(6);
                _phyEthernetCuActivityTx[3] = !_rawData[Main][0x04].BitIsSet(7);

                return _phyEthernetCuActivityTx;
            }

            set { }
        }

        #region New A/D Voltages

        /// <summary>
        /// Gets or sets the voltage 12.
        /// </summary>
        /// <value>
        /// The voltage 12.
        /// </value>
        [Category("A/D Values")]
        [Description("The voltage reading from the 1.2VDC rail on the 907-GEM card (V). Bytes[0-1]")]
        [DisplayName("Voltage 1.2V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage12
        {
            get
            {
                // This uses the same 8-bit extraction as the other rails, taken from the word at
                // 0xD6. Example: 0x02F0 gives 0x2F = 47, and 47 × 0.02578125 ≈ 1.21 V.
                var adc = 255 & _rawData[Main].ToInt16(0xD6, true) >> 4;

                return new AnalogTag("1.2V Rail", "V")
                {
                    HighAlarm = 1.3,
                    HighWarning = 1.25,
                    Measured = ScaleAnalogValue(adc, 0.02578125, 2),
                    LowWarning = 1.15,
                    LowAlarm = 1.1
                };
            }
           // ReSharper disable once ValueParameterNotUsed
            private set
            { 
            }
        }

        /// <summary>
        /// Gets or sets the voltage 25.
        /// </summary>
        /// <value>
        /// The voltage 25.
        /// </value>
        [Category("A/D Values")]
        [Description("The voltage reading from the 2.5DC rail on the 907-GEM card (V). Bytes[4-5]")]
        [DisplayName("voltage 2.5V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage25
        {
            get
            {
                // This is the word at 0xD4, scaled the same way. Example: 0x0610 gives 97, which
                // is about 2.50 V.
                var adc = 255 & _rawData[Main].ToInt16(0xD4, true) >> 4;

                return new AnalogTag("2.5V Rail", "V")
                {
                    HighAlarm = 2.6,
                    HighWarning = 2.55,
                    Measured = ScaleAnalogValue(adc, 0.02578125, 2),
                    LowWarning = 2.45,
                    LowAlarm = 2.4
                };
            }
            // ReSharper disable once ValueParameterNotUsed
            private set
            {
            }
        }

        /// <summary>
        /// Gets or sets the voltage 33.
        /// </summary>
        /// <value>
        /// The voltage 33.
        /// </value>
        [Category("A/D Values")]
        [Description("The current reading from the 3.3VDC rail on the 907-GEM card (V). Bytes[2-3]")]
        [DisplayName("voltage 3.3V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage33
        {
            get
            {
                // This is the word at 0xD2, scaled the same way. Example: 0x0800 gives 128, which
                // is exactly 3.30 V.
                var adc = 255 & _rawData[Main].ToInt16(0xD2, true) >> 4;

                return new AnalogTag("3.3V Rail", "V")
                {
                    HighAlarm = 3.4,
                    HighWarning = 3.35,
                    Measured = ScaleAnalogValue(adc, 0.02578125, 2),
                    LowWarning = 3.25,
                    LowAlarm = 3.2
                };
            }
            // ReSharper disable once ValueParameterNotUsed
            private set
            {
            }
        }

        /// <summary>
        /// Gets or sets the voltage 5.
        /// </summary>
        /// <value>
        /// The voltage 5.
        /// </value>
        [Category("A/D Values")]
        [Description("The voltage reading from the 5VDC rail on the 907-GEM card (V). Bytes[6-7]")]
        [DisplayName("Voltage 5V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage5
        {
            get
            {
                // The 5 V rail reads the same word at 0xD0 as VoltageAdcCh1, with the same
                // thresholds.
                var adc = 255 & _rawData[Main].ToInt16(0xD0, true) >> 4;

                return new AnalogTag("5V Rail", "V")
                {
                    HighAlarm = 5.7,
                    HighWarning = 5.65,
                    Measured = ScaleAnalogValue(adc, 0.02578125, 2),
                    LowWarning = 4.55,
                    LowAlarm = 4.5
                };
            }
            // ReSharper disable once ValueParameterNotUsed
            private set
            {
            }
        }

        #endregion

        #endregion


        #region Methods

        /// <summary>
        /// Scales the value.
        /// </summary>
        /// <param name="adCounts">The ad counts.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        /// <param name="numDecimals"></param>
        /// <returns></returns>
        private double ScaleAnalogValue(double adCounts, double scaleFactor, int numDecimals)
        {
            return Math.Round((adCounts * scaleFactor), numDecimals);
        }

        /// <summary>
        /// Method to toggle the DataReadyFlag Bit.  ADC Values Cannot be read from FPGA unless this bit is HIGH.
        /// LSB on the Control Busy Register
        /// </summary>
        /// <returns></returns>
        public bool GuiReadingAdcData()
        {
            //Toggle the bit in the FPGA
            byte data, reg = 0xFD; int bit = 7;

            //Depending upon the bit that was read out from the FPGA
            //Set or clear the bit to indicate that the reads are done.
            //This will drop the "Busy" bit in the FPGA and let its FastCounter Read the registers again
            data = _rawData[Main][0xFD].BitIsSet(7) ? _rawData[Main][reg].ClearBit(bit) : _rawData[Main][reg].SetBit(bit);
            
            // Only the delegate's result is returned. This method does not wait for the cached
            // register map to reflect the new bit.
            var readReady = WriteData(reg, new[] { data });

           
            //set the BiT
            if (readReady)
            {
                return readReady;
            }

            Console.WriteLine("GuiReadingAdcData send the data to the FPGA BUT the FPGA didn't update its value after a timeout period of at least 1 sec...");
            
            return readReady;
        }

        /// <summary>
        /// Check to See if the strings only contains hex values.
        /// </summary>
        /// <param name="str">String to Check, </param>
        /// <returns>True or False after checking</returns>
        public bool OnlyHexInString(string str)
        {
            // For C-style hex notation (0xFF) you can use @"\A\b(0[xX])?[0-9a-fA-F]+\b\Z"
            return Regex.IsMatch(str, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        /// <summary>
        /// Convert a string into a byte array that represents an array of HEX values in the string.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="verifyPairArray">if set to <c>true</c> [verify pair array].</param>
        /// <returns></returns>
        public byte[] ConvertStringToHexByteArray(string str, bool verifyPairArray)
        {
            try
            {
                // An empty string returns null. A null string fails on .Length, is caught below,
                // and also returns null.
                if (str != string.Empty)
                {
                    if (str.Length % 2 != 0)
                    {
                        // An odd-length string gets a leading zero. Example: "ABC" becomes "0ABC",
                        // which yields { 0x0A, 0xBC }.
                        str = "0" + str;
                    }

                    var tmpBytes = str.Length / 2;

                    //verify to see if the string has a even number of bytes 
                    //   !!! ONLY IF verifyPairArray is TRUE !!!
                    //if the length of the string is 11 characters for instance the returned bytes would 
                    //be 5bytes.   in this case we would need to 
                    //either prepend or append the string with one 0 to make it an even 6 bytes.
                    //sometimes a byte array requires an even number of bytes.
                    if (verifyPairArray)
                    {
                        // With verifyPairArray set, an odd byte count returns null. Example:
                        // "0A0B0C" is 3 bytes, so it is rejected.
                        if (tmpBytes % 2 != 0)
                        {
                            return null;
                        }
                    }

                    //instantiate the byte array.
                    var bytes = new byte[tmpBytes];

                    for (var i = 0; i < bytes.Length; i++)
                    {
                        var temp = str.Substring(i * 2, 2);
                       
                        //if str has "ZZ" as the hex code this would convert into a 255 into the array.
                        //apparently this is a limitation on the .Net library that the string to toByte conversion
                        //must take from 00 - FF  NOT ZZ
                        //or the system will except an ugly and unnecessary exception.
                        //solution:  verify that the sub-string is a valid hex before converting it into a byte.
                        if (OnlyHexInString(temp))
                        {
                            bytes[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
                        }
                        else
                        {
                            return null;
                        }
                    }

                    return bytes;
                }

                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while attempting to get the MuxNumAddressCtrlArray." + Environment.NewLine + Environment.NewLine + ex);
                return null;
            }
        }

        /// <summary>
        /// Read and Write to/from the ADC card's PHYs
        /// </summary>
        /// <param name="mmdCommand"></param>
        /// <returns></returns>
        public bool MmdReadWrite(MmdCommand mmdCommand)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            //Go grab the addresses as a single 16-bit slots that dump into the byte stream
            //Parse their correct 16-bit values and transform into LSB+MSB at the end
            var nsAdd = NumberStyles.HexNumber;
            var ifAdd = CultureInfo.InvariantCulture;

            // A failed TryParse leaves the value at 0. A non-hex or overlong entry therefore sends
            // address or data 0 without any error being raised.
            ushort devAdd; ushort.TryParse(MmdDeviceAddress, nsAdd, ifAdd, out devAdd);
            ushort regAdd; ushort.TryParse(MmdRegisterAddress, nsAdd, ifAdd, out regAdd);
            ushort regWrVal; ushort.TryParse(MmdRegisterValue, nsAdd, ifAdd, out regWrVal);

            byte phyNum; byte.TryParse(MmdPhySelect, nsAdd, ifAdd, out phyNum);

            //Bitmasks for Parsing
            ushort hiMask = 0xFF00;
            ushort loMask = 0x00FF;

            var iReceiveAcknowledge = true;

            //Transaction Values
            byte lsb = 0x00, msb = 0x00;
            const int iTimeout = (int)FPGATransactionDelay;

            //Returned Values
            byte fAddress, fReceiveDataLsb, fReceiveDataMsb;
            bool pAdd, pLsb, pMsb;

            var iPhyNumber = 0x00;
            //Chance of error, reading does not latch a direction until the control block moves
            byte iDirBit = 0x00;

            if(mmdCommand == MmdCommand.Write)
            { iDirBit = 0x01; }

            else if (mmdCommand == MmdCommand.Read)
            { iDirBit = 0x01; }

            else
            { iDirBit = 0x01; }

            //What is the Phy settings.
            if (phyNum == 0x00)
            {
                iPhyNumber = 0x00;
            }

            else if (phyNum == 0x01)
            {
                iPhyNumber = 0x01;
            }

            else
            {
                System.Windows.Forms.MessageBox.Show("Invalid PHY Selected! Valid PHYs are: 0,1");
                return false;
            }

            //Write 13 to Address, XX to LSB, YY to MSB
            lsb = (byte)(devAdd & loMask);
            msb = (byte)((devAdd & hiMask) >> 8);

            // This sends three bytes starting at 0xF9: the target PHY register, then the low byte,
            // then the high byte of the value.
            iReceiveAcknowledge &= WriteData(
                FpgaPhyRegAdd,
                new[] { PhyStdRegMddControl, lsb, msb });
            
            //Verify Data
            TransactionDelay(iTimeout);
            
            fAddress = _rawData[Main][FpgaPhyRegAdd];
            fReceiveDataLsb = _rawData[Main][FpgaPhyRegValLsb];
            fReceiveDataMsb = _rawData[Main][FpgaPhyRegValMsb];

            pAdd = (PhyStdRegMddControl == fAddress);
            pLsb = (lsb == fReceiveDataLsb);
            pMsb = (msb == fReceiveDataMsb);

            // A readback mismatch only shows a message and the sequence continues. Only a failed
            // trigger pulse stops it.
            if (!(pAdd & pLsb & pMsb))
            {
                System.Windows.Forms.MessageBox.Show(
                    "Write Failed in Step 1! Please try again" + "\n" +
                    pAdd + ": PhyStdRegMddControl == _rawData[Main][FpgaPhyRegAdd] "
                         + PhyStdRegMddControl + " vs " + fAddress + "\n" +
                    pLsb + ": phyRegValueLsb == _rawData[Main][FpgaPhyRegValLsb] " + lsb + " vs " + fReceiveDataLsb + 
                                "\n" +
                    pMsb + ": phyRegValueMsb == _rawData[Main][FpgaPhyRegValMsb] " + msb + " vs " + fReceiveDataMsb);
            }

            //Trigger Write to Phy Reg Step
            iReceiveAcknowledge &= WriteDataToFpgaTrigger(FpgaPhyRegWrEnable, iPhyNumber, true, true, iTimeout);
            iReceiveAcknowledge &= WriteDataToFpgaTrigger(FpgaPhyRegWrEnable, iPhyNumber, false, true, iTimeout);

            //if there is an issue with the write command, or if nothing was done then return
            if (!iReceiveAcknowledge)
            {
                System.Windows.Forms.MessageBox.Show("Write Failed in Step 1! Please try again");
                return false;
            }

            //Write 14 to Address, 0A0C to LSB, MSB
            lsb = (byte)(regAdd & loMask);
            msb = (byte)((regAdd & hiMask) >> 8);

            iReceiveAcknowledge &= WriteData.Invoke(
                FpgaPhyRegAdd,
                new[] { PhyStdRegMddData, lsb, msb });


            //Verify Data
            TransactionDelay(iTimeout);

            fAddress = _rawData[Main][FpgaPhyRegAdd];
            fReceiveDataLsb = _rawData[Main][FpgaPhyRegValLsb];
            fReceiveDataMsb = _rawData[Main][FpgaPhyRegValMsb];

            pAdd = (PhyStdRegMddData == fAddress);
            pLsb = (lsb == fReceiveDataLsb);
            pMsb = (msb == fReceiveDataMsb);

            if (!(pAdd & pLsb & pMsb))
            {
                System.Windows.Forms.MessageBox.Show("Write Failed in Step 2! Please try again" + "\n" +
                                            pAdd + ": PhyStdRegMddData == _rawData[Main][FpgaPhyRegAdd] " + 
                                            PhyStdRegMddData + " vs " + fAddress + "\n" +
                                            pLsb + ": phyRegValueLsb == _rawData[Main][FpgaPhyRegValLsb] " + 
                                            lsb + " vs " + fReceiveDataLsb + "\n" +
                                            pMsb + ": phyRegValueMsb == _rawData[Main][FpgaPhyRegValMsb] " + 
                                            msb + " vs " + fReceiveDataMsb);
            }

            //Trigger Write to Phy Reg Step
            iReceiveAcknowledge &= WriteDataToFpgaTrigger(FpgaPhyRegWrEnable, iPhyNumber, true, true, iTimeout);
            iReceiveAcknowledge &= WriteDataToFpgaTrigger(FpgaPhyRegWrEnable, iPhyNumber, false, true, iTimeout);

            if (!iReceiveAcknowledge)
            {
                System.Windows.Forms.MessageBox.Show("Write Failed in Step 2! Please try again");
                return false;
            }

            //Write 13 to Address, 401F to LSB, MSB.  Dir Bit in Bit 14
            lsb = (byte)(devAdd & loMask);
            msb = (byte)((devAdd & hiMask) >> 8);

            // Bit 6 of the high byte is bit 14 of the 16-bit control word. Example: a device
            // address of 0x1F with the bit set gives 0x401F.
            msb = (byte) (msb | (iDirBit << 6));

            iReceiveAcknowledge &= WriteData.Invoke(
                FpgaPhyRegAdd,
                new[] { PhyStdRegMddControl, lsb, msb });

            //Verify Data
            TransactionDelay(iTimeout);

            fAddress = _rawData[Main][FpgaPhyRegAdd];
            fReceiveDataLsb = _rawData[Main][FpgaPhyRegValLsb];
            fReceiveDataMsb = _rawData[Main][FpgaPhyRegValMsb];

            pAdd = (PhyStdRegMddControl == fAddress);
            pLsb = (lsb == fReceiveDataLsb);
            pMsb = (msb == fReceiveDataMsb);

            if (!(pAdd & pLsb & pMsb))
            {
                System.Windows.Forms.MessageBox.Show(
                    "Write Failed in Step 3! Please try again" + "\n" +
                    pAdd + ": PhyStdRegMddControl == _rawData[Main][FpgaPhyRegAdd] "
                        + PhyStdRegMddControl + " vs " + fAddress + "\n" +
                    pLsb + ": phyRegValueLsb == _rawData[Main][FpgaPhyRegValLsb] " 
                        + lsb + " vs " + fReceiveDataLsb + "\n" +
                    pMsb + ": phyRegValueMsb == _rawData[Main][FpgaPhyRegValMsb] " + 
                        msb + " vs " + fReceiveDataMsb);
            }

            //Trigger Write to Phy Reg Step
            iReceiveAcknowledge &= WriteDataToFpgaTrigger(FpgaPhyRegWrEnable, iPhyNumber, true, true, iTimeout);
            iReceiveAcknowledge &= WriteDataToFpgaTrigger(FpgaPhyRegWrEnable, iPhyNumber, false, true, iTimeout);

            if (!iReceiveAcknowledge)
            {
                System.Windows.Forms.MessageBox.Show("Write Failed in Step 3! Please try again");
                return false;
            }

            if (mmdCommand == MmdCommand.Write)
            {
                //Write 14 to Address, Data in LSB, MSB. 
                lsb = (byte)(regWrVal & loMask);
                msb = (byte)((regWrVal & hiMask) >> 8);

                iReceiveAcknowledge &= WriteData.Invoke(
                    FpgaPhyRegAdd,
                    new[] { PhyStdRegMddData, lsb, msb });

                //Verify Data
                TransactionDelay(iTimeout);

                fAddress = _rawData[Main][FpgaPhyRegAdd];
                fReceiveDataLsb = _rawData[Main][FpgaPhyRegValLsb];
                fReceiveDataMsb = _rawData[Main][FpgaPhyRegValMsb];

                pAdd = (PhyStdRegMddData == fAddress);
                pLsb = (lsb == fReceiveDataLsb);
                pMsb = (msb == fReceiveDataMsb);

                if (!(pAdd & pLsb & pMsb))
                {
                    System.Windows.Forms.MessageBox.Show("Write Failed in Step 4! Please try again" + "\n" +
                                                pAdd + ": PhyStdRegMddData == _rawData[Main][FpgaPhyRegAdd] " + 
                                                PhyStdRegMddData + " vs " + fAddress + "\n" +
                                                pLsb + ": phyRegValueLsb == _rawData[Main][FpgaPhyRegValLsb] " + 
                                                lsb + " vs " + fReceiveDataLsb + "\n" +
                                                pMsb + ": phyRegValueMsb == _rawData[Main][FpgaPhyRegValMsb] " + 
                                                msb + " vs " + fReceiveDataMsb);
                }

                //Trigger Write to Phy Reg Step
                iReceiveAcknowledge &= WriteDataToFpgaTrigger(FpgaPhyRegWrEnable, iPhyNumber, true, true, iTimeout);
                iReceiveAcknowledge &= WriteDataToFpgaTrigger(FpgaPhyRegWrEnable, iPhyNumber, false, true, iTimeout);

                if (!iReceiveAcknowledge)
                {
                    System.Windows.Forms.MessageBox.Show("Write Failed in Step 4! Please try again");
                    return false;
                }
            }

            if (mmdCommand == MmdCommand.Read)
            {
                // For a read, the result is not returned. It is shown from the cached 0x0E
                // readback bytes of both PHYs.
                System.Windows.Forms.MessageBox.Show(MmdRegisterValueRead);
            }

            return iReceiveAcknowledge;
        }

        /// <summary>
        /// Method designed to change the FPGAMemoryMap references and check if the Extended status is valid
        /// given the FPGA version
        /// </summary>
        public void FpgaMemoryMapReferenceRefresh()
        {

                // From version 0xA0 on, the per-PHY status bytes are read from 0x0C-0x0F. Older
                // versions read them from 0xE0-0xE3. Every property that indexes PhyStatusReg0-3
                // follows whichever set was selected last.
                if (int.Parse(Version, NumberStyles.HexNumber) >= 0xA0)
                {
                    PhyStatusReg0 = 0x0C;
                    PhyStatusReg1 = 0x0D;
                    PhyStatusReg2 = 0x0E;
                    PhyStatusReg3 = 0x0F;
                }

                else
                {
                    PhyStatusReg0 = 0xE0;
                    PhyStatusReg1 = 0xE1;
                    PhyStatusReg2 = 0xE2;
                    PhyStatusReg3 = 0xE3;
                }
        }

        /// <summary>
        /// Toggles the phy settings control.
        /// </summary>
        /// <param name="portNum">The port number 1 - 4.</param>
        /// <param name="enablePhyControl">if set to <c>true</c> [enable phy control], false otherwise.</param>
        /// <returns></returns>
        public bool TogglePhySettingsControl(int portNum, bool enablePhyControl)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte data, reg;
            const int bit = 5;

            switch (portNum)
            {
                case 1:
                    reg = 0xF0;
                    break;
                case 2:
                    reg = 0xF1;
                    break;
                case 3:
                    reg = 0xF2;
                    break;
                case 4:
                    reg = 0xF3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }


            // This is a read-modify-write of the cached register byte, so the other seven bits are
            // written back with their cached values.
            data = enablePhyControl ? _rawData[Main][reg].SetBit(bit) : _rawData[Main][reg].ClearBit(bit);
       
            return WriteData(reg, new[] { data });
        }

        /// <summary>
        /// Toggles the phy change master slave.
        /// </summary>
        /// <param name="portNum">The port number 1 - 4.</param>
        /// <param name="enablePhyChangeMasterSlave">if set to <c>true</c> [enable phy change master slave], 
        /// otherwise, <c>false.</c></param>
        /// <returns></returns>
        public bool TogglePhyChangeMasterSlave(int portNum, bool enablePhyChangeMasterSlave)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte data, reg;
            const int bit = 4;

            switch (portNum)
            {
                case 1:
                    reg = 0xF0;
                    break;
                case 2:
                    reg = 0xF1;
                    break;
                case 3:
                    reg = 0xF2;
                    break;
                case 4:
                    reg = 0xF3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            data = enablePhyChangeMasterSlave ? _rawData[Main][reg].SetBit(bit) : _rawData[Main][reg].ClearBit(bit);

            return WriteData(reg, new[] { data });
        }

        /// <summary>
        /// Toggles the phy master slave.
        /// </summary>
        /// <param name="portNum">The port number 1 - 4.</param>
        /// <param name="enablePhyMasterSlave">if set to <c>true</c> [enable phy master slave], false otherwise.</param>
        /// <returns></returns>
        public bool TogglePhyMasterSlave(int portNum, bool enablePhyMasterSlave)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte data, reg;
            const int bit = 3;

            switch (portNum)
            {
                case 1:
                    reg = 0xF0;
                    break;
                case 2:
                    reg = 0xF1;
                    break;
                case 3:
                    reg = 0xF2;
                    break;
                case 4:
                    reg = 0xF3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            data = enablePhyMasterSlave ? _rawData[Main][reg].SetBit(bit) : _rawData[Main][reg].ClearBit(bit);

            return WriteData(reg, new[] { data });
        }

        /// <summary>
        /// Toggles the phy1000 bt.
        /// </summary>
        /// <param name="portNum">The port number 1 - 4.</param>
        /// <param name="enablePhy1000BT">if set to <c>true</c> [enable phy1000 bt], false otherwise.</param>
        /// <returns></returns>
        public bool TogglePhy1000BT(int portNum, bool enablePhy1000BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte data, reg;
            const int bit = 2;

            switch (portNum)
            {
                case 1:
                    reg = 0xF0;
                    break;
                case 2:
                    reg = 0xF1;
                    break;
                case 3:
                    reg = 0xF2;
                    break;
                case 4:
                    reg = 0xF3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            // The polarity is inverted: enabling a speed clears its bit, and disabling sets it.
            data = enablePhy1000BT ? _rawData[Main][reg].ClearBit(bit) : _rawData[Main][reg].SetBit(bit);

            return WriteData(reg, new[] { data });
        }

        /// <summary>
        /// Toggles the phy100 bt.
        /// </summary>
        /// <param name="portNum">The port number 1 - 4.</param>
        /// <param name="enablePhy100BT">if set to <c>true</c> [enable phy100 bt], false otherwise.</param>
        /// <returns></returns>
        public bool TogglePhy100BT(int portNum, bool enablePhy100BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte data, reg;
            const int bit = 1;

            switch (portNum)
            {
                case 1:
                    reg = 0xF0;
                    break;
                case 2:
                    reg = 0xF1;
                    break;
                case 3:
                    reg = 0xF2;
                    break;
                case 4:
                    reg = 0xF3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            data = enablePhy100BT ? _rawData[Main][reg].ClearBit(bit) : _rawData[Main][reg].SetBit(bit);

            return WriteData(reg, new[] { data });
        }

        /// <summary>
        /// Toggles the phy10 bt.
        /// </summary>
        /// <param name="portNum">The port number 1 - 4.</param>
        /// <param name="enablePhy10BT">if set to <c>true</c> [enable phy10 bt], false otherwise.</param>
        /// <returns></returns>
        public bool TogglePhy10BT(int portNum, bool enablePhy10BT)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte data, reg;
            const int bit = 0;

            switch (portNum)
            {
                case 1:
                    reg = 0xF0;
                    break;
                case 2:
                    reg = 0xF1;
                    break;
                case 3:
                    reg = 0xF2;
                    break;
                case 4:
                    reg = 0xF3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            data = enablePhy10BT ? _rawData[Main][reg].ClearBit(bit) : _rawData[Main][reg].SetBit(bit);

            return WriteData(reg, new[] { data });
        }

        /// <summary>
        /// Toggles the phy duplex mode.
        /// </summary>
        /// <param name="portNum">The port number 1 - 4.</param>
        /// <param name="ethernetLinkSpeed">The Ethernet link speed(.</param>
        /// <param name="ethernetDuplexMode">The Ethernet duplex mode.</param>
        /// <param name="enable">if set to <c>true</c> [enable the duplex mode setting], false otherwise.</param>
        /// <returns></returns>
        public bool TogglePhyDuplexMode(int portNum, EthernetLinkSpeed ethernetLinkSpeed, 
                                        EthernetDuplexMode ethernetDuplexMode, bool enable)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte data, reg, bit = 0xFF;

            switch (portNum)
            {
                case 1:
                    //phy 1
                    reg = 0xF0;
                    break;
                case 2:
                    //phy 2
                    reg = 0xF1;
                    break;
                case 3:
                    //phy 3
                    reg = 0xF2;
                    break;
                case 4:
                    //phy 4 
                    reg = 0xF3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("portNum", "Invalid port number specified. [" + portNum + "]");
            }

            // Full duplex uses bits 0-2, one per speed. Half duplex uses bit 6 for 10BASE-T and
            // bit 7 for 100BASE-T. 1000BASE-T maps only for FullHalfDuplex, to bit 2.
            switch (ethernetLinkSpeed)
            {
                case EthernetLinkSpeed.Link10BaseT:
                    if (ethernetDuplexMode == EthernetDuplexMode.FullDuplex)
                    {
                        bit = 0;
                    }
                    else if (ethernetDuplexMode == EthernetDuplexMode.HalfDuplex)
                    {
                        bit = 6;
                    }
                    break;
                case EthernetLinkSpeed.Link100BaseT:
                    if (ethernetDuplexMode == EthernetDuplexMode.FullDuplex)
                    {
                        bit = 1;
                    }
                    else if (ethernetDuplexMode == EthernetDuplexMode.HalfDuplex)
                    {
                        bit = 7;
                    }
                    break;
                case EthernetLinkSpeed.Link1000BaseT:
                    if (ethernetDuplexMode == EthernetDuplexMode.FullHalfDuplex)
                    {
                        bit = 2;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("ethernetLinkSpeed", "Invalid Ethernet link speed specified. [" + ethernetLinkSpeed + "]");
            }

            // As with the speed toggles, enable clears the bit and disable sets it.
            data = enable ? _rawData[Main][reg].ClearBit(bit) : _rawData[Main][reg].SetBit(bit);

            return WriteData(reg, new[] { data });
        }

        /// <summary>
        /// Toggles the reset statistics.
        /// </summary>
        /// <param name="enableResetStatistics">if set to <c>true</c> [enable reset statistics], false otherwise.</param>
        /// <returns></returns>
        public bool ToggleResetStatistics(bool enableResetStatistics)
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            byte data;
            const byte reg = 0xFC;
            const int bit = 0;

            // Bit 0 of 0xFC is the statistics reset. It is left at whatever value is passed and is
            // not pulsed back.
            data = enableResetStatistics ? _rawData[Main][reg].SetBit(bit) : _rawData[Main][reg].ClearBit(bit);

            return WriteData(reg, new[] { data });
        }

        /// <summary>
        /// Copies all port settings.
        /// </summary>
        /// <returns></returns>
        public bool CopyAllPortSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const byte writeRegister = 0xF0;

            // For each port, the new byte keeps bits 5-7 of the current settings register. It
            // takes bits 0-4 from the PHY's status register. Example: a setting of 0xA3 and a
            // status of 0x14 give 0xB4.
            const byte phyStatusMask = 0X1F;
            const byte fpgaTableMask = 0XE0;

            var phyStatus0 = (byte)(_rawData[Main][PhyStatusReg0] & phyStatusMask);
            var phyStatus1 = (byte)(_rawData[Main][PhyStatusReg1] & phyStatusMask);
            var phyStatus2 = (byte)(_rawData[Main][PhyStatusReg2] & phyStatusMask);
            var phyStatus3 = (byte)(_rawData[Main][PhyStatusReg3] & phyStatusMask);

            var fpgaTable0 = (byte)(_rawData[Main][0xF0] & fpgaTableMask);
            var fpgaTable1 = (byte)(_rawData[Main][0xF1] & fpgaTableMask);
            var fpgaTable2 = (byte)(_rawData[Main][0xF2] & fpgaTableMask);
            var fpgaTable3 = (byte)(_rawData[Main][0xF3] & fpgaTableMask);

            var writeDat0 = (byte)(fpgaTable0 | phyStatus0);
            var writeDat1 = (byte)(fpgaTable1 | phyStatus1);
            var writeDat2 = (byte)(fpgaTable2 | phyStatus2);
            var writeDat3 = (byte)(fpgaTable3 | phyStatus3);

            // One four-byte write starting at 0xF0 updates the settings for all four ports
            // together.
            return WriteData(writeRegister, new[] { writeDat0, writeDat1, writeDat2, writeDat3 });
        }

        /// <summary>
        /// Loads the factory default port settings.
        /// </summary>
        /// <returns></returns>
        public bool LoadFactoryDefaultPortSettings()
        {
            if (WriteData == null)
            {
                throw new ArgumentNullException("The WriteData delegate for the fpga must be specified (typically I2CDeviceConfig.WriteData(...)).");
            }

            const byte writeRegister = 0xF0;

            // Writing zeros clears every bit. With the active-low speed bits, that enables all
            // speeds and both half-duplex modes, with control, change-master-slave and
            // master-slave all off.
            const byte writeDat0 = 0x00;
            const byte writeDat1 = 0x00;
            const byte writeDat2 = 0x00;
            const byte writeDat3 = 0x00;

            return WriteData(writeRegister, new[] { writeDat0, writeDat1, writeDat2, writeDat3 });
        }

        /// <summary>
        /// Clears the link loss error counter.
        /// This method clears the link loss error counter reports on status page 1/page 2
        /// </summary>
        /// <returns></returns>
        public bool ClearLinkLossErrorCounter()
        {
            byte reg = 0xFC;
            const int bit = 5;

            //Set the Pin HIGH and VERIFY that it registered in the FPGA
            if (!WriteDataToFpgaTrigger(reg, bit, true, true, FPGATransactionDelay))
            {
                return false;
            }

            //Clear the Pin LOW and VERIFY that it registered in the FPGA
            return WriteDataToFpgaTrigger(reg, bit, false, true, FPGATransactionDelay);
        }      

        /// <summary>
        /// NOTE: This is the reliable way to write to the FPGA
        /// Enable register on the FPGA.
        /// 
        /// Write the register FIRST since the same data might have already been written to the FPGA register!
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

            //pulse enable signal, verify bit cleared afterward.
            var writeOk = false;

            // The data is built from the cached byte, so only bitNum changes. The write is sent
            // even if the cache already holds the requested value.
            var dat = (OneOrZero) ? _rawData[Main][regNum].SetBit(bitNum) : _rawData[Main][regNum].ClearBit(bitNum);

            writeOk = WriteData(regNum, new[] { dat });
            // The fixed delay always runs, even when verify is false, so each call blocks for at
            // least FPGATransactionDelay.
            TransactionDelay(FPGATransactionDelay);

            //for anything that absolutely requires a verification of the FPGAs data, use the verify method
            if (verify)
            {
                // With verify set, the delegate's own result is ignored and only the register
                // state decides the outcome.
                return VerifyWriteDataBit(regNum, bitNum, OneOrZero, timeout);
            }
            else
            {
                return writeOk;
            }
        }

        /// <summary>
        /// This is the preferred way to verify a write because of the way the registers are mapped in the FPGA.
        /// This call verifies the current state of the Bit is in the desired state.
        /// </summary>
        /// <param name="regNum">The register number.</param>
        /// <param name="bitNum">The bit number.</param>
        /// <param name="expectedValue">if set to <c>true</c> [expected value].</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>
        ///   <c>true</c> if [is bit equal] [the specified reg]; otherwise, <c>false</c>.
        /// </returns>
        public bool VerifyWriteDataBit(byte regNum, int bitNum, bool expectedValue, long timeout)
        {
            var stopwatch = new Stopwatch();
            var isBitSetForExpectedState = false;

            // If the cached bit already matches, the method returns at once without waiting.
            if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
            {
                return true;
            }
            else
            {
                stopwatch.Reset();
                stopwatch.Start();

                // The loop spins without sleeping. It only succeeds if _rawData is updated while
                // it runs, and it gives up once more than timeout milliseconds have passed.
                while (!isBitSetForExpectedState && stopwatch.ElapsedMilliseconds <= timeout)
                {
                    if (_rawData[Main][regNum].BitIsSet(bitNum) == expectedValue)
                    {
                        stopwatch.Stop();
                        isBitSetForExpectedState = true;
                    }
                    else
                    {
                        isBitSetForExpectedState = false;
                    }
                }

                return isBitSetForExpectedState;
            }
        }

            /// <summary>
            /// This is the preferred way to verify a write because of the way the registers are mapped in the FPGA.
            /// This call verifies the current state of the Byte is in the desired state.
            /// </summary>
            /// <param name="regNum">The register number to check.</param>
            /// <param name="expectedValue">The expected value.</param>
            /// <param name="timeout">The time out.</param>
            /// <returns>
            ///   <c>true</c> if [is bit equal] [the specified reg]; otherwise, <c>false</c>.
            /// </returns>
        public bool VerifyWriteData(byte regNum, byte expectedValue, long timeout)
        {
            var stopwatch = new Stopwatch();
            var isBitSetForExpectedState = false;

            // This works like VerifyWriteDataBit, but compares the whole byte against
            // expectedValue.
            if (_rawData[Main][regNum] == expectedValue)
            {
                return true;
            }
            else
            {
                stopwatch.Reset();
                stopwatch.Start();

                while (!isBitSetForExpectedState && stopwatch.ElapsedMilliseconds <= timeout)
                {
                    if (_rawData[Main][regNum] == expectedValue)
                    {
                        stopwatch.Stop();
                        isBitSetForExpectedState = true;
                    }
                    else
                    {
                        isBitSetForExpectedState = false;
                    }
                }

                return isBitSetForExpectedState;
            }
        }

        /// <summary>
        /// Transaction Delay, BUT ONLY WHILE WE WAIT FOR THE TRANSACTION TO END
        /// </summary>
        /// <param name="delay">The delay.</param>
        public void TransactionDelay(long delay)
        {
            var stopwatch = new Stopwatch();
            
            stopwatch.Reset();
            stopwatch.Start();

            // This busy-waits on the calling thread for a little over delay milliseconds. Called
            // from the UI thread, it blocks the form for that whole time.
            do
            {
                //No actions while we wait for the transaction to end.
            }
            while (stopwatch.ElapsedMilliseconds <= delay);

            stopwatch.Stop();

         }

        #endregion

        

        #region IFormattedData Members

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.Append("5V: [");
            stringBuilder.Append(Voltage5.ToString());
            stringBuilder.Append("], 3.3V: [");
            stringBuilder.Append(Voltage33.ToString());
            stringBuilder.Append("], 2.5V: [");
            stringBuilder.Append(Voltage25.ToString());
            stringBuilder.Append("], 1.2V: [");
            stringBuilder.Append(Voltage12.ToString());
            stringBuilder.Append("]");

            return stringBuilder.ToString();
        }

        #endregion
    }
}
