/*
 * MediatR request with no response that names a task and the attachment to remove from it.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record RemoveAdhocTaskAttachmentCommand(Guid TaskId, Guid AttachmentId) : IRequest;
