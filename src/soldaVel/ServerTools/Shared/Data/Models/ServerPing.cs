/*
 * Records a ping from a server. It declares Id and CreatedDate itself instead of deriving from
 * BaseGuidModel, so changes to that base class will not reach it.
 */
using soldaVel.ServerTools.Shared.Attributes;
using System;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    [NotifyEntityChange]
    public class ServerPing
    {
        public Guid        Id { get; set; }
        public CustomerServer? Server { get; set; }
        public Guid?       ServerId { get; set; }
        public DateTime    CreatedDate { get; set; }
    }
}
