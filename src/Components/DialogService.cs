/*
 * Builds a DialogItem for each request, raises OnDialogRequested with it, and returns the task of
 * that item's TaskCompletionSource, which finishes when Complete sets a result. Show and the
 * Alert, Success and Warning shortcuts return a plain Task. Confirm reduces the result to a bool,
 * and YesNoCancel passes the nullable result through. Complete then raises OnDialogDismissed with
 * the item's Id so listeners can drop that dialog.
 */
using RalvoVio.Components.Enums;

namespace RalvoVio.Components;

public class DialogItem
{
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so each item gets its own key, which
    /// Complete later sends out with OnDialogDismissed.
    /// </summary>
    public string Id { get; init; } = Guid.NewGuid().ToString("N");
    public string Message { get; init; } = string.Empty;
    public string? Title { get; init; }
    public ComponentColor Color { get; init; }
    public DialogSize Size { get; init; } = DialogSize.Md;
    public string? ConfirmText { get; init; } = "OK";
    public string? CancelText { get; init; } = "Cancel";
    public bool ShowIcon { get; init; } = true;
    public bool CloseOnBackdropClick { get; init; } = true;

    // Button colours
    public ComponentColor ColorButtonConfirm { get; init; }
    /// <summary>
    /// With no initializer, these two take the enum's default value, and none of the service
    /// methods below set them.
    /// </summary>
    public ComponentColor ColorButtonCancel { get; init; }
    public ComponentColor ColorButtonNo { get; init; } = ComponentColor.Secondary;
    public string? NoText { get; init; }

    /// <summary>
    /// DialogService.Complete sets this, and the caller awaiting the task resumes with that value.
    /// </summary>
    internal TaskCompletionSource<bool?> Tcs { get; init; } = new();
}

public class DialogService
{
    public event Action<DialogItem>? OnDialogRequested;
    public event Action<string>? OnDialogDismissed;

    public Task Show(
    string message,
    string? title = null,
    ComponentColor color = ComponentColor.Primary,
    DialogSize size = DialogSize.Md,
    string? confirmText = "OK",
    string? cancelText = "Cancel",
    bool showIcon = true,
    bool closeOnBackdropClick = true)
    {
        var item = new DialogItem
        {
            Message = message,
            Title = title,
            Color = color,
            Size = size,
            ConfirmText = confirmText,
            CancelText = cancelText,
            ShowIcon = showIcon,
            CloseOnBackdropClick = closeOnBackdropClick
        };
        // Subscribers receive the item before the task goes back to the caller.
        OnDialogRequested?.Invoke(item);
        return item.Tcs.Task;
    }

    public async Task<bool> Confirm(
        string message,
        string? title = null,
        string confirmText = "Conferma",
        string cancelText = "Annulla")
    {
        var item = new DialogItem
        {
            Message = message,
            Title = title,
            Color = ComponentColor.Danger,
            ConfirmText = confirmText,
            CancelText = cancelText
        };
        OnDialogRequested?.Invoke(item);
        // A false or a null result both become false here, so only an explicit true counts as
        // confirmed.
        return (await item.Tcs.Task) == true;
    }

    public async Task<bool?> YesNoCancel(
        string message,
        string? title = null,
        ComponentColor color = ComponentColor.Primary,
        string yesText = "Sì",
        string noText = "No",
        string cancelText = "Annulla")
    {
        var item = new DialogItem
        {
            Message = message,
            Title = title,
            Color = color,
            ConfirmText = yesText,
            NoText = noText,
            CancelText = cancelText
        };
        OnDialogRequested?.Invoke(item);
        // Unlike Confirm, the nullable result comes back unchanged, so callers can tell null apart
        // from false.
        return await item.Tcs.Task;
    }

    /// <summary>
    /// Passing null as the cancel text leaves the dialog with a confirm label and no cancel label.
    /// </summary>
    public Task Alert(string message, string? title = null) =>
        Show(message, title, ComponentColor.Info, DialogSize.Md, "OK", null);

    public Task Success(string message, string? title = null) =>
        Show(message, title, ComponentColor.Success, DialogSize.Md, "OK", null);

    public Task Warning(string message, string? title = null) =>
        Show(message, title, ComponentColor.Warning, DialogSize.Md, "OK", null);

    internal void Complete(DialogItem item, bool? result)
    {
        // TrySetResult keeps the first result, so a second Complete for the same item does not
        // throw and does not change the awaited value, though OnDialogDismissed is raised again.
        item.Tcs.TrySetResult(result);
        OnDialogDismissed?.Invoke(item.Id);
    }
}
