/*
 * Named set of server settings that mirrors CustomerServer's OS, version detection, download, ping
 * and watched-service fields, without a customer, credentials or API key. The download path is
 * named DefaultDownloadpath here.
 */
using soldaVel.ServerTools.Shared.Data.Enums;
using System.ComponentModel.DataAnnotations;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class ServerTemplate : BaseGuidModel
    {
        [Required] 
        public string Name { get; set; }
        public ServerOs Os { get; set; }
        public VersionDetectionMethod VersionDetectionType { get; set; }
        public bool AutoDownloadEnabled { get; set; }
        public bool VersionPushEnabled { get; set; }
        public string? DefaultDownloadpath { get; set; }
        public int PingInterval { get; set; }
        public int PingMaxTimeout { get; set; }
        public string[]? WatchedServices { get; set; }
    }
}
