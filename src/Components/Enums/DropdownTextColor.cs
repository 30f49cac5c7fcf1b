/*
 * Text colour choices Auto, Light and Dark, with Auto as default.
 */
namespace RalvoVio.Components.Enums;

public enum DropdownTextColor
{
    Auto,
    Light,
    Dark
}
