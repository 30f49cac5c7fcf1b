/*
 * Contract for validators that expose a read-only collection of field names.
 */
namespace RalvoVio.Components.Validation;

public interface IAggregateFieldValidator
{
    IReadOnlyCollection<string> AggregateFields { get; }
}
