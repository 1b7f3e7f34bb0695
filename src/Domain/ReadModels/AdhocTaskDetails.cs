/*
 * Holds the read view of one ad-hoc task that the projection builds from its events. The tests
 * read it back over HTTP with snake_case names, and a null field is left out of that answer.
 */
using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Domain.ReadModels;

/// <summary>
/// Read view of one task, kept by AdhocTaskProjection; TeamName is filled on reading from
/// TeamDetails.
/// </summary>
public class AdhocTaskDetails
{
    public Guid Id { get; set; }
    /// <summary>
    /// The projection sets this equal to Id when it creates the view, as DomainRuleTests checks.
    /// </summary>
    public Guid TaskId { get; set; }
    public string TaskNo { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public AdhocTaskPriority Priority { get; set; }
    public Guid AssignedTo { get; set; }
    public Guid CreatedBy { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? DueDate { get; set; }
    public Guid? TeamId { get; set; }
    public string? TeamName { get; set; }
    public AdhocTaskStatus Status { get; set; }
    /// <summary>
    /// Deleting only sets this flag. The view and its other fields stay, so a deleted task can
    /// still be read back.
    /// </summary>
    public bool IsDeleted { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string? RejectReason { get; set; }
    public DateTime? RejectedDate { get; set; }
    public string? Udf1 { get; set; }
    public string? Udf2 { get; set; }
    public string? Udf3 { get; set; }
    public string? Udf4 { get; set; }
    public string? Udf5 { get; set; }
    /// <summary>
    /// Each id appears once. Adding an id that is already listed, or removing one that is not,
    /// leaves the list unchanged, and the list keeps the order the ids were added in.
    /// </summary>
    public List<Guid> AttachmentIds { get; set; } = new();
}
