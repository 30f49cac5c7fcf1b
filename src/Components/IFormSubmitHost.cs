/*
 * Declares one asynchronous Submit operation for a form host to implement.
 */
namespace RalvoVio.Components;

public interface IFormSubmitHost
{
    Task Submit();
}
