using UnityEngine;

/// <summary>
/// Supplies the username for a login command
/// </summary>
public class UsernameProvider : AuthTokenProvider
{
    public string Username;

    public override void Populate(AllInOneLoginCommand command)
    {
        // When disabled, the command's username is left untouched.
        if (!Enabled)
        {
            return;
        }

        command.Username = Username;
    }
}
