using System;

namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for assigning adhoc task to a user
/// </summary>
public class AssignTaskDto
{
    /// <summary>
    /// No validation attributes, so ModelState accepts any Guid here.
    /// </summary>
    public Guid UserId { get; set; }
}
