/*
 * Extension methods that pick the display name for a league room entry. They return
 * PlayerInfo.SanitisedName, but fall back to PlayerInfo.Name when the sanitised name is null or
 * empty, or when the entry's Clide matches the current profile's ServerClide exactly under an
 * ordinal, case-sensitive comparison.
 */
using System;
using com.torvinex.pangolin.model;
using Data;

namespace com.torvinex.pangolin.util
{
    public static class LeaderboardUtil
    {
        public static string GetName(this LeagueRoomEntryTO entry)
        {
            // Empty if no sanitized name is returned
            if (String.IsNullOrEmpty(entry.PlayerInfo.SanitisedName) || String.Equals(App.Instance.Profile.ServerClide, entry.Clide, StringComparison.Ordinal))
            {
                return entry.PlayerInfo.Name;
            }
            return entry.PlayerInfo.SanitisedName;
        }

        public static string GetName(this LeagueRoomEntryModel entry)
        {
            // A model entry with no PlayerInfo uses its own Name field, before any sanitised-name
            // check.
            if (entry.PlayerInfo == null)
            {
                return entry.Name;
            }

            // Empty if no sanitized name is returned
            if (String.IsNullOrEmpty(entry.PlayerInfo.SanitisedName) || String.Equals(App.Instance.Profile.ServerClide, entry.Clide, StringComparison.Ordinal))
            {
                return entry.PlayerInfo.Name;
            }
            return entry.PlayerInfo.SanitisedName;
        }
    }
}
