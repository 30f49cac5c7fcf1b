/*
 * Four side choices numbered from zero; Top is the default value.
 */
namespace RalvoVio.Enums;

public enum TooltipPosition
{
    Top,
    Bottom,
    Left,
    Right
}
