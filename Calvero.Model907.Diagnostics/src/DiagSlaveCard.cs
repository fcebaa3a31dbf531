/*
 * Mirrors one media converter by subscribing to five I2CDeviceConfig objects: FPGA, SFP pages A0,
 * A2 and B2, and EEPROM. RefreshData asks the configs to read, and their PropertyChanged events
 * reach three handlers. Each handler builds its device object on the first report, or after
 * InitDevicesAfterNextRefresh, and from then on copies new raw bytes into the object by page name.
 * Detection flags are set only when an object is built, so a device is judged again only after a
 * re-initialization. While detectedDevicesOnly is set, those flags decide which devices are
 * polled.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Calvero.Utilities;

#endregion Using Directives


namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Tracks one media converter through five I2C devices: its FPGA, the three pages of its SFP
    /// (A0, A2 and B2) and its EEPROM. Device objects are built from the first data each device
    /// reports, and are then updated in place.
    /// </summary>
    public class DiagSlaveCard : ICard, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// One flag for each built object, plus one for each SFP page so the SFP can wait until all
        /// three pages have reported.
        /// </summary>
        private Boolean
            _fpgaInitialized,
            _sfpInitialized,
            _eepromInitialized,
            _A0Initialized,
            _A2Initialized,
            _B2Initialized;

        private I2CDeviceConfig
            _fpgaI2CDeviceConfig,
            _sfpA0I2CDeviceConfig,
            _sfpA2I2CDeviceConfig,
            _sfpB2I2CDeviceConfig,
            _eepromI2CDeviceConfig;

        private String _description;
        private LinkSide _linkSide;
        private IFpga _fpga;
        private ISfpMsaAndNonMsa _sfp;
        private IMediaConverter _mediaConverter;
        private Eeprom _eeprom;
        private Boolean _fpgaDetected;
        private Boolean _sfpDetected;
        private Boolean _eepromDetected;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// The three SFP configs must be distinct objects, because the SFP handler tells the pages
        /// apart by reference.
        /// </summary>
        public DiagSlaveCard(String description, LinkSide linkSide,
            I2CDeviceConfig fpga, I2CDeviceConfig sfpA0, I2CDeviceConfig sfpA2, I2CDeviceConfig sfpB2,
            I2CDeviceConfig eeprom)
        {
            this.Description = description;
            this.LinkSide = linkSide;
            this._fpgaI2CDeviceConfig = fpga;
            this._sfpA0I2CDeviceConfig = sfpA0;
            this._sfpA2I2CDeviceConfig = sfpA2;
            this._sfpB2I2CDeviceConfig = sfpB2;
            this._eepromI2CDeviceConfig = eeprom;

            // Each config's change events drive creation and updating of the device objects.
            this._fpgaI2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(FpgaI2CDeviceConfig_PropertyChanged);

            this._sfpA0I2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(SfpI2CDeviceConfig_PropertyChanged);

            this._sfpA2I2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(SfpI2CDeviceConfig_PropertyChanged);

            this._sfpB2I2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(SfpI2CDeviceConfig_PropertyChanged);

            this._eepromI2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(EepromI2CDeviceConfig_PropertyChanged);
        }

        #endregion Constructors

        #region Public Properties
        public String Description
        {
            get { return this._description; }
            set
            {
                this._description = value;
                OnPropertyChanged("Description");
            }
        }

        public LinkSide LinkSide
        {
            get { return this._linkSide; }
            set
            {
                this._linkSide = value;
                OnPropertyChanged("LinkSide");
            }
        }

        public IFpga Fpga
        {
            get { return this._fpga; }
            set
            {
                this._fpga = value;
                OnPropertyChanged("Fpga");
            }
        }

        public ISfpMsaAndNonMsa Sfp
        {
            get { return this._sfp; }
            set
            {
                this._sfp = value;
                OnPropertyChanged("Sfp");
            }
        }

        public IMediaConverter MediaConverter
        {
            get { return this._mediaConverter; }
            set
            {
                this._mediaConverter = value;
                OnPropertyChanged("MediaConverter");
            }
        }

        public Eeprom Eeprom
        {
            get { return this._eeprom; }
            set
            {
                this._eeprom = value;
                OnPropertyChanged("Eeprom");
            }
        }

        /// <summary>
        /// The card its EEPROM names (McFlex...), else its FPGA design, else "Not Detected".
        /// </summary>
        public String DetectedCardDescription
        {
            get
            {
                // An EEPROM that reads as present but names an Unknown converter falls back to the
                // FPGA description.
                if (this.EepromDetected && this.MediaConverter != null && this.MediaConverter.Id != MediaConverterId.Unknown)
                    return this.MediaConverter.Id.Description();

                // When FpgaDetected is true, CreateFpga has already assigned Fpga, so Id is read
                // from the object built there.
                return this.FpgaDetected
                    ? this.Fpga.Id.Description()
                    : "Not Detected";
            }
        }

        public Boolean FpgaDetected
        {
            get { return this._fpgaDetected; }
            set
            {
                if (this._fpgaDetected != value)
                {
                    this._fpgaDetected = value;
                    OnPropertyChanged("FpgaDetected");
                    OnPropertyChanged("DetectedCardDescription");
                }
            }
        }

        public Boolean SfpDetected
        {
            get { return this._sfpDetected; }
            set
            {
                if (this._sfpDetected != value)
                {
                    this._sfpDetected = value;
                    OnPropertyChanged("SfpDetected");
                }
            }
        }

        public Boolean EepromDetected
        {
            get { return this._eepromDetected; }
            set
            {
                if (this._eepromDetected != value)
                {
                    this._eepromDetected = value;
                    OnPropertyChanged("EepromDetected");
                    OnPropertyChanged("DetectedCardDescription");
                }
            }
        }

        public Dictionary<Byte, String> I2CDeviceAddresses
        {
            get
            {
                // The collection initializer calls Add, so two devices on the same I2C address
                // make this getter throw an ArgumentException.
                return new Dictionary<Byte, String>(5)
                    {
                        { this._fpgaI2CDeviceConfig.Address, "Fpga" },
                        { this._sfpA0I2CDeviceConfig.Address, "Sfp A0" },
                        { this._sfpA2I2CDeviceConfig.Address, "Sfp A2" },
                        { this._sfpB2I2CDeviceConfig.Address, "Sfp B2" },
                        { this._eepromI2CDeviceConfig.Address, "Eeprom" },
                    };
            }
        }

        #endregion Public Properties

        #region Private Methods
        private void CreateFpga()
        {
            // RawData must hold at least one byte, since the detection test reads index 0.
            this.Fpga = FpgaFactory.CreateFpga(this._fpgaI2CDeviceConfig.RawData, this._fpgaI2CDeviceConfig);
            this._fpgaInitialized = true;
            // The FPGA counts as detected only when the first raw byte is a defined FpgaId value.
            this.FpgaDetected = Enum.IsDefined(typeof(FpgaId), (Int32)this._fpgaI2CDeviceConfig.RawData[0]);
        }

        private void CreateSfp()
        {
            // Only the FPGA of a media converter is writable, so the SFP gets no WriteData.
            this.Sfp = SfpMsaAndNonMsaFactory.CreateSfpNonMsa(this._sfpA0I2CDeviceConfig.RawData,
                this._sfpA2I2CDeviceConfig.RawData, this._sfpB2I2CDeviceConfig.RawData);
            this._sfpInitialized = true;
            // Only A0's first byte decides detection; for example, an A0 page that starts with
            // 0x00 marks the slot empty, whatever A2 and B2 hold.
            this.SfpDetected = this._sfpA0I2CDeviceConfig.RawData[0] != 0x00;
        }

        private void CreateEeprom()
        {
            // The EEPROM's identity table gives both views: the EEPROM fields and the media
            // converter its assembly number names.
            this.Eeprom = EepromFactory.CreateEeprom(this._eepromI2CDeviceConfig.RawData);
            // Both objects are built from the same EEPROM bytes.
            this.MediaConverter = MediaConverterFactory.CreateMediaConverter(this._eepromI2CDeviceConfig.RawData);
            this._eepromInitialized = true;
            // An absent EEPROM reads all zeros; any other content, even an unprogrammed 0xFF,
            // counts as present.
            this.EepromDetected = Array.Exists(this._eepromI2CDeviceConfig.RawData, b => b != 0x00);
            // The EepromDetected setter raises this only when detection changes, but a new
            // MediaConverter can change the description on its own, so it is raised here in every
            // case.
            OnPropertyChanged("DetectedCardDescription");
        }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Called by the owner of this card when the device objects need to be re-initialized
        /// after the next refresh.
        /// </summary>
        internal void InitDevicesAfterNextRefresh()
        {
            // The page flags are cleared as well, so a rebuilt SFP again waits for fresh reports
            // from all three pages.
            this._fpgaInitialized = false;
            this._sfpInitialized = false;
            this._eepromInitialized = false;
            this._A0Initialized = false;
            this._A2Initialized = false;
            this._B2Initialized = false;
        }

        public Boolean RefreshData(Boolean detectedDevicesOnly)
        {
            Boolean successAll = true;

            // With detectedDevicesOnly set, devices not yet detected are skipped.
            Boolean testFpga = detectedDevicesOnly ? this.FpgaDetected : true;
            Boolean testSfp = detectedDevicesOnly ? this.SfpDetected : true;
            Boolean testEeprom = detectedDevicesOnly ? this.EepromDetected : true;

            if (testFpga)
                successAll &= this._fpgaI2CDeviceConfig.RefreshData();
            // The three pages share one detection flag: they are polled together or skipped
            // together.
            if (testSfp)
            {
                // The &= operator does not short-circuit, so every page is read.
                successAll &= this._sfpA0I2CDeviceConfig.RefreshData();
                successAll &= this._sfpA2I2CDeviceConfig.RefreshData();
                successAll &= this._sfpB2I2CDeviceConfig.RefreshData();
            }
            if (testEeprom)
                successAll &= this._eepromI2CDeviceConfig.RefreshData();
            // True only if every device polled succeeded; skipped devices do not count against the
            // result.
            return successAll;
        }
        #endregion Public Methods

        #region ToString

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        public override String ToString()
        {
            return this.DetectedCardDescription + " -- [" + this.Description + "]";
        }
        #endregion

        #region Event Handling
        private void FpgaI2CDeviceConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is not checked, so any change the config reports counts as new
            // data.
            if (!this._fpgaInitialized)
            {
                this.CreateFpga();
                return;
            }

            // The cast requires the object from FpgaFactory to be a FormattedData.
            if (this.Fpga != null)
                ((FormattedData)this.Fpga)["Main"] = this._fpgaI2CDeviceConfig.RawData;
        }

        private void SfpI2CDeviceConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the three SFP configs are wired to this handler, so a sender that is neither A0
            // nor A2 is taken to be B2.
            var config = (I2CDeviceConfig)sender;
            if (config == this._sfpA0I2CDeviceConfig) this._A0Initialized = true;
            else if (config == this._sfpA2I2CDeviceConfig) this._A2Initialized = true;
            else this._B2Initialized = true;

            // The SFP is built only after all three pages have reported at least once, because
            // it needs them all. The page that completes the set is then copied in as well.
            if (!this._sfpInitialized && this._A0Initialized && this._A2Initialized && this._B2Initialized)
                this.CreateSfp();

            if (this._sfpInitialized && this.Sfp != null)
            {
                // The page key is chosen from the sender, so each report overwrites only its own
                // page.
                String page = config == this._sfpA0I2CDeviceConfig ? "A0"
                    : config == this._sfpA2I2CDeviceConfig ? "A2"
                    : "B2";
                ((FormattedData)this.Sfp)[page] = config.RawData;
            }
        }

        private void EepromI2CDeviceConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both the Eeprom and the MediaConverter are built again on this path, and EEPROM
            // detection is judged again.
            if (!this._eepromInitialized)
            {
                this.CreateEeprom();
                return;
            }

            // The EEPROM object keeps its bytes under M0, while the media converter keeps them
            // under Main.
            if (this.Eeprom != null)
                this.Eeprom["M0"] = this._eepromI2CDeviceConfig.RawData;
            if (this.MediaConverter != null)
                ((FormattedData)this.MediaConverter)["Main"] = this._eepromI2CDeviceConfig.RawData;
        }

        #endregion Event Handling

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The attribute keeps the event's backing field, and so its subscribers, out of
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }

}
