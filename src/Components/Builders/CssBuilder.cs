/*
 * Collects CSS class names, skipping blank ones and ones whose condition is false, and joins them
 * with single spaces in insertion order.
 */
namespace RalvoVio.Components.Builders;

public class CssBuilder
{
    private readonly List<string> _classes = [];

    public CssBuilder() { }

    public CssBuilder(string initial)
    {
        if (!string.IsNullOrWhiteSpace(initial))
        {
            _classes.Add(initial);
        }
    }

    public CssBuilder AddClass(string value, bool when = true)
    {
        if (when && !string.IsNullOrWhiteSpace(value))
        {
            _classes.Add(value);
        }
        return this;
    }

    /// <summary>
    /// Duplicates are kept, and an empty builder yields an empty string.
    /// </summary>
    public string Build() => string.Join(" ", _classes.Where(c => !string.IsNullOrWhiteSpace(c)));
}
