/// <summary>
/// Real carries an operation out (charging its cost); Fake only checks whether it would succeed.
/// </summary>
public enum OpTypes
{
    Real,
    Fake
}

/// <summary>The outcome of unlocking or upgrading an upgrade.</summary>
public enum UpgradeState
{
    Purchased,
    CantAfford,
    NotUnlocked,
    AlreadyUnlocked,
    MaxLevel,
    NotAvailable
}
