/*
 * Zooms the camera toward the active vehicle. The constructor starts three parallel tweens with
 * the same duration, delay and InOutQuad ease: it moves to an offset from the vehicle's runner
 * position and distance, rolls to -25 degrees about z, and shrinks the orthographic size to 75% of
 * its current value.
 */
using UnityEngine;
using DG.Tweening;

internal class ZoomCameraController : ICameraController, ILateTickable {

	private GameSessionModel GameSession;
	private Camera Camera;

	public ZoomCameraController(GameSessionModel gameSession, Camera main, float duration, float delay) {
		GameSession = gameSession;
		Camera = main;

		Camera.transform.DOMove (new Vector3 (GameSession.ActiveVehicle.Runner.Position + 60, GameSession.ActiveVehicle.Runner.Distance + 50, -60), duration).SetEase (Ease.InOutQuad).SetDelay (delay);
		Camera.transform.DORotate (new Vector3 (0, 0, -25), duration).SetEase (Ease.InOutQuad).SetDelay (delay);
		Camera.DOOrthoSize (Camera.orthographicSize * 0.75f, duration).SetEase (Ease.InOutQuad).SetDelay (delay);
	}

	public void LateTick(float deltaTime) {
    }
}
