/*
 * Lists five input kinds; an unset InputType field defaults to Text.
 */
namespace RalvoVio.Components.Enums;

public enum InputType
{
    Text,
    Email,
    Tel,
    Url,
    Password
}
