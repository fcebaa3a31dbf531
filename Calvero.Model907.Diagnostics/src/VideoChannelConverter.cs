/*
 * Lets a property grid show a list of channels: the list converts to the text "N Channels" and
 * expands into one read-only child per element. Each child is a nested PropertyDescriptor that
 * holds the list and an index and reads the element each time it is asked. It names itself by the
 * element's ChannelName property when there is one, and it carries ExpandableObjectConverter so
 * that the element's own properties open below it. GetProperties builds new children from the list
 * on every call, so the child count follows the list's count at that moment.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Shows a card's video channel collection in a property grid: the collection reads as its
    /// channel count and expands into one entry per channel, each entry named after the channel
    /// and expandable into the channel's own properties.
    /// </summary>
    public class VideoChannelConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only string is added here; every other target type follows the base converter's
            // rules.
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var channels = value as ICollection;
            // A value that is not an ICollection, null included, goes to the base converter; a
            // list of 4 channels shows "4 Channels".
            if (destinationType == typeof(string) && channels != null)
            {
                return channels.Count + " Channels";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Always true, so the grid offers to expand the value; GetProperties then decides
            // which children appear.
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // This needs IList and not just ICollection, because the descriptors read elements by
            // index.
            var channels = value as IList;
            if (channels == null)
            {
                return base.GetProperties(context, value, attributes);
            }

            var properties = new PropertyDescriptorCollection(null);
            for (int i = 0; i < channels.Count; i++)
            {
                // Children are named "[0]", "[1]" and so on by position; an empty list gives an
                // empty collection.
                properties.Add(new ChannelPropertyDescriptor(channels, i));
            }
            return properties;
        }

        /// <summary>
        /// One channel of the collection as a read-only, expandable property.
        /// </summary>
        private class ChannelPropertyDescriptor : PropertyDescriptor
        {
            private readonly IList _channels;
            private readonly int _index;

            /// <summary>
            /// The TypeConverterAttribute given here makes the grid expand the child with
            /// ExpandableObjectConverter, whatever converter the element's own type names.
            /// </summary>
            public ChannelPropertyDescriptor(IList channels, int index)
                : base("[" + index + "]", new Attribute[] { new TypeConverterAttribute(typeof(ExpandableObjectConverter)) })
            {
                _channels = channels;
                _index = index;
            }

            public override string DisplayName
            {
                get
                {
                    // The channels carry their own name ("Channel 1"); the index stands in for one
                    // without a name.
                    var channel = _channels[_index];
                    // The lookup goes through TypeDescriptor by name, so any element type that has
                    // a ChannelName property is labelled by it.
                    var nameProperty = channel == null ? null : TypeDescriptor.GetProperties(channel)["ChannelName"];
                    return nameProperty != null ? (string)nameProperty.GetValue(channel) : Name;
                }
            }

            public override Type ComponentType { get { return _channels.GetType(); } }
            /// <summary>
            /// Together with the empty SetValue and ResetValue, this keeps the grid from replacing
            /// or resetting a channel in the list.
            /// </summary>
            public override bool IsReadOnly { get { return true; } }

            public override Type PropertyType
            {
                get
                {
                    var channel = _channels[_index];
                    // A null element reports object, so the grid still gets a type to work with.
                    return channel != null ? channel.GetType() : typeof(object);
                }
            }

            /// <summary>
            /// The component argument is ignored; the value is always the element at the stored
            /// index of the list captured at construction.
            /// </summary>
            public override object GetValue(object component) { return _channels[_index]; }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            /// <summary>
            /// Returning false keeps the child out of designer serialization.
            /// </summary>
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}
