/*
 * Two dropdown looks, Default (0) and Transparent (1), as values.
 */
namespace RalvoVio.Components.Enums;

public enum DropdownVariant
{
    Default,
    Transparent
}
