/*
 * Describes a saved login: user name, environment, last use, and optionally a custom server
 * configuration. Equality compares user name, environment and the custom configuration while
 * ignoring last use, and the hash mixes those same three fields, so two entries for one account on
 * one server compare as the same login.
 */
using System;

public class QuickLogin
{
    public bool isCustom
    {
        get { return customLogin != null; }
    }
    
    public string username;
    public DateTime lastUsed;
    public string environment;
    public string cinta;
    public LoginConfig customLogin;

    public string GetDescription()
    {
        return string.Format("{0} on {1}", username, environment);
    }

    public string GetSubDescription()
    {
        if (customLogin != null)
        {
            return string.Format("{0}:{1} {2}", customLogin.host, customLogin.port, customLogin.useSsl ? "SSL" : "No SSL");
        }
        // Logins without a custom configuration have no server details to show.
        return string.Empty;
    }

    protected bool Equals(QuickLogin other)
    {
        // Custom configurations are compared only when both sides are custom; two plain logins
        // with the same user and environment are equal.
        return string.Equals(username, other.username) && string.Equals(environment, other.environment) && isCustom == other.isCustom && (!isCustom || customLogin.Equals(other.customLogin));
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        if (obj.GetType() != GetType())
        {
            return false;
        }
        return Equals((QuickLogin) obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Multiplying by 397 before each XOR makes field order matter, and unchecked lets the
            // product wrap instead of throwing; null fields contribute 0.
            var hashCode = (username != null ? username.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (environment != null ? environment.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (customLogin != null ? customLogin.GetHashCode() : 0);
            return hashCode;
        }
    }
}
