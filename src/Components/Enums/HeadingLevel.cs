/*
 * Six heading levels H1 to H6, numbered 0 to 5.
 */
namespace RalvoVio.Components.Enums;

public enum HeadingLevel
{
    H1, H2, H3, H4, H5, H6
}
