/*
 * Three component sizes, Sm, Md and Lg, numbered 0 to 2.
 */
namespace RalvoVio.Components.Enums;

public enum ComponentSize
{
    Sm,
    Md,
    Lg
}
