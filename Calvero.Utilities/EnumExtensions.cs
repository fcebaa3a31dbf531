using System;
using System.ComponentModel;

namespace Calvero.Utilities
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the member's [Description] attribute, else the member's name (for a value
        /// that names no member, its number).
        /// </summary>
        public static string Description(this Enum value)
        {
            string name = value.ToString();
            var field = value.GetType().GetField(name);
            if (field != null)
            {
                var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    return attributes[0].Description;
                }
            }
            return name;
        }
    }
}
