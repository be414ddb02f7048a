/*
 * Records a version string reported for a server, linked by a nullable ServerId and timestamped
 * through BaseGuidModel.
 */
using System;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class ServerVersion : BaseGuidModel
    {
        public Guid?          ServerId { get; set; }
        public CustomerServer? Server { get; set; }
        public string?        Version { get; set; }
    }
}
