/*
 * Shows an overlay when the session spawns a transformation. It keeps the spawned model, sets its
 * translated name and its sprite from "Transformations/" plus the template id, fires the session's
 * screen flash and opens the overlay. Init subscribes to the spawn event and OnDestroy removes the
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransformationOverlay : OverlayWidget {
	public Text TransformationName;
	public Image TransformationImage;

	public VehicleModel TransformationModel { get; private set; }

	public override void Init(GameSessionModel gameSession) {
		base.Init(gameSession);
		GameSession.OnTransformationSpawned.AddListener(OnTransformationSpawned);
	}

	protected void OnDestroy() {
		GameSession.OnTransformationSpawned.RemoveListener(OnTransformationSpawned);
	}

	private void OnTransformationSpawned(VehicleModel transformationModel) {		
		this.TransformationModel = transformationModel;
		TransformationName.text = Lang.Tran(TransformationModel.Template.name);
		ResourceCache.LoadSpriteIntoImage("Transformations/" + TransformationModel.Template.id, TransformationImage);
		this.GameSession.OnScreenFlash.Fire();
		ShowOverlay();
	}

	public override void ShowOverlay () {
		base.ShowOverlay();
	}
}
