using RalvoVio.Components.Utils;
using RalvoVio.Enums;
using IconName = RalvoVio.Components.Enums.IconName;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components.Components;

/// <summary>
/// Phosphor icon component for RalvoVio. Renders SVG icons from the Phosphor icon set
/// with support for linear, duotone, fill, and bold variants.
/// </summary>
public class Icon : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>The icon name to render.</summary>
    [Parameter, EditorRequired]
    public IconName Name { get; set; }

    /// <summary>The icon variant to use.</summary>
    [Parameter]
    public IconVariant Variant { get; set; }

    /// <summary>Size parameter. Defaults to Md.</summary>
    [Parameter]
    public ComponentSize Size { get; set; } = ComponentSize.Md;

    /// <summary>
    /// Raw pixel size value. When set, overrides the Size property.
    /// Examples: "20", "48", "64"
    /// </summary>
    [Parameter]
    public string? SizeRaw { get; set; }

    /// <summary>
    /// The icon color. Uses ComponentColor enum for validated colors.
    /// Defaults to None (inherits currentColor).
    /// </summary>
    [Parameter]
    public ComponentColor Color { get; set; } = ComponentColor.None;

    /// <summary>
    /// Custom CSS color value. Takes precedence over Color enum when set.
    /// Examples: "#ff0000", "rgb(255, 0, 0)", "blue"
    /// </summary>
    [Parameter]
    public string? CustomColor { get; set; }

    /// <summary>
    /// Custom stroke width applied to the SVG stroke-width attributes.
    /// Examples: "1", "1.5", "2"
    /// </summary>
    [Parameter]
    public string? StrokeWidth { get; set; }

    /// <summary>Additional CSS classes applied to the SVG element.</summary>
    [Parameter]
    public string? Class { get; set; }

    /// <summary>Inline CSS style applied to the SVG element.</summary>
    [Parameter]
    public string? Style { get; set; }

    /// <summary>Accessibility label for the icon.</summary>
    [Parameter]
    public string? AriaLabel { get; set; }

    /// <summary>Whether to show a fallback placeholder when the icon SVG is not found.</summary>
    [Parameter]
    public bool ShowFallback { get; set; } = false;

    /// <summary>When true, the icon rotates continuously (loading spinner).</summary>
    [Parameter]
    public bool Spin { get; set; } = false;

    /// <summary>Duration of a single spin cycle. Accepts CSS time values.</summary>
    [Parameter]
    public string SpinDuration { get; set; } = "1s";

    /// <summary>When true, mirrors the icon horizontally.</summary>
    [Parameter]
    public bool MirrorHorizontal { get; set; } = false;

    /// <summary>When true, mirrors the icon vertically.</summary>
    [Parameter]
    public bool MirrorVertical { get; set; } = false;

    /// <summary>Rotation angle in degrees (0, 90, 180, 270).</summary>
    [Parameter]
    public int Rotation { get; set; } = 0;

    /// <summary>Opacity of the duotone secondary shadow layer (0 to 1).</summary>
    [Parameter]
    public double DuotoneOpacity { get; set; } = 0.2;

    /// <summary>Catches unmatched HTML attributes and applies them to the SVG element.</summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    /// <summary>Computed pixel size string from either SizeRaw or Size enum.</summary>
    private string SizeValue => SizeRaw ?? SizeToPx(Size);

    /// <summary>Converts ComponentSize enum to pixel strings.</summary>
    private static string SizeToPx(ComponentSize size) => size switch
    {
        ComponentSize.Sm => "16",
        ComponentSize.Md => "24",
        ComponentSize.Lg => "32",
        _ => "24"
    };

    /// <summary>Converts ComponentColor enum to CSS variable or value.</summary>
    private static string ColorToCss(ComponentColor color) => color switch
    {
        ComponentColor.None => "currentColor",
        ComponentColor.Primary => "var(--color-bw-primary-600)",
        ComponentColor.Secondary => "var(--color-bw-neutral-100)",
        ComponentColor.Danger => "var(--color-bw-danger-600)",
        ComponentColor.Warning => "var(--color-bw-warning-500)",
        ComponentColor.Info => "var(--color-bw-info-500)",
        ComponentColor.Success => "var(--color-bw-success-600)",
        ComponentColor.Ghost => "transparent",
        _ => "currentColor"
    };

    /// <summary>Determines whether the icon has a meaningful accessible label.</summary>
    private bool HasAccessibleLabel => !string.IsNullOrWhiteSpace(AriaLabel);

    /// <summary>Computes the combined CSS class string.</summary>
    private string CombinedClass
    {
        get
        {
            // "ph-icon" is always the first class, so callers' Class values add to it and never
            // replace it.
            var classes = new List<string> { "ph-icon" };

            if (!string.IsNullOrWhiteSpace(Class))
                classes.Add(Class);

            if (Spin)
                classes.Add("ph-spin");

            return string.Join(" ", classes);
        }
    }

    /// <summary>Computes the combined inline style attribute value.</summary>
    private string CombinedStyle
    {
        get
        {
            // Entries are joined with "; ", so a caller's Style goes last and, as later
            // declarations, overrides the generated transform or animation.
            var styles = new List<string>();

            // Build transform from Rotation, MirrorHorizontal, MirrorVertical
            var transforms = new List<string>();
            // Transforms apply in list order: rotation first, then mirroring. A rotation of 0 adds
            // nothing, and any angle is accepted, not only multiples of 90.
            if (Rotation != 0)
                transforms.Add($"rotate({Rotation}deg)");
            if (MirrorHorizontal)
                transforms.Add("scaleX(-1)");
            if (MirrorVertical)
                transforms.Add("scaleY(-1)");

            // No transform declaration is written when nothing is rotated or mirrored, so a
            // transform set in CSS elsewhere still applies.
            if (transforms.Count > 0)
                styles.Add($"transform: {string.Join(" ", transforms)}");

            // Spin animation
            if (Spin)
                styles.Add($"animation: ph-spin-animation {SpinDuration} linear infinite");

            // Caller's custom style
            if (!string.IsNullOrWhiteSpace(Style))
                styles.Add(Style);

            // With no transform, no spin and no Style this is empty, and an empty style attribute
            // is still rendered.
            return string.Join("; ", styles);
        }
    }

    private string? _svgContent;

    /// <summary>
    /// Content is fetched and rewritten on every parameter set, so changed Name, Variant or colour
    /// inputs take effect on the next render.
    /// </summary>
    protected override void OnParametersSet()
    {
        var content = IconWrapper.GetIconContent(Name, (RalvoVio.Components.Enums.IconVariant)Variant);
        if (content != null)
        {
            _svgContent = PostProcessContent(content);
        }
        else
        {
            // A null result clears any earlier icon, so a bad Name never leaves the previous SVG
            // on screen.
            _svgContent = null;
        }
    }

    /// <summary>
    /// Applies custom StrokeWidth, DuotoneOpacity, and color overrides to the raw SVG content.
    /// </summary>
    private string PostProcessContent(string content)
    {
        // Apply StrokeWidth override to every stroke-width attribute
        if (!string.IsNullOrEmpty(StrokeWidth))
        {
            // Replaces every stroke-width in the icon, including ones a variant sets on purpose,
            // with the same caller-supplied text.
            content = System.Text.RegularExpressions.Regex.Replace(
                content,
                @"stroke-width=""[^""]*""",
                $@"stroke-width=""{System.Net.WebUtility.HtmlEncode(StrokeWidth)}""");
        }

        // Apply DuotoneOpacity override (for duotone variant shadow layer)
        if (Variant == IconVariant.Duotone && Math.Abs(DuotoneOpacity - 0.2) > 0.001)
        {
            // Only shadow layers with opacity exactly "0.2" change, and only when the requested
            // value differs by more than 0.001. For example, 0.5 gives opacity="0.5", while 0.2004
            // leaves the markup untouched.
            content = System.Text.RegularExpressions.Regex.Replace(
                content,
                @"opacity=""0\.2""",
                $@"opacity=""{DuotoneOpacity.ToString(System.Globalization.CultureInfo.InvariantCulture)}""");
        }

        // Apply color override for the main stroke/fill
        var colorValue = CustomColor ?? ColorToCss(Color);
        // The icon data paints every variant through fill="currentColor", so the colour goes
        // there. Only attributes that literally read currentColor change, so hard-coded colours
        // stay as they are.
        content = System.Text.RegularExpressions.Regex.Replace(
            content,
            @"fill=""currentColor""",
            $@"fill=""{System.Net.WebUtility.HtmlEncode(colorValue)}""");

        return content;
    }

    /// <summary>
    /// Custom render tree that injects the pre-fetched Phosphor SVG content directly.
    /// Uses the 256x256 viewBox of the Phosphor icon set.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // An empty string is treated like a missing icon, so either the fallback or nothing is
        // rendered.
        if (!string.IsNullOrEmpty(_svgContent))
        {
            builder.OpenElement(0, "svg");
            builder.AddAttribute(1, "xmlns", "http://www.w3.org/2000/svg");
            // Width and height scale the fixed 256-unit drawing. SizeRaw is passed through
            // unparsed, so "20" gives a 20-pixel square.
            builder.AddAttribute(2, "viewBox", "0 0 256 256");
            builder.AddAttribute(3, "width", SizeValue);
            builder.AddAttribute(4, "height", SizeValue);
            builder.AddAttribute(5, "class", CombinedClass);
            builder.AddAttribute(6, "style", CombinedStyle);
            builder.AddAttribute(7, "role", "img");
            // The icon is hidden from assistive technology unless it has a non-blank label. A
            // whitespace-only AriaLabel still gets written but stays hidden.
            builder.AddAttribute(8, "aria-hidden", HasAccessibleLabel ? null : "true");
            builder.AddAttribute(9, "aria-label", AriaLabel);
            builder.AddMultipleAttributes(10, AdditionalAttributes);
            // The processed SVG is injected as raw markup. CustomColor and StrokeWidth were
            // HTML-encoded into it, so their text stays inside its attributes.
            builder.AddContent(11, (MarkupString)_svgContent);
            builder.CloseElement();
        }
        else if (ShowFallback)
        {
            // The sequence numbers go on from the svg branch, so each branch keeps distinct frame
            // numbers.
            builder.OpenElement(12, "span");
            // A null Class leaves a trailing space, which does no harm in a class list.
            builder.AddAttribute(13, "class", $"phosphor-icon-missing {Class}");
            builder.AddAttribute(14, "title", $"Icon not found: {Name} ({Variant})");
            builder.AddMarkupContent(15, @"
        &#x25A1;
    ");
            builder.CloseElement();
        }
    }
}
