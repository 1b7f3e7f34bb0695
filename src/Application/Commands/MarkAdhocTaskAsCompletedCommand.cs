/*
 * MediatR request with no response that carries the Guid of the task to mark completed.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record MarkAdhocTaskAsCompletedCommand(Guid TaskId) : IRequest;
