using Calvero.Communications.Modbus;
using Calvero.Utilities;

namespace Calvero.Model906.Diagnostics.Models
{
    /// <summary>
    /// One optical SFP: its SFF-8472 diagnostics and identity, one register per SFF
    /// word. Values are in SFF-8472 units (1/256 °C, 100 µV, 2 µA, 0.1 µW) and are shown as °C, V,
    /// mA and mW; an externally calibrated module (DiagType bit 4) gets its slopes and offsets
    /// applied.
    /// </summary>
    public class Sfp : FormattedData
    {
        private string _description;

        public Sfp(string description, TagGroup tagGroup, ITagGroupRefresher parent)
            : base(tagGroup, parent)
        {
            Description = description;
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public ushort Alarms
        {
            get { return GetTagValue(0); }
        }

        public ushort Warnings
        {
            get { return GetTagValue(1); }
        }

        public double Temperature
        {
            get { return Calibrated((short)GetTagValue(2), 89) / 256.0; }
        }

        public double Voltage
        {
            get { return Calibrated(GetTagValue(3), 91) * 0.0001; }
        }

        public double TxBias
        {
            get { return Calibrated(GetTagValue(4), 85) * 0.002; }
        }

        public double TxPower
        {
            get { return Calibrated(GetTagValue(5), 87) * 0.0001; }
        }

        /// <summary>
        /// External calibration: Rx_PWR(4) * raw^4 + ... + Rx_PWR(0), each constant an IEEE float
        /// held in two registers.
        /// </summary>
        public double RxPower
        {
            get
            {
                double raw = GetTagValue(6);
                if (!ExternallyCalibrated) return raw * 0.0001;
                double power = 0;
                for (var i = 0; i < 5; i++)
                {
                    power = power * raw + RegisterFloat(75 + i * 2);
                }
                return power * 0.0001;
            }
        }

        public string VendorName
        {
            get { return GetStringFromTags(27, 8); }
        }

        public string VendorPartNumber
        {
            get { return GetStringFromTags(35, 8); }
        }

        public string VendorRevision
        {
            get { return GetStringFromTags(43, 2); }
        }

        /// <summary>In nm.</summary>
        public ushort Wavelength
        {
            get { return GetTagValue(45); }
        }

        public string SerialNumber
        {
            get { return GetStringFromTags(46, 8); }
        }

        public string DateCode
        {
            get { return GetStringFromTags(54, 4); }
        }

        public string CalveroPartNumber
        {
            get { return GetStringFromTags(58, 8); }
        }

        public string CalveroSerialNumber
        {
            get { return GetStringFromTags(66, 8); }
        }

        public ushort DiagType
        {
            get { return GetTagValue(74); }
        }

        private bool ExternallyCalibrated
        {
            get { return DiagType.BitIsSet(4); }
        }

        /// <summary>
        /// Applies the slope (unsigned 8.8 fixed point, at slopeIndex) and the signed offset (the
        /// register after it) when the module is externally calibrated.
        /// </summary>
        private double Calibrated(int raw, int slopeIndex)
        {
            return ExternallyCalibrated ? GetTagValue(slopeIndex) / 256.0 * raw + (short)GetTagValue(slopeIndex + 1) : raw;
        }

        private float RegisterFloat(int index)
        {
            var bytes = new[] { (byte)(GetTagValue(index) >> 8), (byte)GetTagValue(index), (byte)(GetTagValue(index + 1) >> 8), (byte)GetTagValue(index + 1) };
            return bytes.ToSingle(0, true);
        }
    }
}
