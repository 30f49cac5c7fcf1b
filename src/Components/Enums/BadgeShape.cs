/*
 * Two badge shapes, Pill and Rounded, as plain enum values.
 */
namespace RalvoVio.Components.Enums;

public enum BadgeShape
{
    Pill,
    Rounded
}
