using RalvoVio.Components.Enums;
using RalvoVio.Components.Utils;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

/// <summary>
/// Renders a Phosphor icon as inline SVG.
///
/// Colors come from CSS custom properties of the design tokens,
/// or inherit currentColor from the parent.
/// </summary>
public class Icon : Microsoft.AspNetCore.Components.ComponentBase
{
    private string? _svgContent;

    /// <summary>
    /// The icon name (enum value from available Phosphor icons).
    /// </summary>
    [Parameter, EditorRequired]
    public IconName Name { get; set; }

    /// <summary>
    /// The icon variant.
    /// </summary>
    [Parameter]
    public IconVariant Variant { get; set; }

    /// <summary>
    /// The icon size preset. Use SizeRaw for custom size values.
    /// </summary>
    [Parameter]
    public ComponentSize Size { get; set; } = ComponentSize.Md;

    /// <summary>
    /// Custom size value (e.g., '24px', '1.5rem', '18').
    /// Overrides Size if provided.
    /// </summary>
    [Parameter]
    public string? SizeRaw { get; set; }

    /// <summary>
    /// Icon color (from ComponentColor enum).
    /// Default: None (inherits currentColor from parent).
    /// </summary>
    [Parameter]
    public ComponentColor Color { get; set; } = ComponentColor.None;

    /// <summary>
    /// Custom CSS color value.
    /// Overrides Color if provided.
    /// </summary>
    [Parameter]
    public string? CustomColor { get; set; }

    /// <summary>
    /// Stroke width that replaces every stroke-width in the icon markup.
    /// </summary>
    [Parameter]
    public string? StrokeWidth { get; set; }

    /// <summary>
    /// Animation duration for spin animation.
    /// </summary>
    [Parameter]
    public string SpinDuration { get; set; } = "1s";

    /// <summary>
    /// Opacity for the duotone layer (0-1).
    /// </summary>
    [Parameter]
    public double DuotoneOpacity { get; set; } = 0.2;

    /// <summary>
    /// Custom CSS class(es) to apply to the root svg element.
    /// </summary>
    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// Custom CSS style to apply to the root svg element.
    /// </summary>
    [Parameter]
    public string? Style { get; set; }

    /// <summary>
    /// Accessible label for screen readers.
    /// Required if icon is meaningful; leave empty for decorative icons.
    /// </summary>
    [Parameter]
    public string? AriaLabel { get; set; }

    /// <summary>
    /// Show a placeholder glyph if the icon is not found.
    /// </summary>
    [Parameter]
    public bool ShowFallback { get; set; } = false;

    /// <summary>
    /// Enable infinite spin animation.
    /// </summary>
    [Parameter]
    public bool Spin { get; set; } = false;

    /// <summary>
    /// Flip icon horizontally.
    /// </summary>
    [Parameter]
    public bool MirrorHorizontal { get; set; } = false;

    /// <summary>
    /// Flip icon vertically.
    /// </summary>
    [Parameter]
    public bool MirrorVertical { get; set; } = false;

    /// <summary>
    /// Rotation angle in degrees (applied via transform style).
    /// </summary>
    [Parameter]
    public int Rotation { get; set; } = 0;

    /// <summary>
    /// Additional HTML attributes to apply to the svg element.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    /// <summary>
    /// SizeRaw is used as given, with no unit check; "18" becomes width="18", read as user units.
    /// </summary>
    private string SizeValue => SizeRaw ?? SizeToPx(Size);

    private static string SizeToPx(ComponentSize size) => size switch
    {
        ComponentSize.Sm => "16",
        ComponentSize.Md => "24",
        ComponentSize.Lg => "32",
        _ => "24"
    };

    /// <summary>
    /// Secondary maps to a light neutral shade here, unlike the darker neutral the Heading uses for
    /// Secondary.
    /// </summary>
    private static string ColorToCss(ComponentColor color) => color switch
    {
        ComponentColor.None => "currentColor",
        ComponentColor.Primary => "var(--color-bw-primary-600)",
        ComponentColor.Secondary => "var(--color-bw-neutral-100)",
        ComponentColor.Danger => "var(--color-bw-danger-600)",
        ComponentColor.Warning => "var(--color-bw-warning-500)",
        ComponentColor.Info => "var(--color-bw-info-500)",
        ComponentColor.Success => "var(--color-bw-success-600)",
        _ => "currentColor"
    };

    private bool HasAccessibleLabel => !string.IsNullOrWhiteSpace(AriaLabel);

    private string CombinedClass
    {
        get
        {
            var classes = new List<string> { "ph-icon" };
            if (!string.IsNullOrWhiteSpace(Class)) classes.Add(Class!);
            if (Spin) classes.Add("ph-spin");
            return string.Join(" ", classes);
        }
    }

    private string CombinedStyle
    {
        get
        {
            var styles = new List<string>();
            
            var transforms = new List<string>();
            if (Rotation != 0) transforms.Add($"rotate({Rotation}deg)");
            if (MirrorHorizontal) transforms.Add("scaleX(-1)");
            if (MirrorVertical) transforms.Add("scaleY(-1)");
            // Transforms apply in order: rotation, then horizontal flip, then vertical flip. With
            // Spin on, the spin animation also writes transform and overrides this static value
            // while it runs.
            if (transforms.Count > 0) styles.Add($"transform: {string.Join(" ", transforms)}");
            
            if (Spin) styles.Add($"animation: ph-spin-animation {SpinDuration} linear infinite");
            
            // The caller's Style comes last so its declarations win over the generated ones.
            if (!string.IsNullOrWhiteSpace(Style)) styles.Add(Style!);
            
            return string.Join("; ", styles);
        }
    }

    protected override void OnParametersSet()
    {
        // Markup is rebuilt on every parameter set because size, color, stroke and opacity all
        // change the SVG text.
        var content = IconWrapper.GetIconContent(Name, Variant);
        
        if (content != null)
        {
            _svgContent = PostProcessContent(content);
        }
        else
        {
            _svgContent = null;
        }
    }

    private string PostProcessContent(string content)
    {
        string processed = content;

        // Replace stroke-width if custom
        if (!string.IsNullOrEmpty(StrokeWidth))
        {
            // Every stroke-width attribute is replaced, whatever its original value.
            processed = Regex.Replace(
                processed,
                @"stroke-width=""[^""]*""",
                $@"stroke-width=""{System.Net.WebUtility.HtmlEncode(StrokeWidth)}""");
        }

        // Duotone opacity is part of the SVG markup, not a CSS class.
        // Only update the translucent layer; keep the solid accent at full opacity.
        if (Variant == IconVariant.Duotone && System.Math.Abs(DuotoneOpacity - 0.2) > 0.001)
        {
            processed = Regex.Replace(
                processed,
                @"opacity=""0\.2""",
                $@"opacity=""{DuotoneOpacity.ToString(CultureInfo.InvariantCulture)}""");
        }

        // Handle color for different variants
        string effectiveColor = CustomColor ?? ColorToCss(Color);

        // The icon data paints every variant through fill="currentColor", so the colour goes there.
        processed = Regex.Replace(
            processed,
            @"fill=""currentColor""",
            $@"fill=""{System.Net.WebUtility.HtmlEncode(effectiveColor)}""");

        return processed;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no markup found, the svg element is skipped entirely, and so are
        // AdditionalAttributes.
        if (!string.IsNullOrEmpty(_svgContent))
        {
            builder.OpenElement(0, "svg");
            builder.AddAttribute(1, "xmlns", "http://www.w3.org/2000/svg");
            builder.AddAttribute(2, "viewBox", "0 0 256 256");
            builder.AddAttribute(3, "width", SizeValue);
            builder.AddAttribute(4, "height", SizeValue);
            builder.AddAttribute(5, "class", CombinedClass);
            builder.AddAttribute(6, "style", CombinedStyle);
            builder.AddAttribute(7, "role", "img");
            // Screen readers skip the icon unless a non-blank label is given.
            builder.AddAttribute(8, "aria-hidden", HasAccessibleLabel ? null : "true");
            builder.AddAttribute(9, "aria-label", AriaLabel);
            builder.AddMultipleAttributes(10, AdditionalAttributes);
            // The processed markup is inserted as raw HTML. CustomColor and StrokeWidth were
            // HTML-encoded into it, so they stay inside their attributes.
            builder.AddContent(11, new MarkupString(_svgContent));
            builder.CloseElement();
            return;
        }

        // With no markup and ShowFallback off, nothing is rendered.
        if (ShowFallback)
        {
            builder.OpenElement(12, "span");
            // A null Class leaves a trailing space in the class attribute, which browsers ignore.
            builder.AddAttribute(13, "class", "phosphor-icon-missing " + Class);
            builder.AddAttribute(14, "title", $"Icon not found: {Name} ({Variant})");
            builder.AddMarkupContent(15, "\n        &#x25A1;\n    ");
            builder.CloseElement();
        }
    }
}
