/*
 * Links a boss obstacle to an obstacle sequence by id and gives it a delay. Only the delay and the
 * id are serialized, and the obstacleSequence property resolves the id through the GameConfig
 * database on demand.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.pangolin.config
{
	public class BossObstacleItem : RakshaItem
	{
		public BossObstacleItem() : base() {}

		public BossObstacleItem(RakshaRoot root) : base(root) {}

		[DefaultValue("")]
		public string obstacleSequence_id = string.Empty;
		
		[DefaultValue(0f)]
		public float delay;

		private ObstacleSequenceTemplate _obstacleSequence;

		[JsonIgnore]
		public ObstacleSequenceTemplate obstacleSequence {
			get {
				// The lookup runs only when _IsPropertyDirty returns true for the cached object
				// and current id; otherwise the cached object is returned as is.
				if (_IsPropertyDirty(_obstacleSequence, obstacleSequence_id))
					_obstacleSequence = GetDb<GameConfig>().GetObstacleSequenceDatabaseById(obstacleSequence_id);
				return _obstacleSequence;
			}
			// Setting null clears the id to empty, so Write then omits key 2.
			set { obstacleSequence_id = value == null ? string.Empty : value.id; _obstacleSequence = value; }
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: delay = _input.ReadFloat(); break;
			case 2: obstacleSequence_id = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (delay != 0) _output.Write(1, delay);
			if (!string.IsNullOrEmpty(obstacleSequence_id)) _output.Write(2, obstacleSequence_id);
		}
	}
}
