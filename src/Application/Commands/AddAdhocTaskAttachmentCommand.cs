/*
 * Request naming a task and the attachment id to add to it.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record AddAdhocTaskAttachmentCommand(
    Guid TaskId,
    Guid AttachmentId
) : IRequest;
