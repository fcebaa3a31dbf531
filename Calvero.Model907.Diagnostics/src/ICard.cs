using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// A card of the 907 stack (or the diagnostics card itself) as the card lists show it.
    /// </summary>
    public interface ICard : INotifyPropertyChanged
    {
    }
}
