/*
 * Adds a logo to the alliance data inside a polymorphic envelope. At the outer level, Write sends
 * polymorphic id 101 and then this same object as the polymorphic content field. It does so with
 * _rwself set, so the nested call emits only the logo as key 1, and then writes the base fields.
 */
using com.torvinex.alliances.model;
using ponshared.proto;
using raksha;
namespace com.torvinex.pangolin.model
{
	public class PangolinAllianceDataTO : CustomAllianceDataTO
	{
		public const int _PolymorphicId = 101;
		public string logo = string.Empty;
		private bool _rwself;
		public PangolinAllianceDataTO(): base()
		{
		}
		public PangolinAllianceDataTO(RakshaRoot root): base(root)
		{
		}
		/// <summary>
		/// _rwself makes the nested read map keys to this class's own fields. It is cleared
		/// afterwards so outer keys reach the base reader.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (this._rwself)
			{
				if (_key != 1)
				{
					 _input.Skip();
				}
				else
				{
					logo = _input.ReadString();
				}
			}
			else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent)
			{
				this._rwself = true;
				 _input.ReadObject((ProtoItem) this);
				this._rwself = false;
			}
			else
			{
				base.ReadKey(_key, _input);
			}
		}
		public override void Write(ProtoOutput _output)
		{
			if (!this._rwself)
			{
				_output.Write((uint) RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
				this._rwself = true;
				_output.Write((uint) RakshaConstants.ReservedFieldNumberPolymorphicContent, (ProtoItem) this, true);
				this._rwself = false;
				base.Write(_output);
			}
			else
			{
				_output.Write(1, this.logo);
			}
		}
	}
}
