namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for adding a comment to a task
/// </summary>
public class AddTaskCommentDto
{
    /// <summary>
    /// Comment message content
    /// </summary>
    public string Message { get; set; } = string.Empty;
}
