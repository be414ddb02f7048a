/*
 * Determines the installed server version and pushes it through the hub client. PushVersion does
 * nothing unless configuration is loaded and pushing is enabled. It then asks GetVersion, which
 * chooses a REST call or a log-file scan according to the configured detection method, and sends
 * the trimmed result. Both sources return null on failure, in which case a warning is logged and
 * nothing is pushed.
 */
using System.Net.Http.Headers;
using System.Runtime;
using System.Text;
using System.Text.RegularExpressions;
using soldaVel.ServerTools.Client.Helpers;
using soldaVel.ServerTools.Shared.Data.Enums;

namespace soldaVel.ServerTools.Client.Services
{
    public class VersionService
    {
        private readonly HubClient _client;
        private readonly ConfigStore  _configStore;
        private readonly ILogger<VersionService> _logger;
        private readonly HttpClient _httpClient;

        public VersionService(HubClient client, ConfigStore configStore, ILogger<VersionService> logger, HttpClient httpClient)
        {
            _client = client;
            _configStore = configStore;
            _logger = logger;
            _httpClient = httpClient;
        }

        public async Task PushVersion()
        {
            if(_configStore.Config == null || !_configStore.Config.VersionPushEnabled) return;

            string? version = await GetVersion();

            if (version == null)
            {
                _logger.LogWarning("Version was null. Skipping Push");
                return;
            }

            version = version.Trim();

            await _client.PushVersion(version);
        }

        public async Task<string?> GetVersion()
        {
            // Config is not null-checked here, so callers must ensure it is set, as PushVersion
            // does. An unrecognised method yields null.
            return _configStore.Config.VersionDetectionMethod switch
            {
                VersionDetectionMethod.Api => await GetVersionApi(),
                VersionDetectionMethod.Log => await GetVersionLog(),
                _ => null
            };
        }

        private async Task<string?> GetVersionApi()
        {
            try
            {
                byte[] byteArray = Encoding.ASCII.GetBytes($"{_configStore.Config.Username}:{_configStore.Config.Password}");
                // The header is set on the injected client's default headers, so it also applies
                // to any later request made through this HttpClient.
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
                
                // The response body is returned unchanged; PushVersion trims surrounding
                // whitespace.
                return await _httpClient.GetStringAsync($"https://{_configStore.Config.ServerIp}:16567/aps/rest/version/pruefen/technical");
            }
            catch (Exception e)
            {
                _logger.LogError("Couldn't determine version from API {0}", e);
            }

            return null;
        }

        private async Task<string?> GetVersionLog()
        {
            string logFile = DirectoryHelper.GetT2LogFile();

            try
            {
                using FileStream fs = new(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using StreamReader sr = new(fs);



                while (!sr.EndOfStream)
                {
                    string? line = await sr.ReadLineAsync();
                    if (line is null || !line.Contains("APS-Version"))
                    {
                        continue;
                    }

                    // For a line such as APS-Version: '4.5.6', splitting on single quotes gives
                    // "APS-Version: ", "4.5.6" and "", and the second part is returned. The
                    // pattern is anchored only at the start, so "4.5.6-rc1" is returned whole.
                    foreach (string part in line.Split('\''))
                    {
                        if (!Regex.IsMatch(part, @"^-?\d+\.\d+\.\d+"))
                        {
                            continue;
                        }

                        return part;
                    }

                    // Only the first line mentioning APS-Version is examined; if it holds no
                    // version, the method returns null without searching further.
                    break;
                }
            }
            catch (Exception e)
            {
                _logger.LogError("Error determining version from log {0}", e);
            }


            return null;
        }
    }
}
