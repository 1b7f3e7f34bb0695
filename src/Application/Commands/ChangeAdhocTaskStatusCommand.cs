/*
 * Request to move a task to a new status from the AdhocTaskStatus enum.
 */
using MediatR;
using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Application.Commands;

public record ChangeAdhocTaskStatusCommand(
    Guid TaskId,
    AdhocTaskStatus NewStatus
) : IRequest;
