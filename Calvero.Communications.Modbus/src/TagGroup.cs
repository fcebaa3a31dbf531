using System.Collections.Generic;
using System.Linq;

namespace Calvero.Communications.Modbus
{
    /// <summary>
    /// A named list of tags that are polled together.
    /// </summary>
    public class TagGroup
    {
        public TagGroup() : this(string.Empty, new List<ITag>()) { }
        public TagGroup(IEnumerable<ITag> tags) : this(string.Empty, tags.ToList()) { }
        public TagGroup(string description, List<ITag> tags)
        {
            Description = description;
            Tags = tags;
            TagUpdatesEnabled = true;
        }

        public string Description { get; set; }
        public List<ITag> Tags { get; private set; }
        public bool TagUpdatesEnabled { get; set; }

        /// <summary>
        /// Splits the tags, sorted by address with one tag per address, into runs of consecutive
        /// addresses. For example, tags 40001, 40002 and 40005 give [40001, 40002] and [40005].
        /// </summary>
        public List<List<ITag>> GroupConsecutiveTags()
        {
            var blocks = new List<List<ITag>>();
            List<ITag> block = null;
            foreach (var tag in Tags.GroupBy(t => t.Address).Select(g => g.First()).OrderBy(t => t.Address))
            {
                if (block == null || tag.Address != block[block.Count - 1].Address + 1)
                {
                    block = new List<ITag>();
                    blocks.Add(block);
                }
                block.Add(tag);
            }
            return blocks;
        }
    }
}
