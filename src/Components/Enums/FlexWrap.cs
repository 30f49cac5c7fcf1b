/*
 * Three wrapping modes, NoWrap (default), Wrap and WrapReverse, as values.
 */
namespace RalvoVio.Components.Enums;

public enum FlexWrap
{
    NoWrap,
    Wrap,
    WrapReverse
}
