/*
 * Four badge styles, from Solid to Dot, numbered 0 to 3.
 */
namespace RalvoVio.Components.Enums;

public enum BadgeVariant
{
    Solid,
    Soft,
    Outlined,
    Dot
}
