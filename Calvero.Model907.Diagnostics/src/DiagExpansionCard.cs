/*
 * Mirrors one expansion card's FPGA by listening to its I2CDeviceConfig. RefreshData asks that
 * config to read, and each PropertyChanged the config raises goes to one handler. Depending on
 * _fpgaInitialized, the handler either builds the FPGA object and judges detection, or copies the
 * new raw bytes into the existing object. InitDevicesAfterNextRefresh clears that flag, so the
 * next report rebuilds the object and judges detection again.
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
    /// Tracks one expansion card through its one I2C device, the FPGA. The FPGA object is built
    /// from the first data the device reports, and is then updated in place.
    /// </summary>
    public class DiagExpansionCard : ICard, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Stays false until CreateFpga has run, and InitDevicesAfterNextRefresh sets it false
        /// again; it picks between the build path and the update path in the handler.
        /// </summary>
        private Boolean _fpgaInitialized;

        private I2CDeviceConfig _fpgaI2CDeviceConfig;

        private String _description;
        private LinkSide _linkSide;
        private IFpga _fpga;
        /// <summary>
        /// Set only in CreateFpga, so it is judged again only when the FPGA object is rebuilt.
        /// </summary>
        private Boolean _fpgaDetected;
        #endregion Fields

        #region Constructors
        public DiagExpansionCard(String description, LinkSide linkSide, I2CDeviceConfig fpga)
        {
            this.Description = description;
            this.LinkSide = linkSide;
            this._fpgaI2CDeviceConfig = fpga;

            // The config's change events drive creation and updating of the FPGA object.
            this._fpgaI2CDeviceConfig.PropertyChanged +=
                new PropertyChangedEventHandler(FpgaI2CDeviceConfig_PropertyChanged);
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

        public String DetectedCardDescription
        {
            get
            {
                // When FpgaDetected is true, CreateFpga has already assigned Fpga, so Id is read
                // from the object built in that same call.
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
                // The change check means repeated detection results raise no notifications.
                if (this._fpgaDetected != value)
                {
                    this._fpgaDetected = value;
                    OnPropertyChanged("FpgaDetected");
                    OnPropertyChanged("DetectedCardDescription");
                }
            }
        }

        public Dictionary<Byte, String> I2CDeviceAddresses
        {
            get
            {
                // A new dictionary is built on each read, keyed by the FPGA's I2C address, so
                // changing it does not touch the card.
                return new Dictionary<Byte, String>(1)
                    {
                        { this._fpgaI2CDeviceConfig.Address, "Fpga" },
                    };
            }
        }

        #endregion Public Properties

        #region Private Methods
        private void CreateFpga()
        {
            // Fpga is assigned before FpgaDetected, so listeners notified about
            // DetectedCardDescription see the new FPGA.
            this.Fpga = FpgaFactory.CreateFpga(this._fpgaI2CDeviceConfig.RawData, this._fpgaI2CDeviceConfig);
            this._fpgaInitialized = true;
            // RawData must hold at least one byte. A first byte that matches no FpgaId member
            // leaves FpgaDetected false, even though an Fpga object now exists.
            this.FpgaDetected = Enum.IsDefined(typeof(FpgaId), (Int32)this._fpgaI2CDeviceConfig.RawData[0]);
        }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Makes the next reported data rebuild the FPGA object instead of updating it.
        /// </summary>
        internal void InitDevicesAfterNextRefresh()
        {
            this._fpgaInitialized = false;
        }

        /// <summary>
        /// A skipped FPGA returns true, so an undetected card is not reported as a failed read.
        /// Once detection is false, only a call with detectedDevicesOnly false polls the device
        /// again.
        /// </summary>
        public Boolean RefreshData(Boolean detectedDevicesOnly)
        {
            // With detectedDevicesOnly set, an FPGA not yet detected is not polled.
            if (detectedDevicesOnly && !this.FpgaDetected)
                return true;

            return this._fpgaI2CDeviceConfig.RefreshData();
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
