using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

/// <summary>
///     Layout wrapper that renders a cohesive form block: an optional label (with
///     a required-asterisk indicator), the slotted input content, and the
///     <see cref="ValidationMessage{TValue}" /> for that field. Outer width is
///     driven by <see cref="CustomClass" />.
/// </summary>
/// <typeparam name="TValue">The model value type the wrapped input binds to.</typeparam>
public class FormField<TValue> : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>Visible label text rendered above the input.</summary>
    [Parameter] public string? Label { get; set; }

    /// <summary>
    ///     When <c>true</c>, renders a red asterisk next to the label.
    /// </summary>
    [Parameter] public bool Required { get; set; }

    /// <summary>
    ///     Model field this wrapper binds. Used to render the
    ///     <see cref="ValidationMessage{TValue}" />.
    /// </summary>
    [Parameter] public Expression<Func<TValue>>? For { get; set; }

    /// <summary>
    ///     Input content. Typically a single <c>&lt;TextInput&gt;</c>,
    ///     <c>&lt;TextArea&gt;</c>, or <c>&lt;Select&gt;</c> bound via
    ///     <c>@bind-Value</c> to the same model field passed in <see cref="For" />.
    /// </summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }

    /// <summary>Whether to render the validation message below the input.</summary>
    [Parameter] public bool ShowValidationMessage { get; set; } = true;

    /// <summary>
    ///     Additional classes appended to the wrapper <c>&lt;div&gt;</c>. Use to
    ///     control the field's width (<c>w-full</c>, <c>w-1/2</c>, etc.).
    /// </summary>
    [Parameter]
    public string? CustomClass { get; set; }

    /// <summary>
    ///     Captures HTML attributes not declared above.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? AdditionalAttributes { get; set; }

    /// <summary>
    /// Empty entries are dropped so no stray spaces appear; with no CustomClass the result is just
    /// "w-full".
    /// </summary>
    private string ContainerClasses =>
        string.Join(' ', new[] { BaseClasses, CustomClass }.Where(c => !string.IsNullOrEmpty(c)));

    private string LabelClasses => "block text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1.5";
    private string BaseClasses => "w-full";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", ContainerClasses);
        // Whitespace-only labels are treated as absent, so the required asterisk shows only when a
        // label is rendered.
        if (!string.IsNullOrWhiteSpace(Label))
        {
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", LabelClasses);
            builder.AddContent(4, Label);
            // The asterisk is visual only; it does not make the field required for validation.
            if (Required) builder.AddMarkupContent(5, "<span class=\"text-bw-danger-600 ml-0.5\">*</span>");
            builder.CloseElement();
        }

        // Child content sits between label and message, so the message always appears below the
        // input.
        builder.AddContent(6, ChildContent);
        // A message needs For to know which field to show; without For none is rendered, whatever
        // ShowValidationMessage says.
        if (For != null && ShowValidationMessage)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(7);
            builder.AddComponentParameter(8, "For", For);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
