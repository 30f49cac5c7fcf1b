/*
 * Draws a separator line in one of two ways. With no label or child content, the container's own
 * border is the line. With a label or child content, two bordered segments sit on either side of
 * the label. Class and style strings come from iterator methods that yield one fragment per
 * concern and are joined after empty ones are dropped. Size, Width, spacing, CustomClass and
 * AdditionalAttributes come from the base class. Orientation chooses top or left borders and row
 * or column layout. Size sets line thickness, gap and label text size, and Color sets both line
 * and label colours.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

public class Divider : ComponentBase
{
    protected override string CssPrefix => "dvd";
    protected override string IdPrefix => "bw-dvd";

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public string? Label { get; set; }

    [Parameter]
    public DividerOrientation Orientation { get; set; } = DividerOrientation.Horizontal;

    [Parameter]
    public ComponentColor Color { get; set; } = ComponentColor.None;

    [Parameter]
    public DividerLabelAlignment LabelAlignment { get; set; } = DividerLabelAlignment.Center;

    [Parameter]
    public bool Dashed { get; set; } = false;

    /// <summary>
    /// A whitespace-only Label still counts as content, because only null or empty is rejected; any
    /// non-null ChildContent also switches to label mode.
    /// </summary>
    private bool HasContent => ChildContent is not null || !string.IsNullOrEmpty(Label);

    /// <summary>
    /// Any value other than Vertical is reported to assistive technology as horizontal.
    /// </summary>
    private string OrientationAttr =>
        Orientation == DividerOrientation.Vertical ? "vertical" : "horizontal";

    /// <summary>
    /// Filtering removes empty fragments, such as unset margin or padding classes, so the joined
    /// string has no doubled spaces.
    /// </summary>
    private string ContainerClasses =>
        string.Join(' ', AllContainerClasses().Where(c => !string.IsNullOrEmpty(c)));

    /// <summary>
    /// Uses the same filtering for inline styles; when every fragment is empty, the style attribute
    /// is an empty string.
    /// </summary>
    private string ComputedStyle =>
        string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    private IEnumerable<string> AllContainerClasses()
    {
        // In label mode the lines are drawn by child divs, so the container carries no border
        // classes of its own.
        if (HasContent)
        {
            // Label mode: flex row + size gap
            yield return Orientation == DividerOrientation.Horizontal
                ? "flex items-center"
                : "flex flex-col items-center self-stretch";
            yield return GapClass;
        }
        else
        {
            // Line-only mode
            yield return BorderDirectionClass;
            yield return BorderColorClass;
            // Dashed works in both modes: here it applies to the container, and in label mode it
            // applies to each line segment.
            if (Dashed)
                yield return "border-dashed";
            // self-stretch makes a vertical line fill a flex parent's cross axis instead of
            // collapsing to zero height.
            if (Orientation == DividerOrientation.Vertical)
                yield return "self-stretch";
        }

        // Spacing & width (shared across modes)
        yield return EffectiveWidthClasses;
        yield return MarginTopClasses;    yield return MarginRightClasses;
        yield return MarginBottomClasses; yield return MarginLeftClasses;
        yield return PaddingTopClasses;   yield return PaddingRightClasses;
        yield return PaddingBottomClasses; yield return PaddingLeftClasses;
        if (!string.IsNullOrEmpty(CustomClass)) yield return CustomClass;
    }

    private IEnumerable<string> AllStyles()
    {
        yield return EffectiveWidthStyle;
        yield return ComputedMarginTopStyle;    yield return ComputedMarginRightStyle;
        yield return ComputedMarginBottomStyle; yield return ComputedMarginLeftStyle;
        yield return ComputedPaddingTopStyle;   yield return ComputedPaddingRightStyle;
        yield return ComputedPaddingBottomStyle; yield return ComputedPaddingLeftStyle;
    }

    // Horizontal dividers stretch full width unless an explicit Width is set
    private string EffectiveWidthClasses =>
        Orientation == DividerOrientation.Horizontal && Width == "auto"
            ? "w-full"
            : WidthClasses;

    /// <summary>
    /// Mirrors EffectiveWidthClasses: in the auto horizontal case w-full is used, so no width style
    /// is emitted.
    /// </summary>
    private string EffectiveWidthStyle =>
        Orientation == DividerOrientation.Horizontal && Width == "auto"
            ? string.Empty
            : ComputedWidthStyle;

    // Border attribute for the drawn line.
    // Horizontal: border-t = 1px line; border-t-2 = 2px.
    // Vertical:   border-l = 1px line; border-l-2 = 2px.
    private string BorderDirectionClass => (Orientation, Size) switch
    {
        (DividerOrientation.Horizontal, ComponentSize.Sm) => "border-t",
        (DividerOrientation.Horizontal, ComponentSize.Md) => "border-t",
        (DividerOrientation.Horizontal, ComponentSize.Lg) => "border-t-2",
        (DividerOrientation.Vertical,   ComponentSize.Sm) => "border-l",
        (DividerOrientation.Vertical,   ComponentSize.Md) => "border-l",
        (DividerOrientation.Vertical,   ComponentSize.Lg) => "border-l-2",
        _ => "border-t",
    };

    /// <summary>
    /// Named colours use the 300 shade on light and 700 on dark; None and unknown colours use the
    /// lighter neutral 200 on light.
    /// </summary>
    private string BorderColorClass => Color switch
    {
        ComponentColor.Primary   => "border-bw-primary-300 dark:border-bw-primary-700",
        ComponentColor.Secondary => "border-bw-neutral-300 dark:border-bw-neutral-600",
        ComponentColor.Danger    => "border-bw-danger-300 dark:border-bw-danger-700",
        ComponentColor.Warning   => "border-bw-warning-300 dark:border-bw-warning-700",
        ComponentColor.Info      => "border-bw-info-300 dark:border-bw-info-700",
        ComponentColor.Success   => "border-bw-success-300 dark:border-bw-success-700",
        ComponentColor.None      => "border-bw-neutral-200 dark:border-bw-neutral-700",
        _                        => "border-bw-neutral-200 dark:border-bw-neutral-700",
    };

    /// <summary>
    /// With Start alignment, the leading segment is held short (w-4 horizontally, h-2 vertically)
    /// while the trailing one grows. End mirrors this in SecondLineClasses, and Center lets both
    /// grow. For example, a horizontal Md divider with label "Or" and Start alignment gets
    /// border-t, the neutral border colours and "w-4 shrink-0" here, and flex-1 in the second
    /// segment. This places the label near the left.
    /// </summary>
    private string FirstLineClasses
    {
        get
        {
            var parts = new List<string> { BorderDirectionClass, BorderColorClass };
            if (Dashed) parts.Add("border-dashed");
            parts.Add(Orientation == DividerOrientation.Horizontal
                ? (LabelAlignment == DividerLabelAlignment.Start ? "w-4 shrink-0" : "flex-1")
                : (LabelAlignment == DividerLabelAlignment.Start ? "h-2 shrink-0" : "flex-1"));
            return string.Join(" ", parts.Where(c => !string.IsNullOrWhiteSpace(c)));
        }
    }

    /// <summary>
    /// Differs from FirstLineClasses only in testing End instead of Start.
    /// </summary>
    private string SecondLineClasses
    {
        get
        {
            var parts = new List<string> { BorderDirectionClass, BorderColorClass };
            if (Dashed) parts.Add("border-dashed");
            parts.Add(Orientation == DividerOrientation.Horizontal
                ? (LabelAlignment == DividerLabelAlignment.End ? "w-4 shrink-0" : "flex-1")
                : (LabelAlignment == DividerLabelAlignment.End ? "h-2 shrink-0" : "flex-1"));
            return string.Join(" ", parts.Where(c => !string.IsNullOrWhiteSpace(c)));
        }
    }

    /// <summary>
    /// shrink-0 keeps the label at its natural width while the flex-1 segments take up the
    /// remaining space.
    /// </summary>
    private string LabelContainerClasses =>
        string.Join(' ', new[] { "shrink-0 font-medium", TextSizeClass, TextColorClass }
            .Where(c => !string.IsNullOrWhiteSpace(c)));

    /// <summary>
    /// For named colours the label text is a step stronger than the line: 500 on light and 400 on
    /// dark.
    /// </summary>
    private string TextColorClass => Color switch
    {
        ComponentColor.Primary   => "text-bw-primary-500 dark:text-bw-primary-400",
        ComponentColor.Secondary => "text-bw-neutral-500 dark:text-bw-neutral-400",
        ComponentColor.Danger    => "text-bw-danger-500 dark:text-bw-danger-400",
        ComponentColor.Warning   => "text-bw-warning-500 dark:text-bw-warning-400",
        ComponentColor.Info      => "text-bw-info-500 dark:text-bw-info-400",
        ComponentColor.Success   => "text-bw-success-500 dark:text-bw-success-400",
        ComponentColor.None      => "text-bw-neutral-400 dark:text-bw-neutral-500",
        _                        => "text-bw-neutral-400 dark:text-bw-neutral-500",
    };

    private string TextSizeClass => Size switch
    {
        ComponentSize.Sm => "text-xs",
        ComponentSize.Md => "text-sm",
        ComponentSize.Lg => "text-base",
        _                => "text-sm",
    };

    /// <summary>
    /// Sets the spacing between the label and its segments, and is used only in label mode.
    /// </summary>
    private string GapClass => Size switch
    {
        ComponentSize.Sm => "gap-2",
        ComponentSize.Md => "gap-3",
        ComponentSize.Lg => "gap-4",
        _                => "gap-3",
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ContainerClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        builder.AddAttribute(3, "role", "separator");
        builder.AddAttribute(4, "aria-orientation", OrientationAttr);
        // Added after class, style, role and aria-orientation, so a matching key in
        // AdditionalAttributes overrides those values.
        builder.AddMultipleAttributes(5, AdditionalAttributes);

        if (HasContent)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", FirstLineClasses);
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n        ");

            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", LabelContainerClasses);
            // ChildContent takes precedence; Label is rendered only when there is no child
            // content.
            if (ChildContent is not null) builder.AddContent(11, ChildContent);
            else builder.AddContent(12, Label);
            builder.CloseElement();
            builder.AddMarkupContent(13, "\n        ");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", SecondLineClasses);
            builder.CloseElement();
        }

        // In line-only mode this div stays empty, and its border forms the line.
        builder.CloseElement();
    }
}
