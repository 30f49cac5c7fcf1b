/*
 * Renders a div laid out as a flex container, turning the enum and string parameters into a class
 * list plus an inline style of custom properties. Fixed choices such as direction, justify, align
 * and wrap map straight to utility class names. Free-form sizes for gap, width, margin and padding
 * become a class of the form x-[var(--bw-flex-…)], paired with a --bw-flex-… declaration in the
 * style attribute. Each paired class getter and style getter test the same condition, so a var()
 * class never appears without its property. Children are wrapped in a cascading bool named
 * BwIsFlexRow.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

public class Flex : Microsoft.AspNetCore.Components.ComponentBase
{
	[Parameter]
	public FlexDirection Direction { get; set; }

	[Parameter]
	public FlexJustify Justify { get; set; }

	[Parameter]
	public FlexAlign Align { get; set; } = FlexAlign.Stretch;

	[Parameter]
	public FlexWrap Wrap { get; set; }

	/// <summary>
	/// Gap and the spacing parameters take either a scale number, multiplied by 0.25 to give rem,
	/// or a literal ending in px, rem or %, so the default "4" becomes 1rem.
	/// </summary>
	[Parameter]
	public string Gap { get; set; } = "4";

	/// <summary>
	/// The default "full" renders as w-full with no style entry; ComputedWidth handles every other
	/// value.
	/// </summary>
	[Parameter]
	public string Width { get; set; } = "full";

	/// <summary>
	/// Margin is the fallback for each side whose own parameter is null, so a side value wins over
	/// it, even "0".
	/// </summary>
	[Parameter]
	public string? Margin { get; set; }

	[Parameter]
	public string? MarginTop { get; set; }

	[Parameter]
	public string? MarginRight { get; set; }

	[Parameter]
	public string? MarginBottom { get; set; }

	[Parameter]
	public string? MarginLeft { get; set; }

	/// <summary>
	/// Padding uses the same fallback as Margin: each PaddingX overrides Padding only when it is
	/// non-null.
	/// </summary>
	[Parameter]
	public string? Padding { get; set; }

	[Parameter]
	public string? PaddingTop { get; set; }

	[Parameter]
	public string? PaddingRight { get; set; }

	[Parameter]
	public string? PaddingBottom { get; set; }

	[Parameter]
	public string? PaddingLeft { get; set; }

	[Parameter]
	public RenderFragment? ChildContent { get; set; }

	[Parameter]
	public string? CustomClass { get; set; }

	/// <summary>
	/// Collects every attribute passed to the component that matches no parameter, and
	/// BuildRenderTree splats them onto the div.
	/// </summary>
	[Parameter(CaptureUnmatchedValues = true)]
	public Dictionary<string, object>? AdditionalAttributes { get; set; }

	/// <summary>
	/// Turns a spacing string into a CSS length. "0" and "auto" pass through, and px, rem and %
	/// suffixes are kept as written. A plain number is read with the invariant culture and scaled
	/// by 0.25 rem, so "4" gives 1rem and "2.5" gives 0.625rem. Anything else, including an empty
	/// string, falls back to "0".
	/// </summary>
	static string ResolveSpacing(string value) => value switch {
		"0" => "0",
		"auto" => "auto",
		_ when value.EndsWith("px") => value,
		_ when value.EndsWith("rem") => value,
		_ when value.EndsWith("%") => value,
		_ when double.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, out var n) => (n * 0.25).ToString(System.Globalization.CultureInfo.InvariantCulture) + "rem",
		_ => "0"
	};

	/// <summary>
	/// Joins "flex" and the per-concern classes in a fixed order with CustomClass last, dropping
	/// empty entries so unset margin and padding sides add no stray spaces.
	/// </summary>
	string CssClasses => string.Join(' ',
		new[] { "flex", DirectionClasses, JustifyClasses, AlignClasses, WrapClasses, GapClasses, WidthClasses,
			      MarginTopClasses, MarginRightClasses, MarginBottomClasses, MarginLeftClasses,
			      PaddingTopClasses, PaddingRightClasses, PaddingBottomClasses, PaddingLeftClasses }
				.Concat(string.IsNullOrEmpty(CustomClass) ? [] : [CustomClass])
				.Where(c => !string.IsNullOrEmpty(c)));

	/// <summary>
	/// Built only from custom-property declarations, with empty entries filtered out. The result is
	/// an empty string only when Gap is "0", the width resolves to 100% and no margin or padding
	/// side is set.
	/// </summary>
	string ComputedStyle => string.Join(' ',
		new[] { ComputedWidthStyle, ComputedGapStyle,
			      ComputedMarginTopStyle, ComputedMarginRightStyle, ComputedMarginBottomStyle, ComputedMarginLeftStyle,
			      ComputedPaddingTopStyle, ComputedPaddingRightStyle, ComputedPaddingBottomStyle, ComputedPaddingLeftStyle }
			.Where(s => !string.IsNullOrEmpty(s)));

	/// <summary>
	/// Both the class and the style compare ComputedWidth against "100%", so full width uses the
	/// fixed class and every other width reads --bw-flex-width.
	/// </summary>
	string WidthClasses => ComputedWidth == "100%"
		? "w-full"
		: "w-[var(--bw-flex-width)]";

	string ComputedWidthStyle => ComputedWidth == "100%"
		? string.Empty
		: $"--bw-flex-width: {ComputedWidth};";

	/// <summary>
	/// Maps like ResolveSpacing except that "full" and unrecognised text both give 100% rather than
	/// 0. For example, "10" gives 2.5rem, and "auto" is emitted through the custom property.
	/// </summary>
	string ComputedWidth => Width switch {
		"full" => "100%",
		"auto" => "auto",
		_ when Width.EndsWith("px") => Width,
		_ when Width.EndsWith("rem") => Width,
		_ when Width.EndsWith("%") => Width,
		_ when double.TryParse(Width, System.Globalization.CultureInfo.InvariantCulture, out var n) => (n * 0.25).ToString(System.Globalization.CultureInfo.InvariantCulture) + "rem",
		_ => "100%"
	};

	/// <summary>
	/// With Margin "2" and MarginTop "0", the top side gets mt-0 with no --bw-flex-mt, while the
	/// other sides get 0.5rem.
	/// </summary>
	string? EffectiveMarginTop => MarginTop ?? Margin;
	/// <summary>
	/// null adds no class, and "0" and "auto" have fixed classes. Every other value, including an
	/// empty string, uses the var() class whose property ComputedMarginTopStyle sets.
	/// </summary>
	string MarginTopClasses => EffectiveMarginTop switch {
		null => string.Empty,
		"0" => "mt-0",
		"auto" => "mt-auto",
		_ => "mt-[var(--bw-flex-mt)]",
	};
	/// <summary>
	/// Skips exactly the cases MarginTopClasses handles without var(); the right, bottom and left
	/// sides below follow the same pattern.
	/// </summary>
	string ComputedMarginTopStyle => EffectiveMarginTop is null or "0" or "auto"
		? string.Empty : $"--bw-flex-mt: {ResolveSpacing(EffectiveMarginTop)};";

	string? EffectiveMarginRight => MarginRight ?? Margin;
	string MarginRightClasses => EffectiveMarginRight switch {
		null => string.Empty,
		"0" => "mr-0",
		"auto" => "mr-auto",
		_ => "mr-[var(--bw-flex-mr)]",
	};
	string ComputedMarginRightStyle => EffectiveMarginRight is null or "0" or "auto"
		? string.Empty : $"--bw-flex-mr: {ResolveSpacing(EffectiveMarginRight)};";

	string? EffectiveMarginBottom => MarginBottom ?? Margin;
	string MarginBottomClasses => EffectiveMarginBottom switch {
		null => string.Empty,
		"0" => "mb-0",
		"auto" => "mb-auto",
		_ => "mb-[var(--bw-flex-mb)]",
	};
	string ComputedMarginBottomStyle => EffectiveMarginBottom is null or "0" or "auto"
		? string.Empty : $"--bw-flex-mb: {ResolveSpacing(EffectiveMarginBottom)};";

	string? EffectiveMarginLeft => MarginLeft ?? Margin;
	string MarginLeftClasses => EffectiveMarginLeft switch {
		null => string.Empty,
		"0" => "ml-0",
		"auto" => "ml-auto",
		_ => "ml-[var(--bw-flex-ml)]",
	};
	string ComputedMarginLeftStyle => EffectiveMarginLeft is null or "0" or "auto"
		? string.Empty : $"--bw-flex-ml: {ResolveSpacing(EffectiveMarginLeft)};";

	/// <summary>
	/// Padding has no auto class, so "auto" goes through the var() class and ResolveSpacing passes
	/// it on unchanged.
	/// </summary>
	string? EffectivePaddingTop => PaddingTop ?? Padding;
	string PaddingTopClasses => EffectivePaddingTop switch {
		null => string.Empty,
		"0" => "pt-0",
		_ => "pt-[var(--bw-flex-pt)]",
	};
	string ComputedPaddingTopStyle => EffectivePaddingTop is null or "0"
		? string.Empty : $"--bw-flex-pt: {ResolveSpacing(EffectivePaddingTop)};";

	string? EffectivePaddingRight => PaddingRight ?? Padding;
	string PaddingRightClasses => EffectivePaddingRight switch {
		null => string.Empty,
		"0" => "pr-0",
		_ => "pr-[var(--bw-flex-pr)]",
	};
	string ComputedPaddingRightStyle => EffectivePaddingRight is null or "0"
		? string.Empty : $"--bw-flex-pr: {ResolveSpacing(EffectivePaddingRight)};";

	string? EffectivePaddingBottom => PaddingBottom ?? Padding;
	string PaddingBottomClasses => EffectivePaddingBottom switch {
		null => string.Empty,
		"0" => "pb-0",
		_ => "pb-[var(--bw-flex-pb)]",
	};
	string ComputedPaddingBottomStyle => EffectivePaddingBottom is null or "0"
		? string.Empty : $"--bw-flex-pb: {ResolveSpacing(EffectivePaddingBottom)};";

	string? EffectivePaddingLeft => PaddingLeft ?? Padding;
	string PaddingLeftClasses => EffectivePaddingLeft switch {
		null => string.Empty,
		"0" => "pl-0",
		_ => "pl-[var(--bw-flex-pl)]",
	};
	string ComputedPaddingLeftStyle => EffectivePaddingLeft is null or "0"
		? string.Empty : $"--bw-flex-pl: {ResolveSpacing(EffectivePaddingLeft)};";

	/// <summary>
	/// True only for the two row directions; it is sent to children as the BwIsFlexRow cascading
	/// value.
	/// </summary>
	bool _isFlexRow => Direction is FlexDirection.Row or FlexDirection.RowReverse;

	/// <summary>
	/// Enum values outside the named cases fall back to the row, start, stretch and nowrap classes
	/// in this switch and the next three.
	/// </summary>
	string DirectionClasses => Direction switch {
		FlexDirection.Row => "flex-row",
		FlexDirection.RowReverse => "flex-row-reverse",
		FlexDirection.Column => "flex-col",
		FlexDirection.ColumnReverse => "flex-col-reverse",
		_ => "flex-row"
	};

	string JustifyClasses => Justify switch {
		FlexJustify.Start => "justify-start",
		FlexJustify.Center => "justify-center",
		FlexJustify.End => "justify-end",
		FlexJustify.Between => "justify-between",
		FlexJustify.Around => "justify-around",
		FlexJustify.Evenly => "justify-evenly",
		_ => "justify-start"
	};

	string AlignClasses => Align switch {
		FlexAlign.Start => "items-start",
		FlexAlign.Center => "items-center",
		FlexAlign.End => "items-end",
		FlexAlign.Stretch => "items-stretch",
		FlexAlign.Baseline => "items-baseline",
		_ => "items-stretch"
	};

	string WrapClasses => Wrap switch {
		FlexWrap.NoWrap => "flex-nowrap",
		FlexWrap.Wrap => "flex-wrap",
		FlexWrap.WrapReverse => "flex-wrap-reverse",
		_ => "flex-nowrap"
	};

	/// <summary>
	/// Gap "0" uses the fixed class; any other gap, such as the default "4" (1rem), goes through
	/// --bw-flex-gap.
	/// </summary>
	string GapClasses => Gap == "0"
		? "gap-0"
		: "gap-[var(--bw-flex-gap)]";

	string ComputedGapStyle => Gap == "0"
		? string.Empty
		: $"--bw-flex-gap: {ResolveSpacing(Gap)};";

	/// <summary>
	/// Sequence numbers are fixed literals so Blazor's diffing can match frames between renders.
	/// AdditionalAttributes are added after class and style, so a splatted class or style attribute
	/// replaces the computed one.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", CssClasses);
		builder.AddAttribute(2, "style", ComputedStyle);
		builder.AddMultipleAttributes(3, AdditionalAttributes);
		builder.OpenComponent(4, typeof(CascadingValue<bool>));
		builder.AddComponentParameter(5, "Value", _isFlexRow);
		builder.AddComponentParameter(6, "Name", "BwIsFlexRow");
		// Children render inside the CascadingValue, so any descendant declaring a cascading
		// parameter named BwIsFlexRow receives the row flag.
		builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => {
			content.AddContent(8, ChildContent);
		}));
		builder.CloseComponent();
		builder.CloseElement();
	}
}
