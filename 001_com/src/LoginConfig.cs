/*
 * Holds where and how to connect: login method, environment name, host, port and SSL flag, with
 * port 443 and SSL on by default.
 */
using com.torvinex.rpc.userservice;
using JetBrains.Annotations;

public class LoginConfig {
    public LoginBy loginBy = LoginBy.UNKNOWN;

    [CanBeNull]
    public string environment;

    [CanBeNull]
    public string host;

    public int port = 443;

    public bool useSsl = true;

    /// <summary>
    /// MemberwiseClone is enough because every field is an enum, int, bool or string, so changing
    /// the copy's fields leaves this instance unchanged.
    /// </summary>
    public LoginConfig Copy() {
        return (LoginConfig) this.MemberwiseClone();
    }

    /// <summary>
    /// environment is not compared, so configs differing only in environment are equal; GetHashCode
    /// leaves it out too, keeping the two consistent.
    /// </summary>
    protected bool Equals(LoginConfig other) {
        return loginBy == other.loginBy
               && string.Equals(host, other.host)
               && port == other.port
               && useSsl == other.useSsl;
    }

    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) {
            return false;
        }
        if (ReferenceEquals(this, obj)) {
            return true;
        }
        // The exact-type test means a subclass instance never equals a plain LoginConfig.
        if (obj.GetType() != this.GetType()) {
            return false;
        }
        return Equals((LoginConfig) obj);
    }

    public override int GetHashCode() {
        // unchecked lets the multiply by 397 wrap on overflow instead of throwing.
        unchecked {
            int hashCode = (int) loginBy;
            hashCode = (hashCode*397) ^ (host != null ? host.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ port;
            hashCode = (hashCode*397) ^ useSsl.GetHashCode();
            return hashCode;
        }
    }
}
