/*
 * Three button styles, Solid, Outlined and Ghost, as enum values.
 */
namespace RalvoVio.Components.Enums;

public enum ButtonVariant
{
    Solid,
    Outlined,
    Ghost
}
