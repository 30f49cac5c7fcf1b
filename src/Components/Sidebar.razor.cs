using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using RalvoVio.Components.Enums;

namespace RalvoVio.Components;

public class Sidebar : ComponentBase
{
    protected override string CssPrefix => "sb";
    protected override string IdPrefix => "bw-sb";

    /// <summary>
    /// Width of the collapsed strip; it replaces the configured width whenever IsCollapsed is set.
    /// </summary>
    private const string CollapsedWidth = "64px";

    public Sidebar()
    {
        // Default expanded width, set in the constructor so a Width parameter supplied by the
        // caller still overrides it.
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
    /// Closes the mobile overlay. It returns early when already closed so the parent is not
    /// notified of a change that did not happen.
    /// </summary>
    private async Task CloseOnMobile()
    {
        if (!IsOpen) return;
        IsOpen = false;
        await IsOpenChanged.InvokeAsync(false);
    }

    /// <summary>
    /// Flips the local state first and then reports the new value, so the component works unbound
    /// and also supports two-way binding of IsCollapsed.
    /// </summary>
    private async Task ToggleCollapse()
    {
        IsCollapsed = !IsCollapsed;
        await IsCollapsedChanged.InvokeAsync(IsCollapsed);
    }

    /// <summary>
    /// A parent that listens for collapse changes gets the toggle even when ShowCollapseToggle is
    /// false, so a bound IsCollapsed can always be changed from the panel.
    /// </summary>
    private bool EffectiveShowCollapseToggle => ShowCollapseToggle || IsCollapsedChanged.HasDelegate;

    private string PanelClasses => string.Join(' ', AllPanelClasses().Where(c => !string.IsNullOrEmpty(c)));
    private string PanelStyle => string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    private IEnumerable<string> AllPanelClasses()
    {
        yield return "fixed top-0 h-full flex flex-col z-50 overflow-hidden";
        yield return PositionClasses;
        yield return TransformClass;
        yield return "transition-all duration-300 ease-in-out";
        yield return "bg-white dark:bg-bw-neutral-900";
        yield return BorderClasses;
        yield return ShadowClass;

        // Padding classes are added only when some side is set explicitly; otherwise the header,
        // body and footer sections supply their own horizontal padding.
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
    /// Width goes in an inline style rather than a class so that any ComputedWidth string works,
    /// and so the transition classes can animate between the two widths.
    /// </summary>
    private string SidebarWidthStyle => $"width: {(IsCollapsed ? CollapsedWidth : ComputedWidth)};";

    private string PositionClasses => Position switch
    {
        SidebarPosition.Left => "left-0",
        SidebarPosition.Right => "right-0",
        _ => "left-0"
    };

    private string BorderClasses => Bordered ? Position switch
    {
        SidebarPosition.Left => "border-r border-bw-neutral-200 dark:border-bw-neutral-700",
        SidebarPosition.Right => "border-l border-bw-neutral-200 dark:border-bw-neutral-700",
        _ => string.Empty
    } : string.Empty;

    /// <summary>
    /// Closed, the panel is pushed off-screen below the md breakpoint and stays in place at md and
    /// up. Open, it is in place at every width. A right-hand panel slides toward the right edge, so
    /// its closed offset has the opposite sign.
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

    private bool HasExplicitPadding =>
        EffectivePaddingTop != null || EffectivePaddingRight != null ||
        EffectivePaddingBottom != null || EffectivePaddingLeft != null;

    /// <summary>
    /// A collapsed panel uses the narrowest padding so the icon button fits inside the 64px strip.
    /// </summary>
    private string SectionPx => IsCollapsed ? "px-2" : Size switch
    {
        ComponentSize.Sm => "px-3",
        ComponentSize.Md => "px-4",
        ComponentSize.Lg => "px-5",
        _ => "px-4"
    };

    /// <summary>
    /// The header and footer share one height per size, so their dividers line up with other bars
    /// of the same size.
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

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        {
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<bool>>(0);
            __builder.AddComponentParameter(1, "Value", IsCollapsed);
            __builder.AddComponentParameter(2, "Name", "SidebarCollapsed");
            // The collapsed flag cascades under the name "SidebarCollapsed" so descendant items
            // can hide their labels without it being passed to each one.
            __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)((__builder2) =>
            {
                // The backdrop exists only while the panel is open and is hidden from md up.
                // Clicking it closes the panel, and it sits at z-40 beneath the panel's z-50.
                if (IsOpen)
                {
                    __builder2.OpenElement(4, "div");
                    __builder2.AddAttribute(5, "class", "fixed inset-0 z-40 bg-black/50 md:hidden");
                    __builder2.AddAttribute(6, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CloseOnMobile));
                    __builder2.AddAttribute(7, "aria-hidden", "true");
                    __builder2.CloseElement();
                }
                __builder2.OpenElement(8, "nav");
                __builder2.AddAttribute(9, "class", PanelClasses);
                __builder2.AddAttribute(10, "style", PanelStyle);
                __builder2.AddAttribute(11, "aria-label", "Sidebar navigation");
                // Stopping click propagation keeps clicks inside the panel from reaching
                // surrounding click handlers.
                global::Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder2, 12, "onclick", true);
                __builder2.AddMultipleAttributes(13, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(AdditionalAttributes));

                // Header section. Collapsed, it holds only the expand toggle, so without the toggle
                // there is none.
                if (EffectiveShowCollapseToggle || Header is not null && !IsCollapsed)
                {
                    global::System.Object headerClass = HeaderSectionClasses + " shrink-0";
                    __builder2.OpenElement(14, "div");
                    __builder2.AddAttribute(15, "class", headerClass);

                    // When collapsed, the header holds only the expand button and the custom
                    // Header content is dropped, because there is no room for it in the strip.
                    if (IsCollapsed)
                    {
                        // Collapsed: icon-only expand button
                        global::System.Object expandCallback = global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ToggleCollapse);
                        __builder2.OpenComponent<global::RalvoVio.Components.Button>(16);
                        __builder2.AddComponentParameter(17, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ButtonType>(RalvoVio.Components.Enums.ButtonType.Button));
                        __builder2.AddComponentParameter(18, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ComponentSize>(RalvoVio.Components.Enums.ComponentSize.Md));
                        __builder2.AddComponentParameter(19, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ButtonVariant>(RalvoVio.Components.Enums.ButtonVariant.Ghost));
                        __builder2.AddComponentParameter(20, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ComponentColor>(RalvoVio.Components.Enums.ComponentColor.Secondary));
                        // The collapse controls are hidden below md, where the panel is opened and
                        // closed as an overlay and collapsing has no use.
                        __builder2.AddComponentParameter(21, "CustomClass", "hidden md:inline-flex");
                        __builder2.AddComponentParameter(22, "aria-label", "Expand sidebar");
                        __builder2.AddComponentParameter(23, "onclick", expandCallback);
                        __builder2.AddAttribute(24, "ChildContent", (RenderFragment)((__builder3) =>
                        {
                            __builder3.OpenComponent<global::RalvoVio.Components.Icon>(25);
                            __builder3.AddComponentParameter(26, "Name", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.IconName>(RalvoVio.Components.Enums.IconName.ArrowLineRight));
                            __builder3.AddComponentParameter(27, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ComponentSize>(RalvoVio.Components.Enums.ComponentSize.Sm));
                            __builder3.CloseComponent();
                        }));
                        __builder2.CloseComponent();
                    }
                    else
                    {
                        __builder2.OpenElement(28, "div");
                        __builder2.AddAttribute(29, "class", "flex items-center gap-2 w-full justify-between");

                        if (Header is not null)
                        {
                            __builder2.OpenElement(30, "div");
                            // min-w-0 with overflow hidden lets long header content truncate
                            // instead of pushing the collapse button out of the header.
                            __builder2.AddAttribute(31, "class", "flex-1 min-w-0 overflow-hidden whitespace-nowrap");
                            __builder2.AddContent(32, Header);
                            __builder2.CloseElement();
                        }

                        if (EffectiveShowCollapseToggle)
                        {
                            global::System.Object collapseCallback = global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ToggleCollapse);
                            __builder2.OpenComponent<global::RalvoVio.Components.Button>(33);
                            __builder2.AddComponentParameter(34, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ButtonType>(RalvoVio.Components.Enums.ButtonType.Button));
                            __builder2.AddComponentParameter(35, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ComponentSize>(RalvoVio.Components.Enums.ComponentSize.Md));
                            __builder2.AddComponentParameter(36, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ButtonVariant>(RalvoVio.Components.Enums.ButtonVariant.Ghost));
                            __builder2.AddComponentParameter(37, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ComponentColor>(RalvoVio.Components.Enums.ComponentColor.Secondary));
                            __builder2.AddComponentParameter(38, "CustomClass", "hidden md:inline-flex");
                            __builder2.AddComponentParameter(39, "aria-label", "Collapse sidebar");
                            __builder2.AddComponentParameter(40, "onclick", collapseCallback);
                            __builder2.AddAttribute(41, "ChildContent", (RenderFragment)((__builder3) =>
                            {
                                __builder3.OpenComponent<global::RalvoVio.Components.Icon>(42);
                                __builder3.AddComponentParameter(43, "Name", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.IconName>(RalvoVio.Components.Enums.IconName.ArrowLineLeft));
                                __builder3.AddComponentParameter(44, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::RalvoVio.Components.Enums.ComponentSize>(RalvoVio.Components.Enums.ComponentSize.Sm));
                                __builder3.CloseComponent();
                            }));
                            __builder2.CloseComponent();
                        }

                        __builder2.CloseElement();
                    }

                    __builder2.CloseElement();
                }

                // Scrollable body
                global::System.Object bodyClass = BodySectionClasses + " flex-1 overflow-y-auto overflow-x-hidden bw-scrollbar-thin";
                __builder2.OpenElement(45, "div");
                __builder2.AddAttribute(46, "class", bodyClass);
                __builder2.AddContent(47, ChildContent);
                __builder2.CloseElement();

                // Footer section
                if (Footer is not null)
                {
                    // whitespace-nowrap keeps footer content on one line while the width animates,
                    // so it does not wrap and jump during collapse.
                    global::System.Object footerClass = FooterSectionClasses + " shrink-0 overflow-hidden whitespace-nowrap";
                    __builder2.OpenElement(48, "div");
                    __builder2.AddAttribute(49, "class", footerClass);
                    __builder2.AddContent(50, Footer);
                    __builder2.CloseElement();
                }

                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
