#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Calvero.Utilities;

#endregion Using Directives


namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Tracks one flex media converter through its EEPROM and the SFP slots it carries, each slot
    /// read as three pages: A0, A2 and B2. Device objects are built from the first data each
    /// device reports, and are then updated in place.
    /// </summary>
    public class DiagFlexCard : ICard, INotifyPropertyChanged
    {
        #region Fields
        private const Int32 PagesPerSfp = 3;
        private static readonly String[] PageNames = { "A0", "A2", "B2" };

        private Boolean _eepromInitialized;
        private Boolean[] _sfpInitialized;
        private Boolean[,] _pageInitialized;

        private I2CDeviceConfig _eepromI2CDeviceConfig;
        private I2CDeviceConfig[] _sfpI2CDeviceConfigs;

        private String _description;
        private LinkSide _linkSide;
        private IMediaConverter _mediaConverter;
        private Eeprom _eeprom;
        private ISfpMsaAndNonMsa[] _sfps;
        private Boolean[] _sfpSlotDetected;
        private Boolean _sfpDetected;
        private Boolean _eepromDetected;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// sfpPages holds the pages of each SFP slot in turn: A0, A2, B2 of slot 1, then of slot 2,
        /// and so on. cardConfiguration tells the owner how the card is wired (0x01: Aux 1-4 BP).
        /// </summary>
        public DiagFlexCard(String description, LinkSide linkSide, Byte cardConfiguration,
            I2CDeviceConfig eeprom, params I2CDeviceConfig[] sfpPages)
        {
            if (sfpPages.Length % PagesPerSfp != 0)
                throw new ArgumentException("Each SFP slot needs its A0, A2 and B2 page.", "sfpPages");

            this.Description = description;
            this.LinkSide = linkSide;
            this.CardConfiguration = cardConfiguration;
            this._eepromI2CDeviceConfig = eeprom;
            this._sfpI2CDeviceConfigs = sfpPages;

            Int32 numSfps = sfpPages.Length / PagesPerSfp;
            this._sfps = new ISfpMsaAndNonMsa[numSfps];
            this._sfpSlotDetected = new Boolean[numSfps];
            this._sfpInitialized = new Boolean[numSfps];
            this._pageInitialized = new Boolean[numSfps, PagesPerSfp];

            // Each config's change events drive creation and updating of the device objects.
            this._eepromI2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(EepromI2CDeviceConfig_PropertyChanged);

            for (Int32 i = 0; i < sfpPages.Length; i++)
            {
                Int32 slot = i / PagesPerSfp;
                Int32 page = i % PagesPerSfp;
                sfpPages[i].PropertyChanged += (o, e) => SfpPage_PropertyChanged(slot, page);
            }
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

        public Byte CardConfiguration { get; private set; }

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

        public ReadOnlyCollection<ISfpMsaAndNonMsa> Sfps
        {
            get { return Array.AsReadOnly(this._sfps); }
        }

        /// <summary>
        /// The card its EEPROM names (McFlex...), else "Not Detected".
        /// </summary>
        public String DetectedCardDescription
        {
            get
            {
                return this.EepromDetected && this.MediaConverter != null
                    ? this.MediaConverter.Id.Description()
                    : "Not Detected";
            }
        }

        /// <summary>
        /// One entry per SFP slot: the type of the module found there, or "Not Detected".
        /// </summary>
        public String[] DetectedDescriptionSfp
        {
            get
            {
                return Enumerable.Range(0, this._sfps.Length)
                    .Select(i => this._sfpSlotDetected[i] && this._sfps[i] != null
                        ? this._sfps[i].Id.Description()
                        : "Not Detected")
                    .ToArray();
            }
        }

        /// <summary>
        /// True when any slot holds an SFP.
        /// </summary>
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

        #endregion Public Properties

        #region Private Methods
        private I2CDeviceConfig Page(Int32 slot, Int32 page)
        {
            return this._sfpI2CDeviceConfigs[slot * PagesPerSfp + page];
        }

        private void CreateSfp(Int32 slot)
        {
            // The B2 page is the slot's writable device, so it is the one the SFP writes through.
            I2CDeviceConfig b2 = Page(slot, 2);
            this._sfps[slot] = SfpMsaAndNonMsaFactory.CreateSfpMsaAndNonMsa(Page(slot, 0).RawData,
                Page(slot, 1).RawData, b2.RawData, b2);
            this._sfpInitialized[slot] = true;
            // A zero first byte on page A0 is taken as no SFP present.
            this._sfpSlotDetected[slot] = Page(slot, 0).RawData[0] != 0x00;
            this.SfpDetected = this._sfpSlotDetected.Any(detected => detected);
            OnPropertyChanged("Sfps");
            OnPropertyChanged("DetectedDescriptionSfp");
        }

        private void CreateEeprom()
        {
            // The EEPROM's identity table gives both views: the EEPROM fields and the media
            // converter its assembly number names.
            this.Eeprom = EepromFactory.CreateEeprom(this._eepromI2CDeviceConfig.RawData);
            this.MediaConverter = MediaConverterFactory.CreateMediaConverter(this._eepromI2CDeviceConfig.RawData);
            this._eepromInitialized = true;
            // An absent EEPROM reads all zeros; any other content, even an unprogrammed 0xFF,
            // counts as present.
            this.EepromDetected = Array.Exists(this._eepromI2CDeviceConfig.RawData, b => b != 0x00);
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
            this._eepromInitialized = false;
            Array.Clear(this._sfpInitialized, 0, this._sfpInitialized.Length);
            Array.Clear(this._pageInitialized, 0, this._pageInitialized.Length);
        }

        public Boolean RefreshData(Boolean detectedDevicesOnly)
        {
            Boolean successAll = true;

            // With detectedDevicesOnly set, devices not yet detected are skipped.
            if (!detectedDevicesOnly || this.EepromDetected)
                successAll &= this._eepromI2CDeviceConfig.RefreshData();

            for (Int32 slot = 0; slot < this._sfps.Length; slot++)
            {
                if (detectedDevicesOnly && !this._sfpSlotDetected[slot])
                    continue;

                // A slot's pages are read in order; the &= operator does not short-circuit, so
                // every page is read.
                for (Int32 page = 0; page < PagesPerSfp; page++)
                    successAll &= Page(slot, page).RefreshData();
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
        private void SfpPage_PropertyChanged(Int32 slot, Int32 page)
        {
            this._pageInitialized[slot, page] = true;
            // A slot's SFP is built only after all three of its pages have reported at least once.
            // The page that completes the set is then copied in as well.
            if (!this._sfpInitialized[slot] && this._pageInitialized[slot, 0] && this._pageInitialized[slot, 1]
                && this._pageInitialized[slot, 2])
                this.CreateSfp(slot);

            if (this._sfpInitialized[slot] && this._sfps[slot] != null)
                ((FormattedData)this._sfps[slot])[PageNames[page]] = Page(slot, page).RawData;
        }

        private void EepromI2CDeviceConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this._eepromInitialized)
            {
                this.CreateEeprom();
                return;
            }

            if (this.Eeprom != null)
                this.Eeprom["M0"] = this._eepromI2CDeviceConfig.RawData;
            if (this.MediaConverter != null)
                ((FormattedData)this.MediaConverter)["Main"] = this._eepromI2CDeviceConfig.RawData;
        }

        #endregion Event Handling

        #region INotifyPropertyChanged Members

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
