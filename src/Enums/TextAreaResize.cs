/*
 * Resize options; None equals zero, so an uninitialized value means None.
 */
namespace RalvoVio.Enums;

public enum TextAreaResize
{
    None,
    Vertical,
    Horizontal,
    Both
}
