/*
 * Downloads a versioned Windows setup archive into the configured download folder and checks
 * whether such a download is complete. ExecuteDownload clears earlier matching files and folders,
 * streams the zip from the HTTP client's base address, extracts it in place and writes a READY
 * marker only after every step succeeds. VersionExists sends a HEAD request, compares the local
 * zip's size with the server's Content-Length and checks for the extracted setup files. Both read
 * the folder from ConfigStore on each call and use the same named HttpClient, and both log
 * failures or turn them into false rather than throwing.
 */
using System.IO.Compression;
using soldaVel.ServerTools.Client.Services.Interfaces;

namespace soldaVel.ServerTools.Client.Services
{
    public class UpdateHandlerWindows : IUpdateHandler
    {
        private readonly ConfigStore _configStore;
        private readonly HttpClient _httpClient;
        private readonly ILogger<IUpdateHandler> _logger;

        public UpdateHandlerWindows(ConfigStore configStore, IHttpClientFactory clientFactory, ILogger<IUpdateHandler> logger)
        {
            _httpClient = clientFactory.CreateClient(nameof(IUpdateHandler));
            // The default base address is set only when the factory's configuration left none;
            // every relative download URL below resolves against it.
            _httpClient.BaseAddress ??= new Uri("https://download.t2med.de/");
            _configStore = configStore;
            _logger = logger;
        }


        public async Task ExecuteDownload(string version)
        {
            try
            {
                string downloadFolder = _configStore.Config.Downloadpath;

                // Characters that are invalid in file names, including path separators, are
                // rejected so the version cannot change the file path or the relative URL. The
                // exception is caught below and only logged.
                if (version.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    throw new ArgumentException($"Invalid version '{version}'", nameof(version));
                }

                Directory.CreateDirectory(downloadFolder);
                string readmeFile = Path.Combine(downloadFolder, "README.txt");
                string readyFile = Path.Combine(downloadFolder, "READY.txt");
                File.WriteAllText(readmeFile, "DIES IST EIN AUTOMATISCH ÜBERWACHTES VERZEICHNIS DER MED|CREW SERVERTOOLS." + Environment.NewLine + "ABGELEGTE DATEIEN WERDEN GGF AUTOMATISCH GELÖSCHT.");
                // READY is removed before any work starts, so its presence marks only a finished
                // download; if a later step fails, it stays absent.
                File.Delete(readyFile);

                // Delete old files and folders
                foreach (string file in Directory.GetFiles(downloadFolder).Where(x => Path.GetFileName(x).ToLower().Contains("t2med")))
                {
                    File.Delete(file);
                }

                // The name match ignores case and removes earlier archives and extracted folders,
                // while README and READY survive because their names don't match.
                foreach (string dir in Directory.GetDirectories(downloadFolder).Where(x => Path.GetFileName(x).ToLower().Contains("t2med")))
                {
                    Directory.Delete(dir, true);
                }

                string fileName = $@"T2med-Setup-Win-{version}.zip";
                string downloadPath = Path.Combine(downloadFolder, fileName);
                // For version 1.2.3, the archive is saved as the ...-Win-1.2.3.zip file in the
                // folder and fetched from download/.../1.2.3/ with the same file name.
                string downloadUrl = $"download/t2med/{version}/{fileName}";

                // CreateNew throws if the zip already exists, which the cleanup above normally
                // prevents.
                using (Stream stream = await _httpClient.GetStreamAsync(downloadUrl))
                using (FileStream fs = new(downloadPath, FileMode.CreateNew))
                {
                    await stream.CopyToAsync(fs);
                }

                // This overload does not overwrite, so extraction throws if any entry collides
                // with an existing file.
                ZipFile.ExtractToDirectory(downloadPath, downloadFolder);

                File.WriteAllText(readyFile, "T2med Version " + version + " erfolgreich heruntergeladen und bereit zu installieren");
            }
            catch (Exception e)
            {
                // The caller sees no exception; a missing READY file is the only sign of failure.
                _logger.LogError("Error downloading {0}", e);
            }

        }

        /// <summary>
        /// Returns true only when the zip exists, matches the server's size whenever that size is
        /// known, and both the setup executable and the extracted .dat directory exist.
        /// </summary>
        public async Task<bool> VersionExists(string version)
        {
            try
            {
                string downloadFolder = _configStore.Config.Downloadpath;

                if (version.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return false;
                }

                string downloadPath = Path.Combine(downloadFolder, "T2med-Setup-Win-" + version + ".zip");
                string exePath = Path.Combine(downloadFolder, "T2med-Setup-" + version + ".exe");
                string extractedPath = Path.Combine(downloadFolder, "T2med-Setup-" + version + ".dat");

                string fileName = $@"T2med-Setup-Win-{version}.zip";
                string downloadUrl = $"download/t2med/{version}/{fileName}";

                using HttpRequestMessage request = new(HttpMethod.Head, downloadUrl);
                using HttpResponseMessage responseHeaders = await _httpClient.SendAsync(request);
                // The header name is matched regardless of case; when the header is absent, the
                // result is null.
                string? contentLength = responseHeaders.Content.Headers.FirstOrDefault(x => x.Key.ToLower() == "content-length").Value?.FirstOrDefault();

                if (!File.Exists(downloadPath))
                {
                    return false;
                }

                // A null or non-numeric length skips the comparison. For example, a header of
                // 1048576 with a 1048000-byte local file returns false.
                if (long.TryParse(contentLength, out long size))
                {
                    if (new FileInfo(downloadPath).Length != size)
                    {
                        return false;
                    }
                }
                
                if (!File.Exists(exePath))
                {
                    return false;
                }

                if (!Directory.Exists(extractedPath))
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception returns false, including a failed HEAD request, even when the
                // local files are complete.
                return false;
            }
        }

    }
}
