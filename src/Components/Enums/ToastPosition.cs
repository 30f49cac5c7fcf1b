/*
 * Six toast placements; TopRight is zero and therefore the default value.
 */
namespace RalvoVio.Components.Enums;

public enum ToastPosition
{
    TopRight,
    TopLeft,
    BottomRight,
    BottomLeft,
    TopCenter,
    BottomCenter
}
