namespace RalvoVio.Enums;

/// <summary>
/// CSS align-items values for the flex container.
/// </summary>
public enum FlexAlign
{
    /// <summary>Align items to the start of the cross axis.</summary>
    Start,
    /// <summary>Align items to the center of the cross axis.</summary>
    Center,
    /// <summary>Align items to the end of the cross axis.</summary>
    End,
    /// <summary>Stretch items to fill the container along the cross axis.</summary>
    Stretch,
    /// <summary>Align items along their text baseline.</summary>
    Baseline
}
