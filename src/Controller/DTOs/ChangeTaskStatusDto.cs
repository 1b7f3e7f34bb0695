using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for changing task status
/// </summary>
public class ChangeTaskStatusDto
{
    /// <summary>
    /// New task status
    /// </summary>
    public AdhocTaskStatus NewStatus { get; set; }
}
