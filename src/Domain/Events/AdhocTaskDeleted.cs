namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when a task is deleted; Id is the task's id.
/// </summary>
public record AdhocTaskDeleted(Guid Id);
