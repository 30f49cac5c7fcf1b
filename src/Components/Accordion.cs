using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

/// <summary>
/// Stack of collapsible <see cref="AccordionItem"/>s. In Single mode at most one item is open, the
/// one at <see cref="ActiveIndex"/>; in Multiple mode items open and close independently.
/// </summary>
public class Accordion : ComponentBase
{
    protected override string CssPrefix => "acc";
    protected override string IdPrefix => "bw-acc";

    [Parameter] public AccordionExpandMode ExpandMode { get; set; } = AccordionExpandMode.Single;

    /// <summary>
    /// The open item in Single mode, null for none. A new value from the parent moves the open
    /// item; an index with no item opens nothing.
    /// </summary>
    [Parameter] public int? ActiveIndex { get; set; }

    /// <summary>
    /// Raised after a user change, with the opened index, or null when the open item is closed.
    /// </summary>
    [Parameter] public EventCallback<int?> ActiveIndexChanged { get; set; }

    /// <summary>
    /// Awaited before any change; setting Cancel leaves everything as it was.
    /// </summary>
    [Parameter] public Func<AccordionChangingEventArgs, Task>? OnChanging { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    private readonly List<AccordionItem> _items = [];
    private readonly HashSet<int> _open = [];
    private int? _appliedActiveIndex;

    protected override void OnInitialized() => ApplyActiveIndex();

    protected override void OnParametersSet()
    {
        // Only a value that differs from the one last applied moves the open items, so a parent
        // re-render does not close items opened in Multiple mode.
        if (ActiveIndex != _appliedActiveIndex) ApplyActiveIndex();
    }

    private void ApplyActiveIndex()
    {
        if (ExpandMode == AccordionExpandMode.Single) _open.Clear();
        if (ActiveIndex is int index) _open.Add(index);
        _appliedActiveIndex = ActiveIndex;
        RefreshItems();
    }

    /// <summary>
    /// Items read their open state from the accordion, so each change re-renders them all.
    /// </summary>
    private void RefreshItems()
    {
        foreach (var item in _items) item.Refresh();
    }

    /// <summary>
    /// Items register in render order, so an item's index is its position among them.
    /// </summary>
    internal void AddItem(AccordionItem item)
    {
        if (!_items.Contains(item)) _items.Add(item);
    }

    internal void RemoveItem(AccordionItem item)
    {
        _items.Remove(item);
        StateHasChanged();
    }

    internal bool IsOpen(AccordionItem item) => _open.Contains(_items.IndexOf(item));

    internal async Task ToggleAsync(AccordionItem item)
    {
        var index = _items.IndexOf(item);
        if (index < 0 || item.Disabled) return;

        var isExpanding = !_open.Contains(index);
        if (OnChanging is not null)
        {
            var args = new AccordionChangingEventArgs(index, isExpanding);
            await OnChanging(args);
            if (args.Cancel) return;
        }

        if (isExpanding)
        {
            if (ExpandMode == AccordionExpandMode.Single) _open.Clear();
            _open.Add(index);
            ActiveIndex = index;
        }
        else
        {
            _open.Remove(index);
            if (ActiveIndex == index) ActiveIndex = null;
        }

        _appliedActiveIndex = ActiveIndex;
        RefreshItems();
        await ActiveIndexChanged.InvokeAsync(ActiveIndex);
    }

    private string CssClasses =>
        string.Join(' ', AllClasses().Where(c => !string.IsNullOrEmpty(c)));

    private string ComputedStyle =>
        string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    private IEnumerable<string> AllClasses()
    {
        yield return "border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl overflow-hidden divide-y divide-bw-neutral-200 dark:divide-bw-neutral-700";
        yield return WidthClasses;
        yield return MarginTopClasses;
        yield return MarginRightClasses;
        yield return MarginBottomClasses;
        yield return MarginLeftClasses;
        yield return PaddingTopClasses;
        yield return PaddingRightClasses;
        yield return PaddingBottomClasses;
        yield return PaddingLeftClasses;
        if (!string.IsNullOrEmpty(CustomClass)) yield return CustomClass;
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

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", CssClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        builder.AddMultipleAttributes(3, AdditionalAttributes);
        builder.OpenComponent<CascadingValue<Accordion>>(4);
        builder.AddComponentParameter(5, "Value", this);
        builder.AddComponentParameter(6, "IsFixed", true);
        builder.AddComponentParameter(7, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
