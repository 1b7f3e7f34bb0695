using System;

namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for adding an attachment to a task
/// </summary>
public class AddTaskAttachmentDto
{
    /// <summary>
    /// Reference ID of the attachment
    /// </summary>
    public Guid AttachmentId { get; set; }
}
