namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when an attachment is removed from a task.
/// </summary>
public record AdhocTaskAttachmentRemoved(Guid TaskId, Guid AttachmentId);
