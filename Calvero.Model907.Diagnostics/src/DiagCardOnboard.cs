/*
 * Holds the state of an onboard diagnostics card and fills it from bytes returned by injected
 * delegates. RefreshData reads the firmware version first, then uses the parsed number to decide
 * which other reads run: LED configs and serial EEPROM from 22, FOS data from 26, and system
 * configuration from 26 except at 128. Each Refresh method copies a delegate's output into a
 * config object's "Main" entry or into string properties, and those properties raise
 * PropertyChanged. Each Save method only forwards to its delegate. A delegate must be assigned
 * before its method is called, or that method throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    public class DiagCardOnboard : ICard, INotifyPropertyChanged
    {
        #region delegates

        /// <summary>
        /// These delegates are assigned from within the assembly and do the actual card I/O, each
        /// returning true on success. The MiscUtils ones return their bytes through an out array,
        /// which the matching Refresh method stores.
        /// </summary>
        internal Func<LedGroup, DiagCardLedConfig, bool> RefreshLedConfigDelegate;
        internal Func<bool> SaveLedConfigsDelegate;
        internal MiscUtils.Func<byte[], bool> RefreshNetworkConfigDelegate;
        internal Func<bool> SaveNetworkConfigDelegate;
        internal Func<bool> SaveSystemConfigDelegate;
        internal MiscUtils.Func<byte[], bool> RefreshAdcDataDelegate;
        internal MiscUtils.Func<byte[], bool> RefreshFosDataDelegate;
        internal Func<bool> SaveFosConfigDelegate;
        internal MiscUtils.Func<byte[], bool> RefreshFwVersionDelegate;
        internal MiscUtils.Func<byte[], bool> RefreshSerialEepromDelegate;
        internal MiscUtils.Func<byte[], bool> RefreshSystemConfigDelegate;

        #endregion

        #region private members

        private string _description;
        private string _serialNumber;
        private string _dateCode;
        private string _assemblyNumber;
        private string _pcbNumber;

        private DiagCardAdcConfig _adcConfiguration = new DiagCardAdcConfig();
        private DiagCardFosConfig _fosConfiguration = new DiagCardFosConfig();
        private DiagCardNetConfig _networkConfig = new DiagCardNetConfig();
        private DiagCardSystemConfig _systemConfig = new DiagCardSystemConfig();
        private string _firmwareVersion = string.Empty;
        private string _systemConfiguration = string.Empty;
        private string _i2cSpeed = string.Empty;
        /// <summary>
        /// Keyed by group and filled in the constructor with a fixed set of entries;
        /// RefreshLedConfigs walks exactly these entries.
        /// </summary>
        private Dictionary<LedGroup, List<DiagCardLedConfig>> _ledConfigs;

        #endregion

        #region public members

        /// <summary>
        /// The LED lists are built here, so RefreshLedConfigs has entries to iterate even before
        /// any card read.
        /// </summary>
        public DiagCardOnboard()
        {
            InitLedConfigs();
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public LinkSide LinkSide
        {
            // Fixed value; any assignment is discarded.
            get { return LinkSide.Console; }
            set { }
        }

        public string DetectedCardDescription
        {
            // No separator is inserted, so firmware version "26" yields "FW Rev26", and an unread
            // version yields just "FW Rev".
            get { return "FW Rev" + _firmwareVersion; }
            set { }
        }

        [Category("Card Info")]
        [DisplayName("Serial Number")]
        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        [Category("Card Info")]
        [DisplayName("Date Code")]
        public string DateCode
        {
            get { return _dateCode; }
            set
            {
                _dateCode = value;
                OnPropertyChanged("DateCode");
            }
        }

        [Category("Card Info")]
        [DisplayName("Assembly Number")]
        public string AssemblyNumber
        {
            get { return _assemblyNumber; }
            set
            {
                _assemblyNumber = value;
                OnPropertyChanged("AssemblyNumber");
            }
        }

        [Category("Card Info")]
        [DisplayName("PCB Number")]
        public string PcbNumber
        {
            get { return _pcbNumber; }
            set
            {
                _pcbNumber = value;
                OnPropertyChanged("PcbNumber");
            }
        }

        [Category("A/D Values")]
        [DisplayName("A/D Values")]
        [Description("The onboard analog voltage readings of the diagnostics card")]
        public DiagCardAdcConfig AnalogReadings
        {
            // The setter discards its value, so the same object stays in place and RefreshAdcData
            // updates its "Main" entry rather than replacing it; the FOS, network and system
            // config properties below behave the same way.
            get { return _adcConfiguration; }
            set { }
        }

        [Category("FOS Info")]
        [DisplayName("FOS Info")]
        [Description("The FOS status from the diagnostics card")]
        public DiagCardFosConfig FosReadings
        {
            get { return _fosConfiguration; }
            set { }
        }

        [Category("Network Configuration")]
        [DisplayName("Network Configuration")]
        [Description("The network configuration of the diagnostics card.")]
        public DiagCardNetConfig NetworkConfig
        {
            get { return _networkConfig; }
            set { }
        }

        [Category("System Configuration")]
        [DisplayName("System Configuration")]
        [Description("The system configuration of the diagnostics card.")]
        public DiagCardSystemConfig SystemConfig
        {
            get { return _systemConfig; }
            set { }
        }

        [Category("Firmware Version")]
        [DisplayName("Firmware Version")]
        [Description("The Firmware Version of the diagnostics card. Byte[0]")]
        public string FirmwareVersion
        {
            // Holds the first byte from RefreshFwVersion as a decimal string. It stays empty until
            // that read succeeds, and while it is empty every version check in this class fails to
            // parse.
            get { return _firmwareVersion; }
            private set 
            { 
                _firmwareVersion = value;
                OnPropertyChanged("FirmwareVersion");
            }
        }

        [Category("System Configuration")]
        [DisplayName("System Configuration")]
        [Description("The System Configuration of the diagnostics card. Byte[0]")]
        public string SystemConfiguration
        {
            // Decimal string of the single byte from RefreshSystemConfigData; a failed read leaves
            // the previous text.
            get { return _systemConfiguration; }
            private set
            {
                _systemConfiguration = value;
                OnPropertyChanged("SystemConfiguration");
            }
        }

        [Category("System Configuration")]
        [DisplayName("System Configuration")]
        [Description("The I2C System Configuration of the diagnostics card. Byte[0]")]
        public string I2cSpeed
        {
            // This is recomputed on every read from the current FirmwareVersion and
            // SystemConfiguration. The version must parse, and from 26 on the configuration too,
            // or the result is "NA". With version 26 or later, bit 1 of the configuration byte
            // selects "400" over "100". Below 26 it is always "100". SystemConfiguration is only
            // read for version 26 and up, so for those versions it is empty, and this returns
            // "NA", until that has happened.
            get {
                _i2cSpeed = "NA";
                int numericFirmwareVersion;
                byte numericSystemConfiguration;
                if (int.TryParse(FirmwareVersion, out numericFirmwareVersion))
                {
                    if (numericFirmwareVersion >= 26)
                    {
                        if (byte.TryParse(SystemConfiguration, out numericSystemConfiguration))
                        {
                            _i2cSpeed = numericSystemConfiguration.BitIsSet(1) ? "400" : "100";
                        }
                    }
                    else
                    {
                        _i2cSpeed = "100";
                    }
                }
                return _i2cSpeed;
            }
            private set
            {
                _i2cSpeed = value;
                OnPropertyChanged("I2cSpeed");
            }
        }

        [Category("LED Configurations")]
        [DisplayName("LED Configurations")]
        [Description("The LED configurationss of the diagnostics card.")]
        public Dictionary<LedGroup, List<DiagCardLedConfig>> LedConfigs
        {
            // Returns null unless FirmwareVersion parses to 22 or more. For example, "21" or ""
            // give null, while "22" gives the dictionary built in InitLedConfigs or the one set
            // later.
            get
            {
                int numericFirmwareVersion;
                if (int.TryParse(FirmwareVersion, out numericFirmwareVersion))
                {
                    if (numericFirmwareVersion < 22) return null;
                    return _ledConfigs;
                }
                return null;
            }
            set
            {
                _ledConfigs = value;
                OnPropertyChanged("LedConfigs");
            }
        }

        /// <summary>
        /// Onboard entries use indices 0 to 6, named LED_DIAG_1 to LED_DIAG_7, so each name is one
        /// above its index. Header entries use indices 0 to 17, named DIAG_0 to DIAG_17, so each
        /// name equals its index.
        /// </summary>
        private void InitLedConfigs()
        {
            var onboardLeds = new List<DiagCardLedConfig>(7);
            for (var i = 0; i < 7; i++)
            {
                onboardLeds.Add(new DiagCardLedConfig(i, "LED_DIAG_" + (i + 1)));
            }

            var headerLeds = new List<DiagCardLedConfig>(18);
            for (var i = 0; i < 18; i++)
            {
                headerLeds.Add(new DiagCardLedConfig(i, "DIAG_" + i));
            }

            _ledConfigs = new Dictionary<LedGroup, List<DiagCardLedConfig>>()
                              {
                                  {LedGroup.Onboard, onboardLeds},
                                  {LedGroup.Header, headerLeds}
                              };
        }
        
        /// <summary>
        /// Runs each read in turn and returns true only if every read that ran succeeded. The
        /// &amp;= operator on bools does not short-circuit, so a failed read does not stop the
        /// later ones.
        /// </summary>
        public bool RefreshData(bool detectedDevicesOnly)
        {
            var success = true;
            success &= RefreshFwVersion();
            success &= RefreshAdcData();
            success &= RefreshNetworkConfig();

            // The firmware version gates the remaining reads. Version 30 runs the LED, EEPROM, FOS
            // and system-config reads; 128 runs all of them except system config; 24 runs only LED
            // and EEPROM. A failed version read leaves the earlier value, so a card never read
            // successfully skips all of these reads.
            int numericFirmwareVersion;
            if (int.TryParse(FirmwareVersion, out numericFirmwareVersion))
            {
                if (numericFirmwareVersion >= 22)
                {
                    success &= RefreshLedConfigs();
                    success &= RefreshSerialEepromData();
                }

                if (numericFirmwareVersion >= 26)
                {
                    success &= RefreshFosData();

                    if (numericFirmwareVersion != 128)
                    {
                        success &= RefreshSystemConfigData();
                    }
                }
            }

            return success;
        }

        #region refresh & save operations

        /// <summary>
        /// Calls the delegate once for every LED config in both groups, passing the group key and
        /// the config object. Every call is made even after a failure, and the result is true only
        /// if all of them returned true.
        /// </summary>
        internal bool RefreshLedConfigs()
        {
            if (RefreshLedConfigDelegate == null)
                throw new ArgumentNullException("Must specify the RefreshLedConfigDelegate.");

            var success = true;
            // ToList takes a snapshot of the dictionary's entries, and the loop runs over that
            // snapshot.
            _ledConfigs.ToList().ForEach(kvp => kvp.Value.ForEach(config => { success &= RefreshLedConfigDelegate(kvp.Key, config); }));
            return success;
        }

        /// <summary>
        /// Only forwards to the delegate and returns its result; nothing in this object changes.
        /// </summary>
        public bool SaveLedConfigs()
        {
            if (SaveLedConfigsDelegate == null)
                throw new ArgumentNullException("Must specify the SaveLedConfigsDelegate.");

            return SaveLedConfigsDelegate();
        }

        internal bool RefreshNetworkConfig()
        {
            if (RefreshNetworkConfigDelegate == null)
                throw new ArgumentNullException("Must specify the RefreshNetworkConfigDelegate.");

            // The delegate's out array replaces this buffer. On success that array is assigned to
            // the "Main" entry; on failure the existing entry is left as it was.
            var results = new byte[_networkConfig["Main"].Length];
            if (RefreshNetworkConfigDelegate(out results))
            {
                lock(_networkConfig["Main"])
                {
                    _networkConfig["Main"] = results;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only forwards to the delegate; the bytes it writes are whatever the delegate takes from
        /// NetworkConfig.
        /// </summary>
        public bool SaveNetworkConfig()
        {
            if (SaveNetworkConfigDelegate == null)
                throw new ArgumentNullException("Must specify the SaveNetworkConfigDelegate.");

            return SaveNetworkConfigDelegate();
        }

        /// <summary>
        /// Only forwards to the delegate and returns its result.
        /// </summary>
        public bool SaveSystemConfig()
        {
            if (SaveSystemConfigDelegate == null)
                throw new ArgumentNullException("Must specify the SaveSystemConfigDelegate.");

            return SaveSystemConfigDelegate();
        }

        internal bool RefreshFwVersion()
        {
            if (RefreshFwVersionDelegate == null)
                throw new ArgumentNullException("Must specify the RefreshFwVersionDelegate.");

            // On success only the first byte is used, converted to decimal text; for example, byte
            // 26 becomes "26". That string drives the version checks in RefreshData, LedConfigs,
            // I2cSpeed and DetectedCardDescription.
            var results = new byte[1];
            if (RefreshFwVersionDelegate(out results))
            {
                lock (FirmwareVersion)
                {
                    FirmwareVersion = Convert.ToString(results[0]);
                }
                return true;
            }

            return false;
        }

        internal bool RefreshAdcData()
        {
            if (RefreshAdcDataDelegate == null)
                throw new ArgumentNullException("Must specify the RefreshAdcDataDelegate.");

            // On success the delegate's array is assigned to the "Main" entry; on failure the
            // previous readings stay.
            var results = new byte[8];
            if (RefreshAdcDataDelegate(out results))
            {
                lock (_adcConfiguration["Main"])
                {
                    _adcConfiguration["Main"] = results;
                }
                return true;
            }

            return false;
        }

        internal bool RefreshFosData()
        {
            if (RefreshFosDataDelegate == null)
                throw new ArgumentNullException("Must specify the RefreshFosDataDelegate.");

            // Follows the same pattern for FOS status; RefreshData calls this only for firmware
            // version 26 and up.
            var results = new byte[2];
            if (RefreshFosDataDelegate(out results))
            {
                lock (_fosConfiguration["Main"])
                {
                    _fosConfiguration["Main"] = results;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only forwards to the delegate and returns its result.
        /// </summary>
        public bool SaveFosConfig()
        {
            if (SaveFosConfigDelegate == null)
                throw new ArgumentNullException("Must specify the SaveFosConfigDelegate.");

            return SaveFosConfigDelegate();
        }

        internal bool RefreshSerialEepromData()
        {
            if (RefreshSerialEepromDelegate == null)
                throw new ArgumentNullException("Must specify the RefreshSerialEepromDelegate.");

            // Decodes the first 64 bytes as four 16-byte ASCII fields at offsets 0, 16, 32 and 48,
            // and passes each one through LettersAndDigitsOnly. The returned array must hold at
            // least 64 bytes for these reads, and each assignment raises its own PropertyChanged.
            var results = new byte[128];
            if (RefreshSerialEepromDelegate(out results))
            {
                lock (this)
                {
                    SerialNumber = Encoding.ASCII.GetString(results, 0, 16).LettersAndDigitsOnly();
                    DateCode = Encoding.ASCII.GetString(results, 16, 16).LettersAndDigitsOnly();
                    AssemblyNumber = Encoding.ASCII.GetString(results, 32, 16).LettersAndDigitsOnly();
                    PcbNumber = Encoding.ASCII.GetString(results, 48, 16).LettersAndDigitsOnly();
                }
                return true;
            }

            return false;
        }

        internal bool RefreshSystemConfigData()
        {
            if (RefreshSystemConfigDelegate == null)
                throw new ArgumentNullException("Must specify the RefreshSystemConfigDelegate.");

            // RefreshData skips this read at firmware version 128, so SystemConfiguration stays
            // empty there and I2cSpeed reports "NA".
            var results = new byte[1];
            if (RefreshSystemConfigDelegate(out results))
            {
                lock (SystemConfiguration)
                {
                    SystemConfiguration = Convert.ToString(results[0]);
                }
                return true;
            }

            return false;
        }

        #endregion

        #endregion

        #region implementation of INotifyPropertyChanged

        /// <summary>
        /// NonSerialized on the event's backing field keeps subscribers out of the serialized
        /// state.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is attached.
        /// Callers pass the exact property name, which bound views use to refresh that property.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
