namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The direction of a PHY MMD (MDIO manageable device) register access.
    /// </summary>
    public enum MmdCommand
    {
        Read,
        Write
    }
}
