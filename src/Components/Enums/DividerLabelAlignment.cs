/*
 * Label positions Start, Center and End along a divider line.
 */
namespace RalvoVio.Components.Enums;

public enum DividerLabelAlignment
{
    Start,
    Center,
    End,
}
