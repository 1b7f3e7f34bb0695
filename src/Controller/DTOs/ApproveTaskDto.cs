using System;

namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for approving a completed task
/// </summary>
public class ApproveTaskDto
{
    /// <summary>
    /// Optional completed date (defaults to current date/time if not provided)
    /// </summary>
    public DateTime? CompletedDate { get; set; }
}
