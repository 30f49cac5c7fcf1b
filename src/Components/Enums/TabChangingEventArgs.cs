/*
 * Carries the current and requested tab indexes, and a handler may set Cancel to veto the switch.
 */
namespace RalvoVio.Components.Enums;

public class TabChangingEventArgs(int currentIndex, int newIndex) : EventArgs
{
    public int CurrentIndex { get; } = currentIndex;
    public int NewIndex { get; } = newIndex;
    public bool Cancel { get; set; }
}
