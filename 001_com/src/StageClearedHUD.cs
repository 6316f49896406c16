/*
 * Shows the boss-defeated screen while the session is in StageComplete. Activation fills in the
 * portrait, texts and sounds and starts the animation sequence. Update then moves the session to
 * Finished, either Duration seconds after the sequence stops playing or on a left click once it
 * has stopped, whichever comes first.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageClearedHUD : BaseHUD {
	public UIAnimSequence Sequence;

	//character
	public Image Character;
	public Image CharacterGrey;

	//text
	public Text DefeatText;
	public Text BossName;

	private float Timer = 0;
	public float Duration = 2.5f;

	public override bool IsRequiredState(GameSessionModel.GameState state) {
		return state == GameSessionModel.GameState.StageComplete;
	}

	public override void OnActivated() {
		var room = GameSession.LeagueRoom;
		
		ResourceCache.LoadSpriteIntoImage(room.BossPortrait, Character);
		ResourceCache.LoadSpriteIntoImage(room.BossPortrait, CharacterGrey);
		DefeatText.text = Lang.Tran(room.Complete);
		BossName.text = Lang.Tran(room.BossName);

		App.Instance.Sound.Stop("car_loop_01");

		App.Instance.Sound.Play("player_death");

		Sequence.OnTriggerSequence();
	}
	
	protected override void Update() {
		base.Update();

		// Timer only advances while the sequence is idle, so with the default of 2.5 the screen
		// stays up 2.5 seconds past the end of the animation.
		if (!Sequence.IsPlaying() && Timer < Duration) {
			Timer += Time.deltaTime;	
		}
		else if (Timer >= Duration) {
			// Once the time is up this branch runs on every frame, but the state check in
			// NextState makes every call after the first do nothing.
			NextState();
		}

		if (!Sequence.IsPlaying() && Input.GetMouseButtonDown(0)) {
			NextState();
		}
	}

	void NextState() {
		if (GameSession.State == GameSessionModel.GameState.StageComplete) {
			GameSession.State = GameSessionModel.GameState.Finished;
		}
	}
}
