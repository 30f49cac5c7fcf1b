/*
 * Renders one sidebar navigation entry as a NavLink whose label, icon and tooltip depend on
 * whether an enclosing sidebar cascades SidebarCollapsed as true. The class string is assembled
 * from layout, colour, width and optional margin pieces. A separate active-class string, chosen
 * from Color, is handed to NavLink, which applies it when the current URI matches Href under
 * Match. Inline style is built the same way from the width and margin style strings. With no
 * cascading value, IsCollapsed stays false and the item renders in its expanded form.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace RalvoVio.Components
{
    /// <summary>
    /// Individual navigation item inside a Sidebar.
    /// Renders as a NavLink for declarative active-state tracking.
    /// When ItemIcon is supplied and the sidebar is collapsed, only the icon is
    /// shown — making it safe for mobile icon-based navigation.
    /// </summary>
    public class SidebarItem : ComponentBase
    {
        /// <summary>
        /// Overrides of base-class members that give this component its own CSS and id prefixes.
        /// </summary>
        protected override string CssPrefix => "sbi";
        protected override string IdPrefix  => "bw-sbi";

        // ── Parameters ───────────────────────────────────────────────────────

        [Parameter] public string    Text  { get; set; } = string.Empty;

        /// <summary>Color applied to hover and active states (default: None → neutral).</summary>
        [Parameter] public ComponentColor Color { get; set; } = ComponentColor.None;

        // Width defaults to full so items fill the sidebar naturally.
        public SidebarItem() => Width = "full";

        /// <summary>Optional icon displayed to the left of the label.</summary>
        [Parameter] public IconName? ItemIcon { get; set; }

        /// <summary>Which URI should activate this item.</summary>
        [Parameter] public string? Href { get; set; }

        /// <summary>Match mode passed to NavLink — defaults to NavLinkMatch.Prefix.
        /// Use NavLinkMatch.All for an exact match.</summary>
        [Parameter] public NavLinkMatch Match { get; set; }

        /// <summary>Cascaded from Sidebar — true when collapsed to icon-only mode.</summary>
        [CascadingParameter(Name = "SidebarCollapsed")] private bool IsCollapsed { get; set; }

        // ── Computed CSS ─────────────────────────────────────────────────────

        private string ItemClasses => string.Join(' ', AllItemClasses().Where(c => !string.IsNullOrEmpty(c)));
        /// <summary>
        /// Empty pieces are dropped before joining, so an item with no width or margin styles gets
        /// an empty string rather than stray spaces.
        /// </summary>
        private string ComputedStyle => string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

        /// <summary>
        /// Yields classes in a fixed order: layout for the current mode, colour, transition, width,
        /// margins, then CustomClass last. Collapsed layout centres the content and drops the gap,
        /// horizontal padding and text size, because only the icon is shown.
        /// </summary>
        private IEnumerable<string> AllItemClasses()
        {
            yield return IsCollapsed
                ? "flex items-center justify-center p-2 rounded-lg"
                : "flex items-center gap-2 px-3 py-2 text-sm rounded-lg";
            yield return ColorClasses;
            yield return "transition-colors duration-150";
            yield return WidthClasses;
            // Margin classes are added only when at least one side has an effective margin,
            // whereas AllStyles yields every margin style string and relies on the empty filter.
            if (HasExplicitMargin)
            {
                yield return MarginTopClasses;
                yield return MarginRightClasses;
                yield return MarginBottomClasses;
                yield return MarginLeftClasses;
            }
            if (!string.IsNullOrEmpty(CustomClass)) yield return CustomClass;
        }

        private IEnumerable<string> AllStyles()
        {
            yield return ComputedWidthStyle;
            yield return ComputedMarginTopStyle;
            yield return ComputedMarginRightStyle;
            yield return ComputedMarginBottomStyle;
            yield return ComputedMarginLeftStyle;
        }

        private bool HasExplicitMargin =>
            EffectiveMarginTop != null || EffectiveMarginRight != null ||
            EffectiveMarginBottom != null || EffectiveMarginLeft != null;

        /// <summary>
        /// Inactive text and hover colours; None and any unlisted value share the neutral pair used
        /// by Secondary. The active fallback below is primary instead, so a None item turns primary
        /// once its route matches.
        /// </summary>
        private string ColorClasses => Color switch
        {
            ComponentColor.Primary    => "text-bw-primary-700 dark:text-bw-primary-400 hover:bg-bw-primary-50 dark:hover:bg-bw-primary-950",
            ComponentColor.Secondary  => "text-bw-neutral-700 dark:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-800",
            ComponentColor.Danger     => "text-bw-danger-700 dark:text-bw-danger-400 hover:bg-bw-danger-50 dark:hover:bg-bw-danger-950",
            ComponentColor.Warning    => "text-bw-warning-600 dark:text-bw-warning-400 hover:bg-bw-warning-50 dark:hover:bg-bw-warning-950",
            ComponentColor.Info       => "text-bw-info-600 dark:text-bw-info-400 hover:bg-bw-info-50 dark:hover:bg-bw-info-950",
            ComponentColor.Success    => "text-bw-success-700 dark:text-bw-success-400 hover:bg-bw-success-50 dark:hover:bg-bw-success-950",
            _                         => "text-bw-neutral-700 dark:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-800",
        };

        // ── NavLink active class ─────────────────────────────────────────────

        private string ActiveClasses => Color switch
        {
            ComponentColor.Primary    => "bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-700 dark:text-bw-primary-400 font-medium",
            ComponentColor.Secondary  => "bg-bw-neutral-100 dark:bg-bw-neutral-800 text-bw-neutral-900 dark:text-bw-neutral-100 font-medium",
            ComponentColor.Danger     => "bg-bw-danger-50 dark:bg-bw-danger-950 text-bw-danger-700 dark:text-bw-danger-400 font-medium",
            ComponentColor.Warning    => "bg-bw-warning-50 dark:bg-bw-warning-950 text-bw-warning-700 dark:text-bw-warning-400 font-medium",
            ComponentColor.Info       => "bg-bw-info-50 dark:bg-bw-info-950 text-bw-info-700 dark:text-bw-info-400 font-medium",
            ComponentColor.Success    => "bg-bw-success-50 dark:bg-bw-success-950 text-bw-success-700 dark:text-bw-success-400 font-medium",
            _                         => "bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-700 dark:text-bw-primary-400 font-medium",
        };

        /// <summary>When collapsed use Medium icon for tap-friendly touch targets. Sm when expanded for visual rhythm with text.</summary>
        private ComponentSize IconSize => IsCollapsed ? ComponentSize.Md : ComponentSize.Sm;

        // ── Rendering ────────────────────────────────────────────────────────

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames between
            // renders, and the icon and label keep their own numbers even when a branch is
            // skipped.
            builder.OpenComponent<NavLink>(0);
            builder.AddComponentParameter(1, "href", Href);
            // NavLink adds ActiveClass to this class value when the URI matches, so the base
            // classes are present in both states.
            builder.AddComponentParameter(2, "class", ItemClasses);
            builder.AddComponentParameter(3, "style", ComputedStyle);
            builder.AddComponentParameter(4, "ActiveClass", ActiveClasses);
            builder.AddComponentParameter(5, "Match", Match);
            // The label becomes a tooltip only in collapsed mode, where the text span is not
            // rendered; expanded items pass null.
            builder.AddComponentParameter(6, "title", IsCollapsed ? Text : null);
            builder.AddMultipleAttributes(7, AdditionalAttributes);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
            {
                // The icon is rendered before the label so it sits on the left of the flex row.
                if (ItemIcon.HasValue)
                {
                    content.OpenComponent<Icon>(9);
                    content.AddComponentParameter(10, "Name", ItemIcon.Value);
                    content.AddComponentParameter(11, "Size", IconSize);
                    content.CloseComponent();
                }
                // When collapsed only the icon remains, so an item collapsed without ItemIcon
                // renders a link with no visible content, only its title.
                if (!IsCollapsed)
                {
                    content.OpenElement(12, "span");
                    // truncate keeps a long label on one line with an ellipsis instead of wrapping
                    // inside the full-width row.
                    content.AddAttribute(13, "class", "truncate");
                    content.AddContent(14, Text);
                    content.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }
}
