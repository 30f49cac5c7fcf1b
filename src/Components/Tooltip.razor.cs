/*
 * Wraps child content in a relative container. When there is tooltip text or content and the
 * tooltip is not disabled, it also renders a hidden popup with an arrow inside that container.
 * After the first render it imports Tooltip.razor.js and passes it the container reference, and
 * the position name goes to the script in a data attribute. If the import or init fails, the
 * Tailwind group-hover classes still reveal the popup on hover. DisposeAsync releases the module
 * if one was loaded.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace RalvoVio.Components;

public class Tooltip : Microsoft.AspNetCore.Components.ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// The element reference capture in BuildRenderTree fills this before OnAfterRenderAsync runs,
    /// so init receives the rendered element.
    /// </summary>
    private ElementReference _containerRef;
    private IJSObjectReference? _jsModule;

    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The module is imported and initialised once per component instance.
        if (firstRender)
        {
            try
            {
                // If this import throws, _jsModule stays null and DisposeAsync has nothing to
                // release.
                _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>(
                    "import", "./_content/RalvoVio.Components/Components/Tooltip.razor.js");
                await _jsModule.InvokeVoidAsync("init", _containerRef);
            }
            catch
            {
                // JS not available — fallback to CSS group-hover
            }
        }
    }

    [Parameter] public RenderFragment ChildContent { get; set; } = default!;
    [Parameter] public string? Text { get; set; }
    [Parameter] public RenderFragment? TooltipContent { get; set; }
    [Parameter] public ComponentSize Size { get; set; } = ComponentSize.Md;
    [Parameter] public TooltipPosition Position { get; set; } = TooltipPosition.Top;
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string? CustomClass { get; set; }
    [Parameter] public string MaxWidth { get; set; } = "max-w-xs";
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? AdditionalAttributes { get; set; }

    private bool HasContent => TooltipContent != null || !string.IsNullOrWhiteSpace(Text);
    /// <summary>
    /// Disabled hides the popup even when Text or TooltipContent is set, and the container's group
    /// class is dropped along with it.
    /// </summary>
    private bool ShowTooltip => HasContent && !Disabled;

    private string ContainerClasses
    {
        get
        {
            var classes = new List<string> { "relative inline-flex" };

            // Keep 'group' on the wrapper so Tailwind's group-hover CSS still works as a fallback.
            if (ShowTooltip) classes.Add("group");

            if (!string.IsNullOrEmpty(CustomClass)) classes.Add(CustomClass);
            return string.Join(" ", classes);
        }
    }

    private string PopupClasses
    {
        get
        {
            // The popup starts invisible with zero opacity, and the group-hover variants show it
            // while the pointer is over the container. pointer-events-none keeps the popup itself
            // from catching the pointer.
            var classes = new List<string>
            {
                "fixed z-[9999] pointer-events-none",
                "invisible opacity-0 group-hover:visible group-hover:opacity-100",
                "transition-opacity duration-150",
                "bg-bw-neutral-900 dark:bg-bw-neutral-700 text-white rounded-lg shadow-lg",
                "w-max whitespace-normal break-words",
                MaxWidth
            };
            classes.Add(PopupSizeClass);

            // Filtering out blank entries means an empty MaxWidth leaves no stray space.
            return string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
        }
    }

    private string PopupSizeClass => Size switch
    {
        ComponentSize.Sm => "text-xs px-2 py-1",
        ComponentSize.Md => "text-sm px-3 py-1.5",
        ComponentSize.Lg => "text-base px-4 py-2",
        _ => "text-sm px-3 py-1.5"
    };

    /// <summary>
    /// Written to data-bw-tooltip-position on the container. Any value outside the four cases falls
    /// back to "top".
    /// </summary>
    private string PositionName => Position switch
    {
        TooltipPosition.Top    => "top",
        TooltipPosition.Bottom => "bottom",
        TooltipPosition.Left   => "left",
        TooltipPosition.Right  => "right",
        _                      => "top"
    };

    private string ArrowClasses
    {
        get
        {
            var classes = new List<string>
            {
                "absolute w-2 h-2 bg-bw-neutral-900 dark:bg-bw-neutral-700 rotate-45",
                ArrowPositionClass
            };
            return string.Join(" ", classes);
        }
    }

    /// <summary>
    /// For Top the arrow is placed at top-full, just below the popup's bottom edge, and pulled back
    /// up by -mt-1. The other positions mirror this on their own side.
    /// </summary>
    private string ArrowPositionClass => Position switch
    {
        TooltipPosition.Top    => "top-full left-1/2 -translate-x-1/2 -mt-1",
        TooltipPosition.Bottom => "bottom-full left-1/2 -translate-x-1/2 -mb-1",
        TooltipPosition.Left   => "left-full top-1/2 -translate-y-1/2 -ml-1",
        TooltipPosition.Right  => "right-full top-1/2 -translate-y-1/2 -mr-1",
        _                      => "top-full left-1/2 -translate-x-1/2 -mt-1"
    };

    // markup

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ContainerClasses);
        builder.AddAttribute(2, "data-bw-tooltip-position", PositionName);
        builder.AddMultipleAttributes(3, AdditionalAttributes);
        builder.AddElementReferenceCapture(4, value => _containerRef = value);
        builder.AddContent(5, ChildContent);

        if (ShowTooltip)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", PopupClasses);
            builder.AddAttribute(8, "role", "tooltip");
            // The single-argument form adds an attribute with the value true, which marks the
            // popup element for the script.
            builder.AddAttribute(9, "data-bw-tooltip-popup");
            // When both are set, TooltipContent takes precedence over Text, and each branch uses
            // its own sequence number.
            if (TooltipContent != null)
            {
                builder.AddContent(10, TooltipContent);
            }
            else
            {
                builder.AddContent(11, Text);
            }
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", ArrowClasses);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    // dispose

    public async ValueTask DisposeAsync()
    {
        if (_jsModule is not null)
        {
            // Errors while releasing the module are swallowed, so disposal does not throw.
            try { await _jsModule.DisposeAsync(); } catch { }
        }
    }
}
