using UnityEngine;

/// <summary>
/// A place on the road: Position across it (the track runs from -467 to 467) and Distance along it,
/// ahead of the player's line at 0. Views show Position as x and Distance as y.
/// </summary>
public class RoadRunner : IModelComponent
{
	public float Position { get; set; }
	public float Distance { get; set; }

	public Vector2 Location
	{
		get { return new Vector2(Position, Distance); }
	}

	public void PoolReset()
	{
		Position = 0;
		Distance = 0;
	}
}
