namespace RalvoVio.Enums;

/// <summary>
/// CSS flex-wrap values for the flex container.
/// </summary>
public enum FlexWrap
{
    /// <summary>Items may not wrap onto the next line.</summary>
    NoWrap,
    /// <summary>Items wrap onto multiple lines.</summary>
    Wrap,
    /// <summary>Items wrap onto multiple lines in reverse order.</summary>
    WrapReverse
}
