namespace RalvoVio.Components;

/// <summary>
/// Represents the result of a dialog operation from the user's perspective.
/// </summary>
/// <remarks>
/// This class encapsulates the outcome of dialog interactions (typically modal dialogs like yes/no or OK/Cancel),
/// where the confirmation reflects what was communicated to the user, not necessarily the internal state.
/// 
/// For example, in a "Proceed?" dialog:
/// - <see cref="Confirmed"/> = true → User clicked "Proceed" (even if nothing else happened)
/// - <see cref="Confirmed"/> = false → User clicked "Cancel"
/// 
/// This semantics ensure dialogs provide clear, predictable outcomes regardless of internal operation status.
/// </remarks>
public class DialogResult
{
    /// <summary>
    /// Gets a value indicating whether the user confirmed the dialog action.
    /// True if the user clicked a positive/confirm action (Proceed, Yes, OK, Save, Submit, etc.),
    /// regardless of whether the operation completed successfully.
    /// False if the user clicked a negative/cancel action (Cancel, No, or closed the dialog).
    /// </summary>
    public bool Confirmed { get; init; }

    /// <summary>
    /// Creates a result indicating the user confirmed/proceeded with the dialog (e.g., clicked Yes, Proceed, OK, Save).
    /// </summary>
    /// <returns>A <see cref="DialogResult"/> with <see cref="Confirmed"/> set to true.</returns>
    public static DialogResult Ok() => new() { Confirmed = true };

    /// <summary>
    /// Creates a result indicating the user canceled/declined the dialog (e.g., clicked Cancel or No).
    /// </summary>
    /// <returns>A <see cref="DialogResult"/> with <see cref="Confirmed"/> set to false.</returns>
    public static DialogResult Cancel() => new() { Confirmed = false };
}
