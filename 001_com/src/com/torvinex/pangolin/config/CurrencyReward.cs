/*
 * Extends Reward with a currency Resource and a level-scaling flag, both stored in a nested entry
 * under key 3. Their keys 1 and 2 are numbered inside that entry, apart from the base Reward keys.
 */
using System.ComponentModel;
using raksha;
using System.Linq;

namespace com.torvinex.pangolin.config
{
	public class CurrencyReward : Reward
	{
		public CurrencyReward() : base() 
		{}

		public CurrencyReward(RakshaRoot root) : base(root) 
		{}

		[DefaultValue(false)]
		public bool ScalesWithPlayerLevel = false;
		
		[DefaultValue(null)]
		public Resource Currency;

		private bool _rwself = false;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// _rwself is true only while the key-3 entry is read into this same object. It routes
			// that entry's keys to the cases below instead of base.ReadKey.
			if(_rwself)
			{
				switch (_key)
				{
				case 1: Currency = (Resource)_input.ReadObject(typeof(Resource)); break;
				case 2: ScalesWithPlayerLevel = _input.ReadBool(); break;
				default: _input.Skip(); break;
				}
			}
			else if(_key == 3) 
			{
				this._rwself = true;
	            _input.ReadObject((ProtoItem)this);
				this._rwself = false;
			}
			else
				base.ReadKey(_key, _input);
		}

		public override void Write(ProtoOutput _output)
		{
			if(!_rwself)
			{
				base.Write(_output);
				_rwself = true;
				// The nested call re-enters Write with _rwself true and emits only Currency and
				// ScalesWithPlayerLevel. The flag is reset afterwards, so the next Write starts
				// again with the base fields.
				_output.Write(3, (ProtoItem)this, true);
				_rwself = false;
			}
			else
			{
				if(Currency != null) _output.Write(1, Currency);
				if(ScalesWithPlayerLevel) _output.Write(2, ScalesWithPlayerLevel); 
			}
		}
	}
}
