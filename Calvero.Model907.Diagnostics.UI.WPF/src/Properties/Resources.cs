/*
 * Supplies fixed English button captions as static read-only properties; each getter returns a
 * constant literal, so there is no culture lookup and the same text comes back on every call.
 */
namespace Calvero.Model907.Diagnostics.UI.WPF.Common.Properties
{
    /// <summary>
    /// The UI texts the view models read.
    /// </summary>
    public static class Resources
    {
        public static string ShowNotificationsButtonText { get { return "Notifications"; } }
        public static string SaveDiagCardConfigButtonText { get { return "Save"; } }
        public static string CancelButtonText { get { return "Cancel"; } }
        public static string CloseButtonText { get { return "Close"; } }
        public static string ConnectButtonText { get { return "Connect"; } }
        public static string DisconnectButtonText { get { return "Disconnect"; } }
        /// <summary>
        /// Resetting has its own caption, apart from the Connect and Disconnect pair above.
        /// </summary>
        public static string ResetConnectionButtonText { get { return "Reset Connection"; } }
        public static string RefreshStackConfigButtonText { get { return "Refresh Stack"; } }
        /// <summary>
        /// The network and LED captions come in Edit and Save pairs.
        /// </summary>
        public static string EditNetworkConfigButtonText { get { return "Edit Network Config"; } }
        public static string SaveNetworkConfigButtonText { get { return "Save Network Config"; } }
        public static string EditSystemConfigButtonText { get { return "Edit System Config"; } }
        /// <summary>
        /// The system configuration is the one pair whose second step says Write rather than Save.
        /// </summary>
        public static string WriteSystemConfigButtonText { get { return "Write System Config"; } }
        public static string EditLedConfigsButtonText { get { return "Edit LED Configs"; } }
        public static string SaveLedConfigsButtonText { get { return "Save LED Configs"; } }
        public static string StartDataLogButtonText { get { return "Start Data Log"; } }
    }
}
