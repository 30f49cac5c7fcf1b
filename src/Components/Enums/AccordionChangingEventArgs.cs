/*
 * Carries a section index and direction to handlers, which may set Cancel.
 */
namespace RalvoVio.Components.Enums;

public class AccordionChangingEventArgs(int index, bool isExpanding) : EventArgs
{
    public int Index { get; } = index;
    public bool IsExpanding { get; } = isExpanding;
    public bool Cancel { get; set; }
}
