/*
 * Turns toast requests into ToastItem instances and announces them through OnToastAdded. The
 * service keeps no list, so subscribers handle display and timing. Remove only raises
 * OnToastRemoved with the given Id and leaves the matching to listeners. The shortcuts differ only
 * in colour and default duration: Error 6000 ms, Warning 5000 ms, Success and Info 4000 ms.
 */
using RalvoVio.Components.Enums;

namespace RalvoVio.Components;

public class ToastItem
{
    public string Id { get; init; } = Guid.NewGuid().ToString("N");
    public string Message { get; init; } = string.Empty;
    public string? Title { get; init; } = null;
    public ComponentColor Color { get; init; } = ComponentColor.Info;
    /// <summary>
    /// The value is in milliseconds. Show and its shortcuts always pass their own value, so this
    /// default matters only for items created directly.
    /// </summary>
    public int DurationMs { get; init; } = 4000;
    public bool ShowCloseButton { get; init; } = true;
    public bool ShowIcon { get; init; } = true;
    public bool ShowProgressBar { get; init; } = true;
}

public class ToastService
{
    public event Action<ToastItem>? OnToastAdded;
    public event Action<string>? OnToastRemoved;

    public void Show(
        string message,
        string? title = null,
        ComponentColor color = ComponentColor.Info,
        int durationMs = 4000,
        bool showCloseButton = true,
        bool showIcon = true,
        bool showProgressBar = true)
    {
        var item = new ToastItem
        {
            Message = message,
            Title = title,
            Color = color,
            DurationMs = durationMs,
            ShowCloseButton = showCloseButton,
            ShowIcon = showIcon,
            ShowProgressBar = showProgressBar
        };

        OnToastAdded?.Invoke(item);
    }

    /// <summary>
    /// In every shortcut the close button, icon and progress bar keep Show's defaults of true.
    /// </summary>
    public void Success(string message, string? title = null, int durationMs = 4000)
        => Show(message, title, ComponentColor.Success, durationMs);

    public void Error(string message, string? title = null, int durationMs = 6000)
        => Show(message, title, ComponentColor.Danger, durationMs);

    public void Warning(string message, string? title = null, int durationMs = 5000)
        => Show(message, title, ComponentColor.Warning, durationMs);

    public void Info(string message, string? title = null, int durationMs = 4000)
        => Show(message, title, ComponentColor.Info, durationMs);

    public void Remove(string id)
    {
        OnToastRemoved?.Invoke(id);
    }
}
