namespace Calvero.Model906.Diagnostics.UI.WPF.Common.Properties
{
    /// <summary>
    /// The UI texts the view models read.
    /// </summary>
    public static class Resources
    {
        public static string ShowNotificationsButtonText { get { return "Notifications"; } }
        public static string SaveCardConfigButtonText { get { return "Save"; } }
        public static string CancelButtonText { get { return "Cancel"; } }
    }
}
