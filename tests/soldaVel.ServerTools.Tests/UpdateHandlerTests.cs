using Microsoft.Extensions.DependencyInjection;
using soldaVel.ServerTools.Client.Services.Interfaces;

namespace soldaVel.ServerTools.Tests;

public class UpdateHandlerTests
{
    [Fact]
    public async Task Version_exists_after_its_download()
    {
        string downloadpath = Directory.CreateTempSubdirectory("download").FullName;
        await using Agent agent = await Agent.Start(new() { Downloadpath = downloadpath });
        agent.PublishSetup("4.12.3");
        IUpdateHandler updateHandler = (await agent.Configured()).GetRequiredService<IUpdateHandler>();

        Assert.False(await updateHandler.VersionExists("4.12.3"));
        await updateHandler.ExecuteDownload("4.12.3");
        Assert.True(await updateHandler.VersionExists("4.12.3"));
        Directory.Delete(downloadpath, true);
    }

    [Fact]
    public async Task Version_missing_on_the_site_is_not_ready()
    {
        // A Downloadpath whose name holds "t2med" keeps its README.
        string downloadpath = Directory.CreateTempSubdirectory("t2med-download").FullName;
        await using Agent agent = await Agent.Start(new() { Downloadpath = downloadpath });
        IUpdateHandler updateHandler = (await agent.Configured()).GetRequiredService<IUpdateHandler>();

        await updateHandler.ExecuteDownload("9.9.9");

        Assert.Equal([Path.Combine(downloadpath, "README.txt")], Directory.GetFileSystemEntries(downloadpath));
        Directory.Delete(downloadpath, true);
    }
}
