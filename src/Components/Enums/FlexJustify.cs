/*
 * Six main-axis distributions from Start to Evenly, numbered 0 to 5.
 */
namespace RalvoVio.Components.Enums;

public enum FlexJustify
{
    Start,
    Center,
    End,
    Between,
    Around,
    Evenly
}
