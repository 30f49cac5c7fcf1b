/*
 * Two tab styles, and Line is the default as member zero.
 */
namespace RalvoVio.Components.Enums;

public enum TabStyle
{
    Line,
    Pill
}
