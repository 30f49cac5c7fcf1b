/*
 * Lists six shadow levels in declared order, None first and Xl2 last.
 */
namespace RalvoVio.Enums;

public enum ComponentShadow
{
    None,
    Sm,
    Md,
    Lg,
    Xl,
    Xl2
}
