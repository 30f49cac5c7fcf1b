/*
 * Four dialog widths, Sm to Xl, numbered 0 to 3.
 */
namespace RalvoVio.Components.Enums;

public enum DialogSize
{
    Sm,
    Md,
    Lg,
    Xl
}
