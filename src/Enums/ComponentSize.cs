/*
 * Lists three sizes; Icon renders Sm, Md and Lg at 16, 24 and 32 pixels, and both components
 * default to Md.
 */
namespace RalvoVio.Enums;

public enum ComponentSize
{
    Sm,
    Md,
    Lg
}
