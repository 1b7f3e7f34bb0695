namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when a task is approved as completed at CompletedDate.
/// </summary>
public record AdhocTaskApproved(Guid TaskId, DateTime CompletedDate);
