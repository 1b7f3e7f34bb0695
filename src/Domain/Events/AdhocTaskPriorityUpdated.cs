using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when only a task's priority changes.
/// </summary>
public record AdhocTaskPriorityUpdated(Guid TaskId, AdhocTaskPriority OldPriority, AdhocTaskPriority NewPriority);
