using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

/// <summary>
/// A Blazor component that renders a footer element with configurable size, border, shadow, and padding options.
/// Inherits from <see cref="ComponentBase"/>.
/// </summary>
public class Footer : ComponentBase
{
    protected override string CssPrefix { get; } = "ft";
    protected override string IdPrefix { get; } = "bw-ft";

    /// <summary>
    /// Gets or sets the child content to be rendered inside the footer component.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Gets or sets whether a border is rendered at the top of the footer.
    /// </summary>
    [Parameter]
    public bool Bordered { get; set; } = true;

    /// <summary>
    /// Gets or sets the shadow style of the footer, controlled by <see cref="ComponentShadow"/>.
    /// Value is added as a CSS class.
    /// </summary>
    [Parameter]
    public ComponentShadow Shadow { get; set; }

    /// <summary>
    /// Empty entries are filtered out so unset options leave no stray spaces in the class
    /// attribute.
    /// </summary>
    private string FooterClasses => string.Join(' ', AllFooterClasses().Where(c => !string.IsNullOrEmpty(c)));
    private string ComputedStyle => string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    private IEnumerable<string> AllFooterClasses()
    {
        yield return "flex items-center";
        yield return HeightClass;
        yield return "bg-white dark:bg-bw-neutral-900";
        yield return BorderClasses;
        yield return ShadowClass;
        yield return PaddingClass;
        yield return WidthClasses;
        // Per-side padding classes are emitted only in the explicit case, so they never sit beside
        // the size-based px class that PaddingClass would otherwise add.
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
        // The caller's class comes last, after every built-in class.
        if (!string.IsNullOrEmpty(CustomClass)) { yield return CustomClass; }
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

    private string BorderClasses => Bordered ? $"border-t border-bw-neutral-200 dark:border-bw-neutral-700" : string.Empty;
    /// <summary>
    /// Height tracks Size, and any unmatched value renders like Md at "h-14".
    /// </summary>
    private string HeightClass => Size switch { ComponentSize.Sm => "h-12", ComponentSize.Md => "h-14", ComponentSize.Lg => "h-16", _ => "h-14" };
    private string ShadowClass => Shadow switch { ComponentShadow.None => "shadow-none", ComponentShadow.Sm => "shadow-sm", ComponentShadow.Md => "shadow-md", ComponentShadow.Lg => "shadow-lg", ComponentShadow.Xl => "shadow-xl", ComponentShadow.Xl2 => "shadow-2xl", _ => "shadow-none" };
    /// <summary>
    /// Any one side given explicit padding counts, so the size-based horizontal padding is dropped
    /// for all sides, not just the side that was set.
    /// </summary>
    private bool HasExplicitPadding => EffectivePaddingTop != null || EffectivePaddingRight != null || EffectivePaddingBottom != null || EffectivePaddingLeft != null;
    /// <summary>
    /// Padding follows Size only when no side is set explicitly, for example Lg gives "px-8", and
    /// any value outside Sm, Md and Lg falls back to Md's "px-6".
    /// </summary>
    private string PaddingClass => HasExplicitPadding ? string.Empty : Size switch { ComponentSize.Sm => "px-4", ComponentSize.Md => "px-6", ComponentSize.Lg => "px-8", _ => "px-6" };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "footer");
        builder.AddAttribute(1, "class", FooterClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        // Extra attributes are added after class and style, so a supplied class or style can
        // replace the computed ones.
        builder.AddMultipleAttributes(3, AdditionalAttributes);
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}
