/*
 * Request body for UpdateTask; the task id comes from the route. It holds no start date, assignee
 * or team, which change through their own endpoints.
 */
using Synergy.Task.Domain.Enums;
using System;
using System.Threading.Tasks;

namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for updating adhoc task details
/// </summary>
public class UpdateAdhocTaskDto
{
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public AdhocTaskPriority Priority { get; set; }
    public DateTime? DueDate { get; set; }
    public string? Udf1 { get; set; }
    public string? Udf2 { get; set; }
    public string? Udf3 { get; set; }
    public string? Udf4 { get; set; }
    public string? Udf5 { get; set; }
}
