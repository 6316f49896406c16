/*
 * Draws one league node on the league map. Init compares the player's tier with the template's
 * tier to treat the node as complete (already passed), active (current) or locked. From that state
 * it toggles the texts, roots, cross, connector paths, colours and info button. The Play methods
 * trigger optional promotion or defeat sequences.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueElement : MonoBehaviour {
	[SerializeField] Color ActiveColor = Color.white;
	[SerializeField] Color CompleteColor = Color.white;
	[SerializeField] Color LockedColor = Color.white;
	[SerializeField] Image[] CharacterSprites;
	[SerializeField] Text CharacterText;
	[SerializeField] Text LeagueText;
	[SerializeField] Text ScoreText;
	[SerializeField] Image MapSprite;
	[SerializeField] Image CrossSprite;
	[SerializeField] Image[] UpperConnectorImages;
	[SerializeField] Image[] LowerConnectorImages;
	[SerializeField] Image OutlineSprite;
	[SerializeField] Image WheelSprite;
	[SerializeField] Image GangSprite;
	[SerializeField] GameObject[] ActiveRoots;
	[SerializeField] GameObject[] CompleteRoots;
	[SerializeField] GameObject CaptionRoot;
	[SerializeField] Button InfoButton;
	[SerializeField] Image QuestionMark;

	[SerializeField] UIAnimSequence Defeat;
	[SerializeField] UIAnimSequence Promoted;

	public void Init(com.torvinex.pangolin.config.LeagueRoomTemplate template, int prevCityPath, LeagueViewInfo info) {
		bool complete = App.Instance.Profile.LeagueTier > template.Tier;
		bool active = App.Instance.Profile.LeagueTier == template.Tier;

		// Loads every sprite in the sheet on each call, then gives every character image the
		// sprite whose name equals BossPortrait_Half; an image keeps its sprite if no match is
		// found.
		var characterSprites = Resources.LoadAll<Sprite>("Characters/Characterstile");
		if (!string.IsNullOrEmpty(template.BossPortrait)){
			for (int i = 0; i < CharacterSprites.Length; i++) {
				var sprite = ArrayUtils.Find(characterSprites, s => s.name == template.BossPortrait_Half);
				if (sprite != null) {
					CharacterSprites[i].sprite = sprite;
				}
			}
		}

		Lang.SetTran(LeagueText, template.Name);
		// The translated points text gets the comma-formatted boss score, and only the active node
		// shows it.
		Lang.SetTran(ScoreText, "number-points", "Number", StringUtils.AddCommasToNumber(template.BossScoreToBeat), "[Number]pts");
		ScoreText.enabled = active;
	
		CharacterText.text = complete ? Lang.Tran(template.Complete) : Lang.Tran(template.Subtitle);

		if(!string.IsNullOrEmpty(template.BackgroundSprite)) {
			ResourceCache.LoadSpriteIntoImage(template.BackgroundSprite, MapSprite);
		}

		CrossSprite.enabled = complete;

		foreach (var root in ActiveRoots) {
			root.SetActive(active);
		}

		foreach (var root in CompleteRoots) {
			root.SetActive(complete);
		}
		//Path above and below are reversed, weird I know.
		for (int i = 0; i < LowerConnectorImages.Length; i++) {
		 	// Only the connector whose index equals prevCityPath is shown, tinted by the node's
		 	// state.
		 	LowerConnectorImages[i].gameObject.SetActive(prevCityPath == i);
			
			LowerConnectorImages[i].color = active ? ActiveColor : (complete ? CompleteColor : LockedColor);
		}
		for (int i = 0; i < UpperConnectorImages.Length; i++) {
		 	// Only the connector matching the template's own CityPath is shown; active and locked
		 	// nodes both use LockedColor here.
		 	UpperConnectorImages[i].gameObject.SetActive(template.CityPath == i);
			UpperConnectorImages[i].color = active ? LockedColor : (complete ? CompleteColor : LockedColor);
		}

		OutlineSprite.color = complete ? CompleteColor : LockedColor;

		ResourceCache.LoadSpriteIntoImage(template.WheelIcon, WheelSprite);
		ResourceCache.LoadSpriteIntoImage(template.GangIcon, GangSprite);

		CaptionRoot.SetActive(complete || active);

		// Each Init call adds another listener; only the active node's button can be clicked.
		InfoButton.onClick.AddListener(()=>{
			info.Activate(template);
		});
		InfoButton.interactable = active;
		QuestionMark.enabled = active;
	}

	public void PlayPromoteAnimation(){
		if(Promoted != null){
			Promoted.OnTriggerSequence();
		}
	}


	public void PlayDefeatAnimation(){
		if (Defeat != null)
		{
			Defeat.OnTriggerSequence();
		}
	}

}
