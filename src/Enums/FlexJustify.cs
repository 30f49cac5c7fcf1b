namespace RalvoVio.Enums;

/// <summary>
/// CSS justify-content values for the flex container.
/// </summary>
public enum FlexJustify
{
    /// <summary>Pack items at the start of the container.</summary>
    Start,
    /// <summary>Center items within the container.</summary>
    Center,
    /// <summary>Pack items at the end of the container.</summary>
    End,
    /// <summary>Space items evenly between start and end.</summary>
    Between,
    /// <summary>Space items evenly with equal gaps around them.</summary>
    Around,
    /// <summary>Space items evenly with equal gaps between them.</summary>
    Evenly
}
