namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when a task is denied, with the reason and when it was denied.
/// </summary>
public record AdhocTaskDenied(Guid TaskId, string Reason, DateTime RejectedDate);
