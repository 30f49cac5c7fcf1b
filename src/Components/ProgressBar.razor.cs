/*
 * Renders a horizontal progress bar by building its markup directly in BuildRenderTree: an outer
 * container, an optional header row with label and percentage, and a track whose inner fill is
 * sized by percentage. Value is clamped to 0–100 once in ClampedValue, and that clamped number
 * feeds the fill width, the aria value and the printed percentage. Size selects text sizes and
 * track height, Color selects the fill colour, and Striped/Animated add extra fill classes.
 * Spacing, width and custom classes and styles come from inherited members and are joined with
 * empty entries dropped.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using RalvoVio.Components.Enums;
using System.Globalization;

namespace RalvoVio.Components;

public class ProgressBar : ComponentBase
{
    protected override string CssPrefix => "prb";
    protected override string IdPrefix => "bw-prb";

    [Parameter] public decimal Value { get; set; }
    [Parameter] public ComponentColor Color { get; set; } = ComponentColor.Primary;
    [Parameter] public string? Label { get; set; }
    [Parameter] public bool ShowValue { get; set; }
    [Parameter] public bool Striped { get; set; }
    [Parameter] public bool Animated { get; set; }

    /// <summary>
    /// Out-of-range input is pinned rather than rejected, so Value 130 renders as 100 and -5 as 0;
    /// every rendered use reads this instead of Value.
    /// </summary>
    private decimal ClampedValue => Math.Clamp(Value, 0m, 100m);
    /// <summary>
    /// Animated also forces the striped class, so Animated alone yields both bw-progress-striped
    /// and bw-progress-animated on the fill.
    /// </summary>
    private bool IsStriped => Striped || Animated;

    /// <summary>
    /// Dropping empty entries before joining means unset width, margin or padding values leave no
    /// stray double spaces in the class attribute.
    /// </summary>
    private string ContainerClasses => string.Join(' ', AllContainerClasses().Where(c => !string.IsNullOrEmpty(c)));
    private string ComputedStyle => string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    /// <summary>
    /// Order is width, the four margins, the four paddings, then the caller's CustomClass last.
    /// </summary>
    private IEnumerable<string> AllContainerClasses()
    {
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
    /// The gap below the label grows with Size; an unlisted Size falls back to the Md values.
    /// </summary>
    private string LabelClasses => Size switch
    {
        ComponentSize.Sm => "text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1",
        ComponentSize.Md => "text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1.5",
        ComponentSize.Lg => "text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-2",
        _ => "text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1.5"
    };

    private string ValueTextClasses => Size switch
    {
        ComponentSize.Sm => "text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
        ComponentSize.Md => "text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
        ComponentSize.Lg => "text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
        _ => "text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300"
    };

    private string TrackClasses => Size switch
    {
        ComponentSize.Sm => "w-full bg-bw-neutral-200 dark:bg-bw-neutral-700 rounded-full h-1.5 overflow-hidden",
        ComponentSize.Md => "w-full bg-bw-neutral-200 dark:bg-bw-neutral-700 rounded-full h-2.5 overflow-hidden",
        ComponentSize.Lg => "w-full bg-bw-neutral-200 dark:bg-bw-neutral-700 rounded-full h-4 overflow-hidden",
        _ => "w-full bg-bw-neutral-200 dark:bg-bw-neutral-700 rounded-full h-2.5 overflow-hidden"
    };

    private string FillClasses
    {
        get
        {
            // The base transition classes mean a changing Value animates the fill width rather
            // than jumping.
            var list = new List<string> { "h-full rounded-full transition-all duration-300 ease-out", FillColorClass };
            if (IsStriped) list.Add("bw-progress-striped");
            if (Animated) list.Add("bw-progress-animated");
            // Whitespace-only entries are filtered here, the same way the container classes drop
            // empty strings.
            return string.Join(" ", list.Where(c => !string.IsNullOrWhiteSpace(c)));
        }
    }

    /// <summary>
    /// Invariant culture keeps a dot as the decimal separator, so 42.5 yields "width: 42.5%;" even
    /// where the current culture would write "42,5", which CSS would not read.
    /// </summary>
    private string FillStyle => $"width: {ClampedValue.ToString(CultureInfo.InvariantCulture)}%;";

    private string FillColorClass => Color switch
    {
        ComponentColor.Primary => "bg-bw-primary-500",
        ComponentColor.Secondary => "bg-bw-neutral-500",
        ComponentColor.Danger => "bg-bw-danger-500",
        ComponentColor.Warning => "bg-bw-warning-500",
        ComponentColor.Info => "bg-bw-info-500",
        ComponentColor.Success => "bg-bw-success-500",
        _ => "bg-bw-primary-500"
    };

    private string FillTextClasses => "text-xs font-medium text-white px-2 leading-none flex items-center h-full";

    /// <summary>
    /// The percentage moves inside the fill only on the large track and only from 10 upward, where
    /// the fill is wide enough for text; Lg at 8 shows it in the header row, Lg at 10 inside the
    /// bar.
    /// </summary>
    private bool ShowValueInsideBar => ShowValue && Size == ComponentSize.Lg && ClampedValue >= 10m;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ContainerClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        builder.AddMultipleAttributes(3, AdditionalAttributes);

        // The header row exists only if there is a label or the percentage is shown outside the
        // bar, so a bare bar renders no empty row.
        if (!string.IsNullOrWhiteSpace(Label) || (ShowValue && !ShowValueInsideBar))
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "flex items-center justify-between");

            if (!string.IsNullOrWhiteSpace(Label))
            {
                builder.OpenElement(6, "span");
                builder.AddAttribute(7, "class", LabelClasses);
                builder.AddContent(8, Label);
                builder.CloseElement();
            }

            if (ShowValue && !ShowValueInsideBar)
            {
                builder.OpenElement(9, "span");
                builder.AddAttribute(10, "class", ValueTextClasses);
                // The "0" format prints a whole number, so 42.4 shows as "42" and 99.6 as "100".
                builder.AddContent(11, ClampedValue.ToString("0"));
                builder.AddContent(12, "%");
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", TrackClasses);
        builder.AddAttribute(15, "role", "progressbar");
        // The clamped number goes here, so it always lies within the fixed 0 and 100 bounds set
        // next.
        builder.AddAttribute(16, "aria-valuenow", ClampedValue);
        builder.AddAttribute(17, "aria-valuemin", "0");
        builder.AddAttribute(18, "aria-valuemax", "100");

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", FillClasses);
        builder.AddAttribute(21, "style", FillStyle);

        // This is the inside-bar case of the same percentage text; ShowValueInsideBar keeps it and
        // the header copy from both appearing.
        if (ShowValueInsideBar)
        {
            builder.OpenElement(22, "span");
            builder.AddAttribute(23, "class", FillTextClasses);
            builder.AddContent(24, ClampedValue.ToString("0"));
            builder.AddContent(25, "%");
            builder.CloseElement();
        }

        builder.CloseElement(); // fill
        builder.CloseElement(); // track
        builder.CloseElement(); // container
    }
}
