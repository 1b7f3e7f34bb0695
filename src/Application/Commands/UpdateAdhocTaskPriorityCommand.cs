/*
 * MediatR request carrying only a new priority for the task named by TaskId.
 */
using MediatR;
using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Application.Commands;

public record UpdateAdhocTaskPriorityCommand(
    Guid TaskId,
    AdhocTaskPriority Priority
) : IRequest;
