namespace soldaVel.ServerTools.Client.Services.Interfaces
{
    /// <summary>
    /// Downloads a T2med setup into the configured Downloadpath.
    /// </summary>
    public interface IUpdateHandler
    {
        Task ExecuteDownload(string version);

        Task<bool> VersionExists(string version);
    }
}
