/*
 * Priority levels for adhoc tasks, with values rising from Low to Critical.
 */
namespace Synergy.Task.Domain.Enums;

public enum AdhocTaskPriority
{
    /// <summary>
    /// Low is 0, so an unassigned priority defaults to Low.
    /// </summary>
    Low,
    Medium,
    High,
    Critical
}
