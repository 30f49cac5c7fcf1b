/*
 * Two popup directions; an unassigned value falls back to Bottom, member zero.
 */
namespace RalvoVio.Components.Enums;

public enum PopupDirection
{
    Bottom,
    Top
}
