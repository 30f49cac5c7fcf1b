/*
 * Provides the shared base for form input components: it builds a unique element id, works out
 * which model field the input is bound to, and keeps that field's validation messages in step with
 * a cascaded EditContext. OnInitialized subscribes to validation changes and resolves the
 * FieldIdentifier once. OnParametersSet and the change handler then reread the messages, and
 * NotifyValueChanged lets a derived input report an edit to the EditContext. Derived inputs hook
 * in through OnComponentInitialized and OnComponentParametersSet, and Dispose removes the
 * subscription.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Linq.Expressions;

namespace RalvoVio.Components;

public abstract class InputComponentBase<TValue> : ComponentBase, IDisposable
{
    /// <summary>
    /// Empty until OnInitialized fills it from IdPrefix and a new GUID; format N drops the hyphens,
    /// so a prefix "x" gives "x-" followed by 32 hex digits.
    /// </summary>
    protected string ComponentId = string.Empty;
    /// <summary>
    /// Starts empty so HasErrors is false until a lookup against the EditContext fills it; it is
    /// refreshed only when a field identity exists.
    /// </summary>
    protected IEnumerable<string> ValidationMessages = [];
    /// <summary>
    /// Left at its default value until OnInitialized resolves it; every EditContext call below
    /// first checks HasFieldIdentity.
    /// </summary>
    protected FieldIdentifier FieldIdentifier;

    [Parameter]
    public TValue? Value { get; set; }

    [Parameter]
    public EventCallback<TValue> ValueChanged { get; set; }

    [Parameter]
    public Expression<Func<TValue>>? ValueExpression { get; set; }

    /// <summary>
    /// An alternative to ValueExpression for naming the validated field; when set it takes
    /// precedence, and it must be a member access such as () =&gt; model.Name.
    /// </summary>
    [Parameter]
    public LambdaExpression? ValidationFor { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public string? Label { get; set; }

    /// <summary>
    /// Cascaded from an ancestor; when none is present, no subscription or message lookup happens
    /// and ValidationMessages stays empty.
    /// </summary>
    [CascadingParameter]
    private EditContext? EditContext { get; set; }

    [CascadingParameter(Name = "BwIsFlexRow")]
    protected bool IsFlexRow { get; set; }

    [CascadingParameter(Name = "ParentReadOnly")]
    protected bool ParentReadOnly { get; set; }

    protected bool HasErrors => ValidationMessages.Any();

    protected override void OnInitialized()
    {
        // ComponentId must be set BEFORE calling OnComponentInitialized
        ComponentId = $"{IdPrefix}-{Guid.NewGuid():N}";

        if (EditContext is not null)
        {
            EditContext.OnValidationStateChanged += OnValidationStateChanged;
            
            if (ValidationFor is not null)
            {
                // ValidationFor wins over ValueExpression, so validation can target a different
                // member than the bound value.
                FieldIdentifier = ParseFieldIdentifier(ValidationFor);
            }
            else if (ValueExpression is not null)
            {
                FieldIdentifier = FieldIdentifier.Create(ValueExpression);
            }
        }

        OnComponentInitialized();
    }

    protected override void OnParametersSet()
    {
        // Messages are reread each time parameters arrive, so they reflect the EditContext's
        // current state on that render.
        if (EditContext is not null && HasFieldIdentity)
        {
            ValidationMessages = EditContext.GetValidationMessages(FieldIdentifier);
        }

        OnComponentParametersSet();
    }

    protected virtual void OnComponentInitialized() { }

    protected virtual void OnComponentParametersSet() { }

    /// <summary>
    /// Fires for validation of the whole form, not only this field, then re-renders so the shown
    /// messages match.
    /// </summary>
    private void OnValidationStateChanged(object? sender, ValidationStateChangedEventArgs e)
    {
        if (EditContext is not null && HasFieldIdentity)
        {
            ValidationMessages = EditContext.GetValidationMessages(FieldIdentifier);
            StateHasChanged();
        }
    }

    /// <summary>
    /// True when either expression was supplied; inputs with neither never query the EditContext.
    /// </summary>
    private bool HasFieldIdentity => ValidationFor is not null || ValueExpression is not null;

    /// <summary>
    /// Marks the field as modified, which lets the EditContext run its field-change handlers, then
    /// rereads messages at once without requesting a render itself.
    /// </summary>
    protected void NotifyValueChanged()
    {
        if (EditContext is not null && HasFieldIdentity)
        {
            EditContext.NotifyFieldChanged(FieldIdentifier);
            ValidationMessages = EditContext.GetValidationMessages(FieldIdentifier);
        }
    }

    /// <summary>
    /// The conversion unwrap handles members wrapped in a Convert, such as a value-type property
    /// returned as object. The expression left of the member is compiled and invoked to get the
    /// model instance, and the member name becomes the field name. Anything else, such as a method
    /// call, throws ArgumentException.
    /// </summary>
    private static FieldIdentifier ParseFieldIdentifier(LambdaExpression expression)
    {
        Expression? body = expression.Body;
        if (body is UnaryExpression unaryExpression)
        {
            body = unaryExpression.Operand;
        }

        if (body is not MemberExpression memberExpression)
        {
            throw new ArgumentException("ValidationFor must be a simple member access expression.");
        }

        var objectExpression = memberExpression.Expression!;

        // Compile and evaluate the object expression to get the object instance (the model)
        var objectFactory = Expression.Lambda(objectExpression).Compile();
        // Evaluates the captured closure once, so the identifier binds to whatever instance the
        // lambda reaches during OnInitialized.
        var model = objectFactory.DynamicInvoke();

        var fieldName = memberExpression.Member.Name;
        return new FieldIdentifier(model!, fieldName);
    }

    /// <summary>
    /// Empty entries from unset width or spacing values are dropped so the class attribute has no
    /// stray spaces.
    /// </summary>
    protected string ContainerClasses =>
        string.Join(' ', AllContainerClasses().Where(c => !string.IsNullOrEmpty(c)));

    protected string ComputedStyle =>
        string.Join(' ', AllStyles().Where(s => !string.IsNullOrEmpty(s)));

    /// <summary>
    /// Virtual so derived inputs can extend the list; "relative" is added only when the flex-row
    /// cascade is true.
    /// </summary>
    protected virtual IEnumerable<string> AllContainerClasses()
    {
        if (IsFlexRow)
        {
            yield return "relative";
        }
        yield return WidthClasses;
        yield return MarginTopClasses;
        yield return MarginRightClasses;
        yield return MarginBottomClasses;
        yield return MarginLeftClasses;
        yield return PaddingTopClasses;
        yield return PaddingRightClasses;
        yield return PaddingBottomClasses;
        yield return PaddingLeftClasses;
        if (!string.IsNullOrEmpty(CustomClass))
        {
            yield return CustomClass;
        }
    }

    protected virtual IEnumerable<string> AllStyles()
    {
        yield return ComputedWidthStyle;
        yield return ComputedMarginTopStyle;
        yield return ComputedMarginRightStyle;
        yield return ComputedMarginBottomStyle;
        yield return ComputedMarginLeftStyle;
        yield return ComputedPaddingTopStyle;
        yield return ComputedPaddingRightStyle;
        yield return ComputedPaddingBottomStyle;
        yield return ComputedPaddingLeftStyle;
    }

    /// <summary>
    /// Sizes without their own arm fall back to the Md styling.
    /// </summary>
    protected string LabelClasses => Size switch
    {
        Enums.ComponentSize.Sm => "block text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1",
        Enums.ComponentSize.Md => "block text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1.5",
        Enums.ComponentSize.Lg => "block text-lg font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-2",
        _ => "block text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1.5"
    };

    /// <summary>
    /// Removes the handler from the same cascaded EditContext; otherwise the event would keep a
    /// reference to this component and keep calling StateHasChanged on it.
    /// </summary>
    public virtual void Dispose()
    {
        if (EditContext is not null)
        {
            EditContext.OnValidationStateChanged -= OnValidationStateChanged;
        }
    }
}
