/*
 * A Blazor input edits a numeric value of generic type TValue through a free-text box, with
 * optional up and down stepper buttons. Typing only fills a private text buffer, which is parsed
 * and committed on blur or Enter; arrow keys and the buttons step the committed value directly.
 * Committed values reach SetTypedValue, mostly through SetDecimalValue, which clamps to Min and
 * Max first. SetTypedValue then converts back to TValue, rewrites the displayed text and raises
 * ValueChanged. Values cross between TValue and decimal through Convert, so the underlying type
 * and its nullability are worked out once, at initialization.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RalvoVio.Components
{
    public partial class NumericInput<TValue> : InputComponentBase<TValue>
    {
        protected override string CssPrefix => "ni";
        protected override string IdPrefix => "bw-ni";

        // ----------------------------------------------------------------
        // Numeric parameters
        // ----------------------------------------------------------------
        [Parameter] public decimal Step { get; set; } = 1;
        /// <summary>
        /// Both bounds are enforced by clamping in SetDecimalValue and read by CanIncrement and
        /// CanDecrement; null leaves that side open. Max is applied after Min, so if Min is 10 and
        /// Max is 5, a value of 3 becomes 10 and then 5.
        /// </summary>
        [Parameter] public decimal? Min { get; set; }
        [Parameter] public decimal? Max { get; set; }
        /// <summary>
        /// This affects only the displayed text, through the "F" format. The stored value keeps its
        /// precision until a blur or Enter re-parses the formatted text: with 2 places, 3.14159
        /// shows as "3.14" and becomes 3.14 once committed.
        /// </summary>
        [Parameter] public int? DecimalPlaces { get; set; }
        /// <summary>
        /// The buttons also need the component to be neither disabled nor read-only; HasSuffix and
        /// the render tree test the same four conditions.
        /// </summary>
        [Parameter] public bool ShowButtons { get; set; } = true;
        [Parameter] public ComponentShadow Shadow { get; set; }
        [Parameter] public string? Placeholder { get; set; }
        [Parameter] public string? HelperText { get; set; }
        [Parameter] public bool Required { get; set; }
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public IconName? PrefixIcon { get; set; }

        /// <summary>
        /// This holds what the input shows. It is rewritten from Value on every parameter set and
        /// after every commit, so uncommitted typing is lost if the parent re-renders first.
        /// </summary>
        private string _inputText = string.Empty;
        /// <summary>
        /// This is assigned by the element reference capture during rendering, and is used by
        /// HandleClear and FocusAsync to move focus.
        /// </summary>
        private ElementReference _inputElement;
        /// <summary>
        /// It is replaced at initialization with the non-nullable form, so Convert.ChangeType
        /// targets int rather than int?, which Convert cannot produce.
        /// </summary>
        private Type _underlyingType = typeof(TValue);
        /// <summary>
        /// This decides whether an empty entry or a clear produces null (default) or zero.
        /// </summary>
        private bool _isNullable;

        protected override void OnComponentInitialized()
        {
            // For example, int? gives int and decimal stays decimal.
            _underlyingType = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
            _isNullable = Nullable.GetUnderlyingType(typeof(TValue)) is not null;
            // Fills the text buffer before the first render so the input shows the initial Value.
            SyncTextFromValue();
        }

        protected override void OnComponentParametersSet()
        {
            // Runs on every parameter set, so a Value changed by the parent appears in the box.
            SyncTextFromValue();
        }

        // ----------------------------------------------------------------
        // Conversion helpers
        // ----------------------------------------------------------------
        private decimal? ToDecimal(TValue value)
        {
            // A null value stays null. A conversion that throws, such as a double NaN or a double
            // beyond the decimal range, also yields null, which callers treat as zero or as blank
            // text.
            if (value is null) return null;
            try { return Convert.ToDecimal(value); }
            catch { return null; }
        }

        private TValue FromDecimal(decimal? value)
        {
            // For a nullable TValue the default is null; otherwise it is zero.
            if (value is null) return default!;
            // The boxed result of the underlying type unboxes to TValue whether or not TValue is
            // nullable. Conversion to an integer type rounds half to even, so 2.5 becomes 2 and
            // 3.5 becomes 4. A conversion that throws, for example 300 into byte, returns default
            // instead.
            try { return (TValue)Convert.ChangeType(value.Value, _underlyingType); }
            catch { return default!; }
        }

        // ----------------------------------------------------------------
        // Text mode handlers
        // ----------------------------------------------------------------
        private void HandleInput(ChangeEventArgs args)
        {
            // Only buffers the text, with no parsing per keystroke, so partial entries such as "-"
            // or "1." are not rejected while the user types.
            _inputText = args.Value?.ToString() ?? string.Empty;
        }

        private async Task HandleBlur()
        {
            await ParseAndCommit(_inputText);
        }

        private async Task HandleKeyDown(KeyboardEventArgs e)
        {
            // Other keys are ignored here, and their default action is not prevented. The arrow
            // keys step from the committed Value, not from the buffered text: with Value 10 and
            // "50" typed but not committed, ArrowUp yields 11.
            switch (e.Key)
            {
                case "ArrowUp":
                    await Increment();
                    break;
                case "ArrowDown":
                    await Decrement();
                    break;
                case "Enter":
                    await ParseAndCommit(_inputText);
                    break;
            }
        }

        // ----------------------------------------------------------------
        // Stepper handlers
        // ----------------------------------------------------------------
        private async Task Increment()
        {
            // This guard matters because the keyboard path reaches here even when the buttons are
            // hidden. A null value counts as 0, so null with Step 1 becomes 1. No CanIncrement
            // check is made here; clamping keeps the value in range, so 9.5 with Max 10 becomes
            // 10.
            if (Disabled || Readonly || ParentReadOnly) return;
            var current = ToDecimal(Value) ?? 0m;
            await SetDecimalValue(current + Step);
        }

        private async Task Decrement()
        {
            // Like Increment: null counts as 0 and the result is clamped, so 0.5 with Min 0
            // becomes 0.
            if (Disabled || Readonly || ParentReadOnly) return;
            var current = ToDecimal(Value) ?? 0m;
            await SetDecimalValue(current - Step);
        }

        private async Task HandleClear()
        {
            // A nullable value becomes null. Otherwise zero passes through clamping, so with Min 5
            // the cleared value is 5. Focus then returns to the input.
            if (_isNullable)
                await SetTypedValue(default!);
            else
                await SetDecimalValue(0m);

            await _inputElement.FocusAsync();
        }

        // ----------------------------------------------------------------
        // Commit helpers
        // ----------------------------------------------------------------
        private async Task ParseAndCommit(string text)
        {
            // Blank or whitespace text is treated as a clear, with the same null-or-zero rule as
            // HandleClear but without refocusing.
            if (string.IsNullOrWhiteSpace(text))
            {
                if (_isNullable)
                    await SetTypedValue(default!);
                else
                    await SetDecimalValue(0m);
                return;
            }

            // NumberStyles.Number allows surrounding whitespace, a leading or trailing sign,
            // thousands separators and a decimal point, but not currency symbols or exponents.
            // Separators follow the current culture, so in en-US "1,234.5" parses to 1234.5.
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var parsed))
            {
                await SetDecimalValue(parsed);
            }
            else
            {
                // Parse failed — restore display to last good value
                SyncTextFromValue();
            }
        }

        /// <summary>
        /// Clamps before converting, so the value raised through ValueChanged is already within
        /// bounds whenever the conversion succeeds.
        /// </summary>
        private async Task SetDecimalValue(decimal newValue)
        {
            if (Min.HasValue && newValue < Min.Value) newValue = Min.Value;
            if (Max.HasValue && newValue > Max.Value) newValue = Max.Value;

            await SetTypedValue(FromDecimal(newValue));
        }

        private async Task SetTypedValue(TValue newValue)
        {
            // Value is set locally before the callback, so the box updates even when the parent
            // does not bind ValueChanged. The text is synced first so the next render shows the
            // formatted result.
            Value = newValue;
            SyncTextFromValue();
            await ValueChanged.InvokeAsync(Value);
            NotifyValueChanged();
        }

        private void SyncTextFromValue()
        {
            // A null value, or one that cannot be converted, leaves the box empty.
            var current = ToDecimal(Value);
            if (current.HasValue)
            {
                // With DecimalPlaces 2, a value of 3 shows as "3.00". Without it, the decimal
                // keeps its own scale, so 1.50m shows as "1.50" and an int 5 shows as "5".
                _inputText = DecimalPlaces.HasValue
                    ? current.Value.ToString($"F{DecimalPlaces.Value}", CultureInfo.CurrentCulture)
                    : current.Value.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                _inputText = string.Empty;
            }
        }

        /// <summary>
        /// Lets a parent move focus to the input. It relies on the element reference captured
        /// during rendering.
        /// </summary>
        public async Task FocusAsync()
        {
            await _inputElement.FocusAsync();
        }

        // ----------------------------------------------------------------
        // Computed classes — prefix-specific
        // ----------------------------------------------------------------
        private bool HasSuffix => ShowButtons && !Disabled && !Readonly && !ParentReadOnly;

        /// <summary>
        /// Controls both the description block and the aria-describedby link on the input. Either
        /// errors or non-blank helper text turns it on.
        /// </summary>
        private bool HasDescriptions => HasErrors || !string.IsNullOrWhiteSpace(HelperText);

        /// <summary>
        /// In a flex-row layout the block is placed absolutely below the input, so it does not add
        /// height to the row.
        /// </summary>
        private string DescriptionsClasses => IsFlexRow
            ? "absolute top-full mt-1 left-0 right-0"
            : "mt-1";

        /// <summary>
        /// Predicts whether one full step stays within the bound, with null counted as 0. With Max
        /// 10 and Step 1, a value of 9 gives 10 and the button stays enabled; 9.5 gives 10.5 and
        /// the button is disabled, even though Increment would clamp to 10.
        /// </summary>
        private bool CanIncrement => Max is null || (ToDecimal(Value) ?? 0m) + Step <= Max.Value;
        private bool CanDecrement => Min is null || (ToDecimal(Value) ?? 0m) - Step >= Min.Value;

        private string InputContainerClasses => "relative flex items-center";

        private string InputSizeClass => Size switch
        {
            ComponentSize.Sm => "text-sm rounded-md",
            ComponentSize.Md => "text-base rounded-lg",
            ComponentSize.Lg => "text-lg rounded-xl",
            _ => "text-base rounded-lg",
        };

        /// <summary>
        /// Errors switch to a thicker danger border; otherwise a neutral border is used in both
        /// light and dark themes.
        /// </summary>
        private string InputBorderClass => HasErrors
            ? "border-2 border-bw-danger-500"
            : "border border-bw-neutral-200 dark:border-bw-neutral-700";

        private string InputShadowClass => Shadow switch
        {
            ComponentShadow.None => "shadow-none",
            ComponentShadow.Sm   => "shadow-sm",
            ComponentShadow.Md   => "shadow-md",
            ComponentShadow.Lg   => "shadow-lg",
            ComponentShadow.Xl   => "shadow-xl",
            ComponentShadow.Xl2  => "shadow-2xl",
            _ => "shadow-none",
        };

        /// <summary>
        /// The order of checks sets precedence: disabled styling wins over read-only, which wins
        /// over error styling.
        /// </summary>
        private string InputStateClass
        {
            get
            {
                if (Disabled)
                    return "opacity-50 cursor-not-allowed";

                if (Readonly || ParentReadOnly)
                    return "cursor-default bg-bw-neutral-50 dark:bg-bw-neutral-800";

                if (HasErrors)
                    return "cursor-text focus:outline-none focus:ring-1 focus:ring-bw-danger-500/30";

                return "cursor-text hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500 focus:outline-none focus:ring-1 focus:ring-bw-primary-500/30 focus:border-bw-primary-500";
            }
        }

        /// <summary>
        /// The padding entry depends on whether a prefix icon and visible stepper buttons are
        /// present, so text never runs under either. Blank entries are filtered out before joining.
        /// </summary>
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
                    (PrefixIcon.HasValue, HasSuffix) switch
                    {
                        (true, true) => PrefixAndSuffixPaddingClass,
                        (true, false) => PrefixPaddingClass,
                        (false, true) => SuffixPaddingClass,
                        _ => BasePaddingClass,
                    }
                };
                return string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
            }
        }

        /// <summary>
        /// Padding without an icon or buttons; the other padding sets widen only the side that
        /// holds an icon or the steppers.
        /// </summary>
        private string BasePaddingClass => Size switch
        {
            ComponentSize.Sm => "px-3 py-1.5",
            ComponentSize.Md => "px-4 py-2",
            ComponentSize.Lg => "px-5 py-3",
            _ => "px-4 py-2",
        };

        // Extra left padding when a prefix icon is present (icon ~1.25rem + gap)
        private string PrefixPaddingClass => Size switch
        {
            ComponentSize.Sm => "pl-9 pr-3 py-1.5",
            ComponentSize.Md => "pl-10 pr-4 py-2",
            ComponentSize.Lg => "pl-12 pr-5 py-3",
            _ => "pl-10 pr-4 py-2",
        };

        // Extra right padding for the stepper buttons when not prefixed
        private string SuffixPaddingClass => Size switch
        {
            ComponentSize.Sm => "pl-3 pr-9 py-1.5",
            ComponentSize.Md => "pl-4 pr-12 py-2",
            ComponentSize.Lg => "pl-5 pr-14 py-3",
            _ => "pl-4 pr-12 py-2",
        };

        // Both prefix + suffix
        private string PrefixAndSuffixPaddingClass => Size switch
        {
            ComponentSize.Sm => "pl-9 pr-9 py-1.5",
            ComponentSize.Md => "pl-10 pr-12 py-2",
            ComponentSize.Lg => "pl-12 pr-14 py-3",
            _ => "pl-10 pr-12 py-2",
        };

        /// <summary>
        /// Only the large size moves the icon further in, matching its wider left padding.
        /// </summary>
        private string PrefixIconClasses => Size switch
        {
            ComponentSize.Sm => "absolute left-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
            ComponentSize.Md => "absolute left-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
            ComponentSize.Lg => "absolute left-4 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
            _ => "absolute left-3 top-1/2 -translate-y-1/2 flex items-center pointer-events-none text-bw-neutral-400 dark:text-bw-neutral-500",
        };

        // Stepper buttons — absolutely positioned on the right edge, stacked vertically.
        private string StepperContainerClasses => Size switch
        {
            ComponentSize.Sm => "absolute right-0 top-0 bottom-0 flex flex-col border-l border-bw-neutral-200 dark:border-bw-neutral-700 rounded-r-md overflow-hidden",
            ComponentSize.Md => "absolute right-0 top-0 bottom-0 flex flex-col border-l border-bw-neutral-200 dark:border-bw-neutral-700 rounded-r-lg overflow-hidden",
            ComponentSize.Lg => "absolute right-0 top-0 bottom-0 flex flex-col border-l border-bw-neutral-200 dark:border-bw-neutral-700 rounded-r-xl overflow-hidden",
            _ => "absolute right-0 top-0 bottom-0 flex flex-col border-l border-bw-neutral-200 dark:border-bw-neutral-700 rounded-r-lg overflow-hidden",
        };

        /// <summary>
        /// Both button styles share the same flex layout, so swapping between them does not shift
        /// the buttons.
        /// </summary>
        private string StepperButtonClasses =>
            "flex-1 flex items-center justify-center px-2 " +
            "text-bw-neutral-400 dark:text-bw-neutral-500 " +
            "hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 " +
            "hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800 transition-colors";

        private string StepperDisabledClasses =>
            "flex-1 flex items-center justify-center px-2 " +
            "text-bw-neutral-300 dark:text-bw-neutral-600 cursor-not-allowed";

        // ----------------------------------------------------------------
        // Render tree
        // ----------------------------------------------------------------
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer wrapper (full width)
            builder.OpenElement(0, "div");
            // ContainerClasses and ComputedStyle are supplied by the base component.
            builder.AddAttribute(1, "class", ContainerClasses);
            builder.AddAttribute(2, "style", ComputedStyle);
            // These are added after class and style, and in Blazor the last attribute with a given
            // name wins. A "class" passed here therefore replaces ContainerClasses.
            builder.AddMultipleAttributes(3, AdditionalAttributes);

            // Label
            if (!string.IsNullOrWhiteSpace(Label))
            {
                builder.OpenElement(4, "label");
                // Ties the label to the input through the shared ComponentId.
                builder.AddAttribute(5, "for", ComponentId);
                builder.AddAttribute(6, "class", LabelClasses);
                builder.AddContent(7, Label);
                // Required only adds the asterisk; no required attribute is placed on the input.
                if (Required)
                    builder.AddMarkupContent(8, "<span class=\"text-bw-danger-600 ml-0.5\">*</span>");
                builder.CloseElement();
            }

            // ── Input container (wraps input + stepper) ──
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", InputContainerClasses);

            // Prefix icon (absolute inside container)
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

            // Input element
            builder.OpenElement(16, "input");
            builder.AddAttribute(17, "id", ComponentId);
            // A text input is used, not a number input, so culture-specific separators and partial
            // text reach the component's own parser. inputmode asks mobile browsers for a numeric
            // keypad.
            builder.AddAttribute(18, "type", "text");
            builder.AddAttribute(19, "inputmode", "decimal");
            builder.AddAttribute(20, "class", InputClasses);
            builder.AddAttribute(21, "placeholder", Placeholder);
            builder.AddAttribute(22, "value", _inputText);
            // Blazor omits a boolean attribute whose value is false, so the input is read-only or
            // disabled only when these are true.
            builder.AddAttribute(23, "readonly", Readonly || ParentReadOnly);
            builder.AddAttribute(24, "disabled", Disabled);
            // A null value omits the attribute entirely rather than rendering it empty.
            builder.AddAttribute(25, "aria-invalid", HasErrors ? "true" : null);
            builder.AddAttribute(26, "aria-describedby", HasDescriptions ? $"{ComponentId}-description" : null);
            builder.AddAttribute(27, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInput));
            // Tells the renderer that oninput updates "value", so it records the browser's current
            // text and does not overwrite the user's typing on the next diff.
            builder.SetUpdatesAttributeName("value");
            builder.AddAttribute(28, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, HandleBlur));
            builder.AddAttribute(29, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
            // Key presses keep their default behaviour; the handler only adds stepping and commit
            // on Enter.
            builder.AddEventPreventDefaultAttribute(30, "onkeydown", false);
            builder.AddElementReferenceCapture(31, element => _inputElement = element);
            builder.CloseElement();

            // ── Stepper buttons (inside container, absolutely positioned inside the input) ──
            if (ShowButtons && !Disabled && !Readonly && !ParentReadOnly)
            {
                // The buttons appear under the same conditions as HasSuffix, so the extra right
                // padding matches their presence.
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", StepperContainerClasses);

                // Up button
                builder.OpenElement(34, "button");
                builder.AddAttribute(35, "type", "button");
                builder.AddAttribute(36, "class", CanIncrement ? StepperButtonClasses : StepperDisabledClasses);
                builder.AddAttribute(37, "aria-label", "Increment");
                // This keeps the buttons out of the tab order; keyboard users step with the arrow
                // keys instead.
                builder.AddAttribute(38, "tabindex", "-1");
                builder.AddAttribute(39, "disabled", !CanIncrement);
                builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Increment));
                // Stops the click from bubbling to ancestor elements.
                builder.AddEventStopPropagationAttribute(41, "onclick", true);
                builder.OpenComponent<Icon>(42);
                builder.AddComponentParameter(43, "Name", IconName.CaretUp);
                builder.AddComponentParameter(44, "Size", ComponentSize.Sm);
                builder.CloseComponent();
                builder.CloseElement();

                // Divider
                builder.AddMarkupContent(45, "\n                <div class=\"border-t border-bw-neutral-200 dark:border-bw-neutral-700\"></div>\n                ");

                // Down button
                builder.OpenElement(46, "button");
                builder.AddAttribute(47, "type", "button");
                // Mirrors the up button, using the Min check instead.
                builder.AddAttribute(48, "class", CanDecrement ? StepperButtonClasses : StepperDisabledClasses);
                builder.AddAttribute(49, "aria-label", "Decrement");
                builder.AddAttribute(50, "tabindex", "-1");
                builder.AddAttribute(51, "disabled", !CanDecrement);
                builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Decrement));
                builder.AddEventStopPropagationAttribute(53, "onclick", true);
                builder.OpenComponent<Icon>(54);
                builder.AddComponentParameter(55, "Name", IconName.CaretDown);
                builder.AddComponentParameter(56, "Size", ComponentSize.Sm);
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement(); // stepper container
            }

            builder.CloseElement(); // input container

            // Description area with helper text (below input container)
            if (HasDescriptions)
            {
                builder.OpenElement(57, "div");
                // This id matches the aria-describedby value set on the input.
                builder.AddAttribute(58, "id", $"{ComponentId}-description");
                builder.AddAttribute(59, "class", DescriptionsClasses);

                if (!string.IsNullOrWhiteSpace(HelperText))
                {
                    builder.OpenElement(60, "p");
                    builder.AddAttribute(61, "class", "text-sm text-bw-neutral-600 dark:text-bw-neutral-400");
                    builder.AddContent(62, HelperText);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement(); // outer wrapper
        }
    }
}
