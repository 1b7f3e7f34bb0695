/*
 * Request to assign a task to the user with the given id.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record AssignAdhocTaskCommand(
    Guid TaskId,
    Guid UserId
) : IRequest;
