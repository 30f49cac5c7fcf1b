/*
 * Renders a single-selection dropdown over a generic item list: a trigger button shows the current
 * item's text, and while open it adds a click-catching backdrop plus a panel with an optional
 * filter box and a list of options. The open, close, select and key handlers change the private
 * state (_isOpen, _filterText, _highlightedIndex), and BuildRenderTree reads it, rebuilding the
 * list from FilteredItems on every render. The highlighted index is a position in the filtered
 * list, not in Items, so it is reset whenever the filter text changes. After each render,
 * OnAfterRenderAsync can scroll the highlighted option into view through a script module imported
 * on the first render, and DisposeAsync releases that module.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace RalvoVio.Components;

/// <summary>
/// Value is inherited; SelectItem writes it, raises ValueChanged and then calls NotifyValueChanged.
/// </summary>
public class Dropdown_2<TValue> : InputComponentBase<TValue>, IAsyncDisposable
{
    /// <summary>
    /// Option ids and the keyboard highlight are positions in the filtered sequence, which keeps
    /// the order of this list.
    /// </summary>
    [Parameter] public IReadOnlyList<TValue> Items { get; set; } = [];
    /// <summary>
    /// Used for the option text, the trigger text and filter matching; the default maps a null item
    /// to an empty string, so filtering never calls Contains on null.
    /// </summary>
    [Parameter] public Func<TValue, string> TextSelector { get; set; } = item => item?.ToString() ?? string.Empty;
    /// <summary>
    /// When set, two items are equal if their selected keys are equal under object.Equals, e.g. two
    /// separate instances with the same key; otherwise TValue's default equality is used.
    /// </summary>
    [Parameter] public Func<TValue, object>? ValueSelector { get; set; }
    /// <summary>
    /// An item for which this returns true is styled as disabled and ignored by SelectItem, but
    /// MoveHighlight can still land on it, and Enter on it then leaves the list open.
    /// </summary>
    [Parameter] public Func<TValue, bool>? ItemDisabled { get; set; }
    /// <summary>
    /// Shown in the trigger when no item equals Value, and always used as the trigger's aria-label.
    /// </summary>
    [Parameter] public string Placeholder { get; set; } = "Select…";
    /// <summary>
    /// Only adds an asterisk to the label.
    /// </summary>
    [Parameter] public bool Required { get; set; }
    /// <summary>
    /// When false, no filter box is rendered and opening skips the focus step, so keys keep going
    /// to the trigger's handler.
    /// </summary>
    [Parameter] public bool Filterable { get; set; } = true;
    [Parameter] public string FilterPlaceholder { get; set; } = "Search…";
    [Parameter] public string EmptyText { get; set; } = "No results";

    private bool _isOpen;
    private string _filterText = string.Empty;
    /// <summary>
    /// -1 means nothing is highlighted; otherwise an index into the current FilteredItems list.
    /// </summary>
    private int _highlightedIndex = -1;
    /// <summary>
    /// Set when the highlight moves or the list opens on the selected item, and consumed once by
    /// OnAfterRenderAsync.
    /// </summary>
    private bool _scrollToHighlighted;

    protected override string CssPrefix => "dd";
    protected override string IdPrefix => "bw-dd";

    /// <summary>
    /// Captured only in renders where the list is open and Filterable is true.
    /// </summary>
    private ElementReference _filterInput;
    private ElementReference _triggerButton;
    /// <summary>
    /// Null until the first render imports it, and stays null if the import fails, which turns off
    /// scrolling without affecting anything else.
    /// </summary>
    private IJSObjectReference? _jsModule;

    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            try
            {
                // The import is attempted once; a failure is swallowed so the dropdown still
                // works, just without scrolling.
                _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>(
                    "import", "./_content/RalvoVio.Components/Components/Dropdown.razor.js");
            }
            catch
            {
                // JS interop unavailable (e.g., prerender)
            }
        }

        // This runs after the render that drew the highlighted li, so the id exists when the
        // script looks it up; index 3 gives "{ComponentId}-item-3", matching the id written in
        // BuildRenderTree.
        if (_scrollToHighlighted && _highlightedIndex >= 0 && _jsModule is not null)
        {
            // Cleared before the await, so a render that finishes meanwhile does not scroll a
            // second time.
            _scrollToHighlighted = false;
            try
            {
                await _jsModule.InvokeVoidAsync("scrollIntoView", $"{ComponentId}-item-{_highlightedIndex}");
            }
            catch
            {
                // ignore
            }
        }
    }

    protected override IEnumerable<string> AllContainerClasses()
    {
        // The panel is absolutely positioned, so the container must be relative for the panel to
        // sit directly under the trigger.
        yield return "relative";
        foreach (var c in base.AllContainerClasses())
            yield return c;
    }

    private string? DisplayText
    {
        get
        {
            if (Value is null) return null;
            // Searches the full Items list, not the filtered one; yields null when Value is null
            // or not in Items, and the trigger then shows Placeholder in the muted colour.
            return Items.Where(i => ItemsEqual(i, Value)).Select(TextSelector).FirstOrDefault();
        }
    }

    private IEnumerable<TValue> FilteredItems
    {
        get
        {
            // Whitespace-only text counts as no filter; otherwise it keeps items whose text
            // contains the filter ignoring case, e.g. "an" keeps "Banana" and "ant". The result is
            // deferred, so callers call ToList before indexing.
            if (!string.IsNullOrWhiteSpace(_filterText))
                return Items.Where(i => TextSelector(i).Contains(_filterText, StringComparison.OrdinalIgnoreCase));
            return Items;
        }
    }

    private bool ItemsEqual(TValue a, TValue b)
    {
        // The null checks come first, so ValueSelector is only ever called with non-null items.
        if (a is null && b is null) return true;
        if (a is null || b is null) return false;
        if (ValueSelector is not null)
            return Equals(ValueSelector(a), ValueSelector(b));
        return EqualityComparer<TValue>.Default.Equals(a, b);
    }

    /// <summary>
    /// Used by mouse clicks and by Space or Enter on the trigger; clearing the filter on both open
    /// and close means each opening starts from the full list.
    /// </summary>
    private async Task ToggleOpen()
    {
        if (Disabled) return;
        _isOpen = !_isOpen;
        _filterText = string.Empty;

        if (_isOpen)
        {
            // The filter was cleared just above, so GetSelectedIndex searches the full list and
            // its index matches the rows about to render.
            _highlightedIndex = GetSelectedIndex();
            if (_highlightedIndex >= 0) _scrollToHighlighted = true;
            if (Filterable)
            {
                // Yielding lets the pending render draw the filter input and capture _filterInput
                // before FocusAsync uses it.
                await Task.Yield();
                await _filterInput.FocusAsync();
            }
        }
        else
        {
            _highlightedIndex = -1;
        }
    }

    private async Task Open()
    {
        // Unlike ToggleOpen, this does nothing if the list is already open, so ArrowDown never
        // closes it.
        if (Disabled || _isOpen) return;
        _isOpen = true;
        _filterText = string.Empty;
        _highlightedIndex = GetSelectedIndex();
        if (_highlightedIndex >= 0) _scrollToHighlighted = true;
        if (Filterable)
        {
            await Task.Yield();
            await _filterInput.FocusAsync();
        }
    }

    private async Task SelectItem(TValue item)
    {
        // Disabled items return here before any state changes, so the list stays open.
        if (ItemDisabled?.Invoke(item) == true) return;
        Value = item;
        _isOpen = false;
        _filterText = string.Empty;
        _highlightedIndex = -1;
        await ValueChanged.InvokeAsync(Value);
        NotifyValueChanged();
        // The filter input disappears when the list closes, so focus returns to the trigger to
        // keep keyboard use working.
        await _triggerButton.FocusAsync();
    }

    /// <summary>
    /// Leaves focus where it is; the filter box's Escape handler moves focus itself.
    /// </summary>
    private void Close()
    {
        _isOpen = false;
        _filterText = string.Empty;
        _highlightedIndex = -1;
    }

    private bool IsItemDisabled(TValue item) => ItemDisabled?.Invoke(item) == true;

    private int GetSelectedIndex()
    {
        if (Value is null) return -1;
        // Position within the current filtered list, or -1 when Value is null or filtered out.
        var items = FilteredItems.ToList();
        for (var i = 0; i < items.Count; i++)
            if (ItemsEqual(items[i], Value)) return i;
        return -1;
    }

    private void MoveHighlight(int direction)
    {
        var items = FilteredItems.ToList();
        // An empty list would give Math.Clamp the range 0 to -1, which it rejects, so this case
        // returns early.
        if (items.Count == 0)
        {
            _highlightedIndex = -1;
            return;
        }

        // Clamps instead of wrapping: from -1 both directions give 0, and with 5 items, moving
        // down from 4 stays at 4.
        _highlightedIndex = Math.Clamp(_highlightedIndex + direction, 0, items.Count - 1);
        _scrollToHighlighted = true;
    }

    /// <summary>
    /// Handles keys while focus is on the trigger, which covers every key when Filterable is false.
    /// </summary>
    private async Task HandleTriggerKeyDown(KeyboardEventArgs e)
    {
        switch (e.Key)
        {
            case " ":
                await ToggleOpen();
                break;
            case "Enter":
                if (!_isOpen)
                {
                    await ToggleOpen();
                }
                else
                {
                    // Enter with nothing highlighted closes the list instead of selecting.
                    var items = FilteredItems.ToList();
                    if (_highlightedIndex >= 0 && _highlightedIndex < items.Count)
                        await SelectItem(items[_highlightedIndex]);
                    else
                        Close();
                }
                break;
            case "ArrowDown":
                if (!_isOpen) await Open();
                else MoveHighlight(1);
                break;
            case "ArrowUp":
                // ArrowUp on a closed list does nothing, while ArrowDown opens it.
                if (_isOpen) MoveHighlight(-1);
                break;
            case "Escape":
                if (_isOpen) Close();
                break;
        }
    }

    /// <summary>
    /// While the filter box has focus, arrows, Enter and Escape arrive here instead of at the
    /// trigger.
    /// </summary>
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
            case "Enter":
                var items = FilteredItems.ToList();
                // Enter with nothing highlighted does nothing here and keeps the list open.
                if (_highlightedIndex >= 0 && _highlightedIndex < items.Count)
                    await SelectItem(items[_highlightedIndex]);
                break;
            case "Escape":
                Close();
                // Close removes the focused filter input, so focus goes back to the trigger.
                await _triggerButton.FocusAsync();
                break;
        }
    }

    private void HandleFilterInput(ChangeEventArgs args)
    {
        _filterText = args.Value?.ToString() ?? string.Empty;
        // Old indexes point into the previous filtered list; with five matches, index 4 would not
        // exist once two remain.
        _highlightedIndex = -1;
    }

    private string TriggerClasses =>
        $"w-full flex items-center justify-between bg-white dark:bg-bw-neutral-900 text-left {TriggerSizeClasses} {TriggerBorderClasses} {TriggerStateClasses}";

    /// <summary>
    /// Errors switch to a thicker border in the danger colour.
    /// </summary>
    private string TriggerBorderClasses => HasErrors
        ? "border-2 border-bw-danger-500"
        : "border border-bw-neutral-200 dark:border-bw-neutral-700";

    /// <summary>
    /// Any size outside the three handled values falls back to the Md classes.
    /// </summary>
    private string TriggerSizeClasses => Size switch
    {
        ComponentSize.Sm => "px-3 py-1.5 text-sm rounded-md",
        ComponentSize.Md => "px-4 py-2 text-base rounded-lg",
        ComponentSize.Lg => "px-5 py-3 text-lg rounded-xl",
        _ => "px-4 py-2 text-base rounded-lg",
    };

    private string TriggerStateClasses => Disabled
        ? "opacity-50 cursor-not-allowed"
        : "cursor-pointer hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500 focus:outline-none focus-visible:ring-2 focus-visible:ring-bw-primary-500 focus-visible:ring-offset-2 dark:focus-visible:ring-offset-bw-neutral-900";

    private string ListClasses => Size switch
    {
        ComponentSize.Sm => "max-h-48 overflow-y-auto py-1",
        ComponentSize.Md => "max-h-60 overflow-y-auto py-1",
        ComponentSize.Lg => "max-h-72 overflow-y-auto py-1",
        _ => "max-h-60 overflow-y-auto py-1",
    };

    private string GetItemClasses(TValue item, bool isSelected, bool isHighlighted)
    {
        var size = Size switch
        {
            ComponentSize.Sm => "px-3 py-1.5 text-sm",
            ComponentSize.Md => "px-4 py-2 text-base",
            ComponentSize.Lg => "px-5 py-3 text-lg",
            _ => "px-4 py-2 text-base",
        };

        // The checks run in order of precedence: disabled, then highlighted, then selected, so a
        // disabled selected item still looks disabled.
        if (IsItemDisabled(item))
            return $"{size} text-bw-neutral-300 dark:text-bw-neutral-600 cursor-not-allowed";

        if (isHighlighted)
            return $"{size} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-700 dark:text-bw-primary-400 cursor-pointer";

        if (isSelected)
            return $"{size} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-700 font-medium cursor-pointer";

        return $"{size} text-bw-neutral-700 dark:text-bw-neutral-300 hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800 cursor-pointer";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each call uses a fixed sequence number so the renderer can match frames between renders;
        // the loop reuses 49 to 56 for every item.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ContainerClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        builder.AddMultipleAttributes(3, AdditionalAttributes);

        if (!string.IsNullOrWhiteSpace(Label))
        {
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "for", ComponentId);
            builder.AddAttribute(6, "class", LabelClasses);
            builder.AddContent(7, Label);
            if (Required)
                builder.AddMarkupContent(8, "<span class=\"text-bw-danger-600 ml-0.5\">*</span>");
            builder.CloseElement();
        }

        builder.OpenElement(9, "button");
        builder.AddAttribute(10, "id", ComponentId);
        builder.AddAttribute(11, "type", "button");
        builder.AddAttribute(12, "class", TriggerClasses);
        builder.AddAttribute(13, "aria-haspopup", "listbox");
        builder.AddAttribute(14, "aria-expanded", _isOpen ? "true" : "false");
        // A null attribute value leaves aria-invalid out entirely instead of writing "false".
        builder.AddAttribute(15, "aria-invalid", HasErrors ? "true" : null);
        builder.AddAttribute(16, "aria-label", Placeholder);
        // A false boolean value leaves the disabled attribute out of the markup.
        builder.AddAttribute(17, "disabled", Disabled);
        // A click with Detail 0 is the one the browser makes from Enter or Space, which
        // HandleTriggerKeyDown already handled.
        builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => e.Detail == 0 ? Task.CompletedTask : ToggleOpen()));
        builder.AddAttribute(19, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleTriggerKeyDown));
        builder.AddElementReferenceCapture(20, value => _triggerButton = value);

        builder.OpenElement(21, "span");
        builder.AddAttribute(22, "class",
            (DisplayText is not null ? "text-bw-neutral-900 dark:text-bw-neutral-50" : "text-bw-neutral-400 dark:text-bw-neutral-500") + " truncate");
        builder.AddContent(23, DisplayText ?? Placeholder);
        builder.CloseElement();

        builder.OpenComponent<Icon>(25);
        builder.AddComponentParameter(26, "Name", IconName.CaretDown);
        builder.AddComponentParameter(27, "Size", ComponentSize.Sm);
        builder.AddComponentParameter(28, "Class", "ml-2 text-bw-neutral-400 dark:text-bw-neutral-500");
        builder.CloseComponent();
        builder.CloseElement();

        if (_isOpen)
        {
            builder.OpenElement(29, "div");
            // The full-screen backdrop sits under the z-50 panel and closes the list on any click
            // outside it.
            builder.AddAttribute(30, "class", "fixed inset-0 z-40");
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "absolute z-50 mt-1 w-full bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg overflow-hidden");
            builder.AddAttribute(34, "role", "listbox");
            // Panel clicks are not passed to enclosing elements.
            builder.AddEventStopPropagationAttribute(35, "onclick", true);

            if (Filterable)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "px-3 py-2 border-b border-bw-neutral-200 dark:border-bw-neutral-700");
                builder.OpenElement(38, "input");
                builder.AddAttribute(39, "type", "text");
                // An empty form attribute ties the filter to no form, so Enter picks an item
                // without submitting an enclosing one.
                builder.AddAttribute(61, "form", "");
                builder.AddAttribute(40, "class", "w-full px-3 py-1.5 text-sm bg-bw-neutral-50 dark:bg-bw-neutral-800 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-lg text-bw-neutral-900 dark:text-bw-neutral-50 focus:outline-none focus:ring-2 focus:ring-bw-primary-500 focus:border-transparent placeholder-bw-neutral-400 dark:placeholder-bw-neutral-500");
                builder.AddAttribute(41, "placeholder", FilterPlaceholder);
                builder.AddAttribute(42, "value", _filterText);
                builder.AddAttribute(43, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleFilterInput));
                builder.AddAttribute(44, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleFilterKeyDown));
                builder.AddAttribute(45, "aria-label", FilterPlaceholder);
                builder.AddElementReferenceCapture(46, value => _filterInput = value);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Built once per render, so the row indexes match the ones the key handlers use while
            // the filter text stays the same.
            var items = FilteredItems.ToList();
            builder.OpenElement(47, "ul");
            builder.AddAttribute(48, "class", ListClasses);
            if (items.Count > 0)
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var index = i;
                    // Declared inside the loop so each onclick lambda captures its own item.
                    var current = items[i];
                    var isSelected = ItemsEqual(current, Value);
                    var isHighlighted = index == _highlightedIndex;
                    var isDisabled = IsItemDisabled(current);

                    builder.OpenElement(49, "li");
                    builder.AddAttribute(50, "id", $"{ComponentId}-item-{index}");
                    builder.AddAttribute(51, "role", "option");
                    builder.AddAttribute(52, "aria-selected", isSelected ? "true" : "false");
                    builder.AddAttribute(53, "aria-disabled", isDisabled ? "true" : "false");
                    builder.AddAttribute(54, "class", GetItemClasses(current, isSelected, isHighlighted));
                    // A click on a disabled item still reaches SelectItem, which returns without
                    // changing anything.
                    builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectItem(current)));
                    builder.AddContent(56, TextSelector(current));
                    builder.CloseElement();
                }
            }
            else
            {
                // With no match, a single non-interactive row shows EmptyText.
                builder.OpenElement(57, "li");
                builder.AddAttribute(58, "class", "px-4 py-2 text-sm text-bw-neutral-400 dark:text-bw-neutral-500 text-center");
                builder.AddAttribute(59, "aria-disabled", "true");
                builder.AddContent(60, EmptyText);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    public async ValueTask DisposeAsync()
    {
        // Failures while disposing the module are ignored, so the Dispose call below still runs.
        if (_jsModule is not null)
        {
            try
            {
                await _jsModule.DisposeAsync();
            }
            catch
            {
                // ignore
            }
        }

        Dispose();
    }
}
