/*
 * Holds one zone's configuration record: chunk, overlay, start, end, transition and fauna
 * references stored as string ids, plus a special flag, a weighting, enemy and speed difficulty
 * settings and a mission tag. ReadKey fills fields from numbered keys of a ProtoInput, and Write
 * emits the same keys. Write always writes id and the two id arrays, and omits the other fields
 * when they equal their declared defaults. The reference properties are hidden from JSON and look
 * their ids up in the GameConfig database when read, caching the result. Their setters rewrite the
 * id field and the cache together, so the serialized ids follow the assigned objects.
 */
using System.ComponentModel;
using raksha;
using raksha.Extension;
using com.torvinex.pangolin.config;
using JsonFx.Json;

namespace com.torvinex.pangolin.config
{
	public class ZoneTemplate : RakshaItem
	{
		/// <summary>
		/// Written on every Write even when empty, unlike the other strings, which Write skips when
		/// empty.
		/// </summary>
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		public string[] chunks_id = new string[0];

		/// <summary>
		/// Cache for chunks; null means it has not yet been resolved from chunks_id.
		/// </summary>
		private RoadChunkTemplate[] _chunks = null;

		public string[] overlays_id = new string[0];

		private RoadChunkTemplate[] _overlays = null;

		[DefaultValue("")]
		public string startChunk_id = string.Empty;

		private RoadChunkTemplate _startChunk = null;

		[DefaultValue("")]
		public string endChunk_id = string.Empty;

		private RoadChunkTemplate _endChunk = null;

		[DefaultValue("")]
		public string transitionChunk_id = string.Empty;

		private RoadChunkTemplate _transitionChunk = null;

		[DefaultValue(false)]
		public bool specialZone = false;

		[DefaultValue(0f)]
		public float weighting = 0f;

		[DefaultValue("")]
		public string Fauna_id = string.Empty;

		private ZoneFaunaTemplate _Fauna = null;

		[DefaultValue(DifficultyType.Scaling)]
		public DifficultyType enemyDifficulty = DifficultyType.Scaling;

		[DefaultValue(1.015f)]
		public float enemyDifficultyFactor = 1.015f;

		[DefaultValue(0f)]
		public float enemyDifficultyFixed = 0f;

		[DefaultValue(DifficultyType.Scaling)]
		public DifficultyType speedDifficulty = DifficultyType.Scaling;

		[DefaultValue(0.04f)]
		public float speedDifficultyIncreaseFactor = 0.04f;

		[DefaultValue(0f)]
		public float speedDifficultyFixed = 0f;

		[DefaultValue(MissionTagType.NA)]
		public MissionTagType missionTag = MissionTagType.NA;

		public ZoneTemplate()
		{
		}

		public ZoneTemplate(RakshaRoot root) : base(root)
		{
		}

		/// <summary>
		/// Each case reads with the method that matches what Write used for that key; enums travel
		/// as uint and are cast back. A key absent from the input leaves its field at the
		/// initializer, which is what lets Write omit default values. Unknown keys are skipped, so
		/// inputs with extra keys still load.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1: id = _input.ReadString (); break;
			case 2: name = _input.ReadString (); break;
			case 3: chunks_id = _input.ReadStrings (); break;
			case 4: overlays_id = _input.ReadStrings (); break;
			case 5: startChunk_id = _input.ReadString (); break;
			case 6: endChunk_id = _input.ReadString (); break;
			case 7: transitionChunk_id = _input.ReadString (); break;
			case 8: specialZone = _input.ReadBool (); break;
			case 9: weighting = _input.ReadFloat (); break;
			case 10: Fauna_id = _input.ReadString (); break;

			case 20: enemyDifficulty = (DifficultyType)_input.ReadUint (); break;
			case 21: enemyDifficultyFactor = _input.ReadFloat (); break;
			case 22: enemyDifficultyFixed = _input.ReadFloat (); break;

			case 30: speedDifficulty = (DifficultyType)_input.ReadUint (); break;
			case 31: speedDifficultyIncreaseFactor = _input.ReadFloat (); break;
			case 32: speedDifficultyFixed = _input.ReadFloat (); break;

			case 33: missionTag = (MissionTagType)_input.ReadUint (); break;

			default: _input.Skip (); break;
			}
		}

		/// <summary>
		/// Each condition tests against the same value as the field's initializer and DefaultValue
		/// attribute. For example, an enemyDifficultyFactor of 1.015f is not written, and a reader
		/// keeps its own initializer of 1.015f. A changed default must be changed in the
		/// initializer, the attribute and this test together, or a round trip will alter values.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			_output.Write (1, this.id);
			if (!string.IsNullOrEmpty (this.name)) {
				_output.Write (2, this.name);
			}
			// The arrays are written unconditionally, including when they are empty.
			_output.Write (3, this.chunks_id);
			_output.Write (4, this.overlays_id);
			if (!string.IsNullOrEmpty (this.startChunk_id)) {
				_output.Write (5, this.startChunk_id);
			}
			if (!string.IsNullOrEmpty (this.endChunk_id)) {
				_output.Write (6, this.endChunk_id);
			}
			if (!string.IsNullOrEmpty (this.transitionChunk_id)) {
				_output.Write (7, this.transitionChunk_id);
			}
			if (this.specialZone != false) {
				_output.Write (8, this.specialZone);
			}
			if (this.weighting != 0f) {
				_output.Write (9, this.weighting);
			}
			if (!string.IsNullOrEmpty (this.Fauna_id)) {
				_output.Write (10, this.Fauna_id);
			}
			if (this.enemyDifficulty != DifficultyType.Scaling) {
				_output.Write (20, (uint)this.enemyDifficulty);
			}
			if (this.enemyDifficultyFactor != 1.015f) {
				_output.Write (21, this.enemyDifficultyFactor);
			}
			if (this.enemyDifficultyFixed != 0f) {
				_output.Write (22, this.enemyDifficultyFixed);
			}
			if (this.speedDifficulty != DifficultyType.Scaling) {
				_output.Write (30, (uint)this.speedDifficulty);
			}
			if (this.speedDifficultyIncreaseFactor != 0.04f) {
				_output.Write (31, this.speedDifficultyIncreaseFactor);
			}
			if (this.speedDifficultyFixed != 0f) {
				_output.Write (32, this.speedDifficultyFixed);
			}
			if (this.missionTag != MissionTagType.NA) {
				_output.Write (33, (uint)this.missionTag);
			}
		}

		/// <summary>
		/// The lookup runs only while the cache is null. After the first read, the cached array is
		/// returned even if chunks_id is later assigned directly, so change the list through this
		/// setter to keep the ids and the cache in step.
		/// </summary>
		[JsonIgnore]
		public RoadChunkTemplate[] chunks {
			get {
				if (_chunks == null) {
					_chunks = GetDb<GameConfig> ().GetRoadChunkDatabaseList (chunks_id);
				}
				return _chunks;
			}
			set {
				// The ids are taken from each element's id through _GetListIds, so the next Write
				// serializes the new list.
				chunks_id = _GetListIds (value, _ => _.id);
				_chunks = value;
			}
		}

		/// <summary>
		/// Follows the same lazy pattern as chunks, but the ids are looked up in the overlay list
		/// rather than the chunk list.
		/// </summary>
		[JsonIgnore]
		public RoadChunkTemplate[] overlays {
			get {
				if (_overlays == null) {
					_overlays = GetDb<GameConfig> ().GetRoadOverlayDatabaseList (overlays_id);
				}
				return _overlays;
			}
			set {
				overlays_id = _GetListIds (value, _ => _.id);
				_overlays = value;
			}
		}

		/// <summary>
		/// Unlike the arrays, the single references run the lookup again whenever _IsPropertyDirty
		/// returns true for the cached object and startChunk_id.
		/// </summary>
		[JsonIgnore]
		public RoadChunkTemplate startChunk {
			get {
				if (_IsPropertyDirty (_startChunk, startChunk_id)) {
					_startChunk = GetDb<GameConfig> ().GetRoadChunkDatabaseById (startChunk_id);
				}
				return _startChunk;
			}
			set {
				// Assigning null clears the id to empty, and Write then omits the key.
				startChunk_id = (value == null) ? string.Empty : value.id;
				_startChunk = value;
			}
		}

		[JsonIgnore]
		public RoadChunkTemplate endChunk {
			get {
				if (_IsPropertyDirty (_endChunk, endChunk_id)) {
					_endChunk = GetDb<GameConfig> ().GetRoadChunkDatabaseById (endChunk_id);
				}
				return _endChunk;
			}
			set {
				endChunk_id = (value == null) ? string.Empty : value.id;
				_endChunk = value;
			}
		}

		[JsonIgnore]
		public RoadChunkTemplate transitionChunk {
			get {
				if (_IsPropertyDirty (_transitionChunk, transitionChunk_id)) {
					_transitionChunk = GetDb<GameConfig> ().GetRoadChunkDatabaseById (transitionChunk_id);
				}
				return _transitionChunk;
			}
			set {
				transitionChunk_id = (value == null) ? string.Empty : value.id;
				_transitionChunk = value;
			}
		}

		/// <summary>
		/// Resolved from the zone fauna database rather than the road chunk one; otherwise it
		/// behaves like startChunk.
		/// </summary>
		[JsonIgnore]
		public ZoneFaunaTemplate Fauna {
			get {
				if (_IsPropertyDirty (_Fauna, Fauna_id)) {
					_Fauna = GetDb<GameConfig> ().GetZoneFaunaDatabaseById (Fauna_id);
				}
				return _Fauna;
			}
			set {
				Fauna_id = (value == null) ? string.Empty : value.id;
				_Fauna = value;
			}
		}
	}
}
