namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Marks a card that carries the optical link.
    /// </summary>
    public interface IOpticsCard
    {
    }
}
