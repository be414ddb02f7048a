/*
 * Source a server's version is read from: its API or its log.
 */
using System.ComponentModel;

namespace soldaVel.ServerTools.Shared.Data.Enums
{
    public enum VersionDetectionMethod
    {
        [Description("Server API")]
        Api,
        [Description("Server Log")]
        Log
    }
}
