using Calvero.Communications.Modbus;

namespace Calvero.Model906.Diagnostics.Models
{
    /// <summary>
    /// The Ethernet switch control registers: 40175 (switch boot/EEPROM requests in bits 0-2,
    /// copper-port link-speed force enables in bits 0-3 and speeds in bits 4-8), its status, and
    /// the switch A (40178) and B (40181) configuration control registers.
    /// </summary>
    public class SwitchInfo : FormattedData
    {
        private string _description;

        public SwitchInfo(string description, TagGroup tagGroup, ITagGroupRefresher parent)
            : base(tagGroup, parent)
        {
            Description = description;
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public ushort ControlRegister
        {
            get { return GetTagValue(0); }
        }

        public ushort ControlStatus
        {
            get { return GetTagValue(1); }
        }

        public ushort SwitchAConfigControl
        {
            get { return GetTagValue(2); }
        }

        public ushort SwitchBConfigControl
        {
            get { return GetTagValue(3); }
        }
    }
}
