using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when a task's status changes.
/// </summary>
/// <param name="TaskId">The identifier of the task.</param>
/// <param name="OldStatus">The status before the change.</param>
/// <param name="NewStatus">The status after the change.</param>
public record AdhocTaskStatusChanged(Guid TaskId, AdhocTaskStatus OldStatus, AdhocTaskStatus NewStatus);
