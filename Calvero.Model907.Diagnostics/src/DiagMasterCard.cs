/*
 * Models a diagnostics card reached over I2C through three device configs: one for an FPGA and two
 * for the A0 and A2 pages of an SFP. The constructor subscribes to each config's PropertyChanged
 * event, and those handlers build the Fpga and Sfp objects from raw data on the first
 * notification, then copy later raw data into them. RefreshData polls the configs, and
 * InitDevicesAfterNextRefresh clears the init flags so the next notifications rebuild the device
 * objects. Setters raise PropertyChanged for data binding.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Calvero.Utilities;

#endregion Using Directives


namespace Calvero.Model907.Diagnostics.Models
{
    public class DiagMasterCard : IOpticsCard, ICard, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Init flags tracking whether the device objects have been built from current raw data; A0
        /// and A2 record that each SFP page has reported since the last reset, because the Sfp is
        /// built from both pages.
        /// </summary>
        private Boolean
            _fpgaInitialized, 
            _sfpInitialized, 
            _A0Initialized,
            _A2Initialized;

        private I2CDeviceConfig 
            _fpgaI2CDeviceConfig,
            _sfpA0I2CDeviceConfig,
            _sfpA2I2CDeviceConfig;

        private String _description;
        private LinkSide _linkSide;
        private IFpga _fpga;
        private Sfp _sfp;
        private Boolean _fpgaDetected;
        private Boolean _sfpDetected;
        private Boolean _linkReady;
        private Boolean _sfpOrEepromDetected;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// The three configs must be non-null, since their events are hooked here; Fpga and Sfp
        /// stay null until the first change notification from the configs.
        /// </summary>
        public DiagMasterCard(String description, LinkSide linkSide, 
            I2CDeviceConfig fpga, I2CDeviceConfig sfpA0, I2CDeviceConfig sfpA2)
        {
            this.Description = description;
            this.LinkSide = linkSide;
            this._fpgaI2CDeviceConfig = fpga;
            this._sfpA0I2CDeviceConfig = sfpA0;
            this._sfpA2I2CDeviceConfig = sfpA2;

            this._fpgaI2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(FpgaI2CDeviceConfig_PropertyChanged);

            this._sfpA0I2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(SfpA0I2CDeviceConfig_PropertyChanged);

            this._sfpA2I2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(SfpA2I2CDeviceConfig_PropertyChanged);
        }

        #endregion Constructors

        #region Public Properties
        public String Description
        {
            get
            {
                return this._description;
            }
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

        public Sfp Sfp
        {
            get { return this._sfp; }
            set
            {
                this._sfp = value;
                OnPropertyChanged("Sfp");
            }
        }

        /// <summary>
        /// Derived from FpgaDetected and Fpga, so the setter ignores assignments; change notices
        /// for it are raised by the FpgaDetected setter.
        /// </summary>
        public String DetectedCardDescription
        {
            get
            {
                return this.FpgaDetected 
                    ? this.Fpga.Id.Description()
                    : "Not Detected";
            }
            set
            {}
        }

        public Boolean FpgaDetected
        {
            get { return this._fpgaDetected; }
            set
            {
                // Notifies only on a real change, so repeated refreshes with the same result raise
                // no events.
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

        /// <summary>
        /// Builds a new dictionary on every get, keyed by device address; if two configs share an
        /// address, the initializer's Add throws ArgumentException.
        /// </summary>
        public Dictionary<Byte, String> I2CDeviceAddresses
        {
            get
            {
                return new Dictionary<Byte, String>(3)
                    {
                        { this._fpgaI2CDeviceConfig.Address, "Fpga" },
                        { this._sfpA0I2CDeviceConfig.Address, "Sfp A0" },
                        { this._sfpA2I2CDeviceConfig.Address, "Sfp A2" },
                    };
            }
        }

        public Boolean LinkReady
        {
            get
            {
                return this._linkReady;
            }
            set
            {
                if (this._linkReady != value)
                {
                    this._linkReady = value;
                    OnPropertyChanged("LinkReady");
                }
            }
        }

        public Boolean SfpOrEepromDetected
        {
            get { return this._sfpOrEepromDetected; }
            set
            {
                if (this._sfpOrEepromDetected != value)
                {
                    this._sfpOrEepromDetected = value;
                    OnPropertyChanged("SfpOrEepromDetected");
                }
            }
        }

        #endregion Public Properties

        #region Private Methods
        private void CreateFpga()
        {
            this.Fpga = FpgaFactory.CreateFpga(this._fpgaI2CDeviceConfig.RawData, this._fpgaI2CDeviceConfig);
            this._fpgaInitialized = true;
            // The Fpga object is created whatever the first byte holds, but it counts as detected
            // only when that byte is a defined FpgaId value, so Fpga can be non-null while
            // FpgaDetected is false.
            this.FpgaDetected = Enum.IsDefined(typeof(FpgaId), (Int32)this._fpgaI2CDeviceConfig.RawData[0]);
        }

        private void CreateSfp()
        {
            this.Sfp = SfpFactory.CreateSfp(this._sfpA0I2CDeviceConfig.RawData, this._sfpA2I2CDeviceConfig.RawData);
            this._sfpInitialized = true;
            // A first A0 byte of zero, as in an unpopulated all-zero page, is treated as no SFP
            // present.
            this.SfpDetected = this._sfpA0I2CDeviceConfig.RawData[0] != 0x00;
        }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Called by the owner of this device when this device needs to re-initialize the device objects 
        /// after the next refresh.  This is used when playing with the virtual registers 
        /// so that we can see changes when they are made.
        /// </summary>
        internal void InitDevicesAfterNextRefresh()
        {
            // After this reset, the next FPGA notification rebuilds Fpga, and the Sfp is rebuilt
            // only once both A0 and A2 have notified again.
            this._fpgaInitialized = false;
            this._sfpInitialized = false;
            this._A0Initialized = false;
            this._A2Initialized = false;
        }

        private Boolean ExtractLinkReadyStatus()
        {
            // Without a detected FPGA object there is no link status to read, so false is
            // returned.
            if (!this.FpgaDetected || this._fpga == null)
                return false;

            // get the type at run time so that we can access the LinkReady property only
            // if it exists and not force all FPGA types to implement it.
            PropertyInfo property = this._fpga.GetType().GetProperty("LinkReady");
            if (property == null)
                return false;

            // The property must be Boolean, or the unboxing cast fails.
            return (Boolean)(property.GetValue(this._fpga, null));
        }

        /// <summary>
        /// With detectedDevicesOnly true, only devices already flagged as detected are polled; with
        /// false, all three configs are polled. The result is true only if every attempted refresh
        /// succeeds. For example, with FpgaDetected false, SfpDetected true and the A2 refresh
        /// failing, only A0 and A2 are read and the result is false.
        /// </summary>
        public Boolean RefreshData(Boolean detectedDevicesOnly)
        {
            Boolean successAll = true;

            Boolean testFpga = detectedDevicesOnly ? this.FpgaDetected : true;
            Boolean testSfp = detectedDevicesOnly ? this.SfpDetected : true;

            if (testFpga)
            {
                // LinkReady is updated only after a successful FPGA refresh; after a failed one it
                // keeps its previous value.
                if (this._fpgaI2CDeviceConfig.RefreshData())
                    this.LinkReady = this.ExtractLinkReadyStatus();
                else
                    successAll = false;
            }
            if (testSfp)
            {
                // The non-short-circuit &= still refreshes A2 when A0 fails, so both pages are
                // always attempted.
                successAll &= this._sfpA0I2CDeviceConfig.RefreshData();
                successAll &= this._sfpA2I2CDeviceConfig.RefreshData();
            }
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
        /// <summary>
        /// The first notification after a reset builds the Fpga and returns, so that call does not
        /// also copy the data.
        /// </summary>
        private void FpgaI2CDeviceConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this._fpgaInitialized)
            {
                this.CreateFpga();
                return;
            }
            
            // Later notifications push new raw data into the existing object's "Main" section;
            // this cast requires the factory's result to be a FormattedData.
            if (this.Fpga != null)
                ((FormattedData)this.Fpga)["Main"] = this._fpgaI2CDeviceConfig.RawData;
        }

        private void SfpA0I2CDeviceConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Marks A0 as reported before testing, so whichever page reports second triggers
            // creation of the Sfp.
            this._A0Initialized = true;
            if (!this._sfpInitialized && this._A0Initialized && this._A2Initialized)
                this.CreateSfp();

            // Runs right after creation as well, so the newly built Sfp also receives the page
            // that triggered it.
            if (this._sfpInitialized && this.Sfp != null)
                this.Sfp["A0"] = this._sfpA0I2CDeviceConfig.RawData;
        }

        private void SfpA2I2CDeviceConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors the A0 handler for the A2 page: marks A2 as reported, builds the Sfp once
            // both pages have reported, then copies in the A2 data.
            this._A2Initialized = true;
            if (!this._sfpInitialized && this._A0Initialized && this._A2Initialized)
                this.CreateSfp();
            
            if (this._sfpInitialized && this.Sfp != null)
                this.Sfp["A2"] = this._sfpA2I2CDeviceConfig.RawData;
        }

        #endregion Event Handling

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The event's backing field is marked NonSerialized so that serializing the card does not
        /// also serialize its subscribers.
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
