/*
 * Renders a div whose flex layout is carried entirely in inline custom properties named --bw-fr-*,
 * with one base set and optional overrides for sm, md and lg. AllClasses and AllStyles are lazy
 * sequences that CssClasses and ComputedStyle filter and join, so empty entries vanish. The base
 * direction, justify, align, wrap and gap are always written, while a breakpoint entry appears
 * only when its nullable parameter is set. Children are wrapped in a BwIsFlexRow cascading bool
 * computed from the base direction alone.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

public class FlexResponsive : ComponentBase {
	protected override string CssPrefix => "fr";
	protected override string IdPrefix => "bw-fr";

	/// <summary>
	/// Defaults to Column, so BwIsFlexRow is false unless Direction is set to a row value.
	/// </summary>
	[Parameter]
	public FlexDirection Direction { get; set; } = FlexDirection.Column;

	[Parameter]
	public FlexJustify Justify { get; set; }

	[Parameter]
	public FlexAlign Align { get; set; } = FlexAlign.Stretch;

	[Parameter]
	public FlexWrap Wrap { get; set; }

	[Parameter]
	public string Gap { get; set; } = "4";

	/// <summary>
	/// Breakpoint parameters are null when not given and then emit no --bw-fr-*-sm, -md or -lg
	/// property.
	/// </summary>
	[Parameter]
	public FlexDirection? DirectionSm { get; set; }

	[Parameter]
	public FlexJustify? JustifySm { get; set; }

	[Parameter]
	public FlexAlign? AlignSm { get; set; }

	[Parameter]
	public FlexWrap? WrapSm { get; set; }

	[Parameter]
	public string? GapSm { get; set; }

	[Parameter]
	public FlexDirection? DirectionMd { get; set; }

	[Parameter]
	public FlexJustify? JustifyMd { get; set; }

	[Parameter]
	public FlexAlign? AlignMd { get; set; }

	[Parameter]
	public FlexWrap? WrapMd { get; set; }

	[Parameter]
	public string? GapMd { get; set; }

	[Parameter]
	public FlexDirection? DirectionLg { get; set; }

	[Parameter]
	public FlexJustify? JustifyLg { get; set; }

	[Parameter]
	public FlexAlign? AlignLg { get; set; }

	[Parameter]
	public FlexWrap? WrapLg { get; set; }

	[Parameter]
	public string? GapLg { get; set; }

	[Parameter]
	public RenderFragment? ChildContent { get; set; }


	/// <summary>
	/// Drops empty entries from AllClasses so unset margin and padding sides leave no gaps in the
	/// class list.
	/// </summary>
	string CssClasses => string.Join(' ',
		AllClasses().Where(c => !string.IsNullOrEmpty(c)));

	string ComputedStyle => string.Join(' ',
		AllStyles().Where(s => !string.IsNullOrEmpty(s)));

	IEnumerable<string> AllClasses()
	{
		// No layout classes are emitted here; direction, justify, align, wrap and gap go through
		// AllStyles instead.
		yield return "bw-flex-responsive";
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
			yield return CustomClass;
	}

	IEnumerable<string> AllStyles()
	{
		// The five base declarations come first and are never skipped; with the default Direction
		// this writes --bw-fr-dir: column;.
		yield return $"--bw-fr-dir: {DirectionValue(Direction)};";
		yield return $"--bw-fr-justify: {JustifyValue(Justify)};";
		yield return $"--bw-fr-align: {AlignValue(Align)};";
		yield return $"--bw-fr-wrap: {WrapValue(Wrap)};";
		yield return $"--bw-fr-gap: {ResolveSpacing(Gap)};";
		// Each override uses the same mappers as the base, so DirectionMd set to Row adds
		// --bw-fr-dir-md: row;.
		if (DirectionSm != null) yield return $"--bw-fr-dir-sm: {DirectionValue(DirectionSm.Value)};";
		if (JustifySm != null) yield return $"--bw-fr-justify-sm: {JustifyValue(JustifySm.Value)};";
		if (AlignSm != null) yield return $"--bw-fr-align-sm: {AlignValue(AlignSm.Value)};";
		if (WrapSm != null) yield return $"--bw-fr-wrap-sm: {WrapValue(WrapSm.Value)};";
		if (GapSm != null) yield return $"--bw-fr-gap-sm: {ResolveSpacing(GapSm)};";
		if (DirectionMd != null) yield return $"--bw-fr-dir-md: {DirectionValue(DirectionMd.Value)};";
		if (JustifyMd != null) yield return $"--bw-fr-justify-md: {JustifyValue(JustifyMd.Value)};";
		if (AlignMd != null) yield return $"--bw-fr-align-md: {AlignValue(AlignMd.Value)};";

		if (WrapMd != null) yield return $"--bw-fr-wrap-md: {WrapValue(WrapMd.Value)};";
		if (GapMd != null) yield return $"--bw-fr-gap-md: {ResolveSpacing(GapMd)};";
		if (DirectionLg != null) yield return $"--bw-fr-dir-lg: {DirectionValue(DirectionLg.Value)};";
		if (JustifyLg != null) yield return $"--bw-fr-justify-lg: {JustifyValue(JustifyLg.Value)};";
		if (AlignLg != null) yield return $"--bw-fr-align-lg: {AlignValue(AlignLg.Value)};";
		if (WrapLg != null) yield return $"--bw-fr-wrap-lg: {WrapValue(WrapLg.Value)};";
		if (GapLg != null) yield return $"--bw-fr-gap-lg: {ResolveSpacing(GapLg)};";

		// Width, margin and padding declarations follow the breakpoint entries, and ComputedStyle
		// drops any that are empty.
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
	/// Reads only the base Direction: with Direction Column and DirectionMd Row, the cascaded flag
	/// is still false.
	/// </summary>
	bool _isFlexRow => Direction is FlexDirection.Row or FlexDirection.RowReverse;

	/// <summary>
	/// Maps to the CSS flex-direction keyword, with row as the fallback.
	/// </summary>
	static string DirectionValue(FlexDirection dir) => dir switch
	{
		FlexDirection.Row => "row",
		FlexDirection.RowReverse => "row-reverse",
		FlexDirection.Column => "column",
		FlexDirection.ColumnReverse => "column-reverse",
		_ => "row"
	};

	/// <summary>
	/// Maps to justify-content keywords; for example, Between becomes space-between, and unknown
	/// values give flex-start.
	/// </summary>
	static string JustifyValue(FlexJustify justify) => justify switch
	{
		FlexJustify.Start => "flex-start",
		FlexJustify.Center => "center",
		FlexJustify.End => "flex-end",
		FlexJustify.Between => "space-between",
		FlexJustify.Around => "space-around",
		FlexJustify.Evenly => "space-evenly",
		_ => "flex-start"
	};

	/// <summary>
	/// Maps to align-items keywords, with stretch as the fallback.
	/// </summary>
	static string AlignValue(FlexAlign align) => align switch
	{
		FlexAlign.Start => "flex-start",
		FlexAlign.Center => "center",
		FlexAlign.End => "flex-end",
		FlexAlign.Stretch => "stretch",
		FlexAlign.Baseline => "baseline",
		_ => "stretch"
	};

	/// <summary>
	/// Maps to flex-wrap keywords, falling back to nowrap.
	/// </summary>
	static string WrapValue(FlexWrap wrap) => wrap switch
	{
		FlexWrap.NoWrap => "nowrap",
		FlexWrap.Wrap => "wrap",
		FlexWrap.WrapReverse => "wrap-reverse",
		_ => "nowrap"
	};

	/// <summary>
	/// AdditionalAttributes are splatted after class and style, so a caller's class or style
	/// attribute replaces the computed value.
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
		builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => {
			content.AddContent(8, ChildContent);
		}));
		builder.CloseComponent();
		builder.CloseElement();
	}
}
