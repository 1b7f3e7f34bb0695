using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when an ad-hoc task is created; its Id is the id of the task's stream.
/// </summary>
public record AdhocTaskCreated
{
    public Guid Id { get; init; }
    public string TaskNo { get; init; } = string.Empty;
    public string Title { get; init; } = string.Empty;
    public string Description { get; init; } = string.Empty;
    public AdhocTaskPriority Priority { get; init; }
    public Guid AssignedTo { get; init; }
    public Guid CreatedBy { get; init; }
    public Guid ParentId { get; init; }
    public DateTime CreatedAt { get; init; }
    public DateTime? StartDate { get; init; }
    public DateTime? DueDate { get; init; }
    public Guid? TeamId { get; init; }
}
