namespace Synergy.Task.Domain.Events;

/// <summary>
/// Event raised when an attachment is added to a task.
/// </summary>
public record AdhocTaskAttachmentAdded(Guid TaskId, Guid AttachmentId);
