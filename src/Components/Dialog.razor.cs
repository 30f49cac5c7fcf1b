/*
 * Renders a modal confirmation dialog from a DialogItem and reports the user's choice through
 * OnResult as a nullable bool. The confirm button sends true and the "no" button sends false.
 * Cancel, the close button or an allowed backdrop click send null. The render tree is built by
 * hand: a dimmed backdrop layer, a centring wrapper above it, and a panel holding the icon, title,
 * message and a footer of buttons. Icon, colour and width classes come from Item.Color and
 * Item.Size through switch properties read during rendering. The component holds no state of its
 * own, and closing is left to whoever handles OnResult.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RalvoVio.Components;

public class Dialog : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// Every property and handler reads Item directly, so it must be set before the first render;
    /// EditorRequired only raises a tooling warning, not a runtime check.
    /// </summary>
    [Parameter, EditorRequired] public DialogItem Item { get; set; } = default!;
    /// <summary>
    /// Nothing here hides the dialog after a click, so the owner must remove it once it has handled
    /// the result.
    /// </summary>
    [Parameter] public EventCallback<bool?> OnResult { get; set; }

    private async Task HandleConfirm() => await OnResult.InvokeAsync(true);
    private async Task HandleNo() => await OnResult.InvokeAsync(false);
    /// <summary>
    /// Used by both the footer cancel button and the header close button, so both report null, the
    /// same value as a backdrop dismissal.
    /// </summary>
    private async Task HandleCancel() => await OnResult.InvokeAsync(null);

    private async Task HandleBackdropClick()
    {
        // When CloseOnBackdropClick is false the click is ignored, the dialog stays open and no
        // result is sent.
        if (Item.CloseOnBackdropClick)
        {
            await OnResult.InvokeAsync(null);
        }
    }

    /// <summary>
    /// Only Success gets the check glyph; Danger and Warning share the warning glyph, and Info,
    /// Primary and any other colour fall back to the info glyph.
    /// </summary>
    private IconName DialogIcon => Item.Color switch
    {
        ComponentColor.Success => IconName.CheckCircle,
        ComponentColor.Danger => IconName.WarningCircle,
        ComponentColor.Warning => IconName.WarningCircle,
        ComponentColor.Info => IconName.Info,
        ComponentColor.Primary => IconName.Info,
        _ => IconName.Info,
    };

    /// <summary>
    /// Unmapped colours fall back to neutral; Warning and Info use the 500 shade while Success,
    /// Danger and Primary use 600.
    /// </summary>
    private string IconColorClass => Item.Color switch
    {
        ComponentColor.Success => "text-bw-success-600",
        ComponentColor.Danger => "text-bw-danger-600",
        ComponentColor.Warning => "text-bw-warning-500",
        ComponentColor.Info => "text-bw-info-500",
        ComponentColor.Primary => "text-bw-primary-600",
        _ => "text-bw-neutral-500",
    };

    /// <summary>
    /// Each entry pairs a light background with a dark-mode one, so the icon circle follows the
    /// theme.
    /// </summary>
    private string IconBgClass => Item.Color switch
    {
        ComponentColor.Success => "bg-bw-success-50 dark:bg-bw-success-950",
        ComponentColor.Danger => "bg-bw-danger-50 dark:bg-bw-danger-950",
        ComponentColor.Warning => "bg-bw-warning-50 dark:bg-bw-warning-950",
        ComponentColor.Info => "bg-bw-info-50 dark:bg-bw-info-950",
        ComponentColor.Primary => "bg-bw-primary-50 dark:bg-bw-primary-950",
        _ => "bg-bw-neutral-50 dark:bg-bw-neutral-800",
    };

    /// <summary>
    /// Unknown sizes fall back to the same max-w-md as Md.
    /// </summary>
    private string SizeClass => Item.Size switch
    {
        DialogSize.Sm => "max-w-sm",
        DialogSize.Md => "max-w-md",
        DialogSize.Lg => "max-w-lg",
        DialogSize.Xl => "max-w-xl",
        _ => "max-w-md",
    };

    /// <summary>
    /// Each sequence number is a fixed literal tied to its position. Conditional branches keep
    /// distinct numbers so the renderer can match elements across renders when ShowIcon, Title or
    /// the button texts change.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fixed inset-0 z-40 bg-black/50");
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleBackdropClick));
        builder.CloseElement();
        builder.AddMarkupContent(3, "\n\n");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "fixed inset-0 z-50 flex items-center justify-center p-4");
        // The z-50 layer covers the whole viewport, backdrop included, so a click beside the panel
        // lands here and counts as a backdrop click.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleBackdropClick));

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "bg-white dark:bg-bw-neutral-900 rounded-2xl shadow-xl w-full overflow-hidden " + SizeClass);
        // Stops clicks inside the panel from bubbling to the wrapper, so pressing buttons or
        // clicking text never reaches HandleBackdropClick; the buttons' own handlers still run.
        builder.AddEventStopPropagationAttribute(9, "onclick", true);

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "px-6 py-5");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex items-start gap-4");

        // When ShowIcon is false the icon circle is left out entirely, and the row holds only the
        // text column and the close button.
        if (Item.ShowIcon)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "shrink-0 flex items-center justify-center w-10 h-10 rounded-full " + IconBgClass);
            builder.OpenComponent<Icon>(16);
            builder.AddComponentParameter(17, "Name", DialogIcon);
            builder.AddComponentParameter(18, "Size", ComponentSize.Md);
            builder.AddComponentParameter(19, "Class", IconColorClass);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "flex-1 min-w-0");
        // Without a title the h3 is skipped and the message drops its mt-1, so it sits at the top
        // of the column.
        if (!string.IsNullOrWhiteSpace(Item.Title))
        {
            builder.OpenElement(22, "h3");
            builder.AddAttribute(23, "class", "text-lg font-semibold text-bw-neutral-900 dark:text-bw-neutral-50");
            builder.AddContent(24, Item.Title);
            builder.CloseElement();
        }
        builder.OpenElement(25, "p");
        builder.AddAttribute(26, "class", string.IsNullOrWhiteSpace(Item.Title)
            ? "text-sm text-bw-neutral-600 dark:text-bw-neutral-400"
            : "text-sm text-bw-neutral-600 dark:text-bw-neutral-400 mt-1");
        builder.AddContent(27, Item.Message);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(28, "\n\n                ");

        // Rendered on every dialog, so a way to cancel exists even when CancelText is null and the
        // footer shows no cancel button.
        builder.OpenElement(29, "button");
        builder.AddAttribute(30, "type", "button");
        builder.AddAttribute(31, "class", "shrink-0 p-1 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-800 transition-colors");
        builder.AddAttribute(32, "aria-label", "Close");
        builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
        builder.OpenComponent<Icon>(34);
        builder.AddComponentParameter(35, "Name", IconName.X);
        builder.AddComponentParameter(36, "Size", ComponentSize.Sm);
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the flex row, then the px-6 body section.
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(37, "\n\n        ");

        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "px-6 py-4 border-t border-bw-neutral-200 dark:border-bw-neutral-700 flex justify-end gap-3");

        // This is a null check, not a blank check: an empty CancelText still renders an empty
        // ghost button.
        if (Item.CancelText is not null)
        {
            builder.OpenComponent<Button>(40);
            builder.AddComponentParameter(41, "Variant", ButtonVariant.Ghost);
            builder.AddComponentParameter(42, "Color", Item.ColorButtonCancel);
            builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(content => content.AddContent(45, Item.CancelText)));
            builder.CloseComponent();
        }

        // The same rule applies to the no button, which uses the default variant coloured by
        // ColorButtonNo.
        if (Item.NoText is not null)
        {
            builder.OpenComponent<Button>(46);
            builder.AddComponentParameter(47, "Color", Item.ColorButtonNo);
            builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleNo));
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(content => content.AddContent(50, Item.NoText)));
            builder.CloseComponent();
        }

        // The confirm button is always rendered and comes last, so it sits at the right end of the
        // justify-end footer.
        builder.OpenComponent<Button>(51);
        builder.AddComponentParameter(52, "Color", Item.ColorButtonConfirm);
        builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleConfirm));
        builder.AddAttribute(54, "ChildContent", (RenderFragment)(content => content.AddContent(55, Item.ConfirmText)));
        builder.CloseComponent();

        // Closes the footer, the panel and the wrapper, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
