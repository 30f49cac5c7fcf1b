namespace RalvoVio.Enums;

/// <summary>
/// Dialog width size for controlling dialog dimensions.
/// </summary>
public enum DialogSize
{
    /// <summary>Small dialog (max-w-sm, 24rem).</summary>
    Sm,
    /// <summary>Medium dialog (max-w-md, 28rem).</summary>
    Md,
    /// <summary>Large dialog (max-w-lg, 32rem).</summary>
    Lg,
    /// <summary>Extra large dialog (max-w-xl, 36rem).</summary>
    Xl
}
