/*
 * Two sidebar sides, with Left as the default zero value.
 */
namespace RalvoVio.Components.Enums;

public enum SidebarPosition
{
    Left,
    Right
}
