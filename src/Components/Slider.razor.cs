/*
 * Renders a styled range input bound to a numeric TValue, with optional label, current-value text
 * and min/max captions. All arithmetic happens in decimal. ToDecimal turns the bound value into
 * the shown and posted number, which falls back to Min when the value is absent or unconvertible.
 * HandleInput parses each oninput string, clamps it to Min..Max and converts it back through
 * FromDecimal, which relies on the underlying type resolved in OnComponentInitialized. The fill
 * percentage derived from Value, Min and Max is written as CSS variables on the input's style.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;

namespace RalvoVio.Components
{
    /// <summary>
    /// Range slider input. Displays a styled <c>&lt;input type="range"&gt;</c> with
    /// optional label, current value, and min/max labels.
    /// Uses <c>InputComponentBase&lt;TValue&gt;</c>.
    /// The track fill colour is driven by a CSS variable.
    /// </summary>
    /// <typeparam name="TValue">The bound value type (e.g. decimal, double, int).</typeparam>
    public class Slider<TValue> : InputComponentBase<TValue>
    {
        protected override string CssPrefix => "sl";
        protected override string IdPrefix  => "bw-sl";

        // Stored once in OnComponentInitialized so conversion helpers don't re-Invoke reflection.
        private Type _underlyingType = typeof(TValue);
        private bool _isNullable;

        /// <summary>
        /// Unwraps Nullable&lt;T&gt;, so for int? the conversion target becomes int, since
        /// Convert.ChangeType cannot target a Nullable type directly.
        /// </summary>
        protected override void OnComponentInitialized()
        {
            _underlyingType = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
            _isNullable     = Nullable.GetUnderlyingType(typeof(TValue)) is not null;
        }

        // ── Conversion helpers ────────────────────────────────────────────────

        private decimal? ToDecimal(TValue value)
        {
            if (value is null) return null;
            // A value Convert.ToDecimal rejects maps to null instead of throwing during render.
            // For example, double.NaN gives null, and CurrentDecimal then shows Min.
            try { return Convert.ToDecimal(value); } catch { return null; }
        }

        private TValue FromDecimal(decimal? value)
        {
            if (value is null) return default!;
            // Conversion to an integral type rounds to nearest with ties to even, so with TValue
            // int a value of 2.5 becomes 2. A failed conversion yields default, which is 0 for int
            // and null for int?.
            try { return (TValue)Convert.ChangeType(value.Value, _underlyingType); } catch { return default!; }
        }

        private async Task HandleInput(ChangeEventArgs args)
        {
            // Browsers report range values with a dot separator whatever the locale, hence
            // invariant parsing. A missing or unparseable value returns early and leaves Value
            // untouched.
            if (!decimal.TryParse(args.Value?.ToString() ?? string.Empty,
                NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsed))
                return;

            // Keeps out-of-range input inside the bounds: 150 with Max 100 becomes 100. Math.Clamp
            // throws if Min is greater than Max.
            decimal clamped = Math.Clamp(parsed, Min, Max);
            // Value is updated before ValueChanged is raised, so the component already holds the
            // new number when the parent's handler runs. NotifyValueChanged follows once the
            // parent has been told.
            Value = FromDecimal(clamped);
            await ValueChanged.InvokeAsync(Value);
            NotifyValueChanged();
        }

        // ── Fill percentage ──────────────────────────────────────────────────

        private decimal CurrentDecimal => ToDecimal(Value) ?? Min;

        /// <summary>
        /// Position of the value within Min..Max on a 0–100 scale: Min 0, Max 200 and value 50 give
        /// 50 / 200 * 100 = 25. A zero range returns 0 instead of dividing by zero. Clamping pins
        /// outside values, so Min 10, Max 20 and value 5 give -50, reported as 0.
        /// </summary>
        private decimal FillPercentage
        {
            get
            {
                decimal range = Max - Min;
                if (range == 0) return 0m;
                return Math.Clamp((CurrentDecimal - Min) / range * 100, 0m, 100m);
            }
        }

        // ── Formatted display values ──────────────────────────────────────────

        private string FormattedValue =>
            DecimalPlaces.HasValue
                ? CurrentDecimal.ToString($"F{DecimalPlaces.Value}", CultureInfo.CurrentCulture)
                : CurrentDecimal.ToString(CultureInfo.CurrentCulture);

        /// <summary>
        /// Captions use the current culture, plus fixed-point format when DecimalPlaces is set, so
        /// DecimalPlaces 2 shows a Min of 0 as 0.00 in an English culture.
        /// </summary>
        private string FormattedMin =>
            DecimalPlaces.HasValue
                ? Min.ToString($"F{DecimalPlaces.Value}", CultureInfo.CurrentCulture)
                : Min.ToString(CultureInfo.CurrentCulture);

        private string FormattedMax =>
            DecimalPlaces.HasValue
                ? Max.ToString($"F{DecimalPlaces.Value}", CultureInfo.CurrentCulture)
                : Max.ToString(CultureInfo.CurrentCulture);

        // ── Parameters ────────────────────────────────────────────────────────

        [Parameter] public decimal Min  { get; set; }
        [Parameter] public decimal Max  { get; set; } = 100;
        [Parameter] public decimal Step { get; set; } = 1;

        [Parameter] public ComponentColor Color { get; set; }
        [Parameter] public bool ShowValue        { get; set; }
        [Parameter] public bool ShowMinMax       { get; set; }

        /// <summary>
        /// Number of decimal places used when formatting the current value and the min/max labels.
        /// When null the value is rendered with <c>ToString()</c> and no fixed precision.
        /// </summary>
        [Parameter] public int? DecimalPlaces { get; set; }

        // ── Computed CSS ──────────────────────────────────────────────────────

        private string ValueTextClasses => Size switch
        {
            ComponentSize.Sm => "text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
            ComponentSize.Md => "text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
            ComponentSize.Lg => "text-lg font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
            _                => "text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
        };

        private string MinMaxClasses =>
            "text-xs text-bw-neutral-400 dark:text-bw-neutral-500";

        private string SliderSizeClass => Size switch
        {
            ComponentSize.Sm => "bw-slider bw-slider-sm",
            ComponentSize.Md => "bw-slider bw-slider-md",
            ComponentSize.Lg => "bw-slider bw-slider-lg",
            _                => "bw-slider bw-slider-md",
        };

        private string SliderStateClass =>
            Disabled ? "opacity-50 cursor-not-allowed" : "cursor-pointer";

        private string SliderClasses =>
            SliderSizeClass + " " + SliderStateClass;

        private string SliderStyle
        {
            get
            {
                // Invariant formatting keeps a dot in the percentage, such as 25.5%, which CSS can
                // parse, where a comma-decimal culture would produce an invalid value.
                string pct = FillPercentage.ToString(CultureInfo.InvariantCulture);
                return $"--bw-slider-fill: {pct}%; --bw-slider-fill-color: {FillColorVar};";
            }
        }

        /// <summary>
        /// None and any unlisted colour fall back to the primary fill.
        /// </summary>
        private string FillColorVar => Color switch
        {
            ComponentColor.Primary    => "var(--color-bw-primary-500)",
            ComponentColor.Secondary  => "var(--color-bw-neutral-500)",
            ComponentColor.Danger     => "var(--color-bw-danger-500)",
            ComponentColor.Warning    => "var(--color-bw-warning-500)",
            ComponentColor.Info       => "var(--color-bw-info-500)",
            ComponentColor.Success    => "var(--color-bw-success-500)",
            _                         => "var(--color-bw-primary-500)",
        };

        // ── Rendering ─────────────────────────────────────────────────────────

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ContainerClasses);
            builder.AddAttribute(2, "style", ComputedStyle);
            // Unmatched attributes land on the wrapper div, not on the input element.
            builder.AddMultipleAttributes(3, AdditionalAttributes);

            // The header row is emitted only when there is a label or a value to show, so leaving
            // both off adds no empty row.
            if (!string.IsNullOrWhiteSpace(Label) || ShowValue)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "flex items-center justify-between");
                if (!string.IsNullOrWhiteSpace(Label))
                {
                    builder.OpenElement(6, "label");
                    // Points at the same ComponentId used as the input's id, tying the label to
                    // the slider.
                    builder.AddAttribute(7, "for", ComponentId);
                    builder.AddAttribute(8, "class", LabelClasses);
                    builder.AddContent(9, Label);
                    builder.CloseElement();
                }
                if (ShowValue)
                {
                    builder.OpenElement(10, "span");
                    builder.AddAttribute(11, "class", ValueTextClasses);
                    builder.AddContent(12, FormattedValue);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.OpenElement(13, "input");
            builder.AddAttribute(14, "id", ComponentId);
            builder.AddAttribute(15, "type", "range");
            builder.AddAttribute(16, "class", SliderClasses);
            builder.AddAttribute(17, "style", SliderStyle);
            // HTML number attributes expect a dot decimal separator, hence the invariant culture
            // here, unlike the culture-formatted captions. The value attribute uses
            // CurrentDecimal, so an absent Value places the thumb at Min.
            builder.AddAttribute(18, "min", Min.ToString(CultureInfo.InvariantCulture));
            builder.AddAttribute(19, "max", Max.ToString(CultureInfo.InvariantCulture));
            builder.AddAttribute(20, "step", Step.ToString(CultureInfo.InvariantCulture));
            builder.AddAttribute(21, "value", CurrentDecimal.ToString(CultureInfo.InvariantCulture));
            builder.AddAttribute(22, "disabled", Disabled);
            // oninput fires repeatedly while dragging, so every movement runs HandleInput and
            // updates the binding, not only the final release.
            builder.AddAttribute(23, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInput));
            builder.CloseElement();

            if (ShowMinMax)
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "flex items-center justify-between mt-1");
                builder.OpenElement(26, "span");
                builder.AddAttribute(27, "class", MinMaxClasses);
                builder.AddContent(28, FormattedMin);
                builder.CloseElement();
                builder.AddMarkupContent(29, "\n            ");
                builder.OpenElement(30, "span");
                builder.AddAttribute(31, "class", MinMaxClasses);
                builder.AddContent(32, FormattedMax);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
