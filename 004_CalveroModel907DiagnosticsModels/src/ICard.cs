using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// A card of the 907 stack (or the diagnostics card itself) as the card lists show it.
    /// </summary>
    public interface ICard : INotifyPropertyChanged
    {
        string Description { get; }
        LinkSide LinkSide { get; }
        string DetectedCardDescription { get; }

        /// <summary>
        /// Reads the card's devices again; with detectedDevicesOnly only those already detected.
        /// </summary>
        bool RefreshData(bool detectedDevicesOnly);
    }
}
