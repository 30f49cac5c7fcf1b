using System.Globalization;
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;

namespace RalvoVio.Components;

/// <summary>
/// Abstract base class for all RalvoVio components.
/// Provides <see cref="Size"/>, <see cref="Width"/>, Tailwind margin and padding parameters, and unmatched attribute capture.
/// Derived classes must supply a <see cref="CssPrefix"/> value that controls the CSS custom
/// property names injected into inline style attributes (e.g., <c>--bw-button-width</c>).
/// </summary>
/// <remarks>
/// <para>
/// <b>Size</b> defaults to <see cref="ComponentSize.Md"/> when not set by the consumer.
/// </para>
/// <para>
/// <b>Width</b> defaults to <c>"auto"</c> and is <c>public</c> so all derived components
/// automatically expose it as a parameter. Numeric values are converted to rem units at
/// runtime. Named keywords (<c>full</c>, <c>auto</c>) and explicit unit strings (<c>px</c>,
/// <c>rem</c>, <c>%</c>) are resolved without conversion.
/// </para>
/// </remarks>
public abstract class ComponentBase : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// The short prefix used for CSS custom property names in inline style attributes,
    /// e.g., <c>"button"</c> produces <c>--bw-button-width</c>.
    /// Prevents collision between a parent's CSS variable and a child's.
    /// </summary>
    protected abstract string CssPrefix { get; }

    /// <summary>
    /// The DOM element ID prefix used for generated element IDs.
    /// </summary>
    protected abstract string IdPrefix { get; }

    #region Component Parameters

    /// <summary>
    /// The size variant of the component.
    /// Defaults to <see cref="ComponentSize.Md"/> if not explicitly set.
    /// </summary>
    [Parameter]
    public ComponentSize Size { get; set; } = ComponentSize.Md;

    /// <summary>
    /// The width of the component.
    /// Accepts proper CSS width values (px, rem, %) and ease-of-use keywords (full, auto).
    /// Numeric values without a unit (e.g. <c>"12"</c>) are converted to rem units (×0.25 = rem),
    /// so <c>Width="12"</c> produces <c>3rem</c>.
    /// Defaults to <c>"auto"</c>, which allows the component to size itself naturally based on its content and padding.
    /// </summary>
    /// <remarks>
    /// At runtime the value is injected as a CSS custom property (e.g., <c>--bw-button-width</c>)
    /// and consumed by the element's <c>w-[var(--bw-button-width)]</c> Tailwind class, keeping
    /// <c>@source inline()</c> lines fully static at compile time.
    /// </remarks>
    [Parameter] public string Width { get; set; } = "auto";

    /// <summary>
    /// The Tailwind CSS margin size. Negative values can be applied directly with a minus sign (e.g., "-2").<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem"), and negative values are supported (e.g., "-2" -> "-0.5rem").
    /// </summary>
    [Parameter] public string? Margin { get; set; }

    /// <summary>
    /// The Tailwind CSS margin top size. Negative values can be applied directly with a minus sign (e.g., "-2").<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem"), and negative values are supported (e.g., "-2" -> "-0.5rem").
    /// </summary>
    [Parameter] public string? MarginTop { get; set; }

    /// <summary>
    /// The Tailwind CSS margin right size. Negative values can be applied directly with a minus sign (e.g., "-2").<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem"), and negative values are supported (e.g., "-2" -> "-0.5rem").
    /// </summary>
    [Parameter] public string? MarginRight { get; set; }

    /// <summary>
    /// The Tailwind CSS margin bottom size. Negative values can be applied directly with a minus sign (e.g., "-2").<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem"), and negative values are supported (e.g., "-2" -> "-0.5rem").
    /// </summary>
    [Parameter] public string? MarginBottom { get; set; }

    /// <summary>
    /// The Tailwind CSS margin left size. Negative values can be applied directly with a minus sign (e.g., "-2").<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem"), and negative values are supported (e.g., "-2" -> "-0.5rem").
    /// </summary>
    [Parameter] public string? MarginLeft { get; set; }

    /// <summary>
    /// The Tailwind CSS padding size.<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem").
    /// </summary>
    [Parameter] public string? Padding { get; set; }

    /// <summary>
    /// The Tailwind CSS padding top size.<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem").
    /// </summary>
    [Parameter] public string? PaddingTop { get; set; }

    /// <summary>
    /// The Tailwind CSS padding right size.<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem").
    /// </summary>
    [Parameter] public string? PaddingRight { get; set; }

    /// <summary>
    /// The Tailwind CSS padding bottom size.<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem").
    /// </summary>
    [Parameter] public string? PaddingBottom { get; set; }

    /// <summary>
    /// The Tailwind CSS padding left size.<br />
    /// Accepts pixels, rem, %, or Tailwind numbers and keywords.<br />
    /// Note: Tailwind numbers are converted to rem by multiplying the value by 0.25 (e.g., "2" -> "0.5rem").
    /// </summary>
    [Parameter] public string? PaddingLeft { get; set; }

    /// <summary>
    /// Additional custom CSS classes to apply to the component. These will be added after the component's computed classes.
    /// </summary>
    [Parameter] public string? CustomClass { get; set; }

    /// <summary>
    /// Captures any HTML attributes (e.g., <c>id</c>, <c>data-*</c>, <c>aria-*</c>)
    /// that are not matched by declared component parameters so they can be splatted
    /// onto the root element.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    #endregion

    #region Computed Properties

    /// <summary>
    /// Computed width value with explicit CSS unit suffix.
    /// <c>full</c> and <c>auto</c> are mapped to <c>100%</c> and <c>auto</c> respectively.
    /// Numeric values without a unit are converted from Tailwind scale to rem (×0.25).
    /// Unrecognised values fall back to <c>100%</c>.
    /// </summary>
    protected string ComputedWidth =>
        Width switch
        {
            "full" => "100%",
            "auto" => "auto",
            var w when w.EndsWith("px") => w,
            var w when w.EndsWith("rem") => w,
            var w when w.EndsWith("%") => w,
            var w when double.TryParse(w, CultureInfo.InvariantCulture, out var n) => (n * 0.25).ToString(CultureInfo.InvariantCulture) + "rem",
            _ => "100%"
        };

    /// <summary>
    /// Width Tailwind classes. Static semantic keywords (<c>w-full</c>, <c>w-auto</c>) are
    /// applied directly; all other values delegate sizing to the component's CSS variable.
    /// </summary>
    protected string WidthClasses =>
        ComputedWidth switch
        {
            "100%" => "w-full",
            "auto" => "w-auto",
            _ => $"w-[var(--bw-{CssPrefix}-width)]"
        };

    /// <summary>
    /// Inline CSS style string that injects the resolved width as a custom property,
    /// e.g. <c>--bw-[prefix]-width: 3rem;</c>.
    /// Returns an empty string when <c>w-full</c> or <c>w-auto</c> is in effect (no property needed).
    /// </summary>
    protected string ComputedWidthStyle =>
        ComputedWidth is "100%" or "auto"
            ? string.Empty
            : $"--bw-{CssPrefix}-width: {ComputedWidth};";

    // ── Margin ───────────────────────────────────────────────────────────────

    /// <summary>
    /// Effective margin-top value — <see cref="MarginTop"/> takes precedence over <see cref="Margin"/>.
    /// </summary>
    protected string? EffectiveMarginTop => this.MarginTop ?? this.Margin;

    /// <summary>
    /// Margin-top Tailwind classes. Static keywords (<c>mt-0</c>, <c>mt-auto</c>) are applied
    /// directly; all other values delegate to the component's CSS variable.
    /// </summary>
    protected string MarginTopClasses =>
        EffectiveMarginTop switch
        {
            null            => string.Empty,
            "0"             => "mt-0",
            "auto"          => "mt-auto",
            _               => $"mt-[var(--bw-{CssPrefix}-mt)]"
        };

    /// <summary>
    /// Inline CSS style for margin-top. Returns empty for <c>0</c> and <c>auto</c>.
    /// Negative or plain numeric values are converted to rem (×0.25).
    /// </summary>
    protected string ComputedMarginTopStyle =>
        EffectiveMarginTop is null or "0" or "auto"
            ? string.Empty
            : $"--bw-{CssPrefix}-mt: {ResolveSpacing(EffectiveMarginTop)};";

    /// <summary>
    /// Effective margin-right value — <see cref="MarginRight"/> takes precedence over <see cref="Margin"/>.
    /// </summary>
    protected string? EffectiveMarginRight => this.MarginRight ?? this.Margin;

    /// <summary>
    /// Margin-right Tailwind classes. Static keywords are applied directly.
    /// </summary>
    protected string MarginRightClasses =>
        EffectiveMarginRight switch
        {
            null    => string.Empty,
            "0"     => "mr-0",
            "auto"  => "mr-auto",
            _       => $"mr-[var(--bw-{CssPrefix}-mr)]"
        };

    /// <summary>Inline CSS style for margin-right.</summary>
    protected string ComputedMarginRightStyle =>
        EffectiveMarginRight is null or "0" or "auto"
            ? string.Empty
            : $"--bw-{CssPrefix}-mr: {ResolveSpacing(EffectiveMarginRight)};";

    /// <summary>
    /// Effective margin-bottom value — <see cref="MarginBottom"/> takes precedence over <see cref="Margin"/>.
    /// </summary>
    protected string? EffectiveMarginBottom => this.MarginBottom ?? this.Margin;

    /// <summary>
    /// Margin-bottom Tailwind classes. Static keywords are applied directly.
    /// </summary>
    protected string MarginBottomClasses =>
        EffectiveMarginBottom switch
        {
            null    => string.Empty,
            "0"     => "mb-0",
            "auto"  => "mb-auto",
            _       => $"mb-[var(--bw-{CssPrefix}-mb)]"
        };

    /// <summary>Inline CSS style for margin-bottom.</summary>
    protected string ComputedMarginBottomStyle =>
        EffectiveMarginBottom is null or "0" or "auto"
            ? string.Empty
            : $"--bw-{CssPrefix}-mb: {ResolveSpacing(EffectiveMarginBottom)};";

    /// <summary>
    /// Effective margin-left value — <see cref="MarginLeft"/> takes precedence over <see cref="Margin"/>.
    /// </summary>
    protected string? EffectiveMarginLeft => this.MarginLeft ?? this.Margin;

    /// <summary>
    /// Margin-left Tailwind classes. Static keywords are applied directly.
    /// </summary>
    protected string MarginLeftClasses =>
        EffectiveMarginLeft switch
        {
            null    => string.Empty,
            "0"     => "ml-0",
            "auto"  => "ml-auto",
            _       => $"ml-[var(--bw-{CssPrefix}-ml)]"
        };

    /// <summary>Inline CSS style for margin-left.</summary>
    protected string ComputedMarginLeftStyle =>
        EffectiveMarginLeft is null or "0" or "auto"
            ? string.Empty
            : $"--bw-{CssPrefix}-ml: {ResolveSpacing(EffectiveMarginLeft)};";

    // ── Padding ──────────────────────────────────────────────────────────────

    /// <summary>
    /// Effective padding-top — <see cref="PaddingTop"/> takes precedence over <see cref="Padding"/>.
    /// </summary>
    protected string? EffectivePaddingTop => this.PaddingTop ?? this.Padding;

    /// <summary>
    /// Padding-top Tailwind classes. Non-zero values are injected via <c>pt-[var(--bw-[prefix]-pt)]</c>.
    /// Returns empty when no padding is configured (no override applied).
    /// </summary>
    protected string PaddingTopClasses =>
        EffectivePaddingTop switch
        {
            null  => string.Empty,
            "0"   => "pt-0",
            _     => $"pt-[var(--bw-{CssPrefix}-pt)]"
        };

    /// <summary>
    /// Inline CSS style for padding-top. Converts plain numbers to rem (×0.25);
    /// passes px/rem/% values through unchanged.
    /// </summary>
    protected string ComputedPaddingTopStyle =>
        EffectivePaddingTop is null or "0"
            ? string.Empty
            : $"--bw-{CssPrefix}-pt: {ResolveSpacing(EffectivePaddingTop)};";

    /// <summary>
    /// Effective padding-right — <see cref="PaddingRight"/> takes precedence over <see cref="Padding"/>.
    /// </summary>
    protected string? EffectivePaddingRight => this.PaddingRight ?? this.Padding;

    /// <summary>Padding-right Tailwind classes. <c>0</c> → <c>pr-0</c>; otherwise CSS variable.</summary>
    protected string PaddingRightClasses =>
        EffectivePaddingRight switch
        {
            null  => string.Empty,
            "0"   => "pr-0",
            _     => $"pr-[var(--bw-{CssPrefix}-pr)]"
        };

    /// <summary>Inline CSS style for padding-right.</summary>
    protected string ComputedPaddingRightStyle =>
        EffectivePaddingRight is null or "0"
            ? string.Empty
            : $"--bw-{CssPrefix}-pr: {ResolveSpacing(EffectivePaddingRight)};";

    /// <summary>
    /// Effective padding-bottom — <see cref="PaddingBottom"/> takes precedence over <see cref="Padding"/>.
    /// </summary>
    protected string? EffectivePaddingBottom => this.PaddingBottom ?? this.Padding;

    /// <summary>Padding-bottom Tailwind classes. <c>0</c> → <c>pb-0</c>; otherwise CSS variable.</summary>
    protected string PaddingBottomClasses =>
        EffectivePaddingBottom switch
        {
            null  => string.Empty,
            "0"   => "pb-0",
            _     => $"pb-[var(--bw-{CssPrefix}-pb)]"
        };

    /// <summary>Inline CSS style for padding-bottom.</summary>
    protected string ComputedPaddingBottomStyle =>
        EffectivePaddingBottom is null or "0"
            ? string.Empty
            : $"--bw-{CssPrefix}-pb: {ResolveSpacing(EffectivePaddingBottom)};";

    /// <summary>
    /// Effective padding-left — <see cref="PaddingLeft"/> takes precedence over <see cref="Padding"/>.
    /// </summary>
    protected string? EffectivePaddingLeft => this.PaddingLeft ?? this.Padding;

    /// <summary>Padding-left Tailwind classes. <c>0</c> → <c>pl-0</c>; otherwise CSS variable.</summary>
    protected string PaddingLeftClasses =>
        EffectivePaddingLeft switch
        {
            null  => string.Empty,
            "0"   => "pl-0",
            _     => $"pl-[var(--bw-{CssPrefix}-pl)]"
        };

    /// <summary>Inline CSS style for padding-left.</summary>
    protected string ComputedPaddingLeftStyle =>
        EffectivePaddingLeft is null or "0"
            ? string.Empty
            : $"--bw-{CssPrefix}-pl: {ResolveSpacing(EffectivePaddingLeft)};";

    /// <summary>
    /// Converts a spacing value to an explicit CSS unit string:
    /// <c>px</c>/<c>rem</c>/<c>%</c> pass through unchanged;
    /// bare numerics are multiplied by 0.25 (Tailwind scale → rem);
    /// <c>0</c> and <c>auto</c> are returned unchanged; anything else becomes <c>0</c>.
    /// </summary>
    internal static string ResolveSpacing(string value) =>
        value switch
        {
            "0"    => "0",
            "auto" => "auto",
            var v when v.EndsWith("px")  => v,
            var v when v.EndsWith("rem") => v,
            var v when v.EndsWith("%")   => v,
            var v when double.TryParse(v, CultureInfo.InvariantCulture, out var n) => (n * 0.25).ToString(CultureInfo.InvariantCulture) + "rem",
            _ => "0"
        };

    #endregion
}
