namespace RalvoVio.Enums;

/// <summary>
/// Expand mode for accordion items: single (only one open at a time) or multiple (multiple can be open).
/// </summary>
public enum AccordionExpandMode
{
    /// <summary>Only one accordion item can be expanded at a time.</summary>
    Single,
    /// <summary>Multiple accordion items can be expanded simultaneously.</summary>
    Multiple
}
