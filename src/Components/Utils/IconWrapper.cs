/*
 * Looks up SVG path strings by icon name and variant in a JSON dictionary embedded in the
 * assembly. The dictionary is built on the first lookup, Exists, GetAllKeys or Count call through
 * a Lazy wrapper and is reused afterwards. Each key joins the two enum member names with a pipe.
 */
using System.Reflection;
using System.Text.Json;
using RalvoVio.Components.Enums;

namespace RalvoVio.Components.Utils;

/// <summary>
/// SVG path data for icons.
/// Data loaded from an embedded resource ending in "icons.json".
/// </summary>
public static class IconWrapper
{
    /// <summary>
    /// Lazy's default mode is thread-safe, so concurrent first calls run LoadIcons once. An
    /// exception thrown there is cached and rethrown on every later access.
    /// </summary>
    private static readonly Lazy<Dictionary<string, string>> Icons =
        new(LoadIcons);

    private static Dictionary<string, string> LoadIcons()
    {
        var asm = typeof(IconWrapper).Assembly;

        // Matching is by suffix and ignores case, because manifest names carry a namespace and
        // folder prefix. The first match wins.
        var resourceName = FindResourceName(asm, "icons.json");
        if (resourceName is null)
        {
            throw new FileNotFoundException(
                "Embedded resource 'icons.json' not found. Ensure icons.json is in Resources/ and marked as EmbeddedResource in .csproj:\n  <EmbeddedResource Include=\"Resources\\icons.json\" />");
        }

        using var stream = asm.GetManifestResourceStream(resourceName)!;
        using var reader = new StreamReader(stream);
        var json = reader.ReadToEnd();
        // A JSON null literal deserializes to null, which becomes an empty dictionary. Any other
        // malformed content throws a JsonException.
        return JsonSerializer.Deserialize<Dictionary<string, string>>(json)
               ?? new Dictionary<string, string>();
    }

    private static string? FindResourceName(Assembly assembly, string endsWith)
    {
        foreach (var name in assembly.GetManifestResourceNames())
        {
            if (name.EndsWith(endsWith, StringComparison.OrdinalIgnoreCase))
            {
                return name;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the SVG path data for the given icon name and variant,
    /// or <c>null</c> if the icon isn't found.
    /// </summary>
    public static string? GetIconContent(IconName name, IconVariant variant = IconVariant.Regular)
    {
        // Enum interpolation uses member names, so the key is the icon member name, a pipe, then
        // the variant, for example ending in "|Regular". The lookup is case-sensitive.
        var key = $"{name}|{variant}";
        Icons.Value.TryGetValue(key, out var content);
        return content;
    }

    public static bool Exists(IconName name, IconVariant variant = IconVariant.Regular)
    {
        var key = $"{name}|{variant}";
        return Icons.Value.ContainsKey(key);
    }

    /// <summary>
    /// Returns the live key collection of the cached dictionary, not a copy.
    /// </summary>
    public static IEnumerable<string> GetAllKeys() => Icons.Value.Keys;

    public static int Count => Icons.Value.Count;
}
