/*
 * MediatR request that replaces the editable fields of the adhoc task identified by TaskId and
 * returns no result. The five Udf values default to null, so callers may leave them out.
 */
using MediatR;
using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Application.Commands;

public record UpdateAdhocTaskCommand(
    Guid TaskId,
    string Title,
    string Description,
    AdhocTaskPriority Priority,
    DateTime? DueDate,
    string? Udf1 = null,
    string? Udf2 = null,
    string? Udf3 = null,
    string? Udf4 = null,
    string? Udf5 = null
) : IRequest;
