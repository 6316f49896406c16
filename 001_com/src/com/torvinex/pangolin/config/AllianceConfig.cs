/*
 * Holds alliance settings that are read from and written to numbered keys. Write omits any field
 * still at its initial value, so an absent key leaves the initializer in place on read.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
	public class AllianceConfig : RakshaItem
	{
		public AllianceConfig() : base() {}

		public AllianceConfig(RakshaRoot root) : base(root) {}

		[DefaultValue(null)]
		public Resource createAllianceCost;

		[DefaultValue(300)]
		public uint allianceCacheMinimumRefresh = 300;
		
		[DefaultValue(86400)]
		public uint allianceCacheMaximumAge = 86400;

		[DefaultValue(0)]
		public uint allianceMinimumLevel;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
			case 1: createAllianceCost = (Resource)_input.ReadObject(typeof(Resource)); break;
			case 2: allianceCacheMinimumRefresh = _input.ReadUint(); break;
			case 3: allianceCacheMaximumAge = _input.ReadUint(); break;
			case 4: allianceMinimumLevel = _input.ReadUint(); break;
			default: _input.Skip(); break;
			}
		}
		
		public override void Write(ProtoOutput _output) {
			if (createAllianceCost != null)  _output.Write(1, createAllianceCost);
			// The 300 here must match the initializer. A field left at 300 is not written, and a
			// reader keeps the same 300 from the field's own initializer, so changing one without
			// the other alters round-tripped values.
			if (allianceCacheMinimumRefresh != 300) _output.Write(2, allianceCacheMinimumRefresh);
			if (allianceCacheMaximumAge != 86400) _output.Write(3, allianceCacheMaximumAge);
			if (allianceMinimumLevel != 0) _output.Write(4, allianceMinimumLevel);
		}
	}
}
