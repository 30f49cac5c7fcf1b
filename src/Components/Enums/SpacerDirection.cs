/*
 * Two spacer axes; a field left unset defaults to Vertical.
 */
namespace RalvoVio.Components.Enums;

public enum SpacerDirection
{
    Vertical,
    Horizontal
}
