/*
 * Presents a Modbus tag group as a card-status record. Each Can* property returns the raw value of
 * one tag at a fixed index, 2 through 11, and reads it again on every call, so the values follow
 * whatever the group currently holds. The group and the optional refresher go to the FormattedData
 * base, and Description is the only state kept here.
 */
using System.Linq;


namespace Calvero.Model906.Diagnostics.Models
{
    public class CardStatus : FormattedData
    {
        #region Private Fields

	    private const string DefaultDescription = "Card Status";
        private string _description;

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the four-argument constructor with a new tag group, the default description
        /// and a null parent; until that group holds at least three tags, every Can* getter returns
        /// 0.
        /// </summary>
        public CardStatus() : this(new Communications.Modbus.TagGroup()) { }

	    public CardStatus(Communications.Modbus.TagGroup tagGroup)
            : this(DefaultDescription, tagGroup)
	    {}

        public CardStatus(string description, Communications.Modbus.TagGroup tagGroup)
            : this(description, tagGroup, null)
	    {}

	    /// <summary>
	    /// The base is set up first; Description is then assigned through its property, so a
	    /// Description change notification is raised during construction.
	    /// </summary>
	    public CardStatus(string description, Communications.Modbus.TagGroup tagGroup, ITagGroupRefresher parent)
            : base(tagGroup, parent)
	    {
            Description = description;
	    }
        #endregion

        #region Public Structures

        public string Description
        {
            get { return _description; }
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public ushort CanMasterSetL
        {
            get
            {
                // Tag 2 exists only when the group has at least 3 tags, so a null or shorter group
                // returns 0 instead of indexing; each later getter raises the required count by
                // one along with its index.
                if (_tagGroup == null || _tagGroup.Tags.Count() < 3)
                {
                    return 0;
                }

                return _tagGroup.Tags[2].Value;
            }
        }

        public ushort CanBaudSetL
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 4)
                {
                    return 0;
                }

                return _tagGroup.Tags[3].Value;
            }
        }

        public ushort CanErrorL
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 5)
                {
                    return 0;
                }

                return _tagGroup.Tags[4].Value;
            }
        }

        public ushort CanTxCountL
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 6)
                {
                    return 0;
                }

                return _tagGroup.Tags[5].Value;
            }
        }

        public ushort CanRxCountL
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 7)
                {
                    return 0;
                }

                return _tagGroup.Tags[6].Value;
            }
        }

        public ushort CanMasterSetR
        {
            get
            {
                // With exactly 8 tags this reads Tags[7].Value, while CanBaudSetR and the getters
                // after it return 0.
                if (_tagGroup == null || _tagGroup.Tags.Count() < 8)
                {
                    return 0;
                }

                return _tagGroup.Tags[7].Value;
            }
        }

        public ushort CanBaudSetR
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 9)
                {
                    return 0;
                }

                return _tagGroup.Tags[8].Value;
            }
        }

        public ushort CanErrorR
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 10)
                {
                    return 0;
                }

                return _tagGroup.Tags[9].Value;
            }
        }

        public ushort CanTxCountR
        {
            get
            {
                if (_tagGroup == null || _tagGroup.Tags.Count() < 11)
                {
                    return 0;
                }

                return _tagGroup.Tags[10].Value;
            }
        }

        public ushort CanRxCountR
        {
            get
            {
                // Index 11 is the highest one read, so all ten values need at least 12 tags; tags
                // 0 and 1 are not read by this class.
                if (_tagGroup == null || _tagGroup.Tags.Count() < 12)
                {
                    return 0;
                }

                return _tagGroup.Tags[11].Value;
            }
        }

        #endregion
    }
}
