/*
 * Lifecycle states an adhoc task can be in.
 */
namespace Synergy.Task.Domain.Enums;

public enum AdhocTaskStatus
{
    /// <summary>
    /// NotStarted is 0, the default of an unassigned status.
    /// </summary>
    NotStarted,
    Pending,
    InProgress,
    Completed,
    Cancelled
}
