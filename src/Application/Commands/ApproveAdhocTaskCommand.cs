/*
 * Approval request; if CompletedDate is null, the handler uses the current UTC time instead.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record ApproveAdhocTaskCommand(
    Guid TaskId,
    DateTime? CompletedDate = null
) : IRequest;
