using System;
using System.Threading.Tasks;

namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for updating task due date
/// </summary>
public class UpdateTaskDueDateDto
{
    /// <summary>
    /// New due date (null to clear)
    /// </summary>
    public DateTime? DueDate { get; set; }
}
