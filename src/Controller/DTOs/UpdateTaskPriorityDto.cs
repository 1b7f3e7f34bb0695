using Synergy.Task.Domain.Enums;
using System.Threading.Tasks;

namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for updating task priority
/// </summary>
public class UpdateTaskPriorityDto
{
    /// <summary>
    /// New priority level
    /// </summary>
    public AdhocTaskPriority Priority { get; set; }
}
