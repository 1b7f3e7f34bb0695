/*
 * Team assignment request; TeamId may be null and is passed to the aggregate as given.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record AssignAdhocTaskToTeamCommand(
    Guid TaskId,
    Guid? TeamId
) : IRequest;
