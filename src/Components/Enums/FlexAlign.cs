/*
 * Five cross-axis alignments from Start to Baseline, numbered 0 to 4.
 */
namespace RalvoVio.Components.Enums;

public enum FlexAlign
{
    Start,
    Center,
    End,
    Stretch,
    Baseline
}
