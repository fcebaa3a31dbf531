/*
 * Exposes a board's identity strings, firmware and FPGA revisions and last reset causes as
 * read-only properties, decoded on every get from the tag group held by the FormattedData base.
 * Tags 0 to 63 hold eight-tag string blocks. Tags 64 to 69 hold single values in the order
 * FirmwareRevision, reset cause, FirmwareRevisionR, reset cause R, FpgaRevision, FpgaRevisionR.
 * Each numeric getter first checks that the group exists and is long enough for its index, and
 * returns 0 or ResetCause.Unknown otherwise.
 */
using System;
using System.Linq;
using Calvero.Communications.Modbus;

namespace Calvero.Model906.Diagnostics.Models
{
    public class BoardInfo : FormattedData
    {
        private const string DefaultDescription = "Board Info";
        private string _description;

        /// <summary>
        /// Every constructor funnels into the four-argument one, with the shorter forms supplying a
        /// new TagGroup, the "Board Info" description or a null parent.
        /// </summary>
        public BoardInfo() : this(new TagGroup())
        {
        }

        public BoardInfo(TagGroup tagGroup) : this(DefaultDescription, tagGroup)
        {
        }

        public BoardInfo(string description, TagGroup tagGroup) : this(description, tagGroup, null)
        {
        }

        public BoardInfo(string description, TagGroup tagGroup, ITagGroupRefresher parent) : base(tagGroup, parent)
        {   
            Description = description;
        }

        public string Description
        {
            get { return _description; }
            // Passes the literal "Description" to OnPropertyChanged, so renaming the property
            // means updating that string too.
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public string SerialNumberL
        {
            // The L properties read consecutive eight-tag blocks from offsets 0 to 31, and the R
            // properties repeat that layout from 32 to 63.
            get { return GetStringFromTags(0, 8); }
        }

        public string DateCodeL
        {
            get { return GetStringFromTags(8, 8); }
        }

        public string AssemblyNumberL
        {
            get { return GetStringFromTags(16, 8); }
        }

        public string PcbNumberL
        {
            get { return GetStringFromTags(24, 8); }
        }

        public string SerialNumberR
        {
            get { return GetStringFromTags(32, 8); }
        }

        public string DateCodeR
        {
            get { return GetStringFromTags(40, 8); }
        }

        public string AssemblyNumberR
        {
            get { return GetStringFromTags(48, 8); }
        }

        public string PcbNumberR
        {
            get { return GetStringFromTags(56, 8); }
        }

        public UInt16 FirmwareRevision
        {
            get
            {
                // Index 64 needs at least 65 tags; each getter below checks the count against its
                // own index plus one.
                if (_tagGroup == null || _tagGroup.Tags.Count() < 65)
                    return 0;
                uint mask = 0xFF; // only show low order byte
                uint value = _tagGroup.Tags[64].Value;
                value &= mask;
                // After masking, the value is at most 255, so this conversion cannot overflow;
                // e.g. 0x0312 becomes 0x12, shown as 18.
                return Convert.ToUInt16(value);
            }
        }

        public UInt16 FpgaRevision
        {
            get
            {
                // The FPGA revision sits at 68, after both reset-cause tags, so 69 tags are
                // required.
                if (_tagGroup == null || _tagGroup.Tags.Count() < 69)
                    return 0;
                uint mask = 0xFF; // only show low order byte
                uint value = _tagGroup.Tags[68].Value;
                value &= mask;
                return Convert.ToUInt16(value);
            }
        }

        public ResetCause CauseOfLastMicroprocessorReset
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 66)
                    return ResetCause.Unknown;
                ResetCause result;
                // Enum.TryParse accepts any numeric string within the enum's underlying range, so
                // a code with no named ResetCause member comes back as that raw number rather than
                // Unknown.
                if (Enum.TryParse(_tagGroup.Tags[65].Value.ToString(), out result))
                    return result;
                return ResetCause.Unknown;
            }
        }

        public UInt16 FirmwareRevisionR
        {
            get
            {
                // The R firmware revision is at 66, between the two reset-cause tags.
                if (_tagGroup == null || _tagGroup.Tags.Count() < 67)
                    return 0;
                uint mask = 0xFF; // only show low order byte
                uint value = _tagGroup.Tags[66].Value;
                value &= mask;
                return Convert.ToUInt16(value);
            }
        }

        public UInt16 FpgaRevisionR
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 70)
                    return 0;
                uint mask = 0xFF; // only show low order byte
                uint value = _tagGroup.Tags[69].Value;
                value &= mask;
                return Convert.ToUInt16(value);
            }
        }

        public ResetCause CauseOfLastMicroprocessorResetR
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 68)
                    return ResetCause.Unknown;
                ResetCause result;
                // Decodes like CauseOfLastMicroprocessorReset, from tag 67.
                if (Enum.TryParse(_tagGroup.Tags[67].Value.ToString(), out result))
                    return result;
                return ResetCause.Unknown;
            }
        }
    }
}
