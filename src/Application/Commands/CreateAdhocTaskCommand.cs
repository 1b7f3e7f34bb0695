/*
 * MediatR request with no response that carries the data for a new ad hoc task; start and due
 * dates, team and the five Udf strings default to null.
 */
using MediatR;
using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Application.Commands;

public record CreateAdhocTaskCommand(
    string Title,
    string? Description,
    AdhocTaskPriority Priority,
    Guid AssignedTo,
    Guid CreatedBy,
    Guid ParentId,
    DateTime? StartDate = null,
    DateTime? DueDate = null,
    Guid? TeamId = null,
    string? Udf1 = null,
    string? Udf2 = null,
    string? Udf3 = null,
    string? Udf4 = null,
    string? Udf5 = null) : IRequest;
