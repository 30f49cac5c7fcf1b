/*
 * Shows the validation messages that the cascading EditContext holds for the field chosen by For.
 * Each message becomes a paragraph inside an alert container, and nothing renders when there are
 * none. OnParametersSet checks both inputs, keeps one handler on the current EditContext and
 * reloads the messages. The handler reloads them and re-renders whenever the validation state
 * changes, and Dispose removes it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;

namespace RalvoVio.Components;

public class ValidationMessage<TValue> : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
{
    private IEnumerable<string> _validationMessages = Array.Empty<string>();
    private FieldIdentifier _fieldIdentifier;
    private EditContext? _subscribedContext;

    [Parameter, EditorRequired] public Expression<Func<TValue>> For { get; set; } = default!;
    [Parameter] public string? CustomClass { get; set; }

    [CascadingParameter] private EditContext EditContext { get; set; } = default!;

    protected override void OnParametersSet()
    {
        if (EditContext == null)
        {
            // Because this is thrown from OnParametersSet, a missing EditContext fails as soon as
            // parameters are set, before any render.
            throw new InvalidOperationException(
                "ValidationMessage requires a cascading parameter of type EditContext. " +
                "For example, you can use ValidationMessage inside an EditForm.");
        }

        if (For == null)
        {
            throw new InvalidOperationException(
                "ValidationMessage requires a value for the For parameter.");
        }

        // The handler goes on the first EditContext seen, and a new one from the parent takes it
        // over from the previous one. Dispose removes it from the context it is on.
        if (EditContext != _subscribedContext)
        {
            if (_subscribedContext != null) _subscribedContext.OnValidationStateChanged -= OnValidationStateChanged;
            EditContext.OnValidationStateChanged += OnValidationStateChanged;
            _subscribedContext = EditContext;
        }

        // The field is rebuilt each time parameters are set, so a new For expression takes effect
        // at once, and the handler uses it from then on.
        _fieldIdentifier = FieldIdentifier.Create(For);
        _validationMessages = EditContext.GetValidationMessages(_fieldIdentifier);
    }

    private void OnValidationStateChanged(object? sender, ValidationStateChangedEventArgs e)
    {
        if (EditContext != null && For != null)
        {
            // Reads from the current EditContext with the stored field instead of from the sender.
            _validationMessages = EditContext.GetValidationMessages(_fieldIdentifier);
            StateHasChanged();
        }
    }

    private string ContainerClasses => string.Join(' ', new[] { "mt-1", CustomClass }.Where(c => !string.IsNullOrEmpty(c)));

    private string MessageClasses => "text-sm text-bw-danger-600";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning before opening any element leaves the component with no markup at all.
        if (!_validationMessages.Any()) return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ContainerClasses);
        builder.AddAttribute(2, "role", "alert");
        foreach (var message in _validationMessages)
        {
            // The same sequence numbers repeat on each pass, as Blazor expects for a loop at one
            // call site.
            builder.OpenElement(3, "p");
            builder.AddAttribute(4, "class", MessageClasses);
            builder.AddContent(5, message);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    public void Dispose()
    {
        if (_subscribedContext != null)
        {
            _subscribedContext.OnValidationStateChanged -= OnValidationStateChanged;
        }
    }
}
