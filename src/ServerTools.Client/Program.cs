using soldaVel.ServerTools.Client.Helpers;
using soldaVel.ServerTools.Client.Services;
using soldaVel.ServerTools.Client.Services.Interfaces;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorPages();
builder.Services.AddServerSideBlazor();
builder.Services.AddSingleton<ConfigStore>();
builder.Services.AddSingleton<HubClient>();
builder.Services.AddHostedService(services => services.GetRequiredService<HubClient>());
builder.Services.AddHttpClient<VersionService>();
builder.Services.AddHttpClient(nameof(IUpdateHandler), client => client.BaseAddress = new Uri(builder.Configuration["T2medDownloadUrl"]!));
builder.Services.AddSingleton<IUpdateHandler, UpdateHandlerWindows>();

var app = builder.Build();

DirectoryHelper.T2medDirectory = app.Configuration["T2medDirectory"];

if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Error");
}

app.UseStaticFiles();

app.MapBlazorHub();
app.MapFallbackToPage("/_Host");

app.Run();

public partial class Program { }
