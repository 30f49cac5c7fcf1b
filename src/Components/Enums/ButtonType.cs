/*
 * Three button kinds, Button, Submit and Reset, as enum values.
 */
namespace RalvoVio.Components.Enums;

public enum ButtonType
{
    Button,
    Submit,
    Reset
}
