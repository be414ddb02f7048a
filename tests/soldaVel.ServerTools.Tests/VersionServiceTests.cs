using System.Net;
using Microsoft.Extensions.DependencyInjection;
using soldaVel.ServerTools.Client.Services;
using soldaVel.ServerTools.Shared.Data.Enums;

namespace soldaVel.ServerTools.Tests;

public class VersionServiceTests
{
    [Fact]
    public async Task Reads_the_version_from_the_log()
    {
        await using Agent agent = await Agent.Start(new() { VersionDetectionMethod = VersionDetectionMethod.Log });
        IServiceProvider services = await agent.Configured();
        Agent.WriteLog("""
            2026-12-13 10:00:00 INFO Server startet, Build 'b1722'
            2026-12-13 10:00:01 INFO APS-Version: 'Release' '4.11.7' gestartet
            2026-12-13 10:00:02 INFO APS-Version: '4.12.0'

            """);

        Assert.Equal("4.11.7", await services.GetRequiredService<VersionService>().GetVersion());
    }

    [Theory]
    [InlineData("secret", "4.12.3\n")]
    [InlineData("falsch", null)]
    public async Task Asks_the_T2med_API_with_the_credentials(string password, string? expected)
    {
        await using Agent agent = await Agent.Start(
            new() { VersionDetectionMethod = VersionDetectionMethod.Api, ServerIp = "localhost", Username = "admin", Password = password },
            services => services.AddHttpClient<VersionService>().ConfigurePrimaryHttpMessageHandler(() => new T2medApi()));
        IServiceProvider services = await agent.Configured();

        Assert.Equal(expected, await services.GetRequiredService<VersionService>().GetVersion());
    }

    /// <summary>The T2med server's version API: Basic auth admin:secret.</summary>
    private class T2medApi : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            bool allowed = request.RequestUri == new Uri("https://localhost:16567/aps/rest/version/pruefen/technical")
                && request.Headers.Authorization?.ToString() == "Basic " + Convert.ToBase64String("admin:secret"u8.ToArray());
            return Task.FromResult(allowed
                ? new HttpResponseMessage { Content = new StringContent("4.12.3\n") }
                : new HttpResponseMessage(HttpStatusCode.Unauthorized));
        }
    }
}
