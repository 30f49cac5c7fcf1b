using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using Microsoft.JSInterop;

using RalvoVio.Components.Enums;

namespace RalvoVio.Components;

/// <summary>
/// A generic dropdown (select) component matching the RalvoVio design system.
/// Supports single-value selection of any type, an optional search/filter strip,
/// keyboard navigation, label, helper text, and form field integration via
/// <see cref="InputComponentBase{TValue}"/>.
/// </summary>
/// <typeparam name="TValue">The bound value type (must support equality comparison).</typeparam>
/// <typeparam name="TItem">The type of selectable item.</typeparam>
public partial class Dropdown<TValue, TItem> : InputComponentBase<TValue>, IAsyncDisposable
{
    // ------------------------------------------------------------------
    // Parameters
    // ------------------------------------------------------------------

    /// <summary>Selectable items displayed in the dropdown list.</summary>
    [Parameter] public IReadOnlyList<TItem> Items { get; set; } = Array.Empty<TItem>();

    /// <summary>Projects an item to its display string (used for filtering and default rendering).</summary>
    [Parameter] public Func<TItem, string> TextSelector { get; set; } = item => item?.ToString() ?? string.Empty;

    /// <summary>Projects an item to its underlying value to compare against <see cref="InputComponentBase{TValue}.Value"/>.</summary>
    [Parameter] public Func<TItem, TValue>? ValueSelector { get; set; }

    /// <summary>Optional per-item disabled predicate.</summary>
    [Parameter] public Func<TItem, bool>? ItemDisabled { get; set; }

    /// <summary>Shown in the trigger when no item is selected.</summary>
    [Parameter] public string Placeholder { get; set; } = "Select…";

    /// <summary>Whether to show a type-ahead filter inside the dropdown panel.</summary>
    [Parameter] public bool AllowSearch { get; set; } = true;

    /// <summary>Placeholder shown in the filter strip when <see cref="AllowSearch"/> is true.</summary>
    [Parameter] public string FilterPlaceholder { get; set; } = "Search…";

    /// <summary>Text shown when filtering yields no results.</summary>
    [Parameter] public string EmptyText { get; set; } = "No results";

    /// <summary>Indicates field status with a required marker on the label.</summary>
    [Parameter] public bool Required { get; set; }

    /// <summary>Visual treatment of the dropdown: Standard or Transparent.</summary>
    [Parameter] public DropdownVariant Variant { get; set; } = DropdownVariant.Default;

    /// <summary>Text color for the dropdown control text: Default (mode-adaptive), Light (for dark backgrounds), or Dark (for light backgrounds).</summary>
    [Parameter] public DropdownTextColor TextColor { get; set; } = DropdownTextColor.Auto;

    /// <summary>Optional template rendered for each list item. Falls back to <see cref="TextSelector"/>.</summary>
    [Parameter] public RenderFragment<TItem>? ItemTemplate { get; set; }

    /// <summary>Optional template rendered for the selected item inside the trigger. Falls back to <see cref="TextSelector"/>.</summary>
    [Parameter] public RenderFragment<TItem>? SelectedTemplate { get; set; }

    // ------------------------------------------------------------------
    // Internal state
    // ------------------------------------------------------------------

    private bool _isOpen;
    private string _filterText = string.Empty;
    private int _highlightedIndex = -1;
    private bool _scrollToHighlighted;
    private ElementReference _filterInput;
    private ElementReference _triggerButton;
    private IJSObjectReference? _jsModule;

    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

    protected override string CssPrefix => "dd";
    protected override string IdPrefix => "bw-dd";

    /// <summary>
    /// The module is imported only on the first render. If the import fails (for example during
    /// prerendering), _jsModule stays null and every later scroll request is skipped without error.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            try
            {
                _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>(
                    "import", "./_content/RalvoVio.Components/Components/Dropdown.razor.js");
            }
            catch
            {
                // JS interop not available (prerendering or missing module)
            }
        }

        // Scrolling runs after render because the target list item has to exist in the DOM first.
        // The flag is cleared before the call, so a failed call is not retried on every later
        // render.
        if (_scrollToHighlighted && _highlightedIndex >= 0 && _jsModule != null)
        {
            _scrollToHighlighted = false;
            try
            {
                // This id must match the list item id built in the markup: ComponentId, then
                // "-item-", then the index within the filtered list.
                await _jsModule.InvokeVoidAsync("scrollIntoView", $"{ComponentId}-item-{_highlightedIndex}");
            }
            catch
            {
                // Element may not be rendered yet
            }
        }
    }

    /// <summary>
    /// "relative" comes first so that the absolutely positioned panel is placed against this
    /// container.
    /// </summary>
    protected override IEnumerable<string> AllContainerClasses()
    {
        yield return "relative";
        foreach (var cls in base.AllContainerClasses()) yield return cls;
    }

    // ------------------------------------------------------------------
    // Computed helpers
    // ------------------------------------------------------------------

    /// <summary>
    /// Resolves an item's underlying value via <see cref="ValueSelector"/>.
    /// When no selector is provided, the item itself is cast to <typeparamref name="TValue"/>.
    /// </summary>
    private TValue GetItemValue(TItem item) =>
        ValueSelector != null ? ValueSelector(item) : (TValue)(object)item!;

    /// <summary>True when the item's resolved value equals the current <see cref="Value"/>.</summary>
    private bool IsSelectedItem(TItem item) =>
        Value is not null && EqualityComparer<TValue?>.Default.Equals(GetItemValue(item), Value);

    /// <summary>
    /// Null when Value is null or no item in Items resolves to Value. In that case the trigger
    /// shows Placeholder instead.
    /// </summary>
    private string? DisplayText
    {
        get
        {
            if (Value is null)
                return null;

            // If several items resolve to the same value, the first one wins.
            return Items.Where(IsSelectedItem).Select(TextSelector).FirstOrDefault();
        }
    }

    private IEnumerable<TItem> FilteredItems
    {
        get
        {
            // A filter of only whitespace shows every item. Any other filter text is not trimmed,
            // so " a" must match with its leading space.
            if (string.IsNullOrWhiteSpace(_filterText))
                return Items;

            // This is lazy, so each read re-runs TextSelector over Items. Highlight indexes and
            // item ids refer to positions in this filtered order.
            return Items.Where(i =>
                TextSelector(i).Contains(_filterText, StringComparison.OrdinalIgnoreCase));
        }
    }

    // ------------------------------------------------------------------
    // Event handlers
    // ------------------------------------------------------------------

    /// <summary>Toggles the dropdown panel open or closed.</summary>
    private async Task ToggleOpen()
    {
        // While disabled or read-only, the panel cannot be opened, and an open panel cannot be
        // closed through here either.
        if (Disabled || ParentReadOnly) return;

        _isOpen = !_isOpen;
        // The filter is cleared on both open and close, so reopening always starts from the full
        // list.
        _filterText = string.Empty;

        if (_isOpen)
        {
            // The highlight starts on the selected item, or at -1 when nothing is selected or the
            // selection is filtered out.
            _highlightedIndex = GetSelectedIndex();
            if (_highlightedIndex >= 0)
                _scrollToHighlighted = true;
            if (AllowSearch)
            {
                // Yielding lets the panel render, so the filter input exists and _filterInput is
                // captured before FocusAsync runs.
                await Task.Yield();
                await _filterInput.FocusAsync();
            }
        }
        else
        {
            _highlightedIndex = -1;
        }
    }

    /// <summary>Opens the dropdown panel (keyboard navigation entry point).</summary>
    private async Task Open()
    {
        // Unlike ToggleOpen, calling this while the panel is already open does nothing, so
        // repeated ArrowDown never closes it.
        if (Disabled || ParentReadOnly || _isOpen) return;

        _isOpen = true;
        _filterText = string.Empty;
        _highlightedIndex = GetSelectedIndex();
        if (_highlightedIndex >= 0)
            _scrollToHighlighted = true;

        if (AllowSearch)
        {
            await Task.Yield();
            await _filterInput.FocusAsync();
        }
    }

    /// <summary>Selects the given item, sets <see cref="Value"/>, fires change events, and closes.</summary>
    private async Task SelectItem(TItem item)
    {
        // Clicking or pressing Enter on a disabled item changes nothing and leaves the panel open.
        if (ItemDisabled?.Invoke(item) ?? false) return;

        // Value is set before ValueChanged fires, so the parent and this component agree on the
        // new value when the re-render happens.
        Value = GetItemValue(item);
        _isOpen = false;
        _filterText = string.Empty;
        _highlightedIndex = -1;
        await ValueChanged.InvokeAsync(Value);
        NotifyValueChanged();
        // Focus goes back to the trigger, because the filter input leaves the DOM once the panel
        // closes.
        await _triggerButton.FocusAsync();
    }

    /// <summary>Closes the dropdown panel.</summary>
    private void Close()
    {
        _isOpen = false;
        _filterText = string.Empty;
        _highlightedIndex = -1;
    }

    /// <summary>True when the per-item disabled predicate returns true for the given item.</summary>
    private bool IsItemDisabled(TItem item) => ItemDisabled?.Invoke(item) ?? false;

    /// <summary>Returns the index of the selected item in the filtered list, or -1.</summary>
    private int GetSelectedIndex()
    {
        if (Value is null)
            return -1;

        // The index is taken in the filtered list so that it lines up with _highlightedIndex and
        // the rendered item ids.
        var list = FilteredItems.ToList();
        for (var i = 0; i < list.Count; i++)
        {
            if (IsSelectedItem(list[i]))
                return i;
        }
        return -1;
    }

    /// <summary>Moves <see cref="_highlightedIndex"/> by the given direction, clamped to bounds.</summary>
    private void MoveHighlight(int direction)
    {
        var count = FilteredItems.Count();
        if (count == 0) { _highlightedIndex = -1; return; }

        // Moving from -1 in either direction lands on 0. At the ends the index stays put: with
        // count 5, index 4 plus 1 stays 4, and index 0 minus 1 stays 0.
        _highlightedIndex = Math.Clamp(_highlightedIndex + direction, 0, count - 1);
        _scrollToHighlighted = true;
    }

    /// <summary>Keyboard handling while the trigger button is focused.</summary>
    private async Task HandleTriggerKeyDown(KeyboardEventArgs e)
    {
        switch (e.Key)
        {
            // Space toggles in both directions, while Enter only opens here. When the panel is
            // open, Enter picks the highlighted item instead.
            case " ":
            case "Enter" when !_isOpen:
                await ToggleOpen();
                break;
            case "Enter" when _isOpen:
                var list = FilteredItems.ToList();
                // Enter with no valid highlight closes the panel and leaves Value unchanged.
                if (_highlightedIndex >= 0 && _highlightedIndex < list.Count)
                    await SelectItem(list[_highlightedIndex]);
                else
                    Close();
                break;
            case "ArrowDown":
                // ArrowDown opens a closed panel, while ArrowUp is ignored until the panel is
                // open.
                if (!_isOpen) await Open();
                else MoveHighlight(1);
                break;
            case "ArrowUp" when _isOpen:
                MoveHighlight(-1);
                break;
            case "Escape" when _isOpen:
                Close();
                break;
        }
    }

    /// <summary>Keyboard handling while the filter strip is focused (panel open).</summary>
    private async Task HandleFilterKeyDown(KeyboardEventArgs e)
    {
        switch (e.Key)
        {
            case "ArrowDown":
                MoveHighlight(1);
                break;
            case "ArrowUp":
                MoveHighlight(-1);
                break;
            // With no valid highlight, Enter in the filter does nothing and the panel stays open.
            case "Enter":
                var list = FilteredItems.ToList();
                if (_highlightedIndex >= 0 && _highlightedIndex < list.Count)
                    await SelectItem(list[_highlightedIndex]);
                break;
            case "Escape":
                Close();
                // Focus is moved back to the trigger because the filter input disappears on close.
                // Escape on the trigger needs no such step since focus is already there.
                await _triggerButton.FocusAsync();
                break;
        }
    }

    /// <summary>Updates the filter text as the user types in the search strip.</summary>
    private void HandleFilterInput(ChangeEventArgs args)
    {
        _filterText = args.Value?.ToString() ?? string.Empty;
        // Filtering changes which item sits at each index, so the old highlight would point at a
        // different item.
        _highlightedIndex = -1;
    }

    // ------------------------------------------------------------------
    // Style computation
    // ------------------------------------------------------------------

    private bool IsTransparent => Variant == DropdownVariant.Transparent;

    private string TriggerClasses => IsTransparent
        ? $"w-full flex items-center justify-between bg-transparent text-left {TriggerSizeClasses} {TriggerBorderClasses} {TriggerStateClasses}"
        : $"w-full flex items-center justify-between bg-white dark:bg-bw-neutral-900 text-left {TriggerSizeClasses} {TriggerBorderClasses} {TriggerStateClasses}";

    /// <summary>
    /// The error border takes precedence over both Variant and TextColor.
    /// </summary>
    private string TriggerBorderClasses => HasErrors
        ? "border-2 border-bw-danger-500"
        : IsTransparent
            ? TextColor switch
            {
                DropdownTextColor.Light => "border border-white/30",
                DropdownTextColor.Dark => "border border-bw-neutral-400",
                _ => "border border-bw-neutral-300 dark:border-bw-neutral-600"
            }
            : "border border-bw-neutral-200 dark:border-bw-neutral-700";

    private string TriggerSizeClasses => Size switch
    {
        ComponentSize.Sm => "px-3 py-1.5 text-sm rounded-md",
        ComponentSize.Md => "px-4 py-2 text-base rounded-lg",
        ComponentSize.Lg => "px-5 py-3 text-lg rounded-xl",
        _ => "px-4 py-2 text-base rounded-lg"
    };

    private string TriggerStateClasses
    {
        get
        {
            // When disabled or read-only, these classes replace all hover and focus styling.
            if (Disabled || ParentReadOnly)
                return "opacity-50 cursor-not-allowed";

            if (IsTransparent)
                return TextColor switch
                {
                    DropdownTextColor.Light => "cursor-pointer hover:border-white/50 hover:bg-white/10 focus:outline-none focus-visible:ring-2 focus-visible:ring-bw-primary-500",
                    DropdownTextColor.Dark => "cursor-pointer hover:border-bw-neutral-500 hover:bg-bw-neutral-900/10 focus:outline-none focus-visible:ring-2 focus-visible:ring-bw-primary-500",
                    _ => "cursor-pointer hover:border-bw-neutral-400 dark:hover:border-bw-neutral-500 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700/50 focus:outline-none focus-visible:ring-2 focus-visible:ring-bw-primary-500"
                };

            return "cursor-pointer hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500 focus:outline-none focus-visible:ring-2 focus-visible:ring-bw-primary-500 focus-visible:ring-offset-2 dark:focus-visible:ring-offset-bw-neutral-900";
        }
    }

    private string PanelClasses => IsTransparent
        ? "absolute z-50 mt-1 w-full bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-md overflow-hidden"
        : "absolute z-50 mt-1 w-full bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg overflow-hidden";

    private string FilterContainerClasses => IsTransparent
        ? "px-3 py-2 border-b border-bw-neutral-200 dark:border-bw-neutral-700"
        : "px-3 py-2 border-b border-bw-neutral-200 dark:border-bw-neutral-700";

    private string FilterInputClasses => IsTransparent
        ? "w-full px-3 py-1.5 text-sm bg-transparent border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-lg text-bw-neutral-900 dark:text-bw-neutral-50 focus:outline-none focus:ring-2 focus:ring-bw-primary-500 focus:border-transparent placeholder-bw-neutral-400 dark:placeholder-bw-neutral-500"
        : "w-full px-3 py-1.5 text-sm bg-bw-neutral-50 dark:bg-bw-neutral-800 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-lg text-bw-neutral-900 dark:text-bw-neutral-50 focus:outline-none focus:ring-2 focus:ring-bw-primary-500 focus:border-transparent placeholder-bw-neutral-400 dark:placeholder-bw-neutral-500";

    private string ChevronClasses => TextColor switch
    {
        DropdownTextColor.Light => "ml-2 text-white/60",
        DropdownTextColor.Dark => "ml-2 text-bw-neutral-500",
        _ => IsTransparent ? "ml-2 text-bw-neutral-500 dark:text-bw-neutral-400" : "ml-2 text-bw-neutral-400 dark:text-bw-neutral-500"
    };

    private string TriggerTextClasses(bool hasSelection) => TextColor switch
    {
        DropdownTextColor.Light => hasSelection ? "text-white truncate" : "text-white/50 truncate",
        DropdownTextColor.Dark => hasSelection ? "text-bw-neutral-900 truncate" : "text-bw-neutral-500 truncate",
        _ => hasSelection
            ? IsTransparent ? "text-bw-neutral-800 dark:text-bw-neutral-100 truncate" : "text-bw-neutral-900 dark:text-bw-neutral-50 truncate"
            : "text-bw-neutral-400 dark:text-bw-neutral-500 truncate"
    };

    private string ListClasses => Size switch
    {
        ComponentSize.Sm => "max-h-48 overflow-y-auto py-1",
        ComponentSize.Md => "max-h-60 overflow-y-auto py-1",
        ComponentSize.Lg => "max-h-72 overflow-y-auto py-1",
        _ => "max-h-60 overflow-y-auto py-1"
    };

    /// <summary>
    /// Precedence is disabled, then highlighted, then selected, then the plain item, so a disabled
    /// item never looks highlighted.
    /// </summary>
    private string GetItemClasses(TItem item, bool isSelected, bool isHighlighted)
    {
        var sizeClasses = Size switch
        {
            ComponentSize.Sm => "px-3 py-1.5 text-sm",
            ComponentSize.Md => "px-4 py-2 text-base",
            ComponentSize.Lg => "px-5 py-3 text-lg",
            _ => "px-4 py-2 text-base"
        };

        if (IsItemDisabled(item))
            return $"{sizeClasses} text-bw-neutral-300 dark:text-bw-neutral-600 cursor-not-allowed";

        if (isHighlighted)
            return IsTransparent
                ? $"{sizeClasses} bg-bw-neutral-100 dark:bg-bw-neutral-700 text-bw-neutral-900 dark:text-bw-neutral-100 cursor-pointer"
                : $"{sizeClasses} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-700 dark:text-bw-primary-400 cursor-pointer";

        if (isSelected)
            return IsTransparent
                ? $"{sizeClasses} text-bw-primary-600 dark:text-bw-primary-400 font-medium cursor-pointer"
                : $"{sizeClasses} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-700 font-medium cursor-pointer";

        return IsTransparent
            ? $"{sizeClasses} text-bw-neutral-700 dark:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700/50 cursor-pointer"
            : $"{sizeClasses} text-bw-neutral-700 dark:text-bw-neutral-300 hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800 cursor-pointer";
    }

    // ------------------------------------------------------------------
    // Lifecycle
    // ------------------------------------------------------------------

    public async ValueTask DisposeAsync()
    {
        // The JS module is released before the base Dispose runs. Failures are ignored, since the
        // JS side may already be gone when the component is torn down.
        if (_jsModule != null)
        {
            try { await _jsModule.DisposeAsync(); }
            catch { /* best effort */ }
        }
        Dispose();
    }
}
