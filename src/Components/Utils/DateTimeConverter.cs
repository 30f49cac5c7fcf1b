namespace RalvoVio.Components.Utils;

/// <summary>
/// Reads a picker's bound value back as a date: the converse of what the pickers write.
/// </summary>
public static class DateTimeConverter
{
    /// <summary>
    /// Null gives null, a <c>DateTime?</c> is returned as it is, and a <c>DateTime</c> too, except
    /// <c>default(DateTime)</c>, which the pickers store for "cleared" and so reads as null. Any
    /// other type is converted back, or gives null where it cannot be. It runs during render, so it
    /// never throws.
    /// </summary>
    public static DateTime? GetDateTime<TValue>(TValue value)
    {
        if (value is null) return null;
        if (typeof(TValue) == typeof(DateTime?)) return (DateTime?)(object)value;
        if (value is DateTime dateTime) return dateTime == default ? null : dateTime;
        try
        {
            return (DateTime)Convert.ChangeType(value, typeof(DateTime));
        }
        catch
        {
            return null;
        }
    }
}
