/*
 * Two divider directions, Horizontal (0) and Vertical (1), as values.
 */
namespace RalvoVio.Components.Enums;

public enum DividerOrientation
{
    Horizontal,
    Vertical,
}
