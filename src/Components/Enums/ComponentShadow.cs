/*
 * Shadow depths from None (0) up to Xl2 (5).
 */
namespace RalvoVio.Components.Enums;

public enum ComponentShadow
{
    None,
    Sm,
    Md,
    Lg,
    Xl,
    Xl2
}
