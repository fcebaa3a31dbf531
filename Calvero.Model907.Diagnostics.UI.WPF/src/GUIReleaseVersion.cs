namespace Calvero.Model907.Diagnostics.UI.WPF.Common
{
    /// <summary>
    /// The release kind named in GUIConfigs.xml and shown in the window title.
    /// </summary>
    public enum GUIReleaseVersion
    {
        ProductionRelease,
        ProductionTest,
        Debug
    }
}
