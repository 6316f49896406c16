using com.torvinex.pangolin.config;

/// <summary>
/// One piece of road (or of road overlay) of a zone. A chunk remembers the piece laid before it
/// (the previous chunk, or the previous zone's end chunk at a zone boundary) so its view can join the two.
/// </summary>
public class RoadChunkModel : IPoolableModel, IRoadRunner
{
	private readonly RoadRunner runner = new RoadRunner();

	public uint InstanceId { get; set; }
	public ZoneTemplate Zone { get; set; }
	public RoadChunkTemplate Template { get; set; }
	public bool IsTransition { get; set; }
	public RoadChunkTemplate PreviousTemplate { get; private set; }

	public RoadRunner Runner
	{
		get { return runner; }
	}

	public void Init(GameSessionModel gameSession)
	{
		PreviousTemplate = gameSession.LastRoadChunkTemplate;
	}

	public void PoolReset()
	{
		runner.PoolReset();
		Zone = null;
		Template = null;
		IsTransition = false;
		PreviousTemplate = null;
	}
}
