namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when a task is assigned to a team; a null NewTeamId takes it off its team.
/// </summary>
public record AdhocTaskTeamAssigned(Guid TaskId, Guid? OldTeamId, Guid? NewTeamId);
