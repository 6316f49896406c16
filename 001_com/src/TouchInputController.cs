using UnityEngine;

/// <summary>
/// The player's steering: while the pointer is down, its x across the screen is a place across the
/// track (the screen's left edge is the track's left edge). The place stays when the pointer is lifted.
/// </summary>
public class TouchInputController : IInputController
{
	/// <summary>The track's width, edge to edge.</summary>
	public const float TrackWidth = 935f;

	private readonly RoadRunner runner = new RoadRunner();

	public RoadRunner Runner
	{
		get { return runner; }
	}

	public void Tick(float deltaTime)
	{
		if (Input.GetMouseButton(0))
		{
			runner.Position = (Input.mousePosition.x / Screen.width - 0.5f) * TrackWidth;
		}
	}
}
