/*
 * Six colour roles plus None, which is last, numbered 6.
 */
namespace RalvoVio.Components.Enums;

public enum ComponentColor
{
    Primary,
    Secondary,
    Danger,
    Warning,
    Info,
    Success,
    None
}
