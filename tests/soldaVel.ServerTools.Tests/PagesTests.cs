namespace soldaVel.ServerTools.Tests;

public class PagesTests
{
    [Fact]
    public async Task Home_page_shows_the_heading_and_the_links()
    {
        await using Agent agent = await Agent.Start(new());

        string page = await agent.Factory.CreateClient().GetStringAsync("/");

        Assert.Contains("<h1>med|CREW ServerTools</h1>", page);
        Assert.Contains("href=\"log\"", page);
        Assert.Contains("href=\"license/info\"", page);
    }

    [Fact]
    public async Task Error_page_shows_the_request_id()
    {
        await using Agent agent = await Agent.Start(new());

        string page = await agent.Factory.CreateClient().GetStringAsync("/Error");

        Assert.Matches("<strong>Request ID:</strong> <code>[^<]+</code>", page);
    }
}
