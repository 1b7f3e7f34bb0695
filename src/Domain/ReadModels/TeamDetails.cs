using JasperFx;

namespace Synergy.Task.Domain.ReadModels;

/// <summary>
/// Read view of a team, filled by another service; TeamId is its document identity.
/// </summary>
public class TeamDetails
{
    [Identity]
    public Guid TeamId { get; set; }
    public string TeamName { get; set; } = string.Empty;
}
