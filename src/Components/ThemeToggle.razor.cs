using Microsoft.AspNetCore.Components;

namespace RalvoVio.Components;

/// <summary>
/// Pre-built light/dark toggle button. Drop it anywhere — it dispatches
/// through <see cref="ThemeService"/> and keeps itself in sync with the
/// resolved theme.
/// </summary>
public partial class ThemeToggle : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
{
    [Inject]
    private ThemeService ThemeService { get; set; } = default!;

    private bool _isDark;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs once, after first render, since theme setup awaits the service and should not run
        // during prerender.
        if (!firstRender) return;

        await ThemeService.InitializeAsync(true);
        _isDark = ThemeService.IsDark;
        // Subscribed after reading IsDark so the first value comes from the service; Dispose
        // removes this handler.
        ThemeService.OnThemeChanged += HandleThemeChanged;
        StateHasChanged();
    }

    private async Task Toggle()
    {
        await ThemeService.ToggleAsync();
    }

    private void HandleThemeChanged(bool isDark)
    {
        _isDark = isDark;
        // The event may arrive off the renderer's thread, so rendering is marshalled through
        // InvokeAsync.
        _ = InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        ThemeService.OnThemeChanged -= HandleThemeChanged;
    }
}
