// Stand-in, not the real servers: plays the central ServerTools hub, the T2med download site and
// the T2med server's version API on this machine, so that the agent can be run and tried here.
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.FileProviders;
using soldaVel.ServerTools.Shared.Data;
using soldaVel.ServerTools.Shared.Data.Models;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
CreateCertificate(builder.Environment.ContentRootPath);

var app = builder.Build();

// The hub and the two calls that make it send to the connected agents.
app.MapHub<StandInHub>("/hub");
app.MapPost("/versionrequest", (IHubContext<StandInHub> hub) => hub.Clients.All.SendAsync(HubMethods.VersionRequest));
app.MapPost("/version/{version}", (string version, IHubContext<StandInHub> hub) => hub.Clients.All.SendAsync(HubMethods.Version, version));

// The download site: {DownloadFolder}/{version}/{file} under download/t2med/.
string downloadFolder = Path.Combine(app.Environment.ContentRootPath, app.Configuration["DownloadFolder"]!);
Directory.CreateDirectory(downloadFolder);
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(downloadFolder), RequestPath = "/download/t2med" });

// The T2med version API with Basic auth.
app.MapGet("/aps/rest/version/pruefen/technical", (HttpRequest request, IConfiguration configuration) =>
{
    string expected = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{configuration["T2medApi:Username"]}:{configuration["T2medApi:Password"]}"));
    return AuthenticationHeaderValue.TryParse(request.Headers.Authorization, out var auth) && auth.Scheme == "Basic" && auth.Parameter == expected
        ? Results.Text(configuration["T2medApi:Version"])
        : Results.Unauthorized();
});

app.Run();

// A certificate for this machine, made once beside the settings; the run trusts standin-cert.pem.
static void CreateCertificate(string folder)
{
    string certFile = Path.Combine(folder, "standin-cert.pem");
    if (File.Exists(certFile))
    {
        return;
    }

    using RSA key = RSA.Create(2048);
    var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var names = new SubjectAlternativeNameBuilder();
    names.AddDnsName("localhost");
    names.AddDnsName(Environment.MachineName);
    names.AddIpAddress(System.Net.IPAddress.Loopback);
    names.AddIpAddress(System.Net.IPAddress.IPv6Loopback);
    request.CertificateExtensions.Add(names.Build());
    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
    using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
    File.WriteAllText(Path.Combine(folder, "standin-key.pem"), key.ExportPkcs8PrivateKeyPem());
    File.WriteAllText(certFile, certificate.ExportCertificatePem());
}

class StandInHub(IConfiguration configuration, IWebHostEnvironment environment) : Hub
{
    private string? ApiKey => Context.GetHttpContext()?.Request.Headers["ApiKey"];

    public override Task OnConnectedAsync()
    {
        Console.WriteLine($"Agent connected: {Context.ConnectionId} (ApiKey '{ApiKey}')");
        return Task.CompletedTask;
    }

    // The configuration file is read on each request, so a changed file counts from the agent's next start.
    [HubMethodName(HubMethods.RequestConfiguration)]
    public async Task RequestConfiguration()
    {
        Console.WriteLine($"Agent asks for its configuration (ApiKey '{ApiKey}')");
        string json = await File.ReadAllTextAsync(Path.Combine(environment.ContentRootPath, configuration["ConfigurationFile"]!));
        var options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, Converters = { new JsonStringEnumConverter() } };
        await Clients.Caller.SendAsync(HubMethods.Configuration, JsonSerializer.Deserialize<ClientConfiguration>(json, options));
    }

    [HubMethodName(HubMethods.Version)]
    public void Version(string version)
    {
        Console.WriteLine($"Version from agent (ApiKey '{ApiKey}'): {version}");
    }
}
