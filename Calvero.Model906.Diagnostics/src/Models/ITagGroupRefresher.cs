using System;

namespace Calvero.Model906.Diagnostics.Models
{
    /// <summary>
    /// The owner of the tag groups; raises TagDataRefreshed after each poll of the card so the data
    /// objects built on those groups can tell their readers.
    /// </summary>
    public interface ITagGroupRefresher
    {
        event EventHandler TagDataRefreshed;
    }
}
