/*
 * Two side options; an unset SidebarPosition defaults to Left, value zero.
 */
namespace RalvoVio.Enums
{
    public enum SidebarPosition
    {
        Left,
        Right
    }
}
