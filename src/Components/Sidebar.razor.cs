/*
 * Renders a fixed navigation panel pinned to the left or right edge, with an optional header, a
 * scrollable body and an optional footer, all wrapped in a CascadingValue named SidebarCollapsed
 * so descendants can read the collapsed flag. Two bindable states drive it: IsOpen slides the
 * panel in on small screens and adds a backdrop that closes it, while IsCollapsed narrows the
 * panel to a fixed width and reduces the header to an expand button. Both handlers change the
 * local parameter first, then report the new value through the matching Changed callback. Class
 * and style strings are assembled from sequences with empty entries dropped.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using RalvoVio.Components.Enums;

namespace RalvoVio.Components;

public class Sidebar : ComponentBase
{
    protected override string CssPrefix => "sb";
    protected override string IdPrefix => "bw-sb";

    /// <summary>
    /// While collapsed this replaces whatever Width resolves to, whatever the caller passed.
    /// </summary>
    private const string CollapsedWidth = "64px";

    public Sidebar()
    {
        // Seeds the inherited Width before parameters are applied, so a Width the parent supplies
        // still replaces it.
        Width = "224px";
    }

    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public RenderFragment? Header { get; set; }
    [Parameter] public RenderFragment? Footer { get; set; }
    [Parameter] public SidebarPosition Position { get; set; } = SidebarPosition.Left;
    [Parameter] public bool IsOpen { get; set; } = false;
    [Parameter] public EventCallback<bool> IsOpenChanged { get; set; }
    [Parameter] public bool IsCollapsed { get; set; } = false;
    [Parameter] public EventCallback<bool> IsCollapsedChanged { get; set; }
    [Parameter] public bool Bordered { get; set; } = true;
    [Parameter] public ComponentShadow Shadow { get; set; } = ComponentShadow.None;
    [Parameter] public bool ShowCollapseToggle { get; set; } = true;

    /// <summary>
    /// Runs from the backdrop click; the guard skips the callback when already closed, and setting
    /// IsOpen locally lets the panel close even if the parent has not bound IsOpenChanged.
    /// </summary>
    private async Task CloseOnMobile()
    {
        if (!IsOpen) return;
        IsOpen = false;
        await IsOpenChanged.InvokeAsync(false);
    }

    /// <summary>
    /// The flip happens before the callback, so the value reported is the new state, e.g. expanded
    /// becomes true and true is sent.
    /// </summary>
    private async Task ToggleCollapse()
    {
        IsCollapsed = !IsCollapsed;
        await IsCollapsedChanged.InvokeAsync(IsCollapsed);
    }

    /// <summary>
    /// Binding IsCollapsedChanged shows the toggle even when ShowCollapseToggle is false, so a
    /// bound sidebar can always be toggled.
    /// </summary>
    private bool EffectiveShowCollapseToggle => ShowCollapseToggle || IsCollapsedChanged.HasDelegate;

    private string PanelClasses => string.Join(' ', AllPanelClasses().Where(c => !string.IsNullOrEmpty(c)));
    private string PanelStyle => string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    /// <summary>
    /// Padding classes are emitted only when at least one side is set, so with no padding the panel
    /// adds none and the header, body and footer sections supply their own spacing.
    /// </summary>
    private IEnumerable<string> AllPanelClasses()
    {
        yield return "fixed top-0 h-full flex flex-col z-50 overflow-hidden";
        yield return PositionClasses;
        yield return TransformClass;
        yield return "transition-all duration-300 ease-in-out";
        yield return "bg-white dark:bg-bw-neutral-900";
        yield return BorderClasses;
        yield return ShadowClass;

        if (HasExplicitPadding)
        {
            yield return PaddingTopClasses;
            yield return PaddingRightClasses;
            yield return PaddingBottomClasses;
            yield return PaddingLeftClasses;
        }

        yield return MarginTopClasses;
        yield return MarginRightClasses;
        yield return MarginBottomClasses;
        yield return MarginLeftClasses;

        if (!string.IsNullOrEmpty(CustomClass)) yield return CustomClass;
    }

    private IEnumerable<string> AllStyles()
    {
        // SidebarWidthStyle stands where a width style would go, so the collapsed width applies
        // through the same inline style.
        yield return SidebarWidthStyle;
        yield return ComputedMarginTopStyle;
        yield return ComputedMarginRightStyle;
        yield return ComputedMarginBottomStyle;
        yield return ComputedMarginLeftStyle;
        yield return ComputedPaddingTopStyle;
        yield return ComputedPaddingRightStyle;
        yield return ComputedPaddingBottomStyle;
        yield return ComputedPaddingLeftStyle;
    }

    /// <summary>
    /// Collapsed yields "width: 64px;"; expanded with the default Width yields "width: 224px;".
    /// </summary>
    private string SidebarWidthStyle => $"width: {(IsCollapsed ? CollapsedWidth : ComputedWidth)};";

    private string PositionClasses => Position switch
    {
        SidebarPosition.Left => "left-0",
        SidebarPosition.Right => "right-0",
        _ => "left-0"
    };

    /// <summary>
    /// The border goes on the edge facing the page content: right edge for a left panel, left edge
    /// for a right one.
    /// </summary>
    private string BorderClasses => Bordered ? Position switch
    {
        SidebarPosition.Left => "border-r border-bw-neutral-200 dark:border-bw-neutral-700",
        SidebarPosition.Right => "border-l border-bw-neutral-200 dark:border-bw-neutral-700",
        _ => string.Empty
    } : string.Empty;

    /// <summary>
    /// Open keeps the panel on screen at every width; closed slides it off its own edge below the
    /// md breakpoint and shows it from md up. An unlisted Position uses the closed-left classes in
    /// both states.
    /// </summary>
    private string TransformClass => IsOpen ? Position switch
    {
        SidebarPosition.Left => "translate-x-0",
        SidebarPosition.Right => "translate-x-0",
        _ => "-translate-x-full md:translate-x-0"
    } : Position switch
    {
        SidebarPosition.Left => "-translate-x-full md:translate-x-0",
        SidebarPosition.Right => "translate-x-full md:translate-x-0",
        _ => "-translate-x-full md:translate-x-0"
    };

    private string ShadowClass => Shadow switch
    {
        ComponentShadow.None => "shadow-none",
        ComponentShadow.Sm => "shadow-sm",
        ComponentShadow.Md => "shadow-md",
        ComponentShadow.Lg => "shadow-lg",
        ComponentShadow.Xl => "shadow-xl",
        ComponentShadow.Xl2 => "shadow-2xl",
        _ => "shadow-none"
    };

    /// <summary>
    /// True as soon as any one side has a value; the other sides' classes are then emitted as well,
    /// and empty ones are dropped later.
    /// </summary>
    private bool HasExplicitPadding =>
        EffectivePaddingTop != null || EffectivePaddingRight != null ||
        EffectivePaddingBottom != null || EffectivePaddingLeft != null;

    /// <summary>
    /// Collapsed uses px-2 regardless of Size so the icon button fits within the narrow panel.
    /// </summary>
    private string SectionPx => IsCollapsed ? "px-2" : Size switch
    {
        ComponentSize.Sm => "px-3",
        ComponentSize.Md => "px-4",
        ComponentSize.Lg => "px-5",
        _ => "px-4"
    };

    /// <summary>
    /// The header and footer share this height so both bars line up at each Size.
    /// </summary>
    private string MatchedHeight => Size switch
    {
        ComponentSize.Sm => "h-12",
        ComponentSize.Md => "h-14",
        ComponentSize.Lg => "h-16",
        _ => "h-14"
    };

    private string HeaderSectionClasses =>
        $"flex items-center justify-between {MatchedHeight} {SectionPx} border-b border-bw-neutral-200 dark:border-bw-neutral-700 w-full";

    private string BodySectionClasses => IsCollapsed ? "px-2 py-2" : Size switch
    {
        ComponentSize.Sm => "px-3 py-3",
        ComponentSize.Md => "px-4 py-4",
        ComponentSize.Lg => "px-5 py-5",
        _ => "px-4 py-4"
    };

    private string FooterSectionClasses =>
        $"flex items-center {MatchedHeight} {SectionPx} border-t border-bw-neutral-200 dark:border-bw-neutral-700";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The cascade wraps everything, so content in ChildContent, Header and Footer can receive
        // SidebarCollapsed by that name.
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddComponentParameter(1, "Value", IsCollapsed);
        builder.AddComponentParameter(2, "Name", "SidebarCollapsed");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            // The backdrop sits at z-40 beneath the z-50 panel and is md:hidden, so it only covers
            // the page on small screens where the panel slides over it.
            if (IsOpen)
            {
                content.OpenElement(4, "div");
                content.AddAttribute(5, "class", "fixed inset-0 z-40 bg-black/50 md:hidden");
                content.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseOnMobile));
                content.AddAttribute(7, "aria-hidden", "true");
                content.CloseElement();
            }
            content.OpenElement(8, "nav");
            content.AddAttribute(9, "class", PanelClasses);
            content.AddAttribute(10, "style", PanelStyle);
            content.AddAttribute(11, "aria-label", "Sidebar navigation");
            // Clicks inside the panel do not bubble up to ancestor onclick handlers.
            content.AddEventStopPropagationAttribute(12, "onclick", true);
            content.AddMultipleAttributes(13, AdditionalAttributes);

            // Header section. Collapsed, it holds only the expand toggle, so without the toggle
            // there is none.
            if (EffectiveShowCollapseToggle || Header is not null && !IsCollapsed)
            {
                // Because && binds before ||, this header div appears whenever the toggle is
                // shown, or when a Header exists and the panel is expanded.
                content.OpenElement(14, "div");
                content.AddAttribute(15, "class", HeaderSectionClasses + " shrink-0");

                if (IsCollapsed)
                {
                    // Collapsed: icon-only expand button
                    content.OpenComponent<Button>(16);
                    content.AddComponentParameter(17, "Type", ButtonType.Button);
                    content.AddComponentParameter(18, "Size", ComponentSize.Md);
                    content.AddComponentParameter(19, "Variant", ButtonVariant.Ghost);
                    content.AddComponentParameter(20, "Color", ComponentColor.Secondary);
                    // hidden md:inline-flex shows the toggle only from md up; on small screens the
                    // panel is dismissed through the backdrop instead.
                    content.AddComponentParameter(21, "CustomClass", "hidden md:inline-flex");
                    content.AddComponentParameter(22, "aria-label", "Expand sidebar");
                    content.AddComponentParameter(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapse));
                    content.AddAttribute(24, "ChildContent", (RenderFragment)(buttonContent =>
                    {
                        buttonContent.OpenComponent<Icon>(25);
                        buttonContent.AddComponentParameter(26, "Name", IconName.ArrowLineRight);
                        buttonContent.AddComponentParameter(27, "Size", ComponentSize.Sm);
                        buttonContent.CloseComponent();
                    }));
                    content.CloseComponent();
                }
                else
                {
                    content.OpenElement(28, "div");
                    content.AddAttribute(29, "class", "flex items-center gap-2 w-full justify-between");

                    if (Header is not null)
                    {
                        content.OpenElement(30, "div");
                        // min-w-0 with overflow-hidden lets header content shrink and clip inside
                        // the flex row instead of pushing the toggle out of the panel.
                        content.AddAttribute(31, "class", "flex-1 min-w-0 overflow-hidden whitespace-nowrap");
                        content.AddContent(32, Header);
                        content.CloseElement();
                    }

                    // Expanded, the collapse button sits beside the header content and uses the
                    // same ToggleCollapse handler as the expand button.
                    if (EffectiveShowCollapseToggle)
                    {
                        content.OpenComponent<Button>(33);
                        content.AddComponentParameter(34, "Type", ButtonType.Button);
                        content.AddComponentParameter(35, "Size", ComponentSize.Md);
                        content.AddComponentParameter(36, "Variant", ButtonVariant.Ghost);
                        content.AddComponentParameter(37, "Color", ComponentColor.Secondary);
                        content.AddComponentParameter(38, "CustomClass", "hidden md:inline-flex");
                        content.AddComponentParameter(39, "aria-label", "Collapse sidebar");
                        content.AddComponentParameter(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapse));
                        content.AddAttribute(41, "ChildContent", (RenderFragment)(buttonContent =>
                        {
                            buttonContent.OpenComponent<Icon>(42);
                            buttonContent.AddComponentParameter(43, "Name", IconName.ArrowLineLeft);
                            buttonContent.AddComponentParameter(44, "Size", ComponentSize.Sm);
                            buttonContent.CloseComponent();
                        }));
                        content.CloseComponent();
                    }

                    content.CloseElement();
                }

                content.CloseElement();
            }

            // Scrollable body
            content.OpenElement(45, "div");
            // flex-1 takes the height left between the shrink-0 header and footer, and only this
            // section scrolls vertically.
            content.AddAttribute(46, "class", BodySectionClasses + " flex-1 overflow-y-auto overflow-x-hidden bw-scrollbar-thin");
            content.AddContent(47, ChildContent);
            content.CloseElement();

            // Footer section
            if (Footer is not null)
            {
                content.OpenElement(48, "div");
                // Like the header, the footer does not shrink and clips its content without
                // wrapping when the panel narrows.
                content.AddAttribute(49, "class", FooterSectionClasses + " shrink-0 overflow-hidden whitespace-nowrap");
                content.AddContent(50, Footer);
                content.CloseElement();
            }

            // Closes the nav panel; the cascade's ChildContent ends here.
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
