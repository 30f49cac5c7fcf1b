/*
 * Wraps a theme.js module loaded through JS interop and keeps the current dark or light choice in
 * _isDark. InitializeAsync reads the stored theme and applies it. SetDarkAsync and ToggleAsync
 * load the module first if needed, then push the new theme, refresh the body classes and raise
 * OnThemeChanged.
 */
using Microsoft.JSInterop;

namespace RalvoVio.Components;

public sealed class ThemeService : IAsyncDisposable
{
    private readonly IJSRuntime _js;
    private IJSObjectReference? _module;
    private bool _isDark;

    public event Action<bool>? OnThemeChanged;

    public bool IsDark => _isDark;

    public ThemeService(IJSRuntime js)
    {
        _js = js;
    }

    public async Task InitializeAsync(bool useDefault = true)
    {
        // Load theme.js only once
        _module ??= await _js.InvokeAsync<IJSObjectReference>("import", "./_content/RalvoVio.Components/theme.js");
        var theme = await _module.InvokeAsync<string>("getTheme", useDefault);
        _isDark = theme == "dark";
        await _module.InvokeVoidAsync("applyTheme", theme);
    }

    public async Task ApplyBodyClassesAsync()
    {
        // Does nothing until InitializeAsync or SetDarkAsync has imported the module.
        if (_module is null) return;
        await _module.InvokeVoidAsync("applyBodyClasses", _isDark);
    }

    public async Task ToggleAsync()
    {
        await SetDarkAsync(!_isDark);
    }

    public async Task SetDarkAsync(bool dark)
    {
        // On this path InitializeAsync also applies the stored theme, and the setTheme call below
        // then replaces it.
        if (_module is null)
            await InitializeAsync(useDefault: true);

        _isDark = dark;
        await _module!.InvokeVoidAsync("setTheme", dark ? "dark" : "light");
        await ApplyBodyClassesAsync();
        OnThemeChanged?.Invoke(_isDark);
    }

    public async ValueTask DisposeAsync()
    {
        if (_module is not null)
            await _module.DisposeAsync();
    }
}
