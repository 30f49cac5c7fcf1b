/*
 * Input kind options; Text is zero, so it is the default value.
 */
namespace RalvoVio.Enums;

public enum InputType
{
    Text,
    Email,
    Tel,
    Url,
    Password
}
