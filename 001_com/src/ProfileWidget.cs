/*
 * Shows the player's picture, name, level, XP progress, league trophy and score multiplier, and
 * keeps them current. Start caches the profile, subscribes to load and detail-change events on the
 * current profile bus and to the profile's resource changes, then draws once. OnDestroy removes
 * those same subscriptions. Load and detail events go through Refresh, which swaps the cached
 * profile and redraws everything, while resource changes redraw only the level text and XP bar.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using UnityEngine;
using UnityEngine.UI;

public class ProfileWidget : MonoBehaviour
{
	[SerializeField] 
	private Image ProfilePicture;

	[SerializeField] 
	private Image Trophy;

	[SerializeField] 
	private Text Name;

	[SerializeField] 
	private Text Level;

	[SerializeField] 
	private Slider XP;

	[SerializeField] 
	private Text ScoreMultiplierText;

	/// <summary>
	/// Profile whose resource events are subscribed; Refresh replaces it with the profile carried
	/// by each event.
	/// </summary>
	private PlayerProfile Profile;

	protected void Start()
	{
		Profile = App.Instance.Profile;

		App.Instance.ProfileUtil.CurrentProfileBus.AddListener<LoadEvent>(OnLoad);
		Profile.Resources.Changed.AddUnique(HandleResourcesChanged);

		App.Instance.ProfileUtil.CurrentProfileBus.AddListener<PlayerDetailsChangedEvent>(OnPlayerDetailsChanged);

		Refresh(App.Instance.Profile);
	}

	protected void OnDestroy()
	{
		App.Instance.ProfileUtil.CurrentProfileBus.RemoveListener<LoadEvent>(OnLoad);
		App.Instance.ProfileUtil.CurrentProfileBus.RemoveListener<PlayerDetailsChangedEvent>(OnPlayerDetailsChanged);
		Profile.Resources.Changed.Remove(HandleResourcesChanged);
	}

	private void OnPlayerDetailsChanged(PlayerDetailsChangedEvent change)
	{
		Refresh(change.PlayerProfile);
	}

	private void OnLoad(LoadEvent load)
	{
		Refresh(load.profile);
	}

	private void Refresh(PlayerProfile profile)
	{
		// Events that carry no profile leave the current display as it is.
		if (profile == null)
		{
			return;
		}

		Profile = profile;

		if (ProfilePicture != null)
		{
			ResourceCache.LoadSpriteIntoImage(Profile.ProfileImage, ProfilePicture);
		}

		if (Name != null)
		{
			Name.text = Profile.Name;
		}

		// Passes Xp so the type filter lets the level and XP bar redraw; the total and delta
		// arguments are not read.
		HandleResourcesChanged(ResourceType.Xp, 0, 0);

		// Update score multiplier
		var leagueRoomEntry = GameConfigHandler.Instance.GetLeagueRoomEntry(Profile);
		if (leagueRoomEntry != null)
		{
			ScoreMultiplierText.text = leagueRoomEntry.multiplier.ToString();
		}

		// Update league wheel icon
		LeagueRoomTemplate leagueRoomTemplate = GameConfigHandler.Instance.GetLeagueRoom(this.Profile);
		if (leagueRoomTemplate != null && this.Trophy != null)
		{
			ResourceCache.LoadSpriteIntoImage(leagueRoomTemplate.WheelIcon, this.Trophy);
		}
	}

	protected virtual void HandleResourcesChanged(ResourceType type, int total, int delta)
	{
		if (Profile == null)
		{
			return;
		}

		// Any other resource type leaves the widget untouched.
		if (type != ResourceType.Xp
		    && type != ResourceType.Level)
		{
			return;
		}
		
		if (Level != null && XP != null)
		{
			PlayerProfile profile = App.Instance.Profile;
			int level = profile.Resources.Level;
			int xp = profile.Resources.Get(ResourceType.Xp);
			PlayerLevelTemplate levelConfig = profile.Resources.LevelConfig;
			PlayerLevelTemplate nextLevel = profile.Resources.NextLevel;

			// The slider spans from the current level's XP threshold to the next level's, e.g.
			// thresholds 100 and 250 with 175 XP fill it halfway; at the top level there is no
			// next template, so the maximum becomes int.MaxValue.
			XP.minValue = levelConfig.XpRequired;
			XP.maxValue = nextLevel == null ? int.MaxValue : nextLevel.XpRequired;
			XP.value = xp;
			Level.text = level.ToString();
		}
	}

	public void ChangeName()
	{
		// Loads the name-change dialog prefab from Resources and adds it to the root UI.
		App.Instance.RootUI.AddDialogPrefab<BaseDialog>(Resources.Load<BaseDialog>("UIPrefabs/NameChange"));
	}
}
