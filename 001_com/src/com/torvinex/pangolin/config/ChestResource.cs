/*
 * Holds one weighted chest reward entry, made of an id, an optional Resource and a float
 * weighting, read and written under keys 1 to 3.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Editor helper class for editing chestresources (chestresource must be a seperate class for the AddNewItem feature)
	/// </summary>
	public class ChestResource : RakshaItem
	{
		public ChestResource() 
			: base()
		{}

		public ChestResource(RakshaRoot root) 
			: base(root) 
		{}

		public string id = string.Empty;

		[DefaultValue(null)]
		public Resource Reward;

		[DefaultValue(0.0f)]
		public float Weighting;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: Reward = (Resource)_input.ReadObject(typeof(Resource)); break;
			case 3: Weighting = _input.ReadFloat(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// id is always written. Reward is written only when non-null and Weighting only when
			// non-zero, so both read back as their null and 0 defaults.
			_output.Write(1, id);
			if(this.Reward != null) _output.Write(2, this.Reward);
			if(this.Weighting != 0) _output.Write(3, this.Weighting);
		}
	}
}
