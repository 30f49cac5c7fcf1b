/*
 * Shows one notification from a ToastItem and closes itself when its duration is positive:
 * OnInitialized starts a one-shot timer that raises OnClose after that many milliseconds. The
 * item's color picks the icon, its text color and the progress-bar color, and the progress
 * animation lasts the same duration.
 */
using RalvoVio.Components.Enums;
using Microsoft.AspNetCore.Components;

namespace RalvoVio.Components;

/// <summary>
/// A single toast notification. Typically rendered by <see cref="ToastContainer"/>
/// from data pushed through <see cref="ToastService"/>, but can be instantiated
/// directly in markup.
/// </summary>
public partial class Toast : Microsoft.AspNetCore.Components.ComponentBase, IDisposable
{
	// ── Parameters ───────────────────────────────────────────────────────────

	[Parameter, EditorRequired]
	public ToastItem Item { get; set; } = default!;

	[Parameter]
	public EventCallback OnClose { get; set; }

	private System.Threading.Timer? _timer;

	protected override void OnInitialized()
	{
		// A duration of zero or less starts no timer, so the toast never closes by itself.
		if (Item.DurationMs > 0)
		{
			// Timeout.Infinite as the period makes it fire once, e.g. 5000 fires a single time
			// after five seconds.
			_timer = new System.Threading.Timer(OnTimerElapsed, null, Item.DurationMs, Timeout.Infinite);
		}
	}

	private void OnTimerElapsed(object? state)
	{
		// Timer callbacks run on a pool thread, so InvokeAsync moves the OnClose call onto the
		// renderer.
		_ = InvokeAsync(async () => await OnClose.InvokeAsync());
	}

	private IconName ToastIcon => Item.Color switch
	{
		ComponentColor.Success => IconName.CheckCircle,
		ComponentColor.Danger => IconName.XCircle,
		ComponentColor.Warning => IconName.WarningCircle,
		ComponentColor.Info => IconName.Info,
		ComponentColor.Primary => IconName.Info,
		_ => IconName.Info,
	};

	private string IconColorClass => Item.Color switch
	{
		ComponentColor.Success => "text-bw-success-600",
		ComponentColor.Danger => "text-bw-danger-600",
		ComponentColor.Warning => "text-bw-warning-500",
		ComponentColor.Info => "text-bw-info-500",
		ComponentColor.Primary => "text-bw-primary-600",
		_ => "text-bw-neutral-500",
	};

	private string ProgressBarColorClass => Item.Color switch
	{
		ComponentColor.Success => "bg-bw-success-500",
		ComponentColor.Danger => "bg-bw-danger-500",
		ComponentColor.Warning => "bg-bw-warning-500",
		ComponentColor.Info => "bg-bw-info-500",
		ComponentColor.Primary => "bg-bw-primary-500",
		_ => "bg-bw-neutral-400",
	};

	/// <summary>
	/// DurationMs 4000 gives a 4000ms animation, ending as the timer fires.
	/// </summary>
	private string ProgressBarStyle =>
		$"animation: bw-toast-progress {Item.DurationMs}ms linear forwards;";

	// ── Dispose ──────────────────────────────────────────────────────────────

	public void Dispose()
	{
		// Null when no timer was started.
		_timer?.Dispose();
	}
}
