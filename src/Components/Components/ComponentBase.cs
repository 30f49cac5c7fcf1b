using System.Globalization;
using RalvoVio.Enums;
using Microsoft.AspNetCore.Components;

namespace RalvoVio.Components.Components;

/// <summary>
/// Abstract base class for all RalvoVio components.
/// Provides standardized Width, Margin, Padding, and Size parameters.
/// Explicit values are written to CSS custom properties (--bw-{prefix}-*) that the generated classes read.
/// </summary>
public abstract class ComponentBase : Microsoft.AspNetCore.Components.ComponentBase
{
    // ==============================================
    // Abstract Members
    // ==============================================

    /// <summary>
    /// Short CSS property prefix for this component (e.g., "btn", "input", "card").
    /// Used to generate CSS custom properties: --bw-{CssPrefix}-width, --bw-{CssPrefix}-mt, etc.
    /// </summary>
    protected abstract string CssPrefix { get; }

    /// <summary>
    /// Unique ID prefix for generating component IDs (e.g., "button", "input").
    /// </summary>
    protected abstract string IdPrefix { get; }

    // ==============================================
    // Standard Parameters - Layout
    // ==============================================

    /// <summary>Sets margin on all sides (all-round uniform margin).</summary>
    [Parameter]
    public string? Margin { get; set; }

    /// <summary>Sets margin on the top side (per-side override beats all-round).</summary>
    [Parameter]
    public string? MarginTop { get; set; }

    /// <summary>Sets margin on the right side (per-side override beats all-round).</summary>
    [Parameter]
    public string? MarginRight { get; set; }

    /// <summary>Sets margin on the bottom side (per-side override beats all-round).</summary>
    [Parameter]
    public string? MarginBottom { get; set; }

    /// <summary>Sets margin on the left side (per-side override beats all-round).</summary>
    [Parameter]
    public string? MarginLeft { get; set; }

    /// <summary>Sets padding on all sides (all-round uniform padding).</summary>
    [Parameter]
    public string? Padding { get; set; }

    /// <summary>Sets padding on the top side (per-side override beats all-round).</summary>
    [Parameter]
    public string? PaddingTop { get; set; }

    /// <summary>Sets padding on the right side (per-side override beats all-round).</summary>
    [Parameter]
    public string? PaddingRight { get; set; }

    /// <summary>Sets padding on the bottom side (per-side override beats all-round).</summary>
    [Parameter]
    public string? PaddingBottom { get; set; }

    /// <summary>Sets padding on the left side (per-side override beats all-round).</summary>
    [Parameter]
    public string? PaddingLeft { get; set; }

    // ==============================================
    // Custom Class and Additional Attributes
    // ==============================================

    /// <summary>Custom CSS class for the component.</summary>
    [Parameter]
    public string? CustomClass { get; set; }

    /// <summary>Catches unmatched HTML attributes and applies them to the root element.</summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    // ==============================================
    // Standard Parameters - Sizing
    // ==============================================

    /// <summary>Size parameter. Defaults to Md.</summary>
    [Parameter]
    public ComponentSize Size { get; set; } = ComponentSize.Md;

    /// <summary>Width accepts explicit units: Px, Rem, or Percent. Default = 100%.</summary>
    [Parameter]
    public string Width { get; set; } = "full";

    // ==============================================
    // Computed Properties - Variable Writes
    // ==============================================

    /// <summary>
    /// Computes the resolved CSS width value from the Width parameter.
    /// "full" -> "100%", "auto" -> "auto", "100" -> "25rem", "200px" -> "200px", etc.
    /// </summary>
    protected string ComputedWidth => Width switch
    {
        "full" => "100%",
        "auto" => "auto",
        _ when Width.EndsWith("px") => Width,
        _ when Width.EndsWith("rem") => Width,
        _ when Width.EndsWith("%") => Width,
        // Numeric: multiply by 0.25rem
        _ when double.TryParse(Width, NumberStyles.Float, CultureInfo.InvariantCulture, out var px) => (px * 0.25).ToString(CultureInfo.InvariantCulture) + "rem",
        // Fallback: full width
        _ => "100%"
    };

    /// <summary>
    /// Computes the Tailwind width class name for the component root element.
    /// </summary>
    protected string WidthClasses => ComputedWidth switch
    {
        "100%" => "w-full",
        "auto" => "w-auto",
        _ => $"w-[var(--bw-{CssPrefix}-width)]",
    };

    /// <summary>
    /// Computes the inline CSS style that sets the component width variable.
    /// Only set when the width is an explicit value (not auto/100%).
    /// </summary>
    protected string ComputedWidthStyle => ComputedWidth switch
    {
        "100%" or "auto" => string.Empty,
        _ => $"--bw-{CssPrefix}-width: {ComputedWidth};",
    };

    // --- Margin computed properties ---

    /// <summary>Effective margin-top: per-side value beats all-round value.</summary>
    protected string? EffectiveMarginTop => MarginTop ?? Margin;

    /// <summary>
    /// Computes the Tailwind margin-top class.
    /// "0" -> "mt-0", "auto" -> "mt-auto", token -> "mt-[var(--bw-{prefix}-mt)]".
    /// </summary>
    protected string MarginTopClasses => EffectiveMarginTop switch
    {
        null => string.Empty,
        "0" => "mt-0",
        "auto" => "mt-auto",
        _ => $"mt-[var(--bw-{CssPrefix}-mt)]",
    };

    /// <summary>Computes the inline CSS style that sets the margin-top variable.</summary>
    protected string ComputedMarginTopStyle => EffectiveMarginTop switch
    {
        null or "0" or "auto" => string.Empty,
        _ => $"--bw-{CssPrefix}-mt: {ResolveSpacing(EffectiveMarginTop)};",
    };

    /// <summary>Effective margin-right: per-side value beats all-round value.</summary>
    protected string? EffectiveMarginRight => MarginRight ?? Margin;

    /// <summary>
    /// Computes the Tailwind margin-right class.
    /// "0" -> "mr-0", "auto" -> "mr-auto", token -> "mr-[var(--bw-{prefix}-mr)]".
    /// </summary>
    protected string MarginRightClasses => EffectiveMarginRight switch
    {
        null => string.Empty,
        "0" => "mr-0",
        "auto" => "mr-auto",
        _ => $"mr-[var(--bw-{CssPrefix}-mr)]",
    };

    /// <summary>Computes the inline CSS style that sets the margin-right variable.</summary>
    protected string ComputedMarginRightStyle => EffectiveMarginRight switch
    {
        null or "0" or "auto" => string.Empty,
        _ => $"--bw-{CssPrefix}-mr: {ResolveSpacing(EffectiveMarginRight)};",
    };

    /// <summary>Effective margin-bottom: per-side value beats all-round value.</summary>
    protected string? EffectiveMarginBottom => MarginBottom ?? Margin;

    /// <summary>
    /// Computes the Tailwind margin-bottom class.
    /// "0" -> "mb-0", "auto" -> "mb-auto", token -> "mb-[var(--bw-{prefix}-mb)]".
    /// </summary>
    protected string MarginBottomClasses => EffectiveMarginBottom switch
    {
        null => string.Empty,
        "0" => "mb-0",
        "auto" => "mb-auto",
        _ => $"mb-[var(--bw-{CssPrefix}-mb)]",
    };

    /// <summary>Computes the inline CSS style that sets the margin-bottom variable.</summary>
    protected string ComputedMarginBottomStyle => EffectiveMarginBottom switch
    {
        null or "0" or "auto" => string.Empty,
        _ => $"--bw-{CssPrefix}-mb: {ResolveSpacing(EffectiveMarginBottom)};",
    };

    /// <summary>Effective margin-left: per-side value beats all-round value.</summary>
    protected string? EffectiveMarginLeft => MarginLeft ?? Margin;

    /// <summary>
    /// Computes the Tailwind margin-left class.
    /// "0" -> "ml-0", "auto" -> "ml-auto", token -> "ml-[var(--bw-{prefix}-ml)]".
    /// </summary>
    protected string MarginLeftClasses => EffectiveMarginLeft switch
    {
        null => string.Empty,
        "0" => "ml-0",
        "auto" => "ml-auto",
        _ => $"ml-[var(--bw-{CssPrefix}-ml)]",
    };

    /// <summary>Computes the inline CSS style that sets the margin-left variable.</summary>
    protected string ComputedMarginLeftStyle => EffectiveMarginLeft switch
    {
        null or "0" or "auto" => string.Empty,
        _ => $"--bw-{CssPrefix}-ml: {ResolveSpacing(EffectiveMarginLeft)};",
    };

    // --- Padding computed properties ---

    /// <summary>Effective padding-top: per-side value beats all-round value.</summary>
    protected string? EffectivePaddingTop => PaddingTop ?? Padding;

    /// <summary>
    /// Computes the Tailwind padding-top class.
    /// "0" -> "pt-0", token -> "pt-[var(--bw-{prefix}-pt)]".
    /// </summary>
    protected string PaddingTopClasses => EffectivePaddingTop switch
    {
        null => string.Empty,
        "0" => "pt-0",
        _ => $"pt-[var(--bw-{CssPrefix}-pt)]",
    };

    /// <summary>Computes the inline CSS style that sets the padding-top variable.</summary>
    protected string ComputedPaddingTopStyle => EffectivePaddingTop switch
    {
        null or "0" => string.Empty,
        _ => $"--bw-{CssPrefix}-pt: {ResolveSpacing(EffectivePaddingTop)};",
    };

    /// <summary>Effective padding-right: per-side value beats all-round value.</summary>
    protected string? EffectivePaddingRight => PaddingRight ?? Padding;

    /// <summary>
    /// Computes the Tailwind padding-right class.
    /// "0" -> "pr-0", token -> "pr-[var(--bw-{prefix}-pr)]".
    /// </summary>
    protected string PaddingRightClasses => EffectivePaddingRight switch
    {
        null => string.Empty,
        "0" => "pr-0",
        _ => $"pr-[var(--bw-{CssPrefix}-pr)]",
    };

    /// <summary>Computes the inline CSS style that sets the padding-right variable.</summary>
    protected string ComputedPaddingRightStyle => EffectivePaddingRight switch
    {
        null or "0" => string.Empty,
        _ => $"--bw-{CssPrefix}-pr: {ResolveSpacing(EffectivePaddingRight)};",
    };

    /// <summary>Effective padding-bottom: per-side value beats all-round value.</summary>
    protected string? EffectivePaddingBottom => PaddingBottom ?? Padding;

    /// <summary>
    /// Computes the Tailwind padding-bottom class.
    /// "0" -> "pb-0", token -> "pb-[var(--bw-{prefix}-pb)]".
    /// </summary>
    protected string PaddingBottomClasses => EffectivePaddingBottom switch
    {
        null => string.Empty,
        "0" => "pb-0",
        _ => $"pb-[var(--bw-{CssPrefix}-pb)]",
    };

    /// <summary>Computes the inline CSS style that sets the padding-bottom variable.</summary>
    protected string ComputedPaddingBottomStyle => EffectivePaddingBottom switch
    {
        null or "0" => string.Empty,
        _ => $"--bw-{CssPrefix}-pb: {ResolveSpacing(EffectivePaddingBottom)};",
    };

    /// <summary>Effective padding-left: per-side value beats all-round value.</summary>
    protected string? EffectivePaddingLeft => PaddingLeft ?? Padding;

    /// <summary>
    /// Computes the Tailwind padding-left class.
    /// "0" -> "pl-0", token -> "pl-[var(--bw-{prefix}-pl)]".
    /// </summary>
    protected string PaddingLeftClasses => EffectivePaddingLeft switch
    {
        null => string.Empty,
        "0" => "pl-0",
        _ => $"pl-[var(--bw-{CssPrefix}-pl)]",
    };

    /// <summary>Computes the inline CSS style that sets the padding-left variable.</summary>
    protected string ComputedPaddingLeftStyle => EffectivePaddingLeft switch
    {
        null or "0" => string.Empty,
        _ => $"--bw-{CssPrefix}-pl: {ResolveSpacing(EffectivePaddingLeft)};",
    };

    // ==============================================
    // Resolver Helpers
    // ==============================================

    /// <summary>
    /// Resolves spacing values: "0" -> "0", "4" -> "1rem" (4 * 0.25rem), "auto" -> "auto",
    /// "2rem" -> "2rem", "20px" -> "20px".
    /// </summary>
    protected static string ResolveSpacing(string value) => value switch
    {
        "0" => "0",
        "auto" => "auto",
        _ when value.EndsWith("px") => value,
        _ when value.EndsWith("rem") => value,
        _ when value.EndsWith("%") => value,
        // Numeric: multiply by 0.25rem
        _ when double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var num) => (num * 0.25).ToString(CultureInfo.InvariantCulture) + "rem",
        // Fallback: treat as 0
        _ => "0"
    };
}
