/*
 * Renders a single HTML button whose class string is built from the chosen size, variant and
 * colour, plus the width, margin, padding and custom classes supplied by the base component.
 * Matching inline styles go into the style attribute. The class and style lists are assembled
 * lazily by iterator methods, then filtered of null or empty entries and joined with spaces on
 * each render. Clicks are forwarded to the OnClick callback, and any extra captured attributes are
 * written onto the same element.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RalvoVio.Components;

/// <summary>
/// Button in the library's palette: Solid, Outlined or Ghost in any ComponentColor.
/// </summary>
public class Button : ComponentBase
{
    /// <summary>
    /// Rendered lower-cased into the HTML type attribute, so Button becomes "button".
    /// </summary>
    [Parameter] public ButtonType Type { get; set; } = ButtonType.Button;
    /// <summary>
    /// Picks which of the three colour class sets is used. Any variant other than Outlined or Ghost
    /// gets the Solid set.
    /// </summary>
    [Parameter] public ButtonVariant Variant { get; set; } = ButtonVariant.Solid;
    [Parameter] public ComponentColor Color { get; set; } = ComponentColor.Primary;
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override string CssPrefix => "button";
    protected override string IdPrefix => "bw-button";

    // ── Computed classes ─────────────────────────────────────────────────────

    private string CssClasses =>
        string.Join(' ', AllClasses().Where(c => !string.IsNullOrEmpty(c)));

    /// <summary>
    /// Empty when every inherited style value is null or empty, in which case the style attribute
    /// is written with an empty string.
    /// </summary>
    private string ComputedStyle =>
        string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    /// <summary>
    /// CustomClass comes last; bw-button, the display, sits in the stylesheet's components layer, so
    /// a display utility there, such as Sidebar's "hidden md:inline-flex", wins over it.
    /// </summary>
    private IEnumerable<string?> AllClasses()
    {
        // The fixed part common to every button comes first. Later entries add to it rather than
        // replace it, so the size, colour and spacing classes sit alongside these.
        yield return "bw-button items-center justify-center gap-2 font-medium transition-colors cursor-pointer focus:outline-none focus-visible:ring-2 focus-visible:ring-bw-primary-500/40";
        // With the default Md size and Solid Primary, the list becomes the base classes, "px-4
        // py-2 text-base rounded-lg", then "bg-bw-primary-600 text-white hover:bg-bw-primary-700",
        // followed by any width and spacing classes.
        yield return SizeClasses;
        yield return Variant switch
        {
            ButtonVariant.Outlined => OutlinedColorClasses,
            ButtonVariant.Ghost => GhostColorClasses,
            _ => SolidColorClasses
        };
        // The width, margin and padding entries may be null or empty. CssClasses drops those, so
        // unset spacing adds nothing to the string.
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

    /// <summary>
    /// Follows the same order as the width, margin and padding part of AllClasses, so each class
    /// entry has a matching inline style position.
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
    }

    /// <summary>
    /// Size is inherited. Md and any unlisted size fall to the default branch, which also sets the
    /// rounding.
    /// </summary>
    private string SizeClasses =>
        Size switch
        {
            ComponentSize.Sm => "px-3 py-1.5 text-sm rounded-md",
            ComponentSize.Lg => "px-5 py-3 text-lg rounded-xl",
            _ => "px-4 py-2 text-base rounded-lg"
        };

    // ── Color ────────────────────────────────────────────────────────────────

    /// <summary>
    /// Any colour not listed, None included, falls back to the primary look.
    /// </summary>
    private string SolidColorClasses =>
        Color switch
        {
            ComponentColor.Secondary =>
                "bg-bw-neutral-100 text-bw-neutral-700 hover:bg-bw-neutral-200 dark:bg-bw-neutral-800 dark:text-bw-neutral-200 dark:hover:bg-bw-neutral-700",
            ComponentColor.Danger => "bg-bw-danger-600 text-white hover:bg-bw-danger-700",
            ComponentColor.Warning => "bg-bw-warning-500 text-white hover:bg-bw-warning-600",
            ComponentColor.Info => "bg-bw-info-500 text-white hover:bg-bw-info-600",
            ComponentColor.Success => "bg-bw-success-600 text-white hover:bg-bw-success-700",
            _ => "bg-bw-primary-600 text-white hover:bg-bw-primary-700"
        };

    /// <summary>
    /// Every outlined colour adds a border and a hover background, and all except Secondary add a
    /// dark-mode text and hover shade. Unlisted colours again fall back to primary.
    /// </summary>
    private string OutlinedColorClasses =>
        Color switch
        {
            ComponentColor.Secondary =>
                "border border-bw-neutral-300 text-bw-neutral-700 hover:bg-bw-neutral-50 dark:border-bw-neutral-600 dark:text-bw-neutral-300 dark:hover:bg-bw-neutral-800",
            ComponentColor.Danger =>
                "border border-bw-danger-500 text-bw-danger-600 hover:bg-bw-danger-50 dark:text-bw-danger-400 dark:hover:bg-bw-danger-950",
            ComponentColor.Warning =>
                "border border-bw-warning-500 text-bw-warning-600 hover:bg-bw-warning-50 dark:text-bw-warning-400 dark:hover:bg-bw-warning-950",
            ComponentColor.Info =>
                "border border-bw-info-500 text-bw-info-600 hover:bg-bw-info-50 dark:text-bw-info-400 dark:hover:bg-bw-info-950",
            ComponentColor.Success =>
                "border border-bw-success-600 text-bw-success-600 hover:bg-bw-success-50 dark:text-bw-success-400 dark:hover:bg-bw-success-950",
            _ => "border border-bw-primary-500 text-bw-primary-600 hover:bg-bw-primary-50 dark:text-bw-primary-400 dark:hover:bg-bw-primary-950"
        };

    /// <summary>
    /// Ghost has no background or border until hovered, so only text and hover colours differ
    /// between cases. Unlisted colours use the primary set.
    /// </summary>
    private string GhostColorClasses =>
        Color switch
        {
            ComponentColor.Secondary =>
                "text-bw-neutral-600 hover:bg-bw-neutral-100 dark:text-bw-neutral-300 dark:hover:bg-bw-neutral-800",
            ComponentColor.Danger => "text-bw-danger-600 hover:bg-bw-danger-50 dark:text-bw-danger-400 dark:hover:bg-bw-danger-950",
            ComponentColor.Warning => "text-bw-warning-600 hover:bg-bw-warning-50 dark:text-bw-warning-400 dark:hover:bg-bw-warning-950",
            ComponentColor.Info => "text-bw-info-600 hover:bg-bw-info-50 dark:text-bw-info-400 dark:hover:bg-bw-info-950",
            ComponentColor.Success => "text-bw-success-600 hover:bg-bw-success-50 dark:text-bw-success-400 dark:hover:bg-bw-success-950",
            _ => "text-bw-primary-600 hover:bg-bw-primary-50 dark:text-bw-primary-400 dark:hover:bg-bw-primary-950"
        };

    // ── Markup ───────────────────────────────────────────────────────────────

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        // ToString gives the enum member's name, and ToLowerInvariant makes the result independent
        // of the current culture.
        builder.AddAttribute(1, "type", Type.ToString().ToLowerInvariant());
        builder.AddAttribute(2, "class", CssClasses);
        builder.AddAttribute(3, "style", ComputedStyle);
        // Always attached, even when no OnClick was supplied. In that case invoking the empty
        // callback does nothing.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        // Added after type, class, style and onclick, and Blazor keeps the last value written for
        // a repeated attribute name. A caller's captured attribute with one of those names
        // therefore replaces the computed value.
        builder.AddMultipleAttributes(5, AdditionalAttributes);
        builder.AddContent(6, ChildContent);
        builder.CloseElement();
    }
}
