using soldaVel.ServerTools.Shared.Data.Models;

namespace soldaVel.ServerTools.Client.Services
{
    /// <summary>
    /// Holds the configuration that the hub sent last; null until the first one came.
    /// </summary>
    public class ConfigStore
    {
        public ClientConfiguration? Config { get; set; }
    }
}
