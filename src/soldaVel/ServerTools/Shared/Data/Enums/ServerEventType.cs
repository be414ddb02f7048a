/*
 * Kinds of server event, a service status change or a version change, each with a German display
 * label.
 */
using System.ComponentModel;

namespace soldaVel.ServerTools.Shared.Data.Enums
{
    public enum ServerEventType
    {
        [Description("Dienst Status verändert")]
        ServiceStatusChanged,
        [Description("Version aktualisiert")]
        VersionChanged
    }
}
