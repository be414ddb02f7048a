using Microsoft.AspNetCore.SignalR;
using soldaVel.ServerTools.Shared.Data;
using soldaVel.ServerTools.Shared.Data.Enums;

namespace soldaVel.ServerTools.Tests;

public class HubClientTests
{
    [Fact]
    public async Task Version_request_pushes_the_version_to_the_hub()
    {
        await using Agent agent = await Agent.Start(new() { VersionDetectionMethod = VersionDetectionMethod.Log, VersionPushEnabled = true });
        await agent.Configured();
        Agent.WriteLog("2026-12-13 10:00:01 INFO APS-Version: '4.11.7'\n");

        await agent.Hub.All.SendAsync(HubMethods.VersionRequest);

        Assert.Equal("4.11.7", await agent.PushedVersion.Task.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public async Task Version_from_the_hub_downloads_the_setup()
    {
        string downloadpath = Directory.CreateTempSubdirectory("download").FullName;
        await using Agent agent = await Agent.Start(new() { AutoDownloadEnabled = true, Downloadpath = downloadpath });
        agent.PublishSetup("4.12.3");
        await agent.Configured();

        await agent.Hub.All.SendAsync(HubMethods.Version, "4.12.3");

        string readyFile = Path.Combine(downloadpath, "READY.txt");
        for (int i = 0; i < 200 && !File.Exists(readyFile); i++)
        {
            await Task.Delay(50);
        }
        Assert.Contains("4.12.3", File.ReadAllText(readyFile));
        Assert.True(File.Exists(Path.Combine(downloadpath, "README.txt")));
        Assert.True(File.Exists(Path.Combine(downloadpath, "T2med-Setup-Win-4.12.3.zip")));
        Assert.True(File.Exists(Path.Combine(downloadpath, "T2med-Setup-4.12.3.exe")));
        Assert.True(Directory.Exists(Path.Combine(downloadpath, "T2med-Setup-4.12.3.dat")));
        Directory.Delete(downloadpath, true);
    }
}
