using FluentValidation;
using RalvoVio.Components.Extensions;
using RalvoVio.Example.Components;
using RalvoVio.Example.Components.Pages;

var builder = WebApplication.CreateBuilder(args);
// Serves the library's _content/ assets and the framework scripts from a plain `dotnet run`.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents()
    .AddInteractiveServerComponents();
builder.Services.AddRalvoVioComponents();
builder.Services.AddScoped<IValidator<Home.Signup>, Home.SignupValidator>();

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode();

app.Run();
