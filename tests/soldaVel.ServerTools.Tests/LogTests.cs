using System.Text;
using Bunit;
using soldaVel.ServerTools.Client.Helpers;
using soldaVel.ServerTools.Client.Pages;

namespace soldaVel.ServerTools.Tests;

public class LogTests : BunitContext
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    public LogTests()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        DirectoryHelper.T2medDirectory = Directory.CreateTempSubdirectory("t2med").FullName;
    }

    [Fact]
    public async Task Shows_follows_and_searches_the_log()
    {
        var log = new StringBuilder();
        for (int i = 0; i < 300; i++)
        {
            log.Append($"2026-12-13 10:{i / 60:00}:{i % 60:00} INFO Auftrag {i} bearbeitet\n");
            if (i % 100 == 0)
                log.Append($"2026-12-13 10:{i / 60:00}:{i % 60:00} WARN Speicher knapp\n");
        }
        Agent.WriteLog(log.ToString());

        IRenderedComponent<Log> page = Render<Log>();

        page.WaitForAssertion(() => Assert.Equal(log.ToString(), page.Find("#logViewer").GetAttribute("value")), Wait);
        Assert.Equal(DirectoryHelper.GetT2LogFile(), page.Find("h6").TextContent);

        File.AppendAllText(DirectoryHelper.GetT2LogFile(), "2026-12-13 11:00:00 WARN Speicher voll\n");
        page.WaitForAssertion(() => Assert.EndsWith("WARN Speicher voll\n", page.Find("#logViewer").GetAttribute("value")), Wait);

        await Search(page, "SPEICHER");
        page.WaitForAssertion(() => Assert.Equal(
            string.Join("\n", Enumerable.Range(0, 3).Select(i => $"2026-12-13 10:{i * 100 / 60:00}:{i * 100 % 60:00} WARN Speicher knapp").Append("2026-12-13 11:00:00 WARN Speicher voll")),
            page.Find("#logViewerSearch").GetAttribute("value")), Wait);

        await Search(page, "Festplatte");
        page.WaitForAssertion(() => Assert.Equal("Kein Ergebnis", page.Find("#logViewerSearch").GetAttribute("value")), Wait);

        await page.InvokeAsync(() => page.Find("button.btn-secondary").Click());
        Assert.Empty(page.FindAll("#logViewerSearch"));

        await page.InvokeAsync(() => page.FindAll("button.btn-primary")[0].Click());
        Assert.False(page.Find("#autoscroll").HasAttribute("checked"));
        JSInterop.VerifyInvoke("scrollToStart");
        await page.InvokeAsync(() => page.FindAll("button.btn-primary")[1].Click());
        Assert.True(page.Find("#autoscroll").HasAttribute("checked"));

        // Once the page is left and the tail thread's cycle is over, new output is no longer followed.
        await DisposeComponentsAsync();
        await Task.Delay(1000);
        int scrolls = JSInterop.Invocations["scrollToEnd"].Count;
        File.AppendAllText(DirectoryHelper.GetT2LogFile(), "2026-12-13 11:00:01 INFO Auftrag 300 bearbeitet\n");
        await Task.Delay(1500);
        Assert.Equal(scrolls, JSInterop.Invocations["scrollToEnd"].Count);
    }

    [Fact]
    public async Task A_short_log_is_followed_without_reloading()
    {
        Agent.WriteLog("2026-12-14 08:00:00 WARN Speicher knapp\n");
        IRenderedComponent<Log> page = Render<Log>();
        page.WaitForAssertion(() => page.Find("#logViewer"), Wait);

        await Search(page, "speicher");
        await Task.Delay(4500);

        Assert.Equal("2026-12-14 08:00:00 WARN Speicher knapp", page.Find("#logViewerSearch").GetAttribute("value"));
    }

    // The tail thread renders every 500 ms, so each find and event runs on the renderer's dispatcher.
    private static async Task Search(IRenderedComponent<Log> page, string text)
    {
        await page.InvokeAsync(() => page.Find("input.form-control").Change(text));
        await page.InvokeAsync(() => page.Find("form").Submit());
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Directory.Delete(DirectoryHelper.T2medDirectory!, true);
    }

    [Fact]
    public void Retries_until_the_log_is_there()
    {
        IRenderedComponent<Log> page = Render<Log>();

        page.WaitForAssertion(() => Assert.Equal(DirectoryHelper.GetT2LogFile() + " konnte nicht gelesen werden! Erneuter Versuch in 3 Sekunden!",
            page.Find("#logViewer").GetAttribute("value")), Wait);

        Agent.WriteLog(string.Concat(Enumerable.Repeat("2026-12-13 10:00:00 INFO Server gestartet\n", 40)));
        page.WaitForAssertion(() => Assert.StartsWith("2026-12-13 10:00:00 INFO Server gestartet\n", page.Find("#logViewer").GetAttribute("value")), Wait);
    }
}
