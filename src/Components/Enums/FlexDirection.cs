/*
 * Four main-axis directions, with row and column plus their reverses.
 */
namespace RalvoVio.Components.Enums;

public enum FlexDirection
{
    Row,
    RowReverse,
    Column,
    ColumnReverse
}
