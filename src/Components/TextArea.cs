/*
 * Renders a labelled, styled textarea with optional helper text and a character counter, and keeps
 * its own copy of the text in step with the bound Value. The copy is reset from Value whenever
 * parameters arrive. Each keystroke runs HandleInput, which writes Value, reports it to the parent
 * through ValueChanged, then raises validation through NotifyValueChanged. Styling properties
 * build utility class strings from Size, Shadow, Resize and the disabled, read-only and error
 * states. BuildRenderTree emits a container, an optional label, the textarea, and an optional
 * description block whose id matches the textarea's aria-describedby.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components
{
    /// <summary>
    /// This is a styled HTML5 text area with character counter, label, helper text, and validation support.
    /// <para>
    /// You can bind directly to the text using <c>@bind-Value</c>, and all internal state changes are synced with the parent
    /// when <see cref="ValueChanged"/> is triggered. Errors are shown when using <c>EditForm</c>.
    /// </para>
    /// </summary>
    public class TextArea : InputComponentBase<string>
    {
        /// <summary>
        /// Filled by the element reference capture in BuildRenderTree, so FocusAsync can only reach
        /// the element after the first render.
        /// </summary>
        private ElementReference _textAreaElement;

        protected override string CssPrefix => "ta";
        protected override string IdPrefix => "bw-textarea";

        #region Parameters

        /// <summary>
        /// Shadow sizing of the text area.
        /// </summary>
        [Parameter] public ComponentShadow Shadow { get; set; }

        /// <summary>
        /// A placeholder shown within the text area.
        /// </summary>
        [Parameter] public string? Placeholder { get; set; }

        /// <summary>
        /// Optional helper text to be shown at the end of the <see cref="TextArea"/> input.
        /// </summary>
        [Parameter] public string? HelperText { get; set; }

        /// <summary>
        /// Maximum number of characters allowed. Leave <c>0</c> to disable character limit.
        /// </summary>
        [Parameter] public int MaxLength { get; set; }

        /// <summary>
        /// The number of visible text rows.
        /// </summary>
        [Parameter] public int Rows { get; set; } = 4;

        /// <summary>
        /// Readonly state of the <see cref="TextArea"/>.
        /// </summary>
        [Parameter] public bool Readonly { get; set; }

        /// <summary>
        /// Requiredness of the <see cref="TextArea"/>.
        /// </summary>
        [Parameter] public bool Required { get; set; }

        /// <summary>
        /// Designates how the <see cref="TextArea"/> is resizable.
        /// </summary>
        [Parameter] public TextAreaResize Resize { get; set; } = TextAreaResize.Vertical;

        /// <summary>
        /// Whether to display a character counter when <see cref="MaxLength"/> is set.
        /// </summary>
        [Parameter] public bool ShowCharacterCounter { get; set; } = true;

        #endregion

        /// <summary>
        /// Text that is rendered and counted; a null Value is stored as an empty string so the
        /// counter's Length call never sees null.
        /// </summary>
        private string _internalValue = string.Empty;

        #region Lifecycle

        protected override void OnComponentInitialized()
        {
            _internalValue = Value ?? string.Empty;
        }

        /// <summary>
        /// Runs on every parameter update, so a Value pushed down by the parent replaces whatever
        /// text is held locally.
        /// </summary>
        protected override void OnComponentParametersSet()
        {
            _internalValue = Value ?? string.Empty;
        }

        #endregion

        #region HandleInput

        /// <summary>
        /// Order matters: Value is set before ValueChanged is invoked so the parent receives the
        /// new text, and validation is raised only after the parent has it. A null event value
        /// becomes an empty string.
        /// </summary>
        private async Task HandleInput(ChangeEventArgs args)
        {
            string inputValue = args.Value?.ToString() ?? string.Empty;

            Value = inputValue;
            _internalValue = inputValue;

            // Notify parent of bind-Value change
            await ValueChanged.InvokeAsync(Value);

            // Validation trigger
            NotifyValueChanged();

            // Queues a render so the counter and error styling reflect the text just typed.
            StateHasChanged();
        }

        #endregion

        #region Styling

        /// <summary>
        /// True when errors exist, helper text is not blank, or a counter is shown. For example,
        /// MaxLength 0 with no helper text and no errors gives false, so neither the description
        /// block nor aria-describedby is rendered.
        /// </summary>
        private bool HasDescriptions => HasErrors || !string.IsNullOrWhiteSpace(HelperText) ||
            MaxLength > 0 && ShowCharacterCounter;

        /// <summary>
        /// In a flex row the descriptions are placed absolutely just below the field (top-full), so
        /// they take no room in the row; otherwise they flow underneath with a small top margin.
        /// </summary>
        private string DescriptionsClasses => !IsFlexRow ? "mt-1 flex flex-1 justify-between" :
            "absolute top-full mt-1 left-0 right-0 flex justify-between";

        private string TextAreaClasses
        {
            get
            {
                List<string> classes =
                [
                    "w-full",
                    "bg-white dark:bg-bw-neutral-900",
                    "text-bw-neutral-900 dark:text-bw-neutral-50",
                    "placeholder:text-bw-neutral-400 dark:placeholder:text-bw-neutral-500",
                    TextAreaSizeClass,
                    TextAreaBorderClass,
                    TextAreaShadowClass,
                    TextAreaStateClass,
                    TextAreaResizeClass
                ];

                // Blank entries are dropped, so an empty class part never leaves a double space in
                // the result.
                return string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
            }
        }

        /// <summary>
        /// Any size not listed falls back to the same classes as Md.
        /// </summary>
        private string TextAreaSizeClass => Size switch
        {
            ComponentSize.Sm => "text-sm px-3 py-1.5 rounded-md",
            ComponentSize.Md => "text-base px-4 py-2 rounded-lg",
            ComponentSize.Lg => "text-lg px-5 py-3 rounded-xl",
            _ => "text-base px-4 py-2 rounded-lg"
        };

        /// <summary>
        /// Error styling uses a thicker red border; this is applied independently of the state
        /// classes, so a disabled field with errors still gets the red border.
        /// </summary>
        private string TextAreaBorderClass => HasErrors
            ? "border-2 border-bw-danger-500"
            : "border border-bw-neutral-200 dark:border-bw-neutral-700";

        private string TextAreaShadowClass => Shadow switch
        {
            ComponentShadow.None => "shadow-none",
            ComponentShadow.Sm => "shadow-sm",
            ComponentShadow.Md => "shadow-md",
            ComponentShadow.Lg => "shadow-lg",
            ComponentShadow.Xl => "shadow-xl",
            ComponentShadow.Xl2 => "shadow-2xl",
            _ => "shadow-sm"
        };

        /// <summary>
        /// Checked in order: Disabled wins over read-only, which wins over error focus styling. A
        /// read-only field with errors therefore gets the read-only background rather than the red
        /// focus ring. Read-only also applies when ParentReadOnly is set.
        /// </summary>
        private string TextAreaStateClass => Disabled ? "opacity-50 cursor-not-allowed" :
            Readonly || ParentReadOnly ? "cursor-default bg-bw-neutral-50 dark:bg-bw-neutral-800" :
            HasErrors ? "cursor-text focus:outline-none focus:ring-1 focus:ring-bw-danger-500/30" :
            "cursor-text hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500 " +
            "focus:outline-none focus:ring-1 focus:ring-bw-primary-500/30 focus:border-bw-primary-500";

        /// <summary>
        /// Unknown values fall back to vertical resizing, which matches the parameter's default.
        /// </summary>
        private string TextAreaResizeClass => Resize switch
        {
            TextAreaResize.None => "resize-none",
            TextAreaResize.Vertical => "resize-y",
            TextAreaResize.Horizontal => "resize-x",
            TextAreaResize.Both => "resize",
            _ => "resize-y"
        };

        #endregion

        #region Methods

        /// <summary>
        /// Focus the <see cref="TextArea"/> element.
        /// </summary>
        public async Task FocusAsync()
        {
            // Throws if called before the element has been rendered, because the reference is
            // empty until then.
            await _textAreaElement.FocusAsync();
        }

        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ContainerClasses);
            builder.AddAttribute(2, "style", ComputedStyle);
            builder.AddMultipleAttributes(3, AdditionalAttributes);

            // Label
            if (!string.IsNullOrWhiteSpace(Label))
            {
                builder.OpenElement(4, "label");
                builder.AddAttribute(5, "for", ComponentId);
                builder.AddAttribute(6, "class", LabelClasses);
                builder.AddContent(7, Label);

                if (Required)
                {
                    builder.AddMarkupContent(8, "<span class=\"text-bw-danger-600 ml-0.5\">*</span>");
                }

                builder.CloseElement();
            }

            // TextArea control
            builder.OpenElement(9, "textarea");
            builder.AddAttribute(10, "id", ComponentId);
            builder.AddAttribute(11, "class", TextAreaClasses);
            builder.AddAttribute(12, "placeholder", Placeholder);
            builder.AddAttribute(13, "rows", Rows);
            // A MaxLength of zero or below passes null, so Blazor omits the attribute and the
            // browser enforces no limit.
            builder.AddAttribute(14, "maxlength", MaxLength > 0 ? MaxLength : null);
            builder.AddAttribute(15, "readonly", Readonly || ParentReadOnly);
            builder.AddAttribute(16, "disabled", Disabled);
            builder.AddAttribute(17, "aria-invalid", HasErrors ? "true" : null);
            // Points at the description block's id, and is only set when that block is actually
            // rendered.
            builder.AddAttribute(18, "aria-describedby", HasDescriptions ? ComponentId + "-description" : null);
            builder.AddAttribute(19, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInput));
            // Marks value as the attribute the browser itself changes. This lets Blazor compare
            // against what the user typed when diffing, in the same way @bind does.
            builder.SetUpdatesAttributeName("value");
            builder.AddAttribute(20, "value", _internalValue);
            builder.AddElementReferenceCapture(21, element => _textAreaElement = element);
            builder.CloseElement();

            // Description
            if (HasDescriptions)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "id", ComponentId + "-description");
                builder.AddAttribute(24, "class", DescriptionsClasses);

                if (!string.IsNullOrWhiteSpace(HelperText))
                {
                    builder.OpenElement(25, "p");
                    builder.AddAttribute(26, "class", "text-sm text-bw-neutral-600 dark:text-bw-neutral-400");
                    builder.AddContent(27, HelperText);
                    builder.CloseElement();
                }

                // Shows the current length against the limit, for example "12 / 200". It only
                // appears when a limit is set.
                if (MaxLength > 0 && ShowCharacterCounter)
                {
                    builder.OpenElement(28, "p");
                    builder.AddAttribute(29, "class", "text-sm text-bw-neutral-500 dark:text-bw-neutral-400 text-right");
                    // Counts UTF-16 characters of the held text, the same unit the browser's
                    // maxlength uses.
                    builder.AddContent(30, _internalValue.Length);
                    builder.AddContent(31, " / ");
                    builder.AddContent(32, MaxLength);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
