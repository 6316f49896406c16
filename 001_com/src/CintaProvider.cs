/*
 * Supplies the login command with a Cinta value kept in environment preferences. A non-empty
 * pending-restore value takes priority over the stored one. Writes to Cinta are ignored while the
 * provider is disabled, and ClearCinta deletes only the stored key, not the pending one.
 */
using System;
using UnityEngine;

public class CintaProvider : AuthTokenProvider
{
    private const string CINTA_KEY = "CINTA";
    private const string PENDING_RESTORE_CINTA = "PENDING_RESTORE_CINTA";

    public string Cinta
    {
        get
        {
            return EnvironmentPrefs.GetString(CINTA_KEY, "");
        }
        set
        {
            if(this.Enabled)
            {
                EnvironmentPrefs.SetString(CINTA_KEY, value);
            }
        }
    }

    public static string PendingRestoreCinta
    {
        get
        {
            return EnvironmentPrefs.GetString(PENDING_RESTORE_CINTA, "");
        }
        set
        {
            EnvironmentPrefs.SetString(PENDING_RESTORE_CINTA, value);
        }
    }

    public override void Populate(AllInOneLoginCommand command)
    {
        string pendingRestoreCinta = PendingRestoreCinta;

        if(String.IsNullOrEmpty(pendingRestoreCinta))
        {
            command.Cinta = this.Cinta;
        }   
        else
        {
            command.Cinta = PendingRestoreCinta;
        }      
    }

    public static void ClearCinta()
    {
        EnvironmentPrefs.DeleteKey(CINTA_KEY);
    }
}
