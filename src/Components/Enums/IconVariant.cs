/*
 * Lists six icon style choices; Regular, as member zero, is the default value.
 */
namespace RalvoVio.Components.Enums;

public enum IconVariant
{
    Regular,
    Bold,
    Fill,
    Thin,
    Light,
    Duotone
}
