/*
 * MediatR request with no response that pairs a task's Guid with the reason for denying it.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record DenyAdhocTaskCommand(Guid TaskId, string Reason) : IRequest;
