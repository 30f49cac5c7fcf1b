namespace RalvoVio.Components.Tests;

/// <summary>
/// A bUnit context that xunit disposes asynchronously, as ASP.NET Core does its scopes: ThemeService
/// is only IAsyncDisposable, and a synchronous dispose of the container refuses it.
/// </summary>
public abstract class ThemedContext : BunitContext, IAsyncLifetime
{
    public Task InitializeAsync() => Task.CompletedTask;

    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();
}
