/*
 * Renders its child content unchanged and re-renders when the theme service reports a change;
 * after the first render it initializes that service with UseDefaultTheme, subscribes, then
 * re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

public class ThemedComponent : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
{
    [Inject]
    private ThemeService ThemeService { get; set; } = default!;

    [Parameter]
    public bool UseDefaultTheme { get; set; } = true;
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await ThemeService.InitializeAsync(UseDefaultTheme);

            ThemeService.OnThemeChanged += HandleThemeChanged;

            StateHasChanged();
        }
    }

    private void HandleThemeChanged(bool isDark)
    {
        // InvokeAsync marshals the re-render onto the renderer's dispatcher, since the event may
        // be raised from another thread.
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        // Unsubscribing keeps the service from holding and calling a disposed component.
        ThemeService.OnThemeChanged -= HandleThemeChanged;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, ChildContent);
    }
}
