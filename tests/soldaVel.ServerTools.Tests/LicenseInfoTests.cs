using AngleSharp.Dom;
using Bunit;
using soldaVel.ServerTools.Client.Helpers;
using soldaVel.ServerTools.Client.Pages;

namespace soldaVel.ServerTools.Tests;

public class LicenseInfoTests : BunitContext
{
    private const string License = """
        {
          "TemporaryLicense": true,
          "ValidUntil": "2027-03-31T00:00:00",
          "KvAbrechnungsgruppen": [
            { "Name": "KV Nordrhein", "AssignedBsIds": [ 1, 2 ] },
            { "Name": "KV Westfalen", "AssignedBsIds": [ 3 ] }
          ],
          "Bsnrs": [
            { "Id": 1, "ShortName": "HP", "Name": "Hauptpraxis", "Bsnr": "381234500",
              "AssignedDocs": [ { "T2id": "d1", "DocRoleId": 11 }, { "T2id": "d2", "DocRoleId": 21 } ] },
            { "Id": 2, "ShortName": "NP", "Name": "Nebenpraxis", "Bsnr": "381234600",
              "AssignedDocs": [ { "T2id": "d1", "DocRoleId": 12 } ] },
            { "Id": 3, "ShortName": "ZP", "Name": "Zweigpraxis", "Bsnr": "721234500",
              "AssignedDocs": [ { "T2id": "d3", "DocRoleId": 31 } ] }
          ],
          "DocInfos": [
            { "T2id": "d1", "Name": "Dr. Anna Berg",
              "Roles": [ { "Id": 11, "ShortName": "HA", "Lanr": "123456701" }, { "Id": 12, "ShortName": "FA", "Lanr": "123456702" } ] },
            { "T2id": "d2", "Name": "Dr. Ben Kurz", "Roles": [ { "Id": 21, "ShortName": "HA", "Lanr": "223456701" } ] },
            { "T2id": "d3", "Name": "Dr. Clara Lang", "Roles": [ { "Id": 31, "ShortName": "KJ", "Lanr": "323456701" } ] }
          ]
        }
        """;

    private readonly string _licenseFolder;

    public LicenseInfoTests()
    {
        DirectoryHelper.T2medDirectory = Directory.CreateTempSubdirectory("t2med").FullName;
        _licenseFolder = Directory.CreateDirectory(Path.Combine(DirectoryHelper.T2medDirectory, "license")).FullName;
    }

    [Fact]
    public void Shows_overview_and_structure_of_the_newest_license()
    {
        string older = Path.Combine(_licenseFolder, "older.lic");
        File.WriteAllText(older, """{ "KvAbrechnungsgruppen": [ { "Name": "Alte Gruppe" } ] }""");
        File.SetLastWriteTimeUtc(older, DateTime.UtcNow.AddDays(-1));
        File.WriteAllText(Path.Combine(_licenseFolder, "current.lic"), License);

        IRenderedComponent<LicenseInfo> page = Render<LicenseInfo>();

        Assert.DoesNotContain("Alte Gruppe", page.Markup);
        Assert.Equal("Vorläufige Lizenz bis: 31.03.2027", page.Find("span.badge.bg-danger").TextContent);
        string overview = page.FindAll("details")[0].TextContent;
        Assert.Contains("KV Abrechungsgruppen (2)", overview);
        Assert.Contains("Betriebstätten (3)", overview);
        Assert.Contains("Ärzte (3)", overview);
        Assert.Contains("BSNR: 721234500", overview);
        Assert.Contains("FALANR: 123456702", overview);

        // Structure view: groups > sites > doctors, each doctor with the role of that site.
        IElement[] groups = Divs(page.FindAll("details")[1]);
        Assert.Equal(["KV Nordrhein", "KV Westfalen"], groups.Select(g => g.Children[0].TextContent));
        IElement[] sites = Divs(groups[0]);
        Assert.Equal(["HPHauptpraxis BSNR: 381234500", "NPNebenpraxis BSNR: 381234600"], sites.Select(s => s.Children[0].TextContent));
        Assert.Equal(["HADr. Anna Berg LANR: 123456701", "HADr. Ben Kurz LANR: 223456701"], Divs(sites[0]).Select(d => d.TextContent));
        Assert.Equal(["FADr. Anna Berg LANR: 123456702"], Divs(sites[1]).Select(d => d.TextContent));
        Assert.Equal(["KJDr. Clara Lang LANR: 323456701"], Divs(Divs(groups[1])[0]).Select(d => d.TextContent));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("{ keine Lizenz")]
    public void Shows_the_message_without_a_readable_license(string? content)
    {
        if (content != null)
        {
            File.WriteAllText(Path.Combine(_licenseFolder, "broken.lic"), content);
        }

        IRenderedComponent<LicenseInfo> page = Render<LicenseInfo>();

        Assert.Contains("Es konnte keine Lizenz gefunden oder geladen werden!", page.Markup);
        Assert.Empty(page.FindAll("details"));
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Directory.Delete(DirectoryHelper.T2medDirectory!, true);
    }

    private static IElement[] Divs(IElement parent) => parent.Children.Where(e => e.TagName == "DIV").ToArray();
}
