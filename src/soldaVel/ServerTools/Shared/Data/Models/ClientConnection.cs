/*
 * Links a connection ID to a CustomerServer through a nullable ServerId and is flagged with
 * NotifyEntityChange.
 */
using soldaVel.ServerTools.Shared.Attributes;
using System;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    [NotifyEntityChange]
    public class ClientConnection : BaseGuidModel
    {
        public string? ConnectionId { get; set; }
        public CustomerServer? Server { get; set; }
        public Guid? ServerId { get; set; }
    }
}
