namespace Synergy.Task.Domain.ReadModels;

/// <summary>
/// Read view of a user, filled by another service; the notifications take its e-mail and name.
/// </summary>
public class UserDetails
{
    public Guid Id { get; set; }
    public string Email { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
}
