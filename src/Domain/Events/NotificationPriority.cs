/*
 * Priority levels for notifications, a separate type from AdhocTaskPriority.
 */
namespace Synergy.Task.Domain.Events;

public enum NotificationPriority
{
    Low,
    /// <summary>
    /// Named Normal where AdhocTaskPriority says Medium, though both enums use values 0 to 3.
    /// </summary>
    Normal,
    High,
    Critical
}
