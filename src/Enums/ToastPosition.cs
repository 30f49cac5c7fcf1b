/*
 * Six placement choices numbered in declaration order, so TopCenter is four.
 */
namespace RalvoVio.Enums;

public enum ToastPosition
{
    TopRight,
    TopLeft,
    BottomRight,
    BottomLeft,
    TopCenter,
    BottomCenter
}
