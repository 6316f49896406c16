/*
 * Keeps the league table shown to the player as a list of entry models, built from server data, a
 * JSON cache file or generated bots. RecieveNewData and StartRefresh both go through LoadCache and
 * then FinalizeDataAndNotify, which replaces the local player's row with one built from the
 * profile, sorts the table, records the player's index in the profile, saves the cache and fires
 * RefreshLeagueRoomEntries. Player names are passed through NameSanitizer whenever data arrives or
 * is read back from the cache. A second store in PlayerPrefs keeps scores the player has already
 * seen, trimmed to the clides currently in the table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using JsonFx.Json;
using MiniJSON;
using Util;

namespace Data
{
    /// <summary>
    /// One row of the league table; the name, portrait and level shown for it fall back to defaults
    /// when no PlayerInfo is attached.
    /// </summary>
    public class LeagueRoomEntryModel
    {
        public LeagueRoomEntryModel()
        {
        }

        public LeagueRoomEntryModel(LeagueRoomEntryTO roomEntryTO)
        {
            this.Clide = roomEntryTO.Clide;
            this.Score = roomEntryTO.Score;
            this.PlayerInfo = roomEntryTO.PlayerInfo;
        }

        public string Clide { get; private set; }
        public long Score { get; private set; }

        public LeagueRoomPlayerInfoTO PlayerInfo { get; private set; }
        /// <summary>
        /// Rows without PlayerInfo show their clide. The local player always sees their own
        /// unsanitised name, and so does any row whose SanitisedName is empty. Every other row
        /// shows the sanitised form.
        /// </summary>
        public string Name
        {
            get {
                if(this.PlayerInfo == null)
                {
                    return this.Clide;
                }
                if(string.IsNullOrEmpty(this.PlayerInfo.SanitisedName) || this.Clide == App.Instance.Profile.GetServerOrLocalClide())
                {
                    return this.PlayerInfo.Name;
                }
                else
                {
                    return this.PlayerInfo.SanitisedName;
                }
            }
        }

        /// <summary>
        /// Rows with no PlayerInfo use the fixed missing-portrait path that the bots also use.
        /// </summary>
        public string PortraitSprite
        {
            get
            {
                if(this.PlayerInfo != null)
                {
                    return this.PlayerInfo.ProfileImage;
                }

                return "ProfileImages/missing";
            }
        }

        /// <summary>
        /// Rows with no PlayerInfo report level 1.
        /// </summary>
        public int Level
        {
            get
            {
                if(this.PlayerInfo != null)
                {
                    return this.PlayerInfo.Level;
                }

                return 1;
            }
        }

        public void SetPlayerInfo(LeagueRoomPlayerInfoTO playerInfo)
        {
            this.PlayerInfo = playerInfo;
        }
    }

    /// <summary>
    /// Owns the table and its cache; Entries stays null until LoadCache or RecieveNewData assigns
    /// it.
    /// </summary>
    public class LeagueRoomModel
    {
        /// <summary>
        /// Appended directly to Application.persistentDataPath, so the leading slash supplies the
        /// path separator.
        /// </summary>
        public const string LeagueCacheFilename = "/LeagueCache.json";

        public List<LeagueRoomEntryModel> Entries;

        /// <summary>
        /// Fired at the end of FinalizeDataAndNotify with the sorted Entries list itself, not a
        /// copy.
        /// </summary>
        public readonly Command<List<LeagueRoomEntryModel>> RefreshLeagueRoomEntries = new Command<List<LeagueRoomEntryModel>>();

        public LeagueRoomModel()
        {
        }

        /// <summary>
        /// The local row takes its score from the profile's global high score stat, not from server
        /// data.
        /// </summary>
        private void AddLocalPlayer()
        {
            var playerProfile = App.Instance.Profile;
            var localPlayer = new LeagueRoomEntryModel(new LeagueRoomEntryTO()
            {
                Clide = playerProfile.GetServerOrLocalClide(),
                Score = playerProfile.Stats.Get(StatType.HighScore, StatScopeType.Global),
                PlayerInfo =
                    new LeagueRoomPlayerInfoTO()
                    {
                        Name = playerProfile.Name,
                        ProfileImage = playerProfile.ProfileImage,
                        Level = playerProfile.Resources.Level,
                    }
            });

            this.Entries.Add(localPlayer);
        }

        /// <summary>
        /// Stores the zero-based index, so the top row gives 0. FinalizeDataAndNotify leaves one
        /// row per local clide, so only one index is written.
        /// </summary>
        private void UpdateLocalPlayerPositionInProfile()
        {
            string localClide = App.Instance.Profile.GetServerOrLocalClide();
            for(int i = 0; i < this.Entries.Count; i++)
            {
                if(this.Entries[i].Clide == localClide)
                {
                    App.Instance.Profile.LeaguePosition = i;
                }
            }
        }

        /// <summary>
        /// The order matters: the local row must be replaced before sorting, and the position must
        /// be read after sorting. The cache is written after the sort, so it holds the final order.
        /// </summary>
        private void FinalizeDataAndNotify()
        {
            var playerClide = App.Instance.Profile.GetServerOrLocalClide();
            // Removing every row with the local clide first keeps the table from ever holding two
            // rows for the player.
            this.Entries.RemoveAll(e => e.Clide == playerClide);
            this.AddLocalPlayer();

            // Scores sort from high to low. Equal scores sort by clide in descending string order,
            // so rows with score 500 and clides "bot3" and "bot1" come out as "bot3", then "bot1".
            this.Entries.Sort((entry1, entry2) =>
            {
                if(entry1.Score != entry2.Score)
                {
                    return entry2.Score.CompareTo(entry1.Score); // Reverse Sort
                }
                else
                {
                    return entry2.Clide.CompareTo(entry1.Clide);
                }
            });

            this.UpdateLocalPlayerPositionInProfile();

            this.SaveCache();
            this.RefreshLeagueRoomEntries.Fire(this.Entries);
        }

        /// <summary>
        /// Replaces the table with the server's room but keeps PlayerInfo from the previous cache
        /// for any entry the server sent without it.
        /// </summary>
        public void RecieveNewData(LeagueRoomTO room)
        {
            Dictionary<string, LeagueRoomPlayerInfoTO> playerInfos = new Dictionary<string, LeagueRoomPlayerInfoTO>();
            // Reloads the cache from disk so the clide-to-info lookup below is built from saved
            // rows, or from bots when there is no usable cache.
            this.LoadCache();

            // Save Player Info
            if(this.Entries != null)
            {
                foreach(var entry in this.Entries)
                {
                    // If a clide appears twice, the later row's info wins.
                    playerInfos[entry.Clide] = entry.PlayerInfo;
                }
            }

            this.Entries = new List<LeagueRoomEntryModel>();
            List<string> clidesRequiredPlayerInfo = new List<string>();

            Util.NameSanitizer sanitizer = new NameSanitizer(GameConfigHandler.Instance.Data.NameConfig);

            foreach(var entry in room.Entries)
            {
                // Server names are sanitised only when no sanitised form was supplied.
                // SanitisedName is set only if sanitising changed the name, so an unchanged name
                // leaves it empty and Name shows the raw name.
                if(entry.PlayerInfo != null && string.IsNullOrEmpty(entry.PlayerInfo.SanitisedName))
                {
                    string sanitisedName = sanitizer.Sanitize(entry.PlayerInfo.Name);
                    if(sanitisedName != entry.PlayerInfo.Name)
                    {
                        entry.PlayerInfo.SanitisedName = sanitisedName;
                    }
                }

                // TryGetValue writes straight into the entry's PlayerInfo field, so a cached info
                // is attached when one is found; otherwise the field is left null.
                if(entry.PlayerInfo == null && !playerInfos.TryGetValue(entry.Clide, out entry.PlayerInfo))
                {
                    clidesRequiredPlayerInfo.Add(entry.Clide);
                }
                var entryModel = new LeagueRoomEntryModel(entry);
                this.Entries.Add(entryModel);
            }

            this.FinalizeDataAndNotify();
        }

        /// <summary>
        /// Loads the cache only when the table is empty, then runs the same finalize step, so the
        /// local row is refreshed even with no new server data.
        /// </summary>
        public void StartRefresh()
        {
            if(this.Entries == null || this.Entries.Count == 0)
            {
                this.LoadCache();
            }

            this.FinalizeDataAndNotify();
        }

        /// <summary>
        /// Fills the table with 14 evenly spaced bot rows, used when there is no readable cache.
        /// With BossScoreToBeat 1500 the interval is 100, and the bots score 100, 200 and so on up
        /// to 1400.
        /// </summary>
        private void GenerateBotsForOfflineLeaderboard()
        {
            LeagueRoomTemplate rooom = GameConfigHandler.Instance.GetLeagueRoom(1);
            long interval = rooom.BossScoreToBeat / 15;
            long currentScore = interval;

            List<BotTemplate> botList = new List<BotTemplate>();

            if (GameConfigHandler.Instance.GlobalConfig.DefaultBots != null && GameConfigHandler.Instance.GlobalConfig.DefaultBots.Length > 0)
            {
                botList.AddRange(GameConfigHandler.Instance.GlobalConfig.DefaultBots);
            }

            // Each pass takes a random template out of the pool without replacement, so no two
            // bots share a template. Once the pool is empty, t stays null.
            for(int i = 0; i < 14; i++)
            {
                BotTemplate t = null;
                if (botList != null && botList.Count > 0) {
                    int rand = UnityEngine.Random.Range (0, botList.Count);
                    t = botList [rand];
                    botList.RemoveAt (rand);
                }

                // A bot with no template, or one whose template lacks a name or picture, gets the
                // translated numbered name template (numbers start at 1) and the missing-portrait
                // path.
                var entryModel = new LeagueRoomEntryModel(new LeagueRoomEntryTO()
                {
                    Clide = "bot" + i,
                    PlayerInfo =
                        new LeagueRoomPlayerInfoTO()
                        {
                            Name = t == null || string.IsNullOrEmpty(t.name) ? Lang.Tran("bot-name-template", "number", (i + 1).ToString(), "Rival [number]") : t.name,
                            ProfileImage = t == null || string.IsNullOrEmpty(t.picture) ? "ProfileImages/missing" : t.picture,
                            Level = 1
                        },
                    Score = currentScore
                });
                this.Entries.Add(entryModel);
                currentScore += interval;
            }
        }

        /// <summary>
        /// Always starts from a new empty list. A missing file, empty text, an exception or a null
        /// result from deserialisation all fall back to generated bots.
        /// </summary>
        private void LoadCache()
        {
            this.Entries = new List<LeagueRoomEntryModel>();
            string path = UnityEngine.Application.persistentDataPath + LeagueCacheFilename;
            if(!File.Exists(path))
            {
                this.GenerateBotsForOfflineLeaderboard();
                return;
            }

            string cachedData = File.ReadAllText(path);
            if(string.IsNullOrEmpty(cachedData))
            {
                this.GenerateBotsForOfflineLeaderboard();
                return;
            }

            LeagueRoomEntryModel[] cachedEntries;
            try
            {
                cachedEntries = JsonReader.Deserialize<LeagueRoomEntryModel[]>(cachedData);
            }
            catch(Exception)
            {
                cachedEntries = null;
            }
            // A cache that cannot be read back is treated as having no table.
            if(cachedEntries == null)
            {
                this.GenerateBotsForOfflineLeaderboard();
                return;
            }
            NameSanitizer sanitizer = new NameSanitizer(GameConfigHandler.Instance.Data.NameConfig);
            // Cached names are sanitised again with the current name config. The raw
            // PlayerInfo.Name is used when present; otherwise the entry's Name property is used.
            foreach (LeagueRoomEntryModel entry in cachedEntries){
                if(entry.PlayerInfo != null){
                    var name = string.IsNullOrEmpty(entry.PlayerInfo.Name) ? entry.Name : entry.PlayerInfo.Name;
                    string sanitisedName = sanitizer.Sanitize(name);
                    if(sanitisedName != name)
                    {
                        entry.PlayerInfo.SanitisedName = sanitisedName;
                    }                
                }
            }

            this.Entries.AddRange(cachedEntries);
        }

        /// <summary>
        /// An empty or null table is never written, so an existing cache file stays as it is in
        /// that case.
        /// </summary>
        private void SaveCache()
        {
            if(this.Entries == null || this.Entries.Count == 0)
            {
                return;
            }

            string cachedData = JsonWriter.Serialize(this.Entries);

            string path = UnityEngine.Application.persistentDataPath + LeagueCacheFilename;
            File.WriteAllText(path, cachedData);
        }

        private const string SEEN_LEAGUE_PLAYER_SCORES_PREF = "SeenRankPositions";
        /// <summary>
        /// Passing null deletes the stored scores. Otherwise only clides still in the table are
        /// kept before the dictionary is stored as JSON.
        /// </summary>
        public void SetSeenLeagueScores(Dictionary<string, long> seenLeagueScores)
        {
            if(seenLeagueScores == null)
            {
                UnityEngine.PlayerPrefs.DeleteKey(SEEN_LEAGUE_PLAYER_SCORES_PREF);
            }
            else
            {
                seenLeagueScores = this.FilterSeenLeagueScores(seenLeagueScores);
                UnityEngine.PlayerPrefs.SetString(SEEN_LEAGUE_PLAYER_SCORES_PREF, JsonFx.Json.JsonWriter.Serialize(seenLeagueScores));
            }
        }

        /// <summary>
        /// Keeps only pairs whose key matches the clide of a current entry, so this needs Entries
        /// to have been assigned.
        /// </summary>
        private Dictionary<string, long> FilterSeenLeagueScores(Dictionary<string, long> seenLeagueScores)
        {
            return
                seenLeagueScores
                    .Where(v => this.Entries.Exists(e => e.Clide == v.Key))
                    .ToDictionary(v => v.Key, v => v.Value);
        }

        /// <summary>
        /// Returns an empty dictionary, never null, when nothing is stored or the JSON yields null.
        /// Stored scores are filtered against the current table.
        /// </summary>
        public Dictionary<string, long> GetSeenLeagueScores()
        {
            Dictionary<string, long> seenLeagueScores = null;
            var json = UnityEngine.PlayerPrefs.GetString(SEEN_LEAGUE_PLAYER_SCORES_PREF, null);

            if(!string.IsNullOrEmpty(json))
            {
                seenLeagueScores = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, long>>(json);
                if(seenLeagueScores != null)
                {
                    seenLeagueScores = this.FilterSeenLeagueScores(seenLeagueScores);
                }
            }

            return seenLeagueScores ?? new Dictionary<string, long>();
        }
    }
}
