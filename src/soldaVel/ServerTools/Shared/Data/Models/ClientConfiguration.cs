/*
 * Settings for a client, covering connection credentials, OS, version detection, download options,
 * ping interval and watched services. It mirrors CustomerServer without Id, ApiKey, PingMaxTimeout
 * or ToolsVersion.
 */
using soldaVel.ServerTools.Shared.Data.Enums;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class ClientConfiguration
    { 
        public string? ServerIp { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public ServerOs Os { get; set; }
        /// <summary>
        /// This field is named VersionDetectionMethod here but VersionDetectionType on
        /// CustomerServer, so copying between the two by property name will not carry it over.
        /// </summary>
        public VersionDetectionMethod VersionDetectionMethod { get; set; }
        public bool AutoDownloadEnabled { get; set; }
        public bool VersionPushEnabled { get; set; }
        public string? Downloadpath { get; set; }
        public int PingInterval { get; set; }
        public string[]? WatchedServices { get; set; }
    }
}
