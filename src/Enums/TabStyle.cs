/*
 * Two tab style choices; Line is zero and so the default.
 */
namespace RalvoVio.Enums;

public enum TabStyle
{
    Line,
    Pill
}
