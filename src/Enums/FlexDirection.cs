namespace RalvoVio.Enums;

/// <summary>
/// CSS flex-direction values for the flex container's primary axis.
/// </summary>
public enum FlexDirection
{
    /// <summary>Horizontal layout (left to right).</summary>
    Row,
    /// <summary>Horizontal layout, reversed (right to left).</summary>
    RowReverse,
    /// <summary>Vertical layout (top to bottom).</summary>
    Column,
    /// <summary>Vertical layout, reversed (bottom to top).</summary>
    ColumnReverse
}
