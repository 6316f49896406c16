/*
 * Holds recommendation settings: a per-bracket result count, member-count ranges and a list of
 * alliance types. They are read and written under numbered keys; key 1 is not read and goes to
 * Skip.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.alliances.model;

namespace com.torvinex.pangolin.config
{
	public class AllianceRecommendationsConfig : RakshaItem
	{
		public AllianceRecommendationsConfig() : base() {}

		public AllianceRecommendationsConfig(RakshaRoot root) : base(root) {}

		[DefaultValue(5)]
		public uint resultsPerBracket = 5;

		public IntRange[] numberOfMembersBrackets = new IntRange[0];

		public AllianceType[] allianceTypes = new AllianceType[0];

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
			case 2: resultsPerBracket = _input.ReadUint(); break;
			case 3: numberOfMembersBrackets = (IntRange[])_input.ReadObjects(typeof(IntRange)); break;
			case 4: 
				// Converts the uint array into enum values index for index. For example {2, 0}
				// becomes [(AllianceType)2, (AllianceType)0]; the backward loop does not change
				// the order.
				uint[] typeArray = _input.ReadUints(); 
				allianceTypes = new AllianceType[typeArray.Length];
				for(int i = allianceTypes.Length-1; i >= 0; --i) {
					allianceTypes[i] = (AllianceType)typeArray[i];
				}
				break;
			default: _input.Skip(); break;
			}
		}
		
		public override void Write(ProtoOutput _output) {
			if (resultsPerBracket != 5) _output.Write(2, resultsPerBracket);
			if (numberOfMembersBrackets != null) _output.Write(3, numberOfMembersBrackets);
			if (allianceTypes != null && allianceTypes.Length > 0) {
				// Each element goes out as its own key-4 entry rather than as one array write.
				for(int i = 0, l = allianceTypes.Length; i < l; i++) {
					_output.Write(4, (uint)allianceTypes[i]);
				}
			}
		}
	}
}
