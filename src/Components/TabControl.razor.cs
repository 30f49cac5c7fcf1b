/*
 * Hosts a tab strip whose panels are TabItem children that register themselves with this control,
 * with an optional accordion view of the same panels. A selection from a tab button or an
 * accordion header first runs the OnChanging veto, then updates ActiveIndex and raises
 * ActiveIndexChanged and OnChanged. The registered panel list is shared by both views, so a button
 * index and an accordion index refer to the same panel. Styling is built from Style, Color and
 * Size lookup tables, which fall back to line, primary and medium values.
 */
using RalvoVio.Components.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace RalvoVio.Components;

public partial class TabControl : ComponentBase
{
    [Parameter] public bool MobileAccordion { get; set; } = true;

    protected override string CssPrefix => "tbc";
    protected override string IdPrefix => "bw-tbc";

    [Parameter] public RenderFragment ChildContent { get; set; } = default!;

    [Parameter] public int ActiveIndex { get; set; } = 0;
    [Parameter] public EventCallback<int> ActiveIndexChanged { get; set; }

    [Parameter] public Func<TabChangingEventArgs, Task>? OnChanging { get; set; }
    [Parameter] public EventCallback<int> OnChanged { get; set; }

    [Parameter] public TabStyle Style { get; set; } = TabStyle.Line;
    [Parameter] public ComponentColor Color { get; set; } = ComponentColor.Primary;

    private readonly List<TabItem> _panels = [];

    /// <summary>
    /// An out-of-range ActiveIndex falls back to the first panel, and no panels gives null; with
    /// three panels and ActiveIndex 5 this returns _panels[0].
    /// </summary>
    internal TabItem? ActivePanel =>
        ActiveIndex >= 0 && ActiveIndex < _panels.Count ? _panels[ActiveIndex]
        : _panels.Count > 0 ? _panels[0]
        : null;

    /// <summary>
    /// Panels register themselves through the cascaded TabControl. The Contains check stops a panel
    /// from being added twice, so it never shows up twice in the strip or the accordion. Panels
    /// register while the child content renders, after this component has built its strip, so each
    /// new one asks for a render that puts it in the strip and the accordion.
    /// </summary>
    internal void AddPanel(TabItem panel)
    {
        if (!_panels.Contains(panel))
        {
            _panels.Add(panel);
            StateHasChanged();
        }
    }

    /// <summary>
    /// Later panels move down one index, while ActiveIndex keeps its number, so it then points at
    /// whichever panel now holds that position.
    /// </summary>
    internal void RemovePanel(TabItem panel)
    {
        _panels.Remove(panel);
        StateHasChanged();
    }

    /// <summary>
    /// Gives -1 for a panel that is not registered.
    /// </summary>
    internal int GetPanelIndex(TabItem panel) => _panels.IndexOf(panel);

    internal void NotifyValidationChanged() => StateHasChanged();

    /// <summary>
    /// Kept apart from ActiveIndex because the accordion can be fully collapsed (null) while the
    /// strip still shows its last tab.
    /// </summary>
    private int? _mobileAccordionIndex;

    /// <summary>
    /// Each parameter update from the parent reopens the accordion on ActiveIndex; a negative index
    /// leaves every section collapsed.
    /// </summary>
    protected override void OnParametersSet()
    {
        _mobileAccordionIndex = ActiveIndex >= 0 ? ActiveIndex : null;
    }

    /// <summary>
    /// The guards run before OnChanging, so the handler only sees real changes to an enabled panel
    /// that exists.
    /// </summary>
    private async Task SelectTab(int index)
    {
        if (index == ActiveIndex) return;
        if (index < 0 || index >= _panels.Count) return;
        if (_panels[index].Disabled) return;

        // The handler is awaited and may set Cancel; the index is only applied if it leaves Cancel
        // unset.
        var args = new TabChangingEventArgs(ActiveIndex, index);
        if (OnChanging is not null)
            await OnChanging(args);

        if (args.Cancel)
            return;

        // ActiveIndex is set locally first so this component shows the new tab even when the
        // parent does not bind it; for a move from 0 to 2 both callbacks receive 2, binding
        // callback first.
        ActiveIndex = index;
        _mobileAccordionIndex = index;
        await ActiveIndexChanged.InvokeAsync(ActiveIndex);
        await OnChanged.InvokeAsync(ActiveIndex);
    }

    // Accordion changing callback: vetoes the expansion if OnChanging cancels
    private async Task OnMobileAccordionChanging(AccordionChangingEventArgs args)
    {
        // Only care about expansions, not collapses
        if (!args.IsExpanding) return;

        var index = args.Index;
        // Re-expanding the current tab or having no handler lets the expansion go ahead unasked.
        if (index == ActiveIndex || OnChanging is null) return;

        var tabArgs = new TabChangingEventArgs(ActiveIndex, index);
        await OnChanging(tabArgs);

        if (tabArgs.Cancel)
            args.Cancel = true;
    }

    /// <summary>
    /// A null index means the open section was collapsed: only the accordion state changes and the
    /// strip keeps its tab.
    /// </summary>
    private async Task OnMobileAccordionChanged(int? idx)
    {
        _mobileAccordionIndex = idx;

        if (idx is null) return;
        if (idx == ActiveIndex) return;
        ActiveIndex = idx.Value;
        await ActiveIndexChanged.InvokeAsync(ActiveIndex);
        await OnChanged.InvokeAsync(ActiveIndex);
    }

    /// <summary>
    /// Empty entries are dropped so unset spacing options leave no double spaces in the class
    /// string.
    /// </summary>
    private string ContainerClasses =>
        string.Join(' ', AllContainerClasses().Where(c => !string.IsNullOrEmpty(c)));

    private string ComputedStyle =>
        string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    /// <summary>
    /// Order here is the order the classes appear in; CustomClass comes last.
    /// </summary>
    private IEnumerable<string> AllContainerClasses()
    {
        yield return WidthClasses;
        yield return MarginTopClasses;
        yield return MarginRightClasses;
        yield return MarginBottomClasses;
        yield return MarginLeftClasses;
        yield return PaddingTopClasses;
        yield return PaddingRightClasses;
        yield return PaddingBottomClasses;
        yield return PaddingLeftClasses;
        if (!string.IsNullOrEmpty(CustomClass))
            yield return CustomClass;
    }

    private IEnumerable<string> AllStyles()
    {
        yield return ComputedWidthStyle;
        yield return ComputedMarginTopStyle;
        yield return ComputedMarginRightStyle;
        yield return ComputedMarginBottomStyle;
        yield return ComputedMarginLeftStyle;
        yield return ComputedPaddingTopStyle;
        yield return ComputedPaddingRightStyle;
        yield return ComputedPaddingBottomStyle;
        yield return ComputedPaddingLeftStyle;
    }

    private string TabStripClasses => Style switch
    {
        TabStyle.Line => "flex min-w-max border-b border-bw-neutral-200 dark:border-bw-neutral-700",
        TabStyle.Pill => "flex gap-1 bg-bw-neutral-100 dark:bg-bw-neutral-700 p-1 rounded-xl w-fit",
        _ => "flex min-w-max border-b border-bw-neutral-200 dark:border-bw-neutral-700"
    };

    /// <summary>
    /// The index must be within the registered panels, or the list lookup throws.
    /// </summary>
    private string GetTabButtonClasses(int index)
    {
        var isActive = index == ActiveIndex;
        var isDisabled = _panels[index].Disabled;
        var hasErrors = _panels[index].ShowErrors;

        var classes = new List<string>
        {
            "inline-flex items-center gap-1.5 font-medium whitespace-nowrap transition-colors duration-200",
            TabSizeClass
        };

        // The branches are checked in order of precedence: disabled wins over active, and errors
        // win over the plain active or inactive look, so a disabled tab that is active still gets
        // the inactive colour.
        if (isDisabled)
        {
            classes.Add("opacity-40 cursor-not-allowed");
            classes.Add(InactiveTabColorClass);
        }
        else if (isActive && hasErrors)
        {
            classes.Add("cursor-default");
            classes.Add(ActiveErrorTabColorClass);
        }
        else if (isActive)
        {
            classes.Add("cursor-default");
            classes.Add(ActiveTabColorClass);
        }
        else if (hasErrors)
        {
            classes.Add("cursor-pointer");
            classes.Add(ErrorTabColorClass);
            classes.Add(HoverErrorTabColorClass);
        }
        else
        {
            classes.Add("cursor-pointer");
            classes.Add(InactiveTabColorClass);
            classes.Add(HoverTabColorClass);
        }

        // Whitespace-only entries, such as an empty lookup result, are left out of the join.
        return string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
    }

    /// <summary>
    /// For line tabs, -mb-px with border-b-2 pulls the button border over the strip's bottom
    /// border, so the active underline covers that line; unknown combinations get the line, medium
    /// sizing.
    /// </summary>
    private string TabSizeClass => (Style, Size) switch
    {
        (TabStyle.Line, ComponentSize.Sm) => "px-3 py-1.5 text-sm -mb-px border-b-2",
        (TabStyle.Line, ComponentSize.Md) => "px-4 py-2 text-base -mb-px border-b-2",
        (TabStyle.Line, ComponentSize.Lg) => "px-5 py-3 text-lg -mb-px border-b-2",
        (TabStyle.Pill, ComponentSize.Sm) => "px-3 py-1 text-sm rounded-lg",
        (TabStyle.Pill, ComponentSize.Md) => "px-4 py-1.5 text-base rounded-lg",
        (TabStyle.Pill, ComponentSize.Lg) => "px-5 py-2 text-lg rounded-lg",
        _ => "px-4 py-2 text-base -mb-px border-b-2"
    };

    /// <summary>
    /// Unmatched combinations fall back to the line style in the primary colour.
    /// </summary>
    private string ActiveTabColorClass => (Style, Color) switch
    {
        (TabStyle.Line, ComponentColor.Primary)   => "border-bw-primary-600 text-bw-primary-600",
        (TabStyle.Line, ComponentColor.Secondary) => "border-bw-neutral-600 text-bw-neutral-600",
        (TabStyle.Line, ComponentColor.Danger)    => "border-bw-danger-600 text-bw-danger-600",
        (TabStyle.Line, ComponentColor.Warning)   => "border-bw-warning-600 text-bw-warning-600",
        (TabStyle.Line, ComponentColor.Info)      => "border-bw-info-600 text-bw-info-600",
        (TabStyle.Line, ComponentColor.Success)   => "border-bw-success-600 text-bw-success-600",
        (TabStyle.Pill, ComponentColor.Primary)   => "bg-bw-primary-600 text-white shadow-sm",
        (TabStyle.Pill, ComponentColor.Secondary) => "bg-bw-neutral-600 text-white shadow-sm",
        (TabStyle.Pill, ComponentColor.Danger)    => "bg-bw-danger-600 text-white shadow-sm",
        (TabStyle.Pill, ComponentColor.Warning)   => "bg-bw-warning-500 text-white shadow-sm",
        (TabStyle.Pill, ComponentColor.Info)      => "bg-bw-info-600 text-white shadow-sm",
        (TabStyle.Pill, ComponentColor.Success)   => "bg-bw-success-600 text-white shadow-sm",
        _ => "border-bw-primary-600 text-bw-primary-600"
    };

    /// <summary>
    /// The line variant keeps a transparent border so inactive buttons are as tall as the active
    /// one with its coloured border.
    /// </summary>
    private string InactiveTabColorClass => Style switch
    {
        TabStyle.Line => "border-transparent text-bw-neutral-500 dark:text-bw-neutral-400",
        TabStyle.Pill => "text-bw-neutral-600 dark:text-bw-neutral-400",
        _ => "border-transparent text-bw-neutral-500 dark:text-bw-neutral-400"
    };

    private string HoverTabColorClass => Style switch
    {
        TabStyle.Line => "hover:text-bw-neutral-700 dark:hover:text-bw-neutral-200 hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500",
        TabStyle.Pill => "hover:text-bw-neutral-900 dark:hover:text-bw-neutral-50 hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-700",
        _ => "hover:text-bw-neutral-700 dark:hover:text-bw-neutral-200 hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500"
    };

    /// <summary>
    /// Used only when the active panel reports errors, replacing the chosen Color with the danger
    /// colour.
    /// </summary>
    private string ActiveErrorTabColorClass => Style switch
    {
        TabStyle.Line => "border-bw-danger-600 text-bw-danger-600",
        TabStyle.Pill => "bg-bw-danger-600 text-white shadow-sm",
        _ => "border-bw-danger-600 text-bw-danger-600"
    };

    private string ErrorTabColorClass => Style switch
    {
        TabStyle.Line => "border-transparent text-bw-danger-500 dark:text-bw-danger-400",
        TabStyle.Pill => "text-bw-danger-500 dark:text-bw-danger-400",
        _ => "border-transparent text-bw-danger-500 dark:text-bw-danger-400"
    };

    private string HoverErrorTabColorClass => Style switch
    {
        TabStyle.Line => "hover:text-bw-danger-600 dark:hover:text-bw-danger-300 hover:border-bw-danger-300 dark:hover:border-bw-danger-500",
        TabStyle.Pill => "hover:text-bw-danger-600 dark:hover:text-bw-danger-300 hover:bg-bw-danger-50 dark:hover:bg-bw-danger-900/20",
        _ => "hover:text-bw-danger-600 dark:hover:text-bw-danger-300 hover:border-bw-danger-300 dark:hover:border-bw-danger-500"
    };

    /// <summary>
    /// Top padding separates panel content from the strip and grows with Size, e.g. Lg gives pt-6.
    /// </summary>
    private string ContentPaddingClass => Size switch
    {
        ComponentSize.Sm => "pt-3",
        ComponentSize.Md => "pt-4",
        ComponentSize.Lg => "pt-6",
        _ => "pt-4"
    };

    /// <summary>
    /// Icons run one step smaller than the tab, except Sm, which has no smaller step: Lg maps to
    /// Md, Md and Sm both map to Sm.
    /// </summary>
    private ComponentSize TabIconSize => Size switch
    {
        ComponentSize.Sm => ComponentSize.Sm,
        ComponentSize.Md => ComponentSize.Sm,
        ComponentSize.Lg => ComponentSize.Md,
        _ => ComponentSize.Sm
    };
}
