/*
 * Marker attribute that can be placed only on classes and carries no data; ClientConnection,
 * CustomerServer, ServerEvent and ServerPing carry it.
 */
using System;

namespace soldaVel.ServerTools.Shared.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NotifyEntityChangeAttribute : Attribute { }
}
