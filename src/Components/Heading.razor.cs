/*
 * Renders one heading element whose tag follows Level and whose class and style attributes are
 * built from theme tokens for level and color plus the width, margin and padding values inherited
 * from the base class. AllClasses and AllStyles yield their pieces in a fixed order, and
 * CssClasses and ComputedStyle drop empty entries and join the rest with single spaces. A Level
 * outside H1 to H6 renders nothing.
 */
using System.Collections.Generic;
using System.Linq;
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

/// <summary>
///     Semantic heading component. Pick <see cref="Level" /> for browser heading order and
///     <see cref="Color" /> for RalvoVio theme tokens.
/// </summary>
public class Heading : ComponentBase
{
    /// <summary>
    /// Width starts as auto, so a heading keeps its content width unless Width is changed later.
    /// </summary>
    public Heading()
    {
        Width = "auto";
    }

    protected override string CssPrefix => "hdg";
    protected override string IdPrefix => "bw-hdg";

    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public HeadingLevel Level { get; set; } = HeadingLevel.H2;
    [Parameter] public ComponentColor Color { get; set; } = ComponentColor.None;

    /// <summary>
    /// Empty pieces are filtered out so unset spacing options leave no extra spaces; with only
    /// level and color set at H1 and None, the result is the H1 classes followed by the neutral
    /// text classes.
    /// </summary>
    private string CssClasses => string.Join(' ', AllClasses().Where(c => !string.IsNullOrEmpty(c)));

    /// <summary>
    /// The style pieces are joined with a space, not a semicolon.
    /// </summary>
    private string ComputedStyle => string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    private IEnumerable<string> AllClasses()
    {
        yield return LevelClasses;
        yield return ColorClasses;
        yield return WidthClasses;
        yield return MarginTopClasses;
        yield return MarginRightClasses;
        yield return MarginBottomClasses;
        yield return MarginLeftClasses;
        yield return PaddingTopClasses;
        yield return PaddingRightClasses;
        yield return PaddingBottomClasses;
        yield return PaddingLeftClasses;
        // CustomClass comes last, after every theme class.
        if (!string.IsNullOrEmpty(CustomClass)) yield return CustomClass;
    }

    private IEnumerable<string> AllStyles()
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
    /// The fallback matches H2 styling, but ElementName returns null for the same values, so it
    /// never reaches the markup.
    /// </summary>
    private string LevelClasses => Level switch
    {
        HeadingLevel.H1 => "text-4xl font-bold leading-tight",
        HeadingLevel.H2 => "text-3xl font-bold leading-tight",
        HeadingLevel.H3 => "text-2xl font-semibold leading-snug",
        HeadingLevel.H4 => "text-xl font-semibold leading-snug",
        HeadingLevel.H5 => "text-lg font-medium leading-normal",
        HeadingLevel.H6 => "text-base font-medium leading-normal",
        _ => "text-3xl font-bold leading-tight"
    };

    private string ColorClasses => Color switch
    {
        ComponentColor.None => "text-bw-neutral-900 dark:text-bw-neutral-50",
        ComponentColor.Primary => "text-bw-primary-600 dark:text-bw-primary-400",
        ComponentColor.Secondary => "text-bw-neutral-600 dark:text-bw-neutral-400",
        ComponentColor.Danger => "text-bw-danger-600 dark:text-bw-danger-400",
        ComponentColor.Warning => "text-bw-warning-600 dark:text-bw-warning-400",
        ComponentColor.Info => "text-bw-info-600 dark:text-bw-info-400",
        ComponentColor.Success => "text-bw-success-600 dark:text-bw-success-400",
        _ => "text-bw-neutral-900 dark:text-bw-neutral-50"
    };

    /// <summary>
    /// An undefined enum value, such as a cast integer, maps to null here.
    /// </summary>
    private string? ElementName => Level switch
    {
        HeadingLevel.H1 => "h1",
        HeadingLevel.H2 => "h2",
        HeadingLevel.H3 => "h3",
        HeadingLevel.H4 => "h4",
        HeadingLevel.H5 => "h5",
        HeadingLevel.H6 => "h6",
        _ => null
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var elementName = ElementName;
        // Returning before OpenElement also skips ChildContent, so the children are hidden too.
        if (elementName is null) return;

        builder.OpenElement(0, elementName);
        builder.AddAttribute(1, "class", CssClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        // These attributes come after class and style, so a class or style key in
        // AdditionalAttributes replaces the computed value.
        builder.AddMultipleAttributes(3, AdditionalAttributes);
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}
