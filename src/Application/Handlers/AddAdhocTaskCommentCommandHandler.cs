/*
 * Adds a comment to an existing task. The aggregate is loaded through the session, AddComment
 * records the comment id, author and message, and the pending changes are then appended back
 * through that session.
 */
using Marten;
using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

public class AddAdhocTaskCommentCommandHandler : IRequestHandler<AddAdhocTaskCommentCommand>
{
    private readonly IDocumentSession _session;

    public AddAdhocTaskCommentCommandHandler(IDocumentSession session) => _session = session;

    public async System.Threading.Tasks.Task Handle(AddAdhocTaskCommentCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        task.AddComment(request.CommentId, request.AuthorUserId, request.Message);
        await _session.AppendChangesAsync(task, cancellationToken);
    }
}
