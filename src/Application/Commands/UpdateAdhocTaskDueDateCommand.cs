/*
 * MediatR request that changes only a task's due date, which may be null.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record UpdateAdhocTaskDueDateCommand(
    Guid TaskId,
    DateTime? DueDate
) : IRequest;
