/*
 * Pairs a console-side and a remote-side SFP and reports optical loss for each direction as one
 * side's measured Tx power minus the other side's Rx readings. Both SFPs are given to the
 * constructor and cannot be replaced. Each loss property builds a new tag from their current
 * values on every read.
 */
namespace Calvero.Model907.Diagnostics.Models
{
    using System;
    using System.ComponentModel;

    [DefaultProperty("UplinkLossPwr")]
    [Serializable]
    public class SfpsMsa
    {
        /// <summary>
        /// If either reference is null, the loss getters throw NullReferenceException.
        /// </summary>
        private Sfp _sfpCon;
        private Sfp _sfpRem;

        public SfpsMsa(Sfp sfpCon, Sfp sfpRem) 
        {
            this._sfpCon = sfpCon;
            this._sfpRem = sfpRem;
        }

        public Sfp SfpCon
        {
            get { return this._sfpCon; }
        }

        public Sfp SfpRem
        {
            get { return this._sfpRem; }
        }

        [DisplayName("Downlink Loss (dB)")]
        [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        [Description("Downlink Optical Power Loss between Console Tx and Remote Rx (dB)")]
        [Category("A/D Values")]
        public AnalogTag DownlinkLossPwr
        {
            get
            {
                // Loss is Tx minus Rx, so the receiver's lowest acceptable Rx level gives the
                // highest acceptable loss, and its limits swap ends. Example: Tx -3 dBm with Rx
                // low alarm -20 gives a high alarm of 17 dB, and Rx measured -10 gives 7 dB.
                return new AnalogTag("Downlink C-R Loss", "dB")
                {
                    HighAlarm = SfpCon.TxPwr.Measured - SfpRem.RxPwr.LowAlarm,
                    HighWarning = SfpCon.TxPwr.Measured - SfpRem.RxPwr.LowWarning,
                    Measured = SfpCon.TxPwr.Measured - SfpRem.RxPwr.Measured,
                    LowWarning = SfpCon.TxPwr.Measured - SfpRem.RxPwr.HighWarning,
                    LowAlarm = SfpCon.TxPwr.Measured - SfpRem.RxPwr.HighAlarm
                };
            }

            private set { }
        }

        [DisplayName("Uplink Loss (dB)")]
        [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        [Description("Uplink Optical Power Loss between Console Tx and Remote Rx (dB)")]
        [Category("A/D Values")]
        public AnalogTag UplinkLossPwr
        {
            get
            {
                // The same mapping applied the other way, with the remote Tx and the console Rx.
                return new AnalogTag("Uplink R-C Loss", "dB")
                {
                    HighAlarm = SfpRem.TxPwr.Measured - SfpCon.RxPwr.LowAlarm,
                    HighWarning = SfpRem.TxPwr.Measured - SfpCon.RxPwr.LowWarning,
                    Measured = SfpRem.TxPwr.Measured - SfpCon.RxPwr.Measured,
                    LowWarning = SfpRem.TxPwr.Measured - SfpCon.RxPwr.HighWarning,
                    LowAlarm = SfpRem.TxPwr.Measured - SfpCon.RxPwr.HighAlarm
                };
            }

            private set { }
        }
    }
}
