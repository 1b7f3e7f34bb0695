/*
 * MediatR request with no response that carries the Guid of the task to delete.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record DeleteAdhocTaskCommand(Guid TaskId) : IRequest;
