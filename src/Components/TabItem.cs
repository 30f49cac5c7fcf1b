using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;

namespace RalvoVio.Components
{
    /// <summary>
    /// A tab panel that belongs within a <see cref="TabControl"/>.
    /// <para>
    /// Methods <see cref="OnInitialized"/> and <see cref="OnParametersSet"/> are overridden so that the control
    /// can internally re-render or change the data.
    /// </para>
    /// </summary>
    public class TabItem : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
    {
        private List<FieldIdentifier> _fieldIdentifiers = [];
        private bool _autoHasErrors = false;
        private bool _isSubscribed = false;
        private bool _lastHasErrors = false;

        #region Parameters

        /// <summary>
        /// Textual content to be rendered in the header <see cref="Button"/>.
        /// <para>If you set <see cref="HeaderTemplate"/>, then this parameter will be ignored.</para>
        /// </summary>
        [Parameter] public string Header { get; set; } = string.Empty;

        /// <summary>
        /// Render fragment used to override the entire header <see cref="Button"/> content.
        /// </summary>
        [Parameter] public RenderFragment? HeaderTemplate { get; set; }

        /// <summary>
        /// Optional <see cref="Components.Icon"/> to be rendered on the left of the header button.
        /// </summary>
        [Parameter] public IconName? Icon { get; set; }

        /// <summary>
        /// Disables this panel.
        /// </summary>
        [Parameter] public bool Disabled { get; set; }

        /// <summary>
        /// The rendered content when this panel is active.
        /// </summary>
        [Parameter] public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// Manually specifies whether this panel contains validation errors.
        /// </summary>
        [Parameter] public bool HasErrors { get; set; }

        /// <summary>
        /// Optional lambda expressions identifying the fields validated by this panel.
        /// When set, panel validation errors are detected automatically from the parent <see cref="EditContext"/>.
        /// Use parameterless lambdas to target specific object instances.
        /// </summary>
        [Parameter] public LambdaExpression[]? ValidationFields { get; set; }

        #endregion

        #region Cascading Parameters

        [CascadingParameter]
        private TabControl? ParentTabControl { get; set; }

        [CascadingParameter]
        private EditContext? EditContext { get; set; }

        /// <summary>
        /// Indicates whether this panel is currently active within its parent <see cref="TabControl"/>.
        /// </summary>
        internal bool IsActive => ParentTabControl?.ActivePanel == this;

        /// <summary>
        /// Zero-based index of this panel within its parent <see cref="TabControl"/>.
        /// </summary>
        internal int Index => ParentTabControl?.GetPanelIndex(this) ?? -1;

        internal bool ShowErrors => HasErrors || _autoHasErrors;

        #endregion

        #region Lifecycle

        protected override void OnInitialized()
        {
            ParentTabControl?.AddPanel(this);
        }

        /// <summary>
        /// Subscribes to the cascaded EditContext only while both it and ValidationFields are
        /// present, and unsubscribes when either goes away, so the handler is attached at most once
        /// however often parameters are set.
        /// </summary>
        protected override void OnParametersSet()
        {
            bool shouldListen = EditContext != null && ValidationFields != null;

            if (shouldListen && !_isSubscribed && EditContext != null)
            {
                EditContext.OnValidationStateChanged += OnValidationStateChanged;
                _isSubscribed = true;
            }
            else if (!shouldListen && _isSubscribed && EditContext != null)
            {
                EditContext.OnValidationStateChanged -= OnValidationStateChanged;
                _isSubscribed = false;
            }

            // Field identifiers are rebuilt on every parameter pass, so the expressions are
            // compiled and evaluated again each time and always point at the current model
            // instances.
            _fieldIdentifiers = (shouldListen && ValidationFields != null)
                ? ValidationFields.Select(ParseFieldIdentifier).ToList()
                : [];

            // If manually-specified HasErrors changed, notify header immediately
            if (HasErrors != _lastHasErrors)
            {
                _lastHasErrors = HasErrors;
                ParentTabControl?.NotifyValidationChanged();
            }
        }

        /// <summary>
        /// Recomputes the automatic error flag from the tracked fields and tells the parent only
        /// when the flag flips, so unrelated validation changes do not re-render the header.
        /// </summary>
        private void OnValidationStateChanged(object? sender, ValidationStateChangedEventArgs e)
        {
            // With no tracked fields the automatic flag keeps its previous value rather than being
            // reset.
            if (EditContext is null || _fieldIdentifiers.Count == 0)
            {
                return;
            }

            bool previousHasErrors = _autoHasErrors;
            _autoHasErrors = _fieldIdentifiers.Any(fi => EditContext.GetValidationMessages(fi).Any());

            if (previousHasErrors != _autoHasErrors)
            {
                ParentTabControl?.NotifyValidationChanged();
            }
        }

        /// <summary>
        /// Turns a lambda such as () =&gt; person.Name into a FieldIdentifier made of the owning
        /// object and the member name, which is the key EditContext uses for validation messages.
        /// </summary>
        private FieldIdentifier ParseFieldIdentifier(LambdaExpression expression)
        {
            Expression body = expression.Body;

            // A conversion such as boxing a value-type member to object wraps the member access in
            // a UnaryExpression, so it is unwrapped first.
            if (body is UnaryExpression unaryExpression)
            {
                body = unaryExpression.Operand;
            }

            if (body is not MemberExpression member)
            {
                throw new ArgumentException("ValidationFields must contain simple member access expressions.");
            }

            // A static member has no owning instance to key validation messages on, so it is
            // rejected.
            if (member.Expression is null)
            {
                throw new ArgumentException($"The expression for '{member.Member.Name}' represents a static member, " +
                    $"which cannot be used for validation.");
            }

            // Parameterized lambda, such as model => model.Name
            if (expression.Parameters.Count > 0)
            {
                ParameterExpression param = expression.Parameters[0];

                // Only safe if it's the root of the current EditContext
                if (expression.Parameters.Count == 1 && EditContext?.Model != null &&
                    param.Type.IsAssignableFrom(EditContext.Model.GetType()))
                {
                    object modelOwner = Expression.Lambda(member.Expression, param)
                        .Compile()
                        .DynamicInvoke(EditContext.Model)!;
                    if (modelOwner is not null) return new FieldIdentifier(modelOwner, member.Member.Name);
                }

                // Reached when the parameter type does not match the model, there is more than one
                // parameter, or the owner evaluated to null.
                throw new InvalidOperationException($"The validation expression for '{member.Member.Name}' uses a parameter '{param.Name}' of type " +
                    $"'{param.Type.Name}'. Because TabItem does not know which instance '{param.Name}' refers to, it cannot " +
                    $"determine the validation state. Please rewrite the expression as a parameterless lambda that " +
                    $"captures the targeted object. For example, instead of '{param.Name} => {param.Name}.{member.Member.Name}', " +
                    $"use '() => {param.Name}.{member.Member.Name}'.");
            }

            // A parameterless lambda evaluates the captured owner expression directly, so the
            // owner is whatever instance is captured when parameters are set.
            object ownerModel = Expression.Lambda(member.Expression)
                .Compile()
                .DynamicInvoke()!;

            if (ownerModel is null)
            {
                throw new InvalidOperationException($"The validation expression for '{member.Member.Name}' evaluated to a null model.");
            }

            return new FieldIdentifier(ownerModel, member.Member.Name);
        }

        /// <summary>
        /// Removes the panel from its TabControl and detaches the validation handler so the
        /// EditContext keeps no reference to a disposed panel.
        /// </summary>
        public void Dispose()
        {
            ParentTabControl?.RemovePanel(this);
            if (_isSubscribed && EditContext != null)
                EditContext.OnValidationStateChanged -= OnValidationStateChanged;
        }

        #endregion

        /// <summary>
        /// Renders nothing itself; IsActive, Index and ShowErrors are read through the parent
        /// TabControl.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
