using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RalvoVio.Components;

/// <summary>
/// A Tailwind CSS-based text input component with theme support, validation states, and various styling options.
/// </summary>
public partial class TextInput : InputComponentBase<string>
{
    protected override string CssPrefix => "input";
    protected override string IdPrefix => "bw-input";

    /// <summary>
    /// Gets or sets the HTML input type.
    /// </summary>
    [Parameter]
    public InputType Type { get; set; }

    private string _internalValue = string.Empty;

    /// <summary>
    /// Gets or sets the box-shadow depth.
    /// </summary>
    [Parameter]
    public ComponentShadow Shadow { get; set; }

    /// <summary>
    /// Gets or sets placeholder text for the input.
    /// </summary>
    [Parameter]
    public string? Placeholder { get; set; }

    /// <summary>
    /// Gets or sets helper text displayed below the input.
    /// </summary>
    [Parameter]
    public string? HelperText { get; set; }

    /// <summary>
    /// Gets or sets the maximum length of input text.
    /// </summary>
    [Parameter]
    public int MaxLength { get; set; } = 0;

    /// <summary>
    /// Gets or sets whether to show character counter. Automatically shown when MaxLength is set.
    /// </summary>
    [Parameter]
    public bool ShowCharacterCounter { get; set; } = true;

    /// <summary>
    /// Gets or sets whether to show a clear button when input has value.
    /// </summary>
    [Parameter]
    public bool ShowClearButton { get; set; } = false;

    /// <summary>
    /// Gets or sets whether the input is read-only.
    /// </summary>
    [Parameter]
    public bool Readonly { get; set; } = false;

    /// <summary>
    /// Gets or sets whether the input is required.
    /// </summary>
    [Parameter]
    public bool Required { get; set; } = false;

    /// <summary>
    /// Gets or sets an icon to display at the start of the input.
    /// </summary>
    [Parameter]
    public IconName? PrefixIcon { get; set; }

    /// <summary>
    /// Gets or sets an icon to display at the end of the input (only shown when ShowClearButton is false or input is empty).
    /// </summary>
    [Parameter]
    public IconName? SuffixIcon { get; set; }

    /// <summary>
    /// Gets or sets optional info text displayed inside the input.
    /// </summary>
    [Parameter]
    public string? InfoText { get; set; }

    /// <summary>
    /// Called during component initialization to setup internal state.
    /// </summary>
    protected override void OnComponentInitialized()
    {
        // A null Value is stored as an empty string, so the counter and the value attribute always
        // have a string to work with.
        _internalValue = Value ?? string.Empty;
    }

    /// <summary>
    /// Called during parameter setting to ensure consistency between parameters and internal state.
    /// </summary>
    protected override void OnComponentParametersSet()
    {
        // This runs on every parameter update, so a value pushed in by the parent overwrites
        // whatever the user typed locally.
        _internalValue = Value ?? string.Empty;
    }

    /// <summary>
    /// Handles input events, updating the bound value and notifying all change handlers.
    /// </summary>
    /// <param name="args">The change event arguments containing the new input value.</param>
    private async Task HandleInput(ChangeEventArgs args)
    {
        // A null event value becomes empty text rather than null.
        var newValue = args.Value?.ToString() ?? string.Empty;
        // Value is set before ValueChanged fires, so the parent receives the new text and the next
        // parameter pass keeps it.
        Value = newValue;
        _internalValue = newValue;
        await ValueChanged.InvokeAsync(Value);
        NotifyValueChanged();
        // This re-render refreshes the character counter and the clear-button visibility after
        // each keystroke.
        StateHasChanged();
    }

    /// <summary>
    /// Handles clear button click, clearing the input value and notifying all change handlers.
    /// </summary>
    private async Task HandleClear()
    {
        // The same order is used as in HandleInput: local state first, then the parent callback,
        // then the re-render.
        Value = string.Empty;
        _internalValue = string.Empty;
        await ValueChanged.InvokeAsync(Value);
        NotifyValueChanged();
        StateHasChanged();
        // Focus goes back to the field after clearing. This relies on the reference captured
        // during rendering, which only exists after the first render.
        await _inputElement.FocusAsync();
    }

    private ElementReference _inputElement;

    /// <summary>
    /// Programmatically sets focus on the input element.
    /// </summary>
    public async Task FocusAsync()
    {
        // Only usable after the component has rendered once, because the element reference is
        // captured in BuildRenderTree.
        await _inputElement.FocusAsync();
    }

    /// <summary>Determines whether the description area below the input is rendered</summary>
    private bool HasDescriptions => HasErrors || !string.IsNullOrWhiteSpace(HelperText) || (MaxLength > 0 && ShowCharacterCounter);

    /// <summary>Generates CSS classes for the input container</summary>
    private string InputContainerClasses => "relative flex items-center";

    /// <summary>Generates size-specific input classes</summary>
    private string InputSizeClass => Size switch
    {
        ComponentSize.Sm => "text-sm rounded-md",
        ComponentSize.Md => "text-base rounded-lg",
        ComponentSize.Lg => "text-lg rounded-xl",
        _ => "text-base rounded-md"
    };

    /// <summary>Returns border classes, with a danger border when the input has errors</summary>
    private string InputBorderClass
    {
        get
        {
            // The error state uses a 2px danger border in place of the 1px neutral one.
            if (!HasErrors)
            {
                return "border border-bw-neutral-200 dark:border-bw-neutral-700";
            }

            return "border-2 border-bw-danger-500";

        }
    }

    /// <summary>Returns shadow class based on depth setting</summary>
    private string InputShadowClass => Shadow switch
    {
        ComponentShadow.None => "shadow-none",
        ComponentShadow.Sm => "shadow-sm",
        ComponentShadow.Md => "shadow-md",
        ComponentShadow.Lg => "shadow-lg",
        ComponentShadow.Xl => "shadow-xl",
        ComponentShadow.Xl2 => "shadow-2xl",
        _ => "shadow-sm"
    };

    /// <summary>Generates interaction state classes (no scale-on-focus)</summary>
    private string InputStateClass
    {
        get
        {
            // Checks are ordered by precedence: disabled wins over read-only, and read-only wins
            // over errors. A disabled field with errors therefore shows no error focus ring.
            if (Disabled)
            {
                return "opacity-50 cursor-not-allowed";
            }

            // Read-only can come from this field or from a parent, matching isReadOnly in
            // BuildRenderTree.
            if (Readonly || ParentReadOnly)
            {
                return "cursor-default bg-bw-neutral-50 dark:bg-bw-neutral-800";
            }

            if (HasErrors)
            {
                return "cursor-text focus:outline-none focus:ring-1 focus:ring-bw-danger-500/30";
            }

            return "cursor-text hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500 focus:outline-none focus:ring-1 focus:ring-bw-primary-500/30 focus:border-bw-primary-500";
        }
    }

    /// <summary>Generates the input's classes: fixed base classes, then size, border, shadow, state and padding</summary>
    private string InputClasses
    {
        get
        {
            var classes = new List<string>
            {
                "w-full",
                "bg-white dark:bg-bw-neutral-900",
                "text-bw-neutral-900 dark:text-bw-neutral-50",
                "placeholder:text-bw-neutral-400 dark:placeholder:text-bw-neutral-500",
                InputSizeClass,
                InputBorderClass,
                InputShadowClass,
                InputStateClass,
                PrefixIcon.HasValue ? PrefixPaddingClass : SuffixIcon.HasValue ? SuffixPaddingClass : BasePaddingClass
            };
            return string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
        }
    }

    /// <summary>Returns padding class for normal input</summary>
    private string BasePaddingClass => Size switch
    {
        ComponentSize.Sm => "px-3 py-1.5",
        ComponentSize.Md => "px-4 py-2",
        ComponentSize.Lg => "px-5 py-3",
        _ => "px-4 py-2"
    };

    /// <summary>Returns padding class when prefix icon is present</summary>
    private string PrefixPaddingClass => Size switch
    {
        ComponentSize.Sm => "pl-9 py-1.5",
        ComponentSize.Md => "pl-10 py-2",
        ComponentSize.Lg => "pl-12 py-3",
        _ => "pl-10 py-2"
    };

    /// <summary>Returns padding class when suffix icon is present</summary>
    private string SuffixPaddingClass => Size switch
    {
        ComponentSize.Sm => "pl-3 pr-9 py-1.5",
        ComponentSize.Md => "pl-4 pr-10 py-2",
        ComponentSize.Lg => "pl-5 pr-12 py-3",
        _ => "pl-4 pr-10 py-2"
    };

    /// <summary>Returns CSS for prefix icon positioning</summary>
    private string PrefixIconClasses => Size switch
    {
        ComponentSize.Sm => "absolute left-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
        ComponentSize.Md => "absolute left-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
        ComponentSize.Lg => "absolute left-4 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
        _ => "absolute left-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500"
    };

    /// <summary>Returns CSS for suffix icon positioning</summary>
    private string SuffixIconClasses => Size switch
    {
        ComponentSize.Sm => "absolute right-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
        ComponentSize.Md => "absolute right-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
        ComponentSize.Lg => "absolute right-4 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
        _ => "absolute right-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500"
    };

    /// <summary>Returns CSS for clear button positioning and styling</summary>
    private string ClearButtonClasses => Size switch
    {
        ComponentSize.Sm => "absolute right-2 top-1/2 -translate-y-1/2 p-0.5 rounded-full text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-danger-600 dark:hover:text-bw-danger-400 hover:bg-bw-danger-50 dark:hover:bg-bw-danger-950 active:scale-90 transition-all cursor-pointer",
        ComponentSize.Md => "absolute right-2.5 top-1/2 -translate-y-1/2 p-1 rounded-full text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-danger-600 dark:hover:text-bw-danger-400 hover:bg-bw-danger-50 dark:hover:bg-bw-danger-950 active:scale-90 transition-all cursor-pointer",
        ComponentSize.Lg => "absolute right-3 top-1/2 -translate-y-1/2 p-1.5 rounded-full text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-danger-600 dark:hover:text-bw-danger-400 hover:bg-bw-danger-50 dark:hover:bg-bw-danger-950 active:scale-90 transition-all cursor-pointer",
        _ => "absolute right-2.5 top-1/2 -translate-y-1/2 p-1 rounded-full text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-danger-600 dark:hover:text-bw-danger-400 hover:bg-bw-danger-50 dark:hover:bg-bw-danger-950 active:scale-90 transition-all cursor-pointer"
    };

    /// <summary>Returns whether info text should be rendered</summary>
    private bool ShowInfoText => !string.IsNullOrWhiteSpace(InfoText);

    /// <summary>Returns CSS for info text positioning (right side, before clear button)</summary>
    private string InfoTextClasses => Size switch
    {
        ComponentSize.Sm => "absolute right-7 top-1/2 -translate-y-1/2 text-xs text-bw-neutral-400 dark:text-bw-neutral-500 pointer-events-none select-none",
        ComponentSize.Md => "absolute right-9 top-1/2 -translate-y-1/2 text-sm text-bw-neutral-400 dark:text-bw-neutral-500 pointer-events-none select-none",
        ComponentSize.Lg => "absolute right-11 top-1/2 -translate-y-1/2 text-sm text-bw-neutral-400 dark:text-bw-neutral-500 pointer-events-none select-none",
        _ => "absolute right-9 top-1/2 -translate-y-1/2 text-sm text-bw-neutral-400 dark:text-bw-neutral-500 pointer-events-none select-none"
    };

    /// <summary>Returns CSS classes for positioning description container</summary>
    private string DescriptionsClasses => IsFlexRow
        ? "absolute top-full mt-1 left-0 right-0 flex justify-end"
        : "mt-1 flex flex-1 justify-end";

    /// <summary>Returns the HTML type attribute value</summary>
    private string TypeAttribute => Type switch
    {
        InputType.Email => "email",
        InputType.Tel => "tel",
        InputType.Url => "url",
        InputType.Password => "password",
        _ => "text"
    };

    /// <summary>Builds the markup: label, input with icons, info text, clear button and descriptions</summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The input's aria-describedby and the description div's id both depend on
        // HasDescriptions. The id is only referenced when that element is actually rendered.
        var descriptionId = ComponentId + "-description";
        // This combined flag is what gets rendered. Readonly alone does not decide it.
        var isReadOnly = Readonly || ParentReadOnly;

        // Sequence numbers are fixed literals tied to their source position. Keep them constant
        // and unique when adding elements, or diffing will mismatch nodes.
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
            {
                // The asterisk is only visual. The input gets no required attribute.
                builder.AddMarkupContent(8, "<span class=\"text-bw-danger-600 ml-0.5\">*</span>");
            }
            builder.CloseElement();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", InputContainerClasses);

        if (PrefixIcon.HasValue)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", PrefixIconClasses);
            builder.OpenComponent<Icon>(13);
            builder.AddComponentParameter(14, "Name", PrefixIcon.Value);
            builder.AddComponentParameter(15, "Size", ComponentSize.Sm);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(16, "input");
        builder.AddAttribute(17, "id", ComponentId);
        builder.AddAttribute(18, "type", TypeAttribute);
        builder.AddAttribute(19, "class", InputClasses);
        builder.AddAttribute(20, "placeholder", Placeholder);
        builder.AddAttribute(21, "value", _internalValue);
        // A null value makes Blazor omit the attribute, so a MaxLength of zero or less means no
        // browser limit.
        builder.AddAttribute(22, "maxlength", MaxLength > 0 ? MaxLength : null);
        // Blazor omits a boolean attribute when it is false, so this emits readonly only when it
        // applies.
        builder.AddAttribute(23, "readonly", isReadOnly);
        builder.AddAttribute(24, "disabled", Disabled);
        // A null value omits aria-invalid entirely instead of writing "false".
        builder.AddAttribute(25, "aria-invalid", HasErrors ? "true" : null);
        builder.AddAttribute(26, "aria-describedby", HasDescriptions ? descriptionId : null);
        // oninput fires on every keystroke, unlike onchange. This keeps Value and the counter
        // current while the user types.
        builder.AddAttribute(27, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInput));
        builder.SetUpdatesAttributeName("value");
        builder.AddElementReferenceCapture(28, element => _inputElement = element);
        builder.CloseElement();

        // The suffix icon yields its spot to the clear button. The icon shows whenever the clear
        // button is off or the value is empty or whitespace.
        if (SuffixIcon.HasValue && (!ShowClearButton || string.IsNullOrWhiteSpace(Value)))
        {
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", SuffixIconClasses);
            builder.OpenComponent<Icon>(31);
            builder.AddComponentParameter(32, "Name", SuffixIcon.Value);
            builder.AddComponentParameter(33, "Size", ComponentSize.Sm);
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (ShowInfoText)
        {
            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", InfoTextClasses);
            builder.AddContent(36, InfoText);
            builder.CloseElement();
        }

        // A whitespace-only value counts as empty here, so no clear button appears for it.
        if (ShowClearButton && !string.IsNullOrWhiteSpace(Value) && !Disabled && !isReadOnly)
        {
            builder.OpenElement(37, "button");
            // type="button" keeps the click from submitting an enclosing form.
            builder.AddAttribute(38, "type", "button");
            builder.AddAttribute(39, "class", ClearButtonClasses);
            builder.AddAttribute(40, "aria-label", "Clear input");
            builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClear));
            // Stopping propagation keeps the clear click from reaching click handlers on ancestor
            // elements.
            builder.AddEventStopPropagationAttribute(42, "onclick", true);
            builder.OpenComponent<Icon>(43);
            builder.AddComponentParameter(44, "Name", IconName.X);
            builder.AddComponentParameter(45, "Size", ComponentSize.Sm);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // This closes the relative container, so the descriptions sit outside the icon-positioning
        // box.
        builder.CloseElement();

        // This block is shown when there are errors, helper text, or an active counter. No error
        // messages are rendered inside it.
        if (HasDescriptions)
        {
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "id", descriptionId);
            builder.AddAttribute(48, "class", DescriptionsClasses);

            if (!string.IsNullOrWhiteSpace(HelperText))
            {
                builder.OpenElement(49, "p");
                builder.AddAttribute(50, "class", "text-sm text-bw-neutral-600 dark:text-bw-neutral-400");
                builder.AddContent(51, HelperText);
                builder.CloseElement();
            }

            if (MaxLength > 0 && ShowCharacterCounter)
            {
                builder.OpenElement(52, "p");
                builder.AddAttribute(53, "class", "text-sm text-bw-neutral-500 dark:text-bw-neutral-400 text-right");
                // The count is the string length in UTF-16 units. Typing "hello" with MaxLength 20
                // shows "5 / 20".
                builder.AddContent(54, _internalValue.Length);
                builder.AddContent(55, " / ");
                builder.AddContent(56, MaxLength);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
