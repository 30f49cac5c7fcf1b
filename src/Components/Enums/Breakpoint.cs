/*
 * Five width steps from Sm to Xl2, numbered 0 to 4.
 */
namespace RalvoVio.Components.Enums;

public enum Breakpoint
{
    Sm, Md, Lg, Xl, Xl2
}
