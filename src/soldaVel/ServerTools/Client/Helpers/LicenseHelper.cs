using System.Text.Json;
using soldaVel.ServerTools.Client.Models;

namespace soldaVel.ServerTools.Client.Helpers
{
    /// <summary>
    /// Reads the T2med license: the newest file in the license folder of the T2med directory, as
    /// JSON whose names are those of T2medLicenseInfo.
    /// </summary>
    public static class LicenseHelper
    {
        public static T2medLicenseInfo? GetT2MedLicenseInfo()
        {
            try
            {
                FileInfo? file = new DirectoryInfo(Path.Combine(DirectoryHelper.GetT2Directory(), "license"))
                    .GetFiles()
                    .OrderByDescending(f => f.LastWriteTimeUtc)
                    .FirstOrDefault();

                return file == null ? null : JsonSerializer.Deserialize<T2medLicenseInfo>(File.ReadAllText(file.FullName));
            }
            catch (Exception e)
            {
                Console.WriteLine("Error reading license: " + e.Message);
                return null;
            }
        }
    }
}
