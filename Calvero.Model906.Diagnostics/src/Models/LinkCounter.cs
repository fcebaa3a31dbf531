/*
 * Holds one link counter's labels, its count with a wider running total, and two alarm flags;
 * ShowTotal is set at construction and can be changed afterwards.
 */
namespace Calvero.Model906.Diagnostics.Models
{
    public class LinkCounter 
    {
        public LinkCounter(bool showTotal)
        {
            ShowTotal = showTotal;
        }

        public string Description { get; set; }

        public string ShortName { get; set; }

        public uint Count { get; set; }

        public ulong TotalCount { get; set; }

        public bool ActiveAlarmFlag { get; set; }

        public bool HistoryAlarmFlag { get; set; }

        public bool ShowTotal { get; set; }
    }
}
