/*
 * Lowercase message names for hub calls, kept as shared constants so both ends use identical
 * strings. Changing a value changes the name on the wire, so both ends must agree on it.
 */
namespace soldaVel.ServerTools.Shared.Data
{
    public class HubMethods
    {
        public const string Ping = "ping";
        public const string RequestConfiguration = "requestconfiguration";
        public const string Refresh = "refresh";
        public const string Configuration = "configuration";
        public const string Event = "event";
        public const string Version = "version";
        public const string VersionRequest = "versionrequest";
        public const string ToolsVersion = "toolsversion";
        public const string LicenseRequest = "licenserequest";
        public const string SelfUpdateExecute = "selfupdateexecute";
    }
}
