using RalvoVio.Components.Validation;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

/// <summary>
///     Form component that wraps an <see cref="EditForm" />, attaches the
///     FluentValidation validator registered for <typeparamref name="TModel" />,
///     and cascades its <see cref="EditContext" />, its <c>ReadOnly</c> state
///     (as <c>ParentReadOnly</c>) and itself (as <c>ParentForm</c>) to its children.
/// </summary>
public class Form<TModel> : Microsoft.AspNetCore.Components.ComponentBase, IDisposable, IFormSubmitHost
{
    private EditContext? _editContext;
    private FluentValidationAdapter? _validationAdapter;
    private IValidator? _validator;
    private TModel? _lastModel;
    private bool _formChangedInvoked;

    [Parameter] [EditorRequired] public TModel Model { get; set; } = default!;
    [Parameter] public EventCallback OnFieldChanged { get; set; }
    [Parameter] public EventCallback OnFormChanged { get; set; }
    [Parameter] public EventCallback OnValidSubmit { get; set; }
    [Parameter] public EventCallback OnInvalidSubmit { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    /// <summary>
    ///     Whether the form is in "display only" mode. The value is cascaded to
    ///     the child components under the name <c>ParentReadOnly</c>.
    /// </summary>
    [Parameter] public bool ReadOnly { get; set; }

    [Inject] private IServiceProvider ServiceProvider { get; set; } = default!;

    protected override void OnParametersSet()
    {
        if (Model is null) throw new InvalidOperationException("Form requires a non-null value for the Model parameter.");
        // A new EditContext is built only when a different model instance arrives; re-rendering
        // with the same instance keeps its field state and validation messages.
        if (!ReferenceEquals(_lastModel, Model))
        {
            // The old context must be unhooked before replacement, or its field changes would
            // still raise this form's callbacks.
            if (_editContext is not null) _editContext.OnFieldChanged -= OnEditContextFieldChanged;

            _editContext = new EditContext(Model);
            _editContext.OnFieldChanged += OnEditContextFieldChanged;

            _validator = ResolveValidator();
            // The previous adapter is disposed so it stops listening to the discarded context
            // before a new one is attached.
            _validationAdapter?.Dispose();
            _validationAdapter = new FluentValidationAdapter(_editContext, _validator);
            _lastModel = Model;
        }
    }

    private IValidator? ResolveValidator()
    {
        if (Model is null) return null;
        // The validator is looked up as IValidator<TModel>; if none is registered, null is passed
        // on to the adapter.
        var validatorType = typeof(IValidator<>).MakeGenericType(typeof(TModel));
        return ServiceProvider.GetService(validatorType) as IValidator;
    }

    /// <summary>
    /// Event handlers on EditContext are synchronous, so this is async void; an exception thrown by
    /// a callback here is not returned to any caller.
    /// </summary>
    private async void OnEditContextFieldChanged(object? sender, FieldChangedEventArgs e)
    {
        // OnFormChanged fires once per component lifetime, on the first field edit; the flag is
        // never reset, not even when a new model instance arrives.
        if (OnFormChanged.HasDelegate && !_formChangedInvoked)
        {
            _formChangedInvoked = true;
            await OnFormChanged.InvokeAsync();
        }

        if (OnFieldChanged.HasDelegate) await OnFieldChanged.InvokeAsync();
    }

    private async Task HandleSubmit(EditContext editContext)
    {
        // Keeps the stored context in step with the one EditForm passes in, so Validate and Submit
        // act on the same context; Submit then validates it and raises the matching callback.
        if (!ReferenceEquals(_editContext, editContext)) _editContext = editContext;
        await Submit();
    }

    private async Task HandleValidSubmit()
    {
        // OnValidSubmit is skipped when Model is null, even after validation passed.
        if (Model is not null && OnValidSubmit.HasDelegate) await OnValidSubmit.InvokeAsync();
    }

    private async Task HandleInvalidSubmit()
    {
        if (OnInvalidSubmit.HasDelegate) await OnInvalidSubmit.InvokeAsync();
    }

    /// <summary>Manually triggers validation from outside a submit.</summary>
    public bool Validate()
    {
        // Returns false before the first parameter set, when no context exists yet.
        if (_editContext == null) return false;
        return _editContext.Validate();
    }

    /// <summary>Programmatic equivalent of clicking the form's submit button.</summary>
    public async Task Submit()
    {
        // Does nothing before the first parameter set; neither submit callback is raised.
        if (_editContext == null) return;
        // Validation is awaited, so a validator's async rules run too.
        await _validationAdapter!.ValidateModelAsync();
        if (!_editContext.GetValidationMessages().Any())
            await HandleValidSubmit();
        else
            await HandleInvalidSubmit();
    }

    /// <summary>
    ///     Exposes the underlying <see cref="EditContext" />.
    /// </summary>
    public EditContext? GetEditContext()
    {
        return _editContext;
    }

    public void Dispose()
    {
        // Unhooks the handler so the context no longer holds a reference to a disposed form.
        if (_editContext is not null) _editContext.OnFieldChanged -= OnEditContextFieldChanged;
        _validationAdapter?.Dispose();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "EditContext", _editContext);
        builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored; the cascades below read the stored field instead,
        // which is the same context passed as EditContext.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(_ => RenderCascadingValues));
        builder.CloseComponent();
    }

    private void RenderCascadingValues(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<EditContext>>(4);
        builder.AddComponentParameter(5, "Value", _editContext);
        // IsFixed is true because the cascaded context is set only once per model instance.
        builder.AddComponentParameter(6, "IsFixed", true);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(readOnlyBuilder =>
        {
            readOnlyBuilder.OpenComponent<CascadingValue<bool>>(8);
            readOnlyBuilder.AddComponentParameter(9, "Value", ReadOnly);
            readOnlyBuilder.AddComponentParameter(10, "Name", "ParentReadOnly");
            // ReadOnly can change between renders, so this value is not fixed and children
            // re-render when it flips.
            readOnlyBuilder.AddComponentParameter(11, "IsFixed", false);
            readOnlyBuilder.AddComponentParameter(12, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<CascadingValue<Form<TModel>>>(13);
                formBuilder.AddComponentParameter(14, "Value", this);
                formBuilder.AddComponentParameter(15, "Name", "ParentForm");
                // The form instance itself never changes, so it is cascaded as fixed.
                formBuilder.AddComponentParameter(16, "IsFixed", true);
                formBuilder.AddComponentParameter(17, "ChildContent",
                    (RenderFragment)(contentBuilder => contentBuilder.AddContent(18, ChildContent)));
                formBuilder.CloseComponent();
            }));
            readOnlyBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
