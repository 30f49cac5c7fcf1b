using Microsoft.AspNetCore.Components;

using RalvoVio.Components.Enums;

namespace RalvoVio.Components;

/// <summary>
/// An invisible spacer that reserves the same height as a component's
/// label + hint text block. Use this to align a button or icon
/// horizontally with interactive fields that include labels and hints.
/// </summary>
public partial class FieldSpacer : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// The size of the spacer, should match the adjacent field's size.
    /// </summary>
    [Parameter] public ComponentSize Size { get; set; } = ComponentSize.Md;

    /// <summary>
    /// The content placed inside the spacer (typically a Button or Icon).
    /// </summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Custom CSS class to override default classList.
    /// </summary>
    [Parameter] public string? CustomClass { get; set; }

    /// <summary>
    /// Additional HTML attributes to be applied to the container element.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    /// <summary>
    /// Text size and bottom margin must match the label styling for the same size, so the invisible
    /// line takes up the same height as a label. "invisible" keeps that space while hiding the
    /// content.
    /// </summary>
    private string SpacerClasses => Size switch
    {
        ComponentSize.Sm => "block text-sm font-medium mb-1 invisible",
        ComponentSize.Md => "block text-base font-medium mb-1.5 invisible",
        ComponentSize.Lg => "block text-lg font-medium mb-2 invisible",
        _ => "block text-base font-medium mb-1.5 invisible"
    };

    private string ContainerClasses
    {
        get
        {
            // A non-blank CustomClass replaces the container class entirely. Otherwise the
            // container gets no class at all.
            if (!string.IsNullOrWhiteSpace(CustomClass))
                return CustomClass;

            return string.Empty;
        }
    }
}
