using ponshared.proto;
using raksha;
using System.ComponentModel;
namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// The base data structure that tells us about all drone upgrades that are available
	/// and the current state of any upgrades the user has.
	/// </summary>
	public class DroneProfileTO : RakshaItem
	{
		[DefaultValue("")]
		public string id = string.Empty;
		/// <summary>
		/// A list of all upgrades a player has
		/// </summary>
		public ponshared.proto.UpgradeItem[] Upgrades = new ponshared.proto.UpgradeItem[0];
		/// <summary>
		/// A link the the template which this drone config profile is based from.
		/// Making this link allows us to keep track of any changes to the template and patch
		/// the user's current profile automatically when we receive a template update.
		/// </summary>
		[DefaultValue(null)]
		public string Template;
		public DroneProfileTO(): base()
		{
		}
		public DroneProfileTO(RakshaRoot root): base(root)
		{
		}
		/// <summary>
		/// Field numbers 1, 2 and 10 must match the ones used in Write. Any other key is skipped,
		/// so data with extra fields still reads.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				id = _input.ReadString();
				break;
			case 2:
				Template = _input.ReadString();
				break;
			case 10:
				Upgrades = (ponshared.proto.UpgradeItem[])_input.ReadObjects(typeof(ponshared.proto.UpgradeItem));
				break;
			default:
				 _input.Skip();
				break;
			}
		}
		public override void Write(ProtoOutput _output)
		{
			// An empty id is left out of the output, so it reads back as the field's initial
			// value.
			if (!string.IsNullOrEmpty(this.id))
			{
				_output.Write(1, this.id);
			}
			if (this.Template != string.Empty)
			{
				_output.Write(2, this.Template);
			}
			// Only a null array skips field 10. An empty array is still passed to the writer.
			if (this.Upgrades != null)
			{
				_output.Write(10, (ProtoItem[]) this.Upgrades);
			}
		}
	}
}
