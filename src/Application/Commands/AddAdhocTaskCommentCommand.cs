/*
 * Request to add a comment, with its id, author and message, to a task.
 */
using MediatR;

namespace Synergy.Task.Application.Commands;

public record AddAdhocTaskCommentCommand(
    Guid TaskId,
    Guid CommentId,
    Guid AuthorUserId,
    string Message
) : IRequest;
