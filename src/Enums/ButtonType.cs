/*
 * Lists three button types: Button, Submit and Reset, valued 0 to 2.
 */
namespace RalvoVio.Enums;

public enum ButtonType
{
    Button,
    Submit,
    Reset
}
