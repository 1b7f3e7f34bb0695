/*
 * Adds an attachment to an existing task. The aggregate is loaded through the injected session,
 * AddAttachment records the change on it, and the pending changes are appended back through the
 * same session.
 */
using Marten;
using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

public class AddAdhocTaskAttachmentCommandHandler : IRequestHandler<AddAdhocTaskAttachmentCommand>
{
    private readonly IDocumentSession _session;

    public AddAdhocTaskAttachmentCommandHandler(IDocumentSession session) => _session = session;

    public async System.Threading.Tasks.Task Handle(AddAdhocTaskAttachmentCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        // The task id goes to the aggregate as well as the attachment id, so the recorded change
        // carries both.
        task.AddAttachment(request.TaskId, request.AttachmentId);
        await _session.AppendChangesAsync(task, cancellationToken);
    }
}
