/*
 * Presents a tag group as two SFP disable flags plus an editable description. All constructors
 * chain to the four-argument one, which hands the group and optional refresher to the base and
 * sets the description. Both flags read bits of the second tag's value.
 */
using System.Linq;
using Calvero.Communications.Modbus;
using Calvero.Utilities;

namespace Calvero.Model906.Diagnostics.Models
{
    public class SfpStatus : FormattedData
    {
        private const string DefaultDescription = "SFP Control";

        private string _description;

        public SfpStatus()
            : this(new TagGroup())
        {
        }

        public SfpStatus(TagGroup tagGroup)
            : this(DefaultDescription, tagGroup)
        {
        }

        public SfpStatus(string description, TagGroup tagGroup)
            : this(description, tagGroup, null)
        {
        }

        public SfpStatus(string description, TagGroup tagGroup, ITagGroupRefresher parent)
            : base(tagGroup, parent)
        {
            Description = description;
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                // The notification is raised on every assignment, even when the value is
                // unchanged, including the one made during construction.
                OnPropertyChanged("Description");
            }
        }

        public bool Sfp1Disabled
        {
            get
            {
                // A null group or one with fewer than two tags reports false instead of indexing
                // Tags[1].
                if (_tagGroup == null || _tagGroup.Tags.Count() < 2)
                {
                    return false;
                }
                else
                {
                    return _tagGroup.Tags[1].Value.BitIsSet(0);
                }
            }
        }

        public bool Sfp2Disabled
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 2)
                {
                    return false;
                }
                else
                {
                    // This reads the same tag as Sfp1Disabled, so both flags can be true together.
                    return _tagGroup.Tags[1].Value.BitIsSet(1);
                }
            }
        }
    }
}
