/*
 * Renders a badge as a single span whose class list and inline style are assembled from the
 * parameters on every render. AllClasses and AllStyles yield pieces in a fixed order, and
 * CssClasses and ComputedStyle drop the null or empty ones and join the rest with spaces. Variant
 * decides almost every piece: a Dot is a small coloured circle with no text, and the other
 * variants are text pills. When CustomColor is set, inline styles carry the colour and the palette
 * classes are left out, apart from the border for Outlined. Size, Width, margins, padding,
 * CustomClass and AdditionalAttributes come from the base class.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

public class Badge : ComponentBase
{
    /// <summary>
    /// Soft is the default, and any value other than Soft, Outlined or Dot falls through every
    /// variant switch to the Solid styling.
    /// </summary>
    [Parameter] public BadgeVariant Variant { get; set; } = BadgeVariant.Soft;
    [Parameter] public ComponentColor Color { get; set; }
    [Parameter] public BadgeShape Shape { get; set; }
    [Parameter] public string? Text { get; set; }
    [Parameter] public string? CustomColor { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override string CssPrefix => "bdg";
    protected override string IdPrefix => "bw-bdg";

    // ── Computed classes ─────────────────────────────────────────────────────

    private string CssClasses =>
        string.Join(' ', AllClasses().Where(c => !string.IsNullOrEmpty(c)));

    /// <summary>
    /// Dropping empty pieces keeps a badge with no spacing or custom colour from getting stray
    /// spaces, though the style attribute is still written, possibly as an empty string.
    /// </summary>
    private string ComputedStyle =>
        string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    /// <summary>
    /// Order matters only for readability of the output; every piece is a property read at render
    /// time, so parameter changes show up on the next render.
    /// </summary>
    private IEnumerable<string?> AllClasses()
    {
        yield return BaseClasses;
        yield return ShapeClasses;
        // A Dot swaps padding and text size for a fixed square, so Size Lg gives w-2.5 h-2.5
        // instead of px-2.5 py-1 text-sm.
        yield return Variant == BadgeVariant.Dot ? DotSizeClasses : SizeClasses;
        yield return ColorClasses;
        // The default w-auto would beat a Dot's own width, so a Dot takes width classes only when
        // a Width is given.
        if (Variant != BadgeVariant.Dot || Width != "auto") yield return WidthClasses;
        yield return MarginTopClasses;
        yield return MarginRightClasses;
        yield return MarginBottomClasses;
        yield return MarginLeftClasses;
        yield return PaddingTopClasses;
        yield return PaddingRightClasses;
        yield return PaddingBottomClasses;
        yield return PaddingLeftClasses;
        // CustomClass is appended after all built-in classes and only when it has content.
        if (!string.IsNullOrEmpty(CustomClass)) yield return CustomClass;
    }

    /// <summary>
    /// Only the custom colour piece is conditional here; the spacing styles are yielded even when
    /// empty and filtered out by ComputedStyle.
    /// </summary>
    private IEnumerable<string?> AllStyles()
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
        // For example, CustomColor "#e11d48" with the Soft variant adds a background mixed from
        // 15% of that colour with white, plus text in the colour itself.
        if (!string.IsNullOrEmpty(CustomColor)) yield return CustomColorStyle;
    }

    // ── Helpers ──────────────────────────────────────────────────────────────

    private bool HasCustomColor => !string.IsNullOrEmpty(CustomColor);

    // ── Base ─────────────────────────────────────────────────────────────────

    private string BaseClasses =>
        Variant == BadgeVariant.Dot
            ? "inline-block shrink-0"
            : "inline-flex items-center justify-center font-medium whitespace-nowrap shrink-0";

    // ── Shape ────────────────────────────────────────────────────────────────

    private string ShapeClasses =>
        Variant == BadgeVariant.Dot ? "rounded-full" :
        Shape switch
        {
            BadgeShape.Rounded => "rounded-md",
            _ => "rounded-full"
        };

    // ── Size ─────────────────────────────────────────────────────────────────

    private string SizeClasses =>
        Size switch
        {
            ComponentSize.Sm => "px-1.5 py-0.5 text-xs",
            ComponentSize.Md => "px-2 py-0.5 text-sm",
            ComponentSize.Lg => "px-2.5 py-1 text-sm",
            _ => "px-2 py-0.5 text-sm"
        };

    // ── Dot size ─────────────────────────────────────────────────────────────

    private string DotSizeClasses =>
        Size switch
        {
            ComponentSize.Sm => "w-1.5 h-1.5",
            ComponentSize.Md => "w-2 h-2",
            ComponentSize.Lg => "w-2.5 h-2.5",
            _ => "w-2 h-2"
        };

    // ── Color ────────────────────────────────────────────────────────────────

    private string ColorClasses =>
        HasCustomColor
            ? (Variant == BadgeVariant.Outlined ? "border" : "")
            : Variant switch
            {
                BadgeVariant.Soft => SoftColorClasses,
                BadgeVariant.Outlined => OutlinedColorClasses,
                BadgeVariant.Dot => DotColorClasses,
                _ => SolidColorClasses
            };

    /// <summary>
    /// Mirrors the palette switches: Soft tints the background, Outlined colours border and text,
    /// Dot fills the circle, and the Solid default fills the background with white text. Outlined
    /// gets its border width from the "border" class in ColorClasses.
    /// </summary>
    private string CustomColorStyle =>
        Variant switch
        {
            BadgeVariant.Soft => $"background-color:color-mix(in srgb,{CustomColor} 15%,white);color:{CustomColor};",
            BadgeVariant.Outlined => $"border-color:{CustomColor};color:{CustomColor};",
            BadgeVariant.Dot => $"background-color:{CustomColor};",
            _ => $"background-color:{CustomColor};color:white;"
        };

    /// <summary>
    /// Secondary is the only solid colour that adds a border and dark-mode classes; an unknown
    /// Color falls back to the Primary look.
    /// </summary>
    private string SolidColorClasses =>
        Color switch
        {
            ComponentColor.Primary => "bg-bw-primary-600 text-white",
            ComponentColor.Secondary =>
                "bg-bw-neutral-100 text-bw-neutral-700 border border-bw-neutral-300 dark:bg-bw-neutral-800 dark:text-bw-neutral-300 dark:border-bw-neutral-600",
            ComponentColor.Danger => "bg-bw-danger-600 text-white",
            ComponentColor.Warning => "bg-bw-warning-500 text-white",
            ComponentColor.Info => "bg-bw-info-500 text-white",
            ComponentColor.Success => "bg-bw-success-600 text-white",
            _ => "bg-bw-primary-600 text-white"
        };

    /// <summary>
    /// Each colour uses a pale 50 background with 700 text in light mode and a 950 background with
    /// 300 text in dark mode.
    /// </summary>
    private string SoftColorClasses =>
        Color switch
        {
            ComponentColor.Primary =>
                "bg-bw-primary-50 text-bw-primary-700 dark:bg-bw-primary-950 dark:text-bw-primary-300",
            ComponentColor.Secondary =>
                "bg-bw-neutral-100 text-bw-neutral-600 dark:bg-bw-neutral-800 dark:text-bw-neutral-300",
            ComponentColor.Danger =>
                "bg-bw-danger-50 text-bw-danger-700 dark:bg-bw-danger-950 dark:text-bw-danger-300",
            ComponentColor.Warning =>
                "bg-bw-warning-50 text-bw-warning-700 dark:bg-bw-warning-950 dark:text-bw-warning-300",
            ComponentColor.Info =>
                "bg-bw-info-50 text-bw-info-700 dark:bg-bw-info-950 dark:text-bw-info-300",
            ComponentColor.Success =>
                "bg-bw-success-50 text-bw-success-700 dark:bg-bw-success-950 dark:text-bw-success-300",
            _ => "bg-bw-primary-50 text-bw-primary-700 dark:bg-bw-primary-950 dark:text-bw-primary-300"
        };

    /// <summary>
    /// Every entry includes "border" so the outline appears without any extra class; Success uses a
    /// darker 600 border than the other colours' 500.
    /// </summary>
    private string OutlinedColorClasses =>
        Color switch
        {
            ComponentColor.Primary =>
                "border border-bw-primary-500 text-bw-primary-600 dark:border-bw-primary-400 dark:text-bw-primary-400",
            ComponentColor.Secondary =>
                "border border-bw-neutral-400 text-bw-neutral-600 dark:border-bw-neutral-500 dark:text-bw-neutral-300",
            ComponentColor.Danger =>
                "border border-bw-danger-500 text-bw-danger-600 dark:border-bw-danger-400 dark:text-bw-danger-400",
            ComponentColor.Warning =>
                "border border-bw-warning-500 text-bw-warning-600 dark:border-bw-warning-400 dark:text-bw-warning-400",
            ComponentColor.Info =>
                "border border-bw-info-500 text-bw-info-600 dark:border-bw-info-400 dark:text-bw-info-400",
            ComponentColor.Success =>
                "border border-bw-success-600 text-bw-success-600 dark:border-bw-success-400 dark:text-bw-success-400",
            _ => "border border-bw-primary-500 text-bw-primary-600 dark:border-bw-primary-400 dark:text-bw-primary-400"
        };

    /// <summary>
    /// Only Secondary needs a dark-mode override; the other dots keep their 500 shade in both
    /// themes.
    /// </summary>
    private string DotColorClasses =>
        Color switch
        {
            ComponentColor.Primary => "bg-bw-primary-500",
            ComponentColor.Secondary => "bg-bw-neutral-400 dark:bg-bw-neutral-500",
            ComponentColor.Danger => "bg-bw-danger-500",
            ComponentColor.Warning => "bg-bw-warning-500",
            ComponentColor.Info => "bg-bw-info-500",
            ComponentColor.Success => "bg-bw-success-500",
            _ => "bg-bw-primary-500"
        };

    // ── Markup ───────────────────────────────────────────────────────────────

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers 0 to 5 stay constant across renders so Blazor's diff can match
        // attributes and content even when some are skipped.
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", CssClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        // Extra attributes are added after class and style, so an unmatched "class" or "style"
        // passed by the caller can replace the computed one.
        builder.AddMultipleAttributes(3, AdditionalAttributes);
        // A Dot never renders Text or ChildContent, even when they are supplied.
        if (Variant != BadgeVariant.Dot)
        {
            if (!string.IsNullOrEmpty(Text)) builder.AddContent(4, Text);
            // When both are given, Text is written first and ChildContent follows inside the same
            // span.
            builder.AddContent(5, ChildContent);
        }
        builder.CloseElement();
    }
}
