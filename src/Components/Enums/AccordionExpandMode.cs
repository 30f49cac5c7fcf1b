/*
 * Two expansion modes, Single and Multiple, as plain enum values.
 */
namespace RalvoVio.Components.Enums;

public enum AccordionExpandMode
{
    Single,
    Multiple
}
