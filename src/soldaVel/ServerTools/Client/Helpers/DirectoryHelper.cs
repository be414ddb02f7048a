using System.Runtime.InteropServices;

namespace soldaVel.ServerTools.Client.Helpers
{
    /// <summary>
    /// Paths in the T2med directory: the T2medDirectory setting, or the default of this OS when
    /// it is empty.
    /// </summary>
    public static class DirectoryHelper
    {
        public static string? T2medDirectory { get; set; }

        public static string GetT2Directory()
        {
            if (!string.IsNullOrEmpty(T2medDirectory))
            {
                return T2medDirectory;
            }

            return RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? "/opt/T2med" : @"C:\T2med";
        }

        public static string GetT2LogFile()
        {
            return Path.Combine(GetT2Directory(), "server", "log", "server.log");
        }
    }
}
