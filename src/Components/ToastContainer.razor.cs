using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;

namespace RalvoVio.Components;

/// <summary>
/// Renders toasts pushed through <see cref="ToastService"/>, positioned on
/// screen. Drop a single instance in your layout.
/// </summary>
public partial class ToastContainer : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
{
	// ── Parameters ──────────────────────────────────────────────────────────

	[Parameter]
	public ToastPosition Position { get; set; }

	/// <summary>
	/// Upper bound on toasts shown at once; older ones are dropped first.
	/// </summary>
	[Parameter]
	public int MaxToasts { get; set; } = 5;

	// ── State ────────────────────────────────────────────────────────────────

	[Inject]
	private ToastService ToastService { get; set; } = default!;

	private readonly List<ToastItem> _toasts = new();

	protected override void OnInitialized()
	{
		ToastService.OnToastAdded += HandleToastAdded;
		ToastService.OnToastRemoved += HandleToastRemoved;
	}

	/// <summary>
	/// Service events can be raised off the renderer's thread, hence InvokeAsync below: the list
	/// changes and the render run on the renderer, never beside a render that reads the list.
	/// </summary>
	private void HandleToastAdded(ToastItem item)
	{
		_ = InvokeAsync(() =>
		{
			_toasts.Add(item);
			// Trims from the front, the oldest entry, until the count is within MaxToasts; with 5
			// shown, a sixth drops the first.
			while (_toasts.Count > MaxToasts)
			{
				_toasts.RemoveAt(0);
			}
			StateHasChanged();
		});
	}

	private void HandleToastRemoved(string id)
	{
		_ = InvokeAsync(() =>
		{
			// RemoveAll tolerates an id already gone, as when the toast closed itself first.
			_toasts.RemoveAll(t => t.Id == id);
			StateHasChanged();
		});
	}

	/// <summary>
	/// Called from a toast's own close callback, which already runs on the renderer, so
	/// StateHasChanged is called directly.
	/// </summary>
	private void RemoveToast(string id)
	{
		_toasts.RemoveAll(t => t.Id == id);
		StateHasChanged();
	}

	// ── Styling ──────────────────────────────────────────────────────────────

	private string ContainerClasses => Position switch
	{
		ToastPosition.TopRight => "fixed top-4 right-4 z-50 flex flex-col gap-3",
		ToastPosition.TopLeft => "fixed top-4 left-4 z-50 flex flex-col gap-3",
		ToastPosition.BottomRight => "fixed bottom-4 right-4 z-50 flex flex-col-reverse gap-3",
		ToastPosition.BottomLeft => "fixed bottom-4 left-4 z-50 flex flex-col-reverse gap-3",
		ToastPosition.TopCenter => "fixed top-4 left-1/2 -translate-x-1/2 z-50 flex flex-col gap-3",
		ToastPosition.BottomCenter => "fixed bottom-4 left-1/2 -translate-x-1/2 z-50 flex flex-col-reverse gap-3",
		_ => "fixed top-4 right-4 z-50 flex flex-col gap-3",
	};

	// ── Dispose ──────────────────────────────────────────────────────────────

	public void Dispose()
	{
		// Unsubscribing keeps the service from holding this container and calling it after
		// removal.
		ToastService.OnToastAdded -= HandleToastAdded;
		ToastService.OnToastRemoved -= HandleToastRemoved;
	}
}
