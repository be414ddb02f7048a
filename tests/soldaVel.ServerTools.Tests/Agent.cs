using System.IO.Compression;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using soldaVel.ServerTools.Client.Helpers;
using soldaVel.ServerTools.Client.Services;
using soldaVel.ServerTools.Shared.Data;
using soldaVel.ServerTools.Shared.Data.Models;

// The tests share DirectoryHelper's setting, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace soldaVel.ServerTools.Tests;

/// <summary>
/// The agent as Program.cs builds it, on a T2med directory of its own, connected to a hub and a
/// download site that the test runs on this machine.
/// </summary>
public sealed class Agent : IAsyncDisposable
{
    private WebApplication _remote = null!;

    public ClientConfiguration Configuration { get; private init; } = null!;
    public TaskCompletionSource<string> PushedVersion { get; } = new();
    public string T2medDirectory { get; } = Directory.CreateTempSubdirectory("agent").FullName;
    public string DownloadSite { get; } = Directory.CreateTempSubdirectory("site").FullName;
    public WebApplicationFactory<Program> Factory { get; private set; } = null!;
    public IHubClients Hub => _remote.Services.GetRequiredService<IHubContext<RemoteHub>>().Clients;

    public static async Task<Agent> Start(ClientConfiguration configuration, Action<IServiceCollection>? services = null)
    {
        var agent = new Agent { Configuration = configuration };

        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Services.AddSignalR();
        builder.Services.AddSingleton(agent);
        agent._remote = builder.Build();
        agent._remote.MapHub<RemoteHub>("/hub");
        agent._remote.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(agent.DownloadSite), RequestPath = "/download/t2med" });
        await agent._remote.StartAsync();
        string url = agent._remote.Urls.First();

        agent.Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(host =>
        {
            host.UseSetting("HubUrl", url + "/hub");
            host.UseSetting("T2medDownloadUrl", url + "/");
            host.UseSetting("T2medDirectory", agent.T2medDirectory);
            host.ConfigureTestServices(services ?? (_ => { }));
        });
        return agent;
    }

    /// <summary>Starts the agent and waits until the hub's configuration arrived.</summary>
    public async Task<IServiceProvider> Configured()
    {
        ConfigStore configStore = Factory.Services.GetRequiredService<ConfigStore>();
        for (int i = 0; i < 200 && configStore.Config == null; i++)
        {
            await Task.Delay(50);
        }
        Assert.NotNull(configStore.Config);
        return Factory.Services;
    }

    /// <summary>Puts a setup zip of the version on the download site.</summary>
    public void PublishSetup(string version)
    {
        string folder = Directory.CreateDirectory(Path.Combine(DownloadSite, version)).FullName;
        using ZipArchive zip = ZipFile.Open(Path.Combine(folder, $"T2med-Setup-Win-{version}.zip"), ZipArchiveMode.Create);
        zip.CreateEntry($"T2med-Setup-{version}.exe");
        zip.CreateEntry($"T2med-Setup-{version}.dat/");
    }

    public static void WriteLog(string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(DirectoryHelper.GetT2LogFile())!);
        File.WriteAllText(DirectoryHelper.GetT2LogFile(), text);
    }

    public async ValueTask DisposeAsync()
    {
        await Factory.DisposeAsync();
        await _remote.DisposeAsync();
        Directory.Delete(T2medDirectory, true);
        Directory.Delete(DownloadSite, true);
    }
}

public class RemoteHub(Agent agent) : Hub
{
    [HubMethodName(HubMethods.RequestConfiguration)]
    public Task RequestConfiguration() => Clients.Caller.SendAsync(HubMethods.Configuration, agent.Configuration);

    [HubMethodName(HubMethods.Version)]
    public void Version(string version) => agent.PushedVersion.TrySetResult(version);
}
