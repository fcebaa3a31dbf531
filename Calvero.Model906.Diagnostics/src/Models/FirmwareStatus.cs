/*
 * Exposes the first two registers of its tag group unchanged: tag 0 as StatusL and tag 1 as
 * StatusR. Either reads 0 when the group is missing or too short.
 */
using Calvero.Communications.Modbus;

namespace Calvero.Model906.Diagnostics.Models
{
    /// <summary>
    /// The microcontroller firmware status words of the left (L) and right (R) cards.
    /// </summary>
    public class FirmwareStatus : FormattedData
    {
        private string _description;

        public FirmwareStatus(string description, TagGroup tagGroup, ITagGroupRefresher parent)
            : base(tagGroup, parent)
        {
            Description = description;
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public ushort StatusL
        {
            get { return GetTagValue(0); }
        }

        public ushort StatusR
        {
            get { return GetTagValue(1); }
        }
    }
}
