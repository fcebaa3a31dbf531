using System.Net;

namespace Calvero.Model906.Diagnostics.UI.WPF.Common.DataAccess
{
    /// <summary>
    /// The saved settings of one Model 906 card.
    /// </summary>
    public class Model906Config
    {
        public Model906Config(string description, IPAddress ip, int dataRefreshInterval, int timeout)
            : this(description, ip.ToString(), dataRefreshInterval, timeout) { }

        /// <summary>
        /// As read from the file: the IP text is kept unparsed, so a bad entry fails where the
        /// card is built from it.
        /// </summary>
        internal Model906Config(string description, string ip, int dataRefreshInterval, int timeout)
        {
            Description = description;
            IP = ip;
            DataRefreshInterval = dataRefreshInterval;
            Timeout = timeout;
        }

        public string Description { get; private set; }
        public string IP { get; private set; }
        public int DataRefreshInterval { get; private set; }
        public int Timeout { get; private set; }
    }
}
