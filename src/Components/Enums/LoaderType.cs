/*
 * Two loader choices, where default(LoaderType) is Spinner since it is member zero.
 */
namespace RalvoVio.Components.Enums;

public enum LoaderType
{
    Spinner,
    Dots
}
