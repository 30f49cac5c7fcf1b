/*
 * Connects a FluentValidation validator to a Blazor EditContext and turns failures into messages
 * in a ValidationMessageStore. A field change revalidates only that property, and a field on a
 * nested object is first mapped to a dotted path from the root model. A validation request or
 * ValidateModelAsync revalidates the whole model, then maps each failure's path back to the object
 * and field it belongs to. Aggregate fields named by the validator gather the failures of their
 * nested paths onto the root property. With no validator, each handler and validation method
 * returns without touching the store.
 */
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components.Forms;

namespace RalvoVio.Components.Validation;

public sealed class FluentValidationAdapter : IDisposable
{
    private readonly EditContext _editContext;
    private readonly IValidator? _validator;
    private readonly ValidationMessageStore _messageStore;
    /// <summary>
    /// Holds root property names whose nested failures are reported on the root field itself. The
    /// names are taken from the validator when it implements IAggregateFieldValidator and are
    /// compared ordinally.
    /// </summary>
    private readonly HashSet<string> _aggregateFields;

    public FluentValidationAdapter(EditContext editContext, IValidator? validator)
    {
        _editContext = editContext ?? throw new ArgumentNullException(nameof(editContext));
        _validator = validator;
        // The store is bound to this EditContext, so messages added here appear in its results
        // until they are cleared.
        _messageStore = new ValidationMessageStore(_editContext);

        _aggregateFields = validator is IAggregateFieldValidator agg
            ? new HashSet<string>(agg.AggregateFields, StringComparer.Ordinal)
            : new HashSet<string>();

        // The EditContext keeps a reference to this adapter through these handlers until Dispose
        // removes them.
        _editContext.OnFieldChanged += OnFieldChanged;
        _editContext.OnValidationRequested += OnValidationRequested;
    }

    /// <summary>
    /// Runs after each field edit and replaces only that field's messages.
    /// </summary>
    private async void OnFieldChanged(object? sender, FieldChangedEventArgs e)
    {
        if (_validator is null) return;
        await ValidateFieldAsync(e.FieldIdentifier);
    }

    private void OnValidationRequested(object? sender, ValidationRequestedEventArgs e)
    {
Console.WriteLine($"[FVA] OnValidationRequested fired. _validator is null: {_validator is null}");
        if (_validator is null) return;

        ValidateModel();
    }

    private async Task ValidateFieldAsync(FieldIdentifier fieldIdentifier)
    {
        if (_validator is null) return;

        // Clearing comes first, so a field loses its old messages even when a later step returns
        // early without notifying.
        _messageStore.Clear(fieldIdentifier);

        var propertyName = fieldIdentifier.FieldName;

        // For nested properties, find the root-level property name
        if (fieldIdentifier.Model != _editContext.Model)
        {
            // For example, editing Street on the object held in the root's Address property gives
            // Address.Street, which is the path the validator's rules use.
            var root = FindPropertyPath(_editContext.Model, fieldIdentifier.Model, fieldIdentifier.FieldName);
            if (root is null) return;
            propertyName = root;
        }

        // The selector limits the run to rules matching this property path, so the rules of other
        // fields are not evaluated.
        var context = new ValidationContext<object>(
            _editContext.Model,
            new PropertyChain(),
            new MemberNameValidatorSelector([propertyName]));

        ValidationResult result;
        try
        {
            result = await _validator.ValidateAsync(context);
        }
        catch (Exception)
        {
            // Skip validation silently
            return;
        }

        // If Address is aggregate and the edit maps to Address, failures named Address.Street also
        // land on this field. Otherwise only exact name matches do.
        var rootProp = propertyName.Split('.')[0];
        var errors = _aggregateFields.Contains(rootProp)
            ? result.Errors.Where(f => f.PropertyName == propertyName || f.PropertyName.StartsWith(propertyName + ".")).ToList()
            : result.Errors.Where(f => f.PropertyName == propertyName).ToList();

        foreach (var failure in errors)
        {
            // Messages attach to the edited FieldIdentifier even when the validator named the
            // field by a path from the root.
            _messageStore.Add(fieldIdentifier, failure.ErrorMessage);
        }

        // Notifying makes components re-read the store and redraw their messages.
        _editContext.NotifyValidationStateChanged();
    }

    private void ValidateModel()
    {
        if (_validator is null) return;

        // Whole-model validation starts from an empty store, dropping per-field messages left by
        // earlier edits.
        _messageStore.Clear();

        // This validates synchronously, for EditContext.Validate. A validator with async-only rules
        // may throw here, because this path has no catch; a submit uses ValidateModelAsync.
        var context = new ValidationContext<object>(_editContext.Model);
        var result = _validator.Validate(context);

        Console.WriteLine($"[FVA] ValidateModel: {result.Errors.Count} errors found. Model type: {_editContext.Model.GetType().Name}");
        foreach (var err in result.Errors)
        {
            Console.WriteLine($"[FVA]   -> {err.PropertyName}: {err.ErrorMessage}");
        }

        // Each distinct property name is resolved once, so a name with three failures gives three
        // messages on one field.
        foreach (var group in result.Errors.GroupBy(f => f.PropertyName))
        {
            var fieldIdentifier = ResolveFieldIdentifier(group.Key);
            foreach (var failure in group)
            {
                _messageStore.Add(fieldIdentifier, failure.ErrorMessage);
            }
        }

        _editContext.NotifyValidationStateChanged();
    }

    /// <summary>
    /// This is the async counterpart of ValidateModel, which the form awaits on submit so async
    /// rules run. On a validator exception it returns after clearing, which leaves no messages at
    /// all.
    /// </summary>
    internal async Task ValidateModelAsync()
    {
        if (_validator is null) return;

        _messageStore.Clear();

        var context = new ValidationContext<object>(_editContext.Model);

        ValidationResult result;
        try
        {
            result = await _validator.ValidateAsync(context);
        }
        catch (Exception)
        {
            return;
        }

        foreach (var group in result.Errors.GroupBy(f => f.PropertyName))
        {
            var propertyName = group.Key;
            // Uses the same mapping as ValidateModel, so sync and async runs place messages on the
            // same fields.
            var fieldIdentifier = ResolveFieldIdentifier(propertyName);

            foreach (var failure in group)
            {
                _messageStore.Add(fieldIdentifier, failure.ErrorMessage);
            }
        }

        _editContext.NotifyValidationStateChanged();
    }

    /// <summary>
    /// Maps a failure's dotted path to the object and field name that input components bind to. A
    /// plain name stays on the root model, while Address.Street walks to the Address value and
    /// returns field Street.
    /// </summary>
    private FieldIdentifier ResolveFieldIdentifier(string propertyName)
    {
        // For aggregate marker fields, always map to the root model.
        var parts = propertyName.Split('.');
        if (parts.Length == 1)
        {
            return new FieldIdentifier(_editContext.Model, propertyName);
        }

        // For example, Address.Street with Address marked aggregate maps to field Address on the
        // root.
        if (_aggregateFields.Contains(parts[0]))
        {
            return new FieldIdentifier(_editContext.Model, parts[0]);
        }

        object currentModel = _editContext.Model;

        for (int i = 0; i < parts.Length - 1; i++)
        {
            var prop = currentModel.GetType().GetProperty(parts[i],
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            // A segment that is not a public instance property, such as an indexed name like
            // Items[0], or a null value along the way falls back to the root model with the full
            // path as the field name.
            if (prop is null)
            {
                return new FieldIdentifier(_editContext.Model, propertyName);
            }

            var value = prop.GetValue(currentModel);
            if (value is null)
            {
                return new FieldIdentifier(_editContext.Model, propertyName);
            }

            currentModel = value;
        }

        // Only the last segment names the field, because every earlier segment was walked as a
        // property.
        return new FieldIdentifier(currentModel, parts[^1]);
    }

    /// <summary>
    /// Searches depth-first through public class-typed properties other than strings for the object
    /// that owns the edited field, and builds the dotted path on the way back. The first match
    /// wins, and the search returns null past six levels of nesting, which also bounds reference
    /// cycles.
    /// </summary>
    private static string? FindPropertyPath(object rootModel, object targetModel, string fieldName, int depth = 0)
    {
        if (depth > 5) return null;

        foreach (var prop in rootModel.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            if (prop.PropertyType.IsClass && prop.PropertyType != typeof(string))
            {
                object? value;
                // A getter that throws, such as an indexer read without an index, is skipped so
                // the search can continue.
                try { value = prop.GetValue(rootModel); }
                catch { continue; }

                if (value is null) continue;

                // This is reference equality on object, so two distinct but equal instances do not
                // match.
                if (value == targetModel)
                {
                    return prop.Name + "." + fieldName;
                }

                var nested = FindPropertyPath(value, targetModel, fieldName, depth + 1);
                if (nested is not null)
                {
                    return prop.Name + "." + nested;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Detaching stops all further validation by this adapter, but messages already in the store
    /// remain.
    /// </summary>
    public void Dispose()
    {
        _editContext.OnFieldChanged -= OnFieldChanged;
        _editContext.OnValidationRequested -= OnValidationRequested;
    }
}
