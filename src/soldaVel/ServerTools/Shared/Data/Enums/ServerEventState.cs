/*
 * Outcome of a server event, with a German Description label on each member for display.
 */
using System.ComponentModel;

namespace soldaVel.ServerTools.Shared.Data.Enums
{
    public enum ServerEventState
    {
        [Description("In Ordnung")]
        Ok,
        [Description("Fehler")]
        Failed,
        [Description("Unbekannt")]
        Unknown
    }
}
