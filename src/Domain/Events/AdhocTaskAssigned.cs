namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when an ad-hoc task has been assigned to a new assignee.
/// </summary>
/// <param name="TaskId">The identifier of the task.</param>
/// <param name="OldAssigneeId">The identifier of the previous assignee.</param>
/// <param name="NewAssigneeId">The identifier of the new assignee.</param>
public record AdhocTaskAssigned(Guid TaskId, Guid OldAssigneeId, Guid NewAssigneeId);
