/*
 * Decodes a tag group of at least 39 registers. Tags 0–1 are the link status words. Tags 2–33 are
 * eight packet counters of four tags each, ordered Tx then Rx, channel 1 then channel 2, left card
 * then right card. Tags 35–36 are CAN activity flags and tags 37–38 the system status words. No
 * property reads tag 34, and any tag missing from the group reads as 0.
 */
using Calvero.Communications.Modbus;

namespace Calvero.Model906.Diagnostics.Models
{
    /// <summary>
    /// Link status words, the packet counters of the two Ethernet channels on the left (L) and
    /// right (R) cards, CAN activity and system status. Each packet counter is four registers of
    /// one byte each, lowest byte first.
    /// </summary>
    public class LinkStatus : FormattedData
    {
        private string _description;

        public LinkStatus(string description, TagGroup tagGroup, ITagGroupRefresher parent)
            : base(tagGroup, parent)
        {
            Description = description;
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public ushort LinkStatus1
        {
            get { return GetTagValue(0); }
        }

        public ushort LinkStatus2
        {
            get { return GetTagValue(1); }
        }

        /// <summary>
        /// Uses tags 2–5; each following counter starts four tags later.
        /// </summary>
        public uint TxPacketsCh1L
        {
            get { return GetCount(2); }
        }

        public uint RxPacketsCh1L
        {
            get { return GetCount(6); }
        }

        public uint TxPacketsCh2L
        {
            get { return GetCount(10); }
        }

        public uint RxPacketsCh2L
        {
            get { return GetCount(14); }
        }

        public uint TxPacketsCh1R
        {
            get { return GetCount(18); }
        }

        public uint RxPacketsCh1R
        {
            get { return GetCount(22); }
        }

        public uint TxPacketsCh2R
        {
            get { return GetCount(26); }
        }

        public uint RxPacketsCh2R
        {
            get { return GetCount(30); }
        }

        public bool CanActivityL
        {
            // Any nonzero register counts as activity.
            get { return GetTagValue(35) != 0; }
        }

        public bool CanActivityR
        {
            get { return GetTagValue(36) != 0; }
        }

        public ushort SystemStatusL
        {
            get { return GetTagValue(37); }
        }

        public ushort SystemStatusR
        {
            get { return GetTagValue(38); }
        }

        /// <summary>
        /// Runs from the highest of the four tags down, so each earlier tag ends up in a lower
        /// byte. Only the low byte of each register is used. Example: tags 2–5 holding 0x34, 0x12,
        /// 0, 0 give 0, then 0, then 0x12, then 0x1234, which is 4660.
        /// </summary>
        private uint GetCount(int firstIndex)
        {
            uint count = 0;
            for (var i = 3; i >= 0; i--)
            {
                count = (count << 8) | (uint)(GetTagValue(firstIndex + i) & 0xFF);
            }
            return count;
        }
    }
}
