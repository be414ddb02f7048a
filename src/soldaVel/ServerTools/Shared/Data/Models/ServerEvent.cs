/*
 * Logs a typed event with a state and optional text data against a CustomerServer. ServerId is
 * nullable yet Required, so validation rejects a missing id even though the type allows null.
 */
using soldaVel.ServerTools.Shared.Attributes;
using soldaVel.ServerTools.Shared.Data.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    [NotifyEntityChange]
    public class ServerEvent : BaseGuidModel
    {
        [Required]
        public Guid? ServerId { get; set; }
        
        [Required]
        public CustomerServer Server { get; set; }
        public ServerEventType Type { get; set; }
        public ServerEventState State { get; set; }
        public string? EventData { get; set; }
    }
}
