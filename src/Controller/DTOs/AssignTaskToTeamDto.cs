using System;

namespace Synergy.Task.Controller.DTOs;

/// <summary>
/// DTO for assigning task to a team
/// </summary>
public class AssignTaskToTeamDto
{
    /// <summary>
    /// Team ID (null to unassign from team)
    /// </summary>
    public Guid? TeamId { get; set; }
}
