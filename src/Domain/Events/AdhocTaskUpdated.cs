using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when a task's details are replaced as a whole, user-defined fields included.
/// </summary>
public record AdhocTaskUpdated(
    Guid TaskId,
    string Title,
    string Description,
    AdhocTaskPriority Priority,
    DateTime? DueDate,
    string? Udf1,
    string? Udf2,
    string? Udf3,
    string? Udf4,
    string? Udf5);
