/*
 * Icon style options numbered from zero, so an unset value means Regular.
 */
namespace RalvoVio.Enums;

public enum IconVariant
{
    Regular,
    Bold,
    Fill,
    Thin,
    Light,
    Duotone
}
