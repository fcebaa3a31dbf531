using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Calvero.Communications.Modbus;

namespace Calvero.Model906.Diagnostics.Models
{
    /// <summary>
    /// Base of the data objects that decode one tag group. Each refresh of the parent raises
    /// PropertyChanged for all properties, since every getter decodes the tags afresh.
    /// </summary>
    public abstract class FormattedData : INotifyPropertyChanged
    {
        protected TagGroup _tagGroup;

        protected FormattedData(TagGroup tagGroup, ITagGroupRefresher parent)
        {
            _tagGroup = tagGroup;
            if (parent != null)
            {
                parent.TagDataRefreshed += (o, e) => OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// ASCII text held two characters to a register, high byte first, from count registers
        /// starting at tag index start; ends at the first NUL and is trimmed. Empty when the group
        /// is missing or too short.
        /// </summary>
        protected string GetStringFromTags(int start, int count)
        {
            if (_tagGroup == null || _tagGroup.Tags.Count() < start + count) return string.Empty;

            var text = new StringBuilder();
            foreach (var tag in _tagGroup.Tags.Skip(start).Take(count))
            {
                text.Append((char)(tag.Value >> 8)).Append((char)(tag.Value & 0xFF));
            }
            return text.ToString().Split('\0')[0].Trim();
        }

        /// <summary>
        /// The register at index in the group, 0 when the group is missing or too short.
        /// </summary>
        protected ushort GetTagValue(int index)
        {
            return _tagGroup == null || _tagGroup.Tags.Count() <= index ? (ushort)0 : _tagGroup.Tags[index].Value;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
