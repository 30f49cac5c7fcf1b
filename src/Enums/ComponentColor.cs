namespace RalvoVio.Enums;

/// <summary>
/// Color parameter for RalvoVio components. Defaults to None (inherits currentColor).
/// </summary>
public enum ComponentColor
{
    /// <summary>Primary action color (blue).</summary>
    Primary,
    /// <summary>Secondary/neutral color (gray).</summary>
    Secondary,
    /// <summary>Destructive/danger action color (red).</summary>
    Danger,
    /// <summary>Warning/caution state color (amber).</summary>
    Warning,
    /// <summary>Informational color (cyan).</summary>
    Info,
    /// <summary>Success confirmation color (green).</summary>
    Success,
    /// <summary>Transparent/ghost color (outlined, no fill).</summary>
    Ghost,
    /// <summary>Inherits color from parent context (default).</summary>
    None
}
