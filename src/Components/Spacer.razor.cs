using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components
{
    /// <summary>
    /// Flexible space divider component for creating custom-sized gaps between content.
    /// </summary>
    /// <remarks>
    /// <para>The Spacer component provides flexible spacing options including:</para>
    /// <list type="bullet">
    /// <item>Vertical and horizontal spacing</item>
    /// <item>Custom gap size resolved against the spacing scale</item>
    /// </list>
    /// </remarks>
    public class Spacer : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Gets or sets the direction of the spacer.
        /// </summary>
        /// <value>Default is <see cref="SpacerDirection.Vertical"/>.</value>
        [Parameter] public SpacerDirection Direction { get; set; }

        /// <summary>
        /// Gets or sets a custom CSS class to add to the spacer.
        /// </summary>
        [Parameter] public string? CustomClass { get; set; }

        /// <summary>
        /// Gets or sets additional HTML attributes to apply to the spacer element.
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object>? AdditionalAttributes { get; set; }

        /// <summary>
        /// Size of the gap, resolved against the spacing scale.
        /// </summary>
        [Parameter] public string Gap { get; set; } = "4";

        // Computed properties for rendering
        private string CssClasses => string.Join(' ', AllClasses().Where(c => !string.IsNullOrEmpty(c)));

        /// <summary>Inline CSS variable carrying the resolved gap size for this spacer.</summary>
        private string ComputedStyle => $"--bw-spacer-gap: {ComponentBase.ResolveSpacing(Gap)};";
        /// <summary>
        /// DirectionClasses is always yielded first; CustomClass is added only when it is
        /// non-empty.
        /// </summary>
        private IEnumerable<string> AllClasses()
        {
            yield return DirectionClasses;
            if (!string.IsNullOrEmpty(CustomClass)) yield return CustomClass!;
        }

        /// <summary>
        /// Both direction classes read the same --bw-spacer-gap variable set in the inline style,
        /// so changing Gap never changes the class list.
        /// </summary>
        private string DirectionClasses => Direction switch
        {
            SpacerDirection.Vertical   => "h-[var(--bw-spacer-gap)]",
            SpacerDirection.Horizontal => "w-[var(--bw-spacer-gap)] inline-block",
            _ => "h-[var(--bw-spacer-gap)]",
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", CssClasses);
            builder.AddAttribute(2, "style", ComputedStyle);
            // The spacer is hidden from assistive technology because it carries no content.
            builder.AddAttribute(3, "aria-hidden", "true");
            // Unmatched attributes come after the fixed ones, so a caller's class, style or
            // aria-hidden replaces the built-in value.
            builder.AddMultipleAttributes(4, AdditionalAttributes);
            builder.CloseElement();
        }
    }
}
