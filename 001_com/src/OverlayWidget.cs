using UnityEngine;

/// <summary>
/// A moment's overlay over the race (a boss comes, a transformation begins or ends): hidden until
/// ShowOverlay, which shows it for Duration seconds of game time.
/// </summary>
public class OverlayWidget : MonoBehaviour
{
	public float Duration = 2f;

	private float hideTime;

	public GameSessionModel GameSession { get; private set; }

	public virtual void Init(GameSessionModel gameSession)
	{
		GameSession = gameSession;
		gameObject.SetActive(false);
	}

	public virtual void ShowOverlay()
	{
		hideTime = Time.time + Duration;
		gameObject.SetActive(true);
	}

	private void Update()
	{
		if (Time.time >= hideTime)
		{
			gameObject.SetActive(false);
		}
	}
}
