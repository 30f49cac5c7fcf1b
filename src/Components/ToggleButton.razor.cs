/*
 * A switch-style boolean input built on InputComponentBase<bool>. It renders a label element
 * holding a button with role switch and a sliding thumb span, with optional label and description
 * text beside it. Clicking the button runs Toggle, which flips Value and reports it through
 * ValueChanged and NotifyValueChanged unless the control is disabled or read-only. Size, Color,
 * Value, Disabled and HasErrors feed computed Tailwind class strings that are read during each
 * render, so a changed parameter changes the markup on the next render.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RalvoVio.Components;

public class ToggleButton : InputComponentBase<bool>
{
    protected override string CssPrefix => "tb";
    protected override string IdPrefix => "bw-tb";

    /// <summary>
    /// Checked separately from TextOnRight. Setting both renders the text on both sides of the
    /// switch, and setting neither renders no text.
    /// </summary>
    [Parameter] public bool TextOnLeft { get; set; } = true;

    public ToggleButton()
    {
        // Width is inherited, and this constructor gives the switch its starting value.
        Width = "auto";
    }

    [Parameter] public ComponentColor Color { get; set; } = ComponentColor.Primary;
    [Parameter] public string? Text { get; set; }
    [Parameter] public bool Readonly { get; set; } = false;
    [Parameter] public bool TextOnRight { get; set; } = false;

    private async Task Toggle()
    {
        // Readonly blocks changes just as Disabled does. The button gets the disabled attribute
        // only for Disabled, so a read-only switch still receives clicks and they stop here.
        if (Disabled || Readonly) return;
        Value = !Value;
        // ValueChanged fires before NotifyValueChanged runs, so a parent bound to the value
        // already has the new value at that point.
        await ValueChanged.InvokeAsync(Value);
        NotifyValueChanged();
    }

    // ── Track (switch) ────────────────────────────────────────────────────────
    private string TrackClasses
    {
        get
        {
            var classes = new List<string>
            {
                "relative inline-flex items-center shrink-0 rounded-full transition-colors duration-200",
                TrackSizeClass,
                TrackColorClass,
                TrackStateClass
            };
            // The error ring is added on top of the track colour, so it shows whether the switch
            // is on or off.
            if (HasErrors) classes.Add("ring-2 ring-bw-danger-500/30");
            // Blank entries are dropped, so an empty part adds no extra space.
            return string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
        }
    }

    private string TrackSizeClass => Size switch
    {
        ComponentSize.Sm => "w-8 h-[18px]",
        ComponentSize.Md => "w-11 h-6",
        ComponentSize.Lg => "w-14 h-7",
        _ => "w-11 h-6",
    };

    /// <summary>
    /// Color applies only when the switch is on. When it is off, the track is neutral with a
    /// dark-mode variant, whatever Color is.
    /// </summary>
    private string TrackColorClass => Value ? Color switch
    {
        ComponentColor.Primary   => "bg-bw-primary-500",
        ComponentColor.Secondary => "bg-bw-neutral-500",
        ComponentColor.Danger    => "bg-bw-danger-500",
        ComponentColor.Warning   => "bg-bw-warning-500",
        ComponentColor.Info      => "bg-bw-info-500",
        ComponentColor.Success   => "bg-bw-success-500",
        _                        => "bg-bw-primary-500",
    } : "bg-bw-neutral-200 dark:bg-bw-neutral-700";

    /// <summary>
    /// When both are set, Disabled takes precedence over Readonly.
    /// </summary>
    private string TrackStateClass => Disabled ? "opacity-50 cursor-not-allowed" : Readonly ? "cursor-default" : "cursor-pointer";

    // ── Thumb ─────────────────────────────────────────────────────────────────
    private string ThumbClasses
    {
        get
        {
            var classes = new List<string>
            {
                "inline-block rounded-full bg-white dark:bg-bw-neutral-200 shadow-sm transition-transform duration-200 pointer-events-none",
                ThumbSizeClass,
                ThumbPositionClass
            };
            return string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
        }
    }

    /// <summary>
    /// Thumb sizes pair with the track sizes. For Md the track is 44 px wide and the thumb 20 px,
    /// so the on offset of 22 px in ThumbPositionClass leaves 2 px on the right, the same as the 2
    /// px translate-x-0.5 gap on the left.
    /// </summary>
    private string ThumbSizeClass => Size switch
    {
        ComponentSize.Sm => "h-3.5 w-3.5",
        ComponentSize.Md => "h-5 w-5",
        ComponentSize.Lg => "h-6 w-6",
        _ => "h-5 w-5",
    };

    // translate: thumb position depends on size + state
    private string ThumbPositionClass => Size switch
    {
        ComponentSize.Sm => Value ? "translate-x-[14px]" : "translate-x-0.5",
        ComponentSize.Md => Value ? "translate-x-[22px]" : "translate-x-0.5",
        ComponentSize.Lg => Value ? "translate-x-[30px]" : "translate-x-0.5",
        _ => "translate-x-0.5",
    };

    // ── Label text ────────────────────────────────────────────────────────────
    private string LabelTextClasses => Size switch
    {
        ComponentSize.Sm => "text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
        ComponentSize.Md => "text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
        ComponentSize.Lg => "text-lg font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
        _ => "text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300",
    };

    /// <summary>
    /// At each size the description text is one step smaller than the label text.
    /// </summary>
    private string DescriptionClasses => Size switch
    {
        ComponentSize.Sm => "text-xs text-bw-neutral-500 dark:text-bw-neutral-400",
        ComponentSize.Md => "text-sm text-bw-neutral-500 dark:text-bw-neutral-400",
        ComponentSize.Lg => "text-base text-bw-neutral-500 dark:text-bw-neutral-400",
        _ => "text-sm text-bw-neutral-500 dark:text-bw-neutral-400",
    };

    private string LabelGapClass => Size switch
    {
        ComponentSize.Sm => "gap-2",
        ComponentSize.Md => "gap-3",
        ComponentSize.Lg => "gap-3",
        _ => "gap-3",
    };

    // ── Markup ────────────────────────────────────────────────────────────────
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ContainerClasses);
        builder.AddAttribute(2, "style", ComputedStyle);
        builder.AddMultipleAttributes(3, AdditionalAttributes);

        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "inline-flex items-center " + LabelGapClass);

        // BuildLabelText uses eight sequence numbers counting from its start. The left text takes
        // 6 to 13 and the right text 24 to 31, which keeps both clear of the button's 14 to 23 and
        // of each other, so each call site has fixed, distinct numbers for the render tree diff.
        if (TextOnLeft) BuildLabelText(builder, 6);

        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "id", ComponentId);
        builder.AddAttribute(16, "type", "button");
        builder.AddAttribute(17, "role", "switch");
        builder.AddAttribute(18, "aria-checked", Value ? "true" : "false");
        // Blazor leaves a false bool attribute out of the element, so the button carries disabled
        // only when Disabled is true.
        builder.AddAttribute(19, "disabled", Disabled);
        builder.AddAttribute(20, "class", TrackClasses);
        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
        builder.OpenElement(22, "span");
        builder.AddAttribute(23, "class", ThumbClasses);
        builder.CloseElement();
        builder.CloseElement();

        if (TextOnRight) BuildLabelText(builder, 24);

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildLabelText(RenderTreeBuilder builder, int sequence)
    {
        var hasLabel = !string.IsNullOrWhiteSpace(Label);
        var hasText = !string.IsNullOrWhiteSpace(Text);
        // When neither text is present, no wrapper span is emitted.
        if (!hasLabel && !hasText) return;

        builder.OpenElement(sequence, "span");
        builder.AddAttribute(sequence + 1, "class", "flex flex-col select-none whitespace-nowrap");
        if (hasLabel)
        {
            builder.OpenElement(sequence + 2, "span");
            builder.AddAttribute(sequence + 3, "class", LabelTextClasses);
            builder.AddContent(sequence + 4, Label);
            builder.CloseElement();
        }
        if (hasText)
        {
            builder.OpenElement(sequence + 5, "span");
            builder.AddAttribute(sequence + 6, "class", DescriptionClasses);
            builder.AddContent(sequence + 7, Text);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
