/*
 * Renders one accordion section as a header button plus a body that exists only while the section
 * is open, and leaves every open or closed decision to the cascaded Accordion. The item registers
 * itself with that parent on initialisation and unregisters on disposal. It asks the parent on
 * every render whether it is open, and sends header clicks to the parent's toggle. The parent can
 * then call Refresh to redraw the item. With no cascaded parent, the item always renders closed
 * and its header does nothing.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RalvoVio.Components;

/// <summary>
/// One collapsible section of an <see cref="Accordion"/>: a header button and, while open, its body.
/// </summary>
public class AccordionItem : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
{
    [Parameter] public string Header { get; set; } = string.Empty;

    /// <summary>Shown before the header.</summary>
    [Parameter] public IconName? Icon { get; set; }

    /// <summary>A disabled item cannot be opened.</summary>
    [Parameter] public bool Disabled { get; set; }

    /// <summary>Shows the header in the danger colour.</summary>
    [Parameter] public bool HasErrors { get; set; }

    /// <summary>Replaces the header text and icon.</summary>
    [Parameter] public RenderFragment? HeaderTemplate { get; set; }

    /// <summary>
    /// Rendered only inside the body, so it is never built while the item is closed.
    /// </summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Null when the item is used outside an Accordion, which is why every member that reaches the
    /// parent goes through a null check.
    /// </summary>
    [CascadingParameter] private Accordion? Parent { get; set; }

    /// <summary>
    /// Asked of the parent on each read rather than stored here, so the header, caret and body
    /// always agree with the parent's current state within one render.
    /// </summary>
    private bool IsOpen => Parent?.IsOpen(this) ?? false;

    protected override void OnInitialized() => Parent?.AddItem(this);

    public void Dispose() => Parent?.RemoveItem(this);

    /// <summary>
    /// Lets the parent redraw this item after it changes which items are open, because nothing in
    /// this item's own parameters changes when that happens.
    /// </summary>
    internal void Refresh() => StateHasChanged();

    /// <summary>
    /// Md when there is no parent. Md and any size not listed below take the default branches in
    /// the class switches.
    /// </summary>
    private ComponentSize Size => Parent?.Size ?? ComponentSize.Md;

    private string HeaderClasses =>
        string.Join(' ', AllHeaderClasses().Where(c => !string.IsNullOrEmpty(c)));

    /// <summary>
    /// For example, Size Sm with no errors and not disabled gives the base layout, then "px-3 py-2
    /// text-sm", the neutral text colours, and the pointer-with-hover classes, joined by single
    /// spaces.
    /// </summary>
    private IEnumerable<string> AllHeaderClasses()
    {
        yield return "w-full flex items-center justify-between gap-2 font-medium text-left transition-colors";
        yield return Size switch
        {
            ComponentSize.Sm => "px-3 py-2 text-sm",
            ComponentSize.Lg => "px-5 py-4 text-lg",
            _ => "px-4 py-3 text-base"
        };
        yield return HasErrors
            ? "text-bw-danger-600 dark:text-bw-danger-400"
            : "text-bw-neutral-800 dark:text-bw-neutral-100";
        yield return Disabled
            ? "opacity-40 cursor-not-allowed"
            : "cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    private string BodyClasses => Size switch
    {
        ComponentSize.Sm => "px-3 pb-3",
        ComponentSize.Lg => "px-5 pb-5",
        _ => "px-4 pb-4"
    };

    /// <summary>
    /// Sequence numbers are fixed per source position and distinct across both header branches and
    /// the optional body, so Blazor can diff the tree correctly when the template, icon or open
    /// state changes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "button");
        builder.AddAttribute(2, "type", "button");
        builder.AddAttribute(3, "class", HeaderClasses);
        builder.AddAttribute(4, "aria-expanded", IsOpen ? "true" : "false");
        // Blazor omits a boolean attribute whose value is false, so the button is only marked
        // disabled when Disabled is true.
        builder.AddAttribute(5, "disabled", Disabled);
        if (Parent is not null)
        {
            // The parent is the callback's receiver, so after ToggleAsync the parent re-renders
            // rather than this item.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Parent, () => Parent.ToggleAsync(this)));
        }

        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "flex items-center gap-2");
        if (HeaderTemplate is not null)
        {
            builder.AddContent(9, HeaderTemplate);
        }
        else
        {
            if (Icon.HasValue)
            {
                builder.OpenComponent<RalvoVio.Components.Icon>(10);
                builder.AddComponentParameter(11, "Name", Icon.Value);
                builder.AddComponentParameter(12, "Size", ComponentSize.Sm);
                builder.CloseComponent();
            }
            builder.AddContent(13, Header);
        }
        builder.CloseElement();

        builder.OpenComponent<RalvoVio.Components.Icon>(14);
        builder.AddComponentParameter(15, "Name", IconName.CaretDown);
        builder.AddComponentParameter(16, "Size", ComponentSize.Sm);
        // The same caret is rotated half a turn when open instead of being swapped for another
        // icon.
        builder.AddComponentParameter(17, "Class", IsOpen ? "shrink-0 rotate-180 transition-transform" : "shrink-0 transition-transform");
        builder.CloseComponent();
        builder.CloseElement();

        // Closing removes the body from the render tree, so components inside ChildContent are
        // disposed and rebuilt with fresh state on the next open.
        if (IsOpen)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", BodyClasses);
            builder.AddContent(20, ChildContent);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
