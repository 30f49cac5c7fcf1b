/*
 * Renders a header bar with three flex sections for start, center and end content, spaced apart by
 * justify-between. The class and style strings are built from a size-based height and default
 * horizontal padding, an optional bottom border, a shadow level, and the inherited width, margin,
 * padding and custom class values. Padding comes either from the size-based default or from the
 * caller's explicit sides, never from both.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using RalvoVio.Components.Enums;

namespace RalvoVio.Components;

public class Navbar : ComponentBase
{
    protected override string CssPrefix => "nb";
    protected override string IdPrefix => "bw-nb";

    [Parameter]
    public RenderFragment? StartContent { get; set; }

    [Parameter]
    public RenderFragment? CenterContent { get; set; }

    [Parameter]
    public RenderFragment? EndContent { get; set; }

    /// <summary>
    /// Defaults to true, so the bottom border shows unless a caller turns it off.
    /// </summary>
    [Parameter]
    public bool Bordered { get; set; } = true;

    [Parameter]
    public ComponentShadow Shadow { get; set; }

    private string NavbarClasses =>
        string.Join(' ', AllNavbarClasses().Where(c => !string.IsNullOrEmpty(c)));

    private string ComputedStyle =>
        string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    private IEnumerable<string> AllNavbarClasses()
    {
        yield return "flex items-center justify-between";
        yield return HeightClass;
        yield return "bg-white dark:bg-bw-neutral-900";
        yield return BorderClasses;
        yield return ShadowClass;
        yield return PaddingClass;
        yield return WidthClasses;
        // Only apply padding classes if not using default padding class
        if (HasExplicitPadding)
        {
            yield return PaddingTopClasses;
            yield return PaddingRightClasses;
            yield return PaddingBottomClasses;
            yield return PaddingLeftClasses;
        }
        yield return MarginTopClasses;
        yield return MarginRightClasses;
        yield return MarginBottomClasses;
        yield return MarginLeftClasses;
        if (!string.IsNullOrEmpty(CustomClass))
        {
            yield return CustomClass;
        }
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

    private string BorderClasses => Bordered
        ? "border-b border-bw-neutral-200 dark:border-bw-neutral-700"
        : string.Empty;

    /// <summary>
    /// None and any unlisted value both give "shadow-none".
    /// </summary>
    private string ShadowClass => Shadow switch
    {
        ComponentShadow.None => "shadow-none",
        ComponentShadow.Sm => "shadow-sm",
        ComponentShadow.Md => "shadow-md",
        ComponentShadow.Lg => "shadow-lg",
        ComponentShadow.Xl => "shadow-xl",
        ComponentShadow.Xl2 => "shadow-2xl",
        _ => "shadow-none"
    };

    /// <summary>
    /// True as soon as any one side has an effective value; for example, setting only the top still
    /// drops the size-based px class, so horizontal padding then comes only from the explicit
    /// sides.
    /// </summary>
    private bool HasExplicitPadding =>
        EffectivePaddingTop != null || EffectivePaddingRight != null ||
        EffectivePaddingBottom != null || EffectivePaddingLeft != null;

    /// <summary>
    /// Unlisted sizes get h-14, the same as Md.
    /// </summary>
    private string HeightClass => Size switch
    {
        ComponentSize.Sm => "h-12",
        ComponentSize.Md => "h-14",
        ComponentSize.Lg => "h-16",
        _ => "h-14"
    };

    /// <summary>
    /// Empty whenever explicit padding exists; otherwise Md and unlisted sizes give px-6.
    /// </summary>
    private string PaddingClass => HasExplicitPadding
        ? string.Empty
        : Size switch
        {
            ComponentSize.Sm => "px-4",
            ComponentSize.Md => "px-6",
            ComponentSize.Lg => "px-8",
            _ => "px-6"
        };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", NavbarClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        builder.AddMultipleAttributes(3, AdditionalAttributes);
        // All three sections are written even when their fragment is null, so an empty start
        // section still keeps center content in the middle position; sequence numbers repeat on
        // each pass, as loop content needs.
        foreach (var section in new[] { StartContent, CenterContent, EndContent })
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "flex items-center gap-3");
            builder.AddContent(6, section);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
