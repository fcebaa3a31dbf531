/*
 * Decodes a six-register tag group into supply voltages. Tags 0–2 are the left card's 1.2 V, 3.3 V
 * and 24 V rails, and tags 3–5 are the right card's, each converted from millivolts to volts.
 * Every getter reads the tags afresh, and a tag missing from the group reads as 0 V.
 */
using Calvero.Communications.Modbus;

namespace Calvero.Model906.Diagnostics.Models
{
    /// <summary>
    /// Board supply voltages of the left (L) and right (R) cards; the registers hold millivolts.
    /// </summary>
    public class AdcStatus : FormattedData
    {
        private string _description;

        public AdcStatus(string description, TagGroup tagGroup, ITagGroupRefresher parent)
            : base(tagGroup, parent)
        {
            // Goes through the setter, so PropertyChanged is raised with "Description".
            Description = description;
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public double Voltage1_2VL
        {
            // For example, a register value of 1203 gives 1.203 V.
            get { return GetTagValue(0) / 1000.0; }
        }

        public double Voltage3_3VL
        {
            get { return GetTagValue(1) / 1000.0; }
        }

        public double Voltage24VL
        {
            get { return GetTagValue(2) / 1000.0; }
        }

        public double Voltage1_2VR
        {
            get { return GetTagValue(3) / 1000.0; }
        }

        public double Voltage3_3VR
        {
            get { return GetTagValue(4) / 1000.0; }
        }

        public double Voltage24VR
        {
            get { return GetTagValue(5) / 1000.0; }
        }
    }
}
