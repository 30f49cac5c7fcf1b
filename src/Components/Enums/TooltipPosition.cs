/*
 * Four tooltip sides, where an unassigned value defaults to Top.
 */
namespace RalvoVio.Components.Enums;

public enum TooltipPosition
{
    Top,
    Bottom,
    Left,
    Right
}
