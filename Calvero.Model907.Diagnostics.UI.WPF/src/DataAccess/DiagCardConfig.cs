using System.Net;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.DataAccess
{
    /// <summary>
    /// The saved settings of one Model 907 diagnostic card.
    /// </summary>
    public class DiagCardConfig
    {
        public DiagCardConfig(string description, IPAddress ip, int dataRefreshInterval, int timeout, bool autoConnectEnabled)
            : this(description, ip.ToString(), dataRefreshInterval, timeout, autoConnectEnabled) { }

        /// <summary>
        /// As read from the file: the IP text is kept unparsed, so a bad entry fails where the
        /// card is built from it.
        /// </summary>
        internal DiagCardConfig(string description, string ip, int dataRefreshInterval, int timeout, bool autoConnectEnabled)
        {
            Description = description;
            IP = ip;
            DataRefreshInterval = dataRefreshInterval;
            Timeout = timeout;
            AutoConnectEnabled = autoConnectEnabled;
        }

        public string Description { get; private set; }
        public string IP { get; set; }
        public int DataRefreshInterval { get; private set; }
        public int Timeout { get; private set; }
        public bool AutoConnectEnabled { get; private set; }
    }
}
