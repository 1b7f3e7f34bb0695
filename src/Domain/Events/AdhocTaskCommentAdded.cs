namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when a comment is added to a task.
/// </summary>
/// <param name="TaskId">The identifier of the task.</param>
/// <param name="CommentId">The identifier of the new comment.</param>
/// <param name="CommentedBy">The identifier of the comment's author.</param>
/// <param name="Message">The comment's text.</param>
/// <param name="CommentedAt">When the comment was added, in UTC.</param>
public record AdhocTaskCommentAdded(Guid TaskId, Guid CommentId, Guid CommentedBy, string Message, DateTime CommentedAt);
