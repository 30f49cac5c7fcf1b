/*
 * Four resize modes; None is zero, so unset values default to None.
 */
namespace RalvoVio.Components.Enums;

public enum TextAreaResize
{
    None,
    Vertical,
    Horizontal,
    Both
}
