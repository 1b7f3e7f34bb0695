namespace Synergy.Task.Domain.Events;

/// <summary>
/// Message for the notification service, built for a created or completed task.
/// </summary>
public record SendNotificationMessage
{
    public Guid RecipientId { get; init; }
    public string RecipientEmail { get; init; } = string.Empty;
    public string RecipientName { get; init; } = string.Empty;
    public string TemplateName { get; init; } = string.Empty;
    public Dictionary<string, object> TemplateData { get; init; } = new();
    public NotificationPriority Priority { get; init; }
    public string SourceSystem { get; init; } = string.Empty;
    public Guid RelatedEntityId { get; init; }
    public string RelatedEntityType { get; init; } = string.Empty;
}
