namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for denying a completed task
/// </summary>
public class DenyTaskDto
{
    /// <summary>
    /// Reason for denial
    /// </summary>
    public string Reason { get; set; } = string.Empty;
}
