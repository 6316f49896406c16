/*
 * Per-member alliance data for this game, namely level, high score and avatar, sent inside a
 * polymorphic envelope with id 101.
 */
using com.torvinex.alliances.model;
using ponshared.proto;
using raksha;
using System.ComponentModel;
namespace com.torvinex.pangolin.model
{
	public class PangolinAllianceMemberDataTO : CustomAllianceMemberDataTO
	{
		public const int _PolymorphicId = 101;
		public int level;
		public long highscore;
		[DefaultValue("")]
		public string avatar = string.Empty;
		private bool _rwself;
		public PangolinAllianceMemberDataTO(): base()
		{
		}
		public PangolinAllianceMemberDataTO(RakshaRoot root): base(root)
		{
		}
		/// <summary>
		/// Inside the content block (_rwself true), keys 1 to 3 fill level, highscore and avatar.
		/// At the outer level only the polymorphic content key is handled here, and every other key
		/// goes to the base reader.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (this._rwself)
			{
				switch (_key)
				{
				case 1:
					level = _input.ReadInt();
					break;
				case 2:
					highscore = _input.ReadLong();
					break;
				case 3:
					avatar = _input.ReadString();
					break;
				default:
					 _input.Skip();
					break;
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
		/// <summary>
		/// The outer call writes the id, then this object as nested content, recursing with _rwself
		/// set into the branch below. level and highscore are always written, avatar only when
		/// non-empty.
		/// </summary>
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
				_output.Write(1, this.level);
				_output.Write(2, this.highscore);
				if (!string.IsNullOrEmpty(this.avatar))
				{
					_output.Write(3, this.avatar);
				}
			}
		}
	}
}
