/*
 * Renders a loading indicator, either an SVG spinner or three dots, optionally with a caption and
 * optionally inside a full-cover overlay, writing the render tree in code. BuildRenderTree chooses
 * the outer wrapper, and BuildIndicator writes the spinner or dots and then the label into
 * whichever wrapper is open. Size picks dimensions, dot gaps and label spacing, and Color picks
 * text or background color classes. The inherited width, margin, padding and custom class values
 * are joined into the class and style strings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using RalvoVio.Components.Enums;

namespace RalvoVio.Components;

public class Loader : ComponentBase
{
    /// <summary>
    /// Static SVG children added as raw markup inside the svg element that BuildIndicator opens;
    /// the two opacity classes contrast the circle and the path.
    /// </summary>
    private const string SpinnerMarkup =
        "<circle class=\"opacity-25\" cx=\"12\" cy=\"12\" r=\"10\" stroke=\"currentColor\" stroke-width=\"4\"></circle>\n" +
        "<path class=\"opacity-75\" fill=\"currentColor\" d=\"M4 12a8 8 0 0 1 8-8V0C5.373 0 0 5.373 0 12h4zm2 5.291A7.962 7.962 0 0 1 4 12H0c0 3.042 1.135 5.824 3 7.938l3-2.647z\"></path>";

    protected override string CssPrefix => "ldr";
    protected override string IdPrefix => "bw-ldr";

    [Parameter]
    public LoaderType Type { get; set; }

    [Parameter]
    public ComponentColor Color { get; set; }

    [Parameter]
    public string? Label { get; set; }

    [Parameter]
    public bool Overlay { get; set; }

    /// <summary>
    /// Runs before any parameters are assigned, setting the inherited Width.
    /// </summary>
    public Loader()
    {
        // Default width is auto (dots/spinner) for inline usage
        Width = "auto";
    }

    /// <summary>
    /// The first entry always sets the flex column layout, so the label stacks under the indicator;
    /// empty entries are filtered out.
    /// </summary>
    private string CssClasses =>
        string.Join(' ', AllClasses().Where(c => !string.IsNullOrEmpty(c)));

    private string ComputedStyle =>
        string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    private IEnumerable<string> AllClasses()
    {
        yield return "inline-flex flex-col items-center justify-center";
        yield return WidthClasses;
        yield return MarginTopClasses;
        yield return MarginRightClasses;
        yield return MarginBottomClasses;
        yield return MarginLeftClasses;
        yield return PaddingTopClasses;
        yield return PaddingRightClasses;
        yield return PaddingBottomClasses;
        yield return PaddingLeftClasses;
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

    /// <summary>
    /// Size sets the box and SpinnerColorClasses the color; for example, Lg with Danger gives
    /// "animate-spin h-12 w-12 text-bw-danger-600 dark:text-bw-danger-400".
    /// </summary>
    private string SpinnerClasses => $"{Size switch { ComponentSize.Sm => "animate-spin h-5 w-5", ComponentSize.Md => "animate-spin h-8 w-8", ComponentSize.Lg => "animate-spin h-12 w-12", _ => "animate-spin h-8 w-8" }} {SpinnerColorClasses}";

    /// <summary>
    /// Dots are plain divs, so they take a background color, while the spinner shapes draw with
    /// currentColor and so take a text color.
    /// </summary>
    private string DotClasses =>
        $"{Size switch { ComponentSize.Sm => "h-2 w-2 rounded-full", ComponentSize.Md => "h-3 w-3 rounded-full", ComponentSize.Lg => "h-4 w-4 rounded-full", _ => "h-3 w-3 rounded-full" }} {DotColorClasses}";

    /// <summary>
    /// Unlisted sizes fall back to the Md gap, as they do for the other size switches here.
    /// </summary>
    private string DotsGapClasses => Size switch
    {
        ComponentSize.Sm => "gap-1",
        ComponentSize.Md => "gap-1.5",
        ComponentSize.Lg => "gap-2",
        _ => "gap-1.5"
    };

    /// <summary>
    /// None and any unlisted value fall back to the primary palette, the same as Primary;
    /// DotColorClasses follows the same mapping with background classes.
    /// </summary>
    private string SpinnerColorClasses => Color switch
    {
        ComponentColor.Primary => "text-bw-primary-600 dark:text-bw-primary-400",
        ComponentColor.Secondary => "text-bw-neutral-500 dark:text-bw-neutral-400",
        ComponentColor.Danger => "text-bw-danger-600 dark:text-bw-danger-400",
        ComponentColor.Warning => "text-bw-warning-500 dark:text-bw-warning-400",
        ComponentColor.Info => "text-bw-info-500 dark:text-bw-info-400",
        ComponentColor.Success => "text-bw-success-600 dark:text-bw-success-400",
        ComponentColor.None => "text-bw-primary-600 dark:text-bw-primary-400",
        _ => "text-bw-primary-600 dark:text-bw-primary-400"
    };

    private string DotColorClasses => Color switch
    {
        ComponentColor.Primary => "bg-bw-primary-600 dark:bg-bw-primary-400",
        ComponentColor.Secondary => "bg-bw-neutral-500 dark:bg-bw-neutral-400",
        ComponentColor.Danger => "bg-bw-danger-600 dark:bg-bw-danger-400",
        ComponentColor.Warning => "bg-bw-warning-500 dark:bg-bw-warning-400",
        ComponentColor.Info => "bg-bw-info-500 dark:bg-bw-info-400",
        ComponentColor.Success => "bg-bw-success-600 dark:bg-bw-success-400",
        ComponentColor.None => "bg-bw-primary-600 dark:bg-bw-primary-400",
        _ => "bg-bw-primary-600 dark:bg-bw-primary-400"
    };

    private string LabelClasses => Size switch
    {
        ComponentSize.Sm => "mt-2 text-xs text-bw-neutral-500 dark:text-bw-neutral-400",
        ComponentSize.Md => "mt-3 text-sm text-bw-neutral-500 dark:text-bw-neutral-400",
        ComponentSize.Lg => "mt-4 text-base text-bw-neutral-500 dark:text-bw-neutral-400",
        _ => "mt-3 text-sm text-bw-neutral-500 dark:text-bw-neutral-400"
    };

    /// <summary>
    /// The overlay and inline branches use separate sequence ranges, 0 to 7 and 10 to 17, so the
    /// diff treats them as different structures when Overlay changes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The outer div covers its nearest positioned ancestor and carries the role and extra
        // attributes, while the sizing and spacing classes move to the inner div.
        if (Overlay)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "absolute inset-0 z-50 flex items-center justify-center bg-white/70 dark:bg-bw-neutral-900/70 backdrop-blur-sm");
            builder.AddAttribute(2, "role", "status");
            builder.AddMultipleAttributes(3, AdditionalAttributes);
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", CssClasses);
            builder.AddAttribute(6, "style", ComputedStyle);
            BuildIndicator(builder);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", CssClasses);
        builder.AddAttribute(12, "style", ComputedStyle);
        builder.AddAttribute(13, "role", "status");
        builder.AddMultipleAttributes(14, AdditionalAttributes);
        BuildIndicator(builder);
        builder.CloseElement();
    }

    /// <summary>
    /// Writes into whatever element the caller has open, so it must run between the wrapper's
    /// OpenElement and CloseElement.
    /// </summary>
    private void BuildIndicator(RenderTreeBuilder builder)
    {
        if (Type == LoaderType.Spinner)
        {
            builder.OpenElement(20, "svg");
            builder.AddAttribute(21, "class", SpinnerClasses);
            builder.AddAttribute(22, "xmlns", "http://www.w3.org/2000/svg");
            builder.AddAttribute(23, "fill", "none");
            builder.AddAttribute(24, "viewBox", "0 0 24 24");
            builder.AddMarkupContent(25, SpinnerMarkup);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", $"flex items-center {DotsGapClasses}");
            // Sequence numbers stay the same on each pass, as loop content in a render tree needs,
            // so the three dots diff as repeated siblings.
            for (var i = 0; i < 3; i++)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", $"{DotClasses} bw-loader-dot");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        // The label follows the indicator in both modes and is skipped when null or empty.
        if (!string.IsNullOrEmpty(Label))
        {
            builder.OpenElement(40, "p");
            builder.AddAttribute(41, "class", LabelClasses);
            builder.AddContent(42, Label);
            builder.CloseElement();
        }
    }
}
