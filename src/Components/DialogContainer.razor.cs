/*
 * Hosts at most one Dialog, showing the DialogItem the injected DialogService last announced and
 * replacing any current one. It subscribes to the service's request and dismiss events on
 * initialisation and unsubscribes on disposal. When the user answers, the item goes back to
 * DialogService.Complete with the result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RalvoVio.Components;

public class DialogContainer : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
{
    [Inject] private DialogService DialogService { get; set; } = default!;

    private DialogItem? _currentDialog;

    protected override void OnInitialized()
    {
        DialogService.OnDialogRequested += HandleDialogRequested;
        DialogService.OnDialogDismissed += HandleDialogDismissed;
    }

    private void HandleDialogRequested(DialogItem item)
    {
        _currentDialog = item;
        // Marshals the re-render onto the renderer's context, since the service event may be
        // raised outside it.
        InvokeAsync(StateHasChanged);
    }

    private void HandleDialogDismissed(string id)
    {
        // Dismissals for other ids are ignored, so dismissing a superseded request leaves the
        // shown dialog open.
        if (_currentDialog?.Id == id)
        {
            _currentDialog = null;
            InvokeAsync(StateHasChanged);
        }
    }

    private void HandleResult(bool? result)
    {
        // Clears the dialog before completing it, so a second result arriving for the same dialog
        // is dropped: Complete runs the caller's continuation inline, and that may already have
        // requested the next dialog.
        if (_currentDialog is not null)
        {
            var dialog = _currentDialog;
            _currentDialog = null;
            DialogService.Complete(dialog, result);
            StateHasChanged();
        }
    }

    public void Dispose()
    {
        DialogService.OnDialogRequested -= HandleDialogRequested;
        DialogService.OnDialogDismissed -= HandleDialogDismissed;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_currentDialog is not null)
        {
            builder.OpenComponent<Dialog>(0);
            builder.AddComponentParameter(1, "Item", _currentDialog);
            builder.AddComponentParameter(2, "OnResult", EventCallback.Factory.Create<bool?>(this, HandleResult));
            builder.CloseComponent();
        }
    }
}
