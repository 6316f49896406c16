/*
 * Keeps a client-side window of the global leaderboard, fetched in config-sized chunks and merged
 * into one contiguous list whose first entry sits at global index topIndex. FetchRange waits for
 * any running fetch and rounds the request out to chunk boundaries. It then replaces, prepends to
 * or appends to the cached list and fires a bus event for each new entry. After each fetch the
 * player's own row is rebuilt from the local profile and moved past lower scores, which can give a
 * local rank that overrides the server's. Rank changes are saved to PlayerPrefs and broadcast on
 * the current profile bus.
 */
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.network;
using com.torvinex.rpc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace com.torvinex.pangolin.model
{
	public class GlobalLeaderboardModel: IDisposable
	{
		public event Action<int?> MyPositionChanged;

		private List<LeagueRoomEntryTO> globalEntries;
		/// <summary>
		/// Time the current cache was started; ShouldExpireCache adds MinTimeBetweenFetches to it.
		/// It starts at DateTime.MaxValue, so a fresh model never expires.
		/// </summary>
		private DateTime oldestEntry;
		private int? myPositionFromServer;
		/// <summary>
		/// 1-based rank found by moving the local row past lower scores; when set, GetMyPosition
		/// prefers it over the server rank.
		/// </summary>
		private int? myPositionInserted;
		private GetLeaderboardCommand currentCommand;
		/// <summary>
		/// Global index of globalEntries[0]. bottomIndex is one past the last cached entry, so with
		/// topIndex 100 and 50 entries the cache covers 100 to 149.
		/// </summary>
		private int topIndex;
		public RpcError LastError {get; private set;}
		private int bottomIndex
		{
			get
			{
				return this.topIndex + this.globalEntries.Count;
			}
		}

		private IPangolinCoroutineRunner coroutineRunner;
		private bool disposed;
		public GlobalLeaderboardModel(IPangolinCoroutineRunner coroutineRunner): base()
		{
			this.globalEntries = new List<LeagueRoomEntryTO>();
			this.oldestEntry = DateTime.MaxValue;
			this.coroutineRunner = coroutineRunner;
		}
		/// <summary>
		/// Until this is called, high-score changes do not clear the cache; Dispose removes the
		/// same handler.
		/// </summary>
		public void SetupProfileUtilListeners()
		{
			App.Instance.ProfileUtil.CurrentProfileBus.AddListener<StatUpdate>(new Action<StatUpdate>(this.HandleCurrentPlayerStatUpdate), null);
		}
		public void Dispose()
		{
			App.Instance.ProfileUtil.CurrentProfileBus.RemoveListener<StatUpdate>(new Action<StatUpdate>(this.HandleCurrentPlayerStatUpdate));
			this.disposed = true;
		}
		private void HandleCurrentPlayerStatUpdate(StatUpdate update)
		{
			if (update.StatType == StatType.HighScore)
			{
				this.ClearCache();
			}
		}
		/// <summary>
		/// Empties the window and both ranks, but leaves oldestEntry and any running command as
		/// they are.
		/// </summary>
		public void ClearCache()
		{
			this.globalEntries.Clear();
			this.myPositionFromServer = null;
			this.myPositionInserted = null;
			this.topIndex = 0;
			this.LastError = null;
		}
		/// <summary>
		/// True only when something is cached and at least MinTimeBetweenFetches seconds have
		/// passed since oldestEntry.
		/// </summary>
		public bool ShouldExpireCache()
		{
			return this.globalEntries.Count > 0 && DateTime.Now >= this.oldestEntry.AddSeconds((double)GameConfigHandler.Instance.Data.GlobalConfig.TopLeaderboardConstants.MinTimeBetweenFetches);
		}
		public IEnumerator FetchRange(int offset, int countToRequest)
		{
			// Only one fetch runs at a time. A later caller polls each frame until the current
			// command finishes, and may then find its range already cached.
			while (this.currentCommand != null && !NetworkUtil.IsFinished(this.currentCommand))
			{
				yield return null;
			}
			if (this.HaveRangeCached(offset, countToRequest))
			{
				yield break;
			}
			int chunkSize = GameConfigHandler.Instance.Data.GlobalConfig.TopLeaderboardConstants.FetchChunkSize;
			// Widens the request to whole chunks. With chunk size 50, offset 30 and count 40,
			// endIndex 70 rounds up to 100 and offset rounds down to 0, so 100 entries are
			// requested.
			int endIndex = offset + countToRequest;
			endIndex = (endIndex + chunkSize - 1) / chunkSize * chunkSize;
			offset = offset / chunkSize * chunkSize;
			countToRequest = endIndex - offset;
			this.currentCommand = new GetLeaderboardCommand(offset, countToRequest, true);
			yield return this.coroutineRunner.StartProfiledCoroutine("GlobalLeaderboardFetch", this.currentCommand.Fetch());
			// A dispose during the fetch, or a null command, abandons the result without touching
			// the cache or the rank.
			if (this.disposed || this.currentCommand == null)
			{
				yield break;
			}
			this.SetMyServerPosition(this.currentCommand.MyPosition);
			if (this.currentCommand.Players != null && this.currentCommand.Players.Length > 0)
			{
				int numEntries = this.currentCommand.Players.Length;
				// Replace the cache when the block covers all of it or lies wholly outside it. A
				// block ending exactly at topIndex, or starting exactly at bottomIndex, is merged
				// instead.
				if (offset <= this.topIndex && offset + numEntries >= this.bottomIndex || (offset + numEntries < this.topIndex || offset > this.bottomIndex))
				{
					this.topIndex = offset;
					this.globalEntries.Clear();
					this.oldestEntry = DateTime.Now;
					this.globalEntries.AddRange(this.currentCommand.Players);
					this.FireEntriesUpdated(0, this.globalEntries.Count);
				}
				else
				{
					if (offset < this.topIndex)
					{
						// The block starts above the cache, so the overlap is dropped from the
						// front before the block is inserted. For example, topIndex 50, offset 0
						// and 100 entries remove the first 50 cached rows.
						int difference = this.topIndex - offset;
						int numToRemove = numEntries - difference;
						this.topIndex -= difference;
						if (numToRemove > 0)
						{
							this.globalEntries.RemoveRange(0, numToRemove);
						}
						if (this.globalEntries.Count == 0)
						{
							this.oldestEntry = DateTime.Now;
						}
						this.globalEntries.InsertRange(0, this.currentCommand.Players);
						this.FireEntriesUpdated(0, this.currentCommand.Players.Length);
					}
					else
					{
						// The block starts inside the cache or right after it, so cached rows from
						// offset onward are dropped and the block takes their place at the tail.
						int toRemove = this.bottomIndex - offset;
						if (toRemove > 0)
						{
							this.globalEntries.RemoveRange(this.globalEntries.Count - toRemove, toRemove);
						}
						if (this.globalEntries.Count == 0)
						{
							this.oldestEntry = DateTime.Now;
						}
						int fireIndex = this.globalEntries.Count;
						this.globalEntries.AddRange(this.currentCommand.Players);
						this.FireEntriesUpdated(fireIndex, this.currentCommand.Players.Length);
					}
				}
			}
			// The player's row is rebuilt from the profile so it shows the profile's current high
			// score, level, name and image.
			int myEntryIndex = this.globalEntries.FindIndex((LeagueRoomEntryTO ge) => ge.Clide == App.Instance.Profile.ServerClide);
			if (myEntryIndex != -1)
			{
				this.globalEntries[myEntryIndex] = GlobalLeaderboardModel.CreateMyEntry();
				this.BubbleMyEntryUpwards(this.globalEntries, this.topIndex, myEntryIndex);
			}
			else
			{
				// When the player is outside the window, a temporary row is appended and moved up
				// to compute a rank. The last element is then removed: that is the temporary row
				// if it did not move, or otherwise the lowest server row it pushed down.
				this.globalEntries.Add(GlobalLeaderboardModel.CreateMyEntry());
				this.BubbleMyEntryUpwards(this.globalEntries, this.topIndex, this.globalEntries.Count - 1);
				this.globalEntries.RemoveAt(this.globalEntries.Count - 1);
			}
			// Clearing the command lets the next waiting FetchRange proceed.
			this.currentCommand = null;
			yield break;
		}

		/// <summary>
		/// arrayOffset is relative to globalEntries; each event carries the entry's global index.
		/// </summary>
		private void FireEntriesUpdated(int arrayOffset, int count)
		{
			List<LeagueRoomEntryTO> entriesToFire = this.GetRange(this.topIndex + arrayOffset, count);
			EventBus currentProfileBus = App.Instance.ProfileUtil.CurrentProfileBus;
			for (int i = 0; i < count; i++)
			{
				currentProfileBus.Fire<GlobalLeaderboardEntryUpdated>(new GlobalLeaderboardEntryUpdated
				{
					globalIndex = this.topIndex + arrayOffset + i,
					entry = entriesToFire[i]
				});
			}
		}
		/// <summary>
		/// True when offset to offset+count-1 lies wholly inside topIndex to bottomIndex-1.
		/// </summary>
		public bool HaveRangeCached(int offset, int count)
		{
			return offset >= this.topIndex && !(offset + count > this.bottomIndex);
		}
		/// <summary>
		/// Returns null for an offset before topIndex, and trims the count to what is cached past
		/// it.
		/// </summary>
		public List<LeagueRoomEntryTO> GetRange(int offset, int count)
		{
			int index = offset - this.topIndex;
			List<LeagueRoomEntryTO> range = null;
			if (index >= 0)
			{
				range = this.globalEntries.GetRange(index, Mathf.Min(count, this.globalEntries.Count - index));
			}
			return range;
		}
		private static LeagueRoomEntryTO CreateMyEntry()
		{
			PlayerProfile profile = App.Instance.Profile;
			return new LeagueRoomEntryTO
			{
				Clide = profile.ServerClide,
				Score = profile.Stats.Get(StatType.HighScore, StatScopeType.Global),
				PlayerInfo = new LeagueRoomPlayerInfoTO
				{
					Level = (int)profile.Stats.Get(StatType.Level, StatScopeType.Global),
					Name = profile.Name,
					ProfileImage = profile.ProfileImage
				}
			};
		}
		public LeagueRoomEntryTO GetOrCreateMyEntry()
		{
			return this.globalEntries.Find((LeagueRoomEntryTO e) => e.Clide == App.Instance.Profile.ServerClide) ?? GlobalLeaderboardModel.CreateMyEntry();
		}
		/// <summary>
		/// Swaps the row at myStartIndex toward index 0 while it scores higher than the row before
		/// it. If it moved, the rank is offset + new index + 1: with offset 20 and a move from
		/// index 5 to 2, the rank is 23. If it did not move, the inserted rank is cleared so the
		/// server rank applies.
		/// </summary>
		private void BubbleMyEntryUpwards(List<LeagueRoomEntryTO> entries, int offset, int myStartIndex)
		{
			int i;
			for (i = myStartIndex - 1; i >= 0; i--)
			{
				LeagueRoomEntryTO entry = entries[i];
				LeagueRoomEntryTO above = entries[i + 1];
				if (above.Score <= entry.Score)
				{
					break;
				}
				entries[i] = above;
				entries[i + 1] = entry;
			}
			int myEndIndex = i + 1;
			if (myEndIndex == myStartIndex)
			{
				this.SetMyInsertedPosition(null);
			}
			else
			{
				this.SetMyInsertedPosition(new int?(offset + myEndIndex + 1));
			}
		}
		private void SetMyServerPosition(int? position)
		{
			this.myPositionFromServer = position;
			this.TriggerMyPositionChanged();
		}
		private void SetMyInsertedPosition(int? position)
		{
			this.myPositionInserted = position;
			this.TriggerMyPositionChanged();
		}
		private void TriggerMyPositionChanged()
		{
			// The flag is saved before the event so AmIABlackWidow can answer from PlayerPrefs
			// when no rank is known.
			PlayerPrefs.SetInt("AmIABlackWidow", this.AmIABlackWidowFromData() ? 1 : 0);
			App.Instance.ProfileUtil.CurrentProfileBus.Fire<GlobalLeaderboardMyPositionChanged>(new GlobalLeaderboardMyPositionChanged
			{
				position = this.GetMyPosition()
			});
		}
		public int? GetMyPosition()
		{
			return this.myPositionInserted ?? this.myPositionFromServer;
		}
		/// <summary>
		/// With no rank known, falls back to the flag last saved by TriggerMyPositionChanged,
		/// defaulting to false.
		/// </summary>
		public bool AmIABlackWidow()
		{
			bool result;
			int? myPosition = this.GetMyPosition();
			if (!myPosition.HasValue)
			{
				result = (PlayerPrefs.GetInt("AmIABlackWidow", 0) != 0);
			}
			else
			{
				result = this.AmIABlackWidowFromData();
			}
			return result;
		}
		/// <summary>
		/// True for ranks 1 through TopLeaderboardConstants.Size inclusive.
		/// </summary>
		private bool AmIABlackWidowFromData()
		{
			int? myPosition = this.GetMyPosition();
			return myPosition.HasValue && myPosition.GetValueOrDefault() >= 1 && myPosition.GetValueOrDefault() <= GameConfigHandler.Instance.Data.GlobalConfig.TopLeaderboardConstants.Size;
		}
	}
}
