/*
 * Persistent definition of a customer's server: its owning customer, API key, connection
 * credentials, OS, version detection, download and ping settings, watched services and reported
 * tools version. Id and CreatedDate come from BaseGuidModel, and NotifyEntityChange flags it.
 */
using soldaVel.ServerTools.Shared.Attributes;
using soldaVel.ServerTools.Shared.Data.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    [NotifyEntityChange]
    public class CustomerServer : BaseGuidModel
    {
        [Required]
        public string Name { get; set; }
        
        /// <summary>
        /// Range(1, int.MaxValue) fails validation for 0 and for negative values. An unassigned
        /// CustomerId therefore stays at its default of 0 and is rejected.
        /// </summary>
        [Required]
        [Range(1, int.MaxValue)]
        public int CustomerId { get; set; }
        public Customer? Customer { get; set; }
        
        /// <summary>
        /// MinLength(48) rejects a key of 47 characters or fewer. A null key passes this attribute
        /// because ApiKey has no Required.
        /// </summary>
        [MinLength(48)]
        public string ApiKey { get; set; }
        public string? ServerIp { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public ServerOs Os { get; set; }
        public VersionDetectionMethod VersionDetectionType { get; set; }
        public bool AutoDownloadEnabled { get; set; }

        public bool VersionPushEnabled { get; set; }
        public string? Downloadpath { get; set; }
        public int PingInterval { get; set; }
        public int PingMaxTimeout { get; set; }
        public string[]? WatchedServices { get; set; }
        public string? ToolsVersion { get; set; }
    }
}
