/*
 * Compares one stat in a scope with an amount, using the equality stored in Equality. Stat, scope
 * and equality are enums read from and written as uints under keys 1 to 3, and the amount is a
 * long under key 4. Write omits each field that equals its default. An unmodified condition
 * therefore writes nothing, and reading it back yields None, Global, EqualTo and 0.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A comparison of a player stat in a scope with an amount.
    /// </summary>
    public class StatCondition : RakshaItem
    {
        [DefaultValue(StatType.None)]
        public StatType Stat = StatType.None;
        /// <summary>
        /// Global is the default, so it is never written. Only other scopes produce key 2.
        /// </summary>
        [DefaultValue(StatScopeType.Global)]
        public StatScopeType Scope = StatScopeType.Global;
        [DefaultValue(EqualityType.EqualTo)]
        public EqualityType Equality = EqualityType.EqualTo;
        [DefaultValue(0L)]
        public long Amount = 0L;

        public StatCondition()
        {
        }

        public StatCondition(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.Stat = (StatType)_input.ReadUint();
                    break;
                case 2:
                    // Any uint is accepted by the cast, including values with no named
                    // StatScopeType member.
                    this.Scope = (StatScopeType)_input.ReadUint();
                    break;
                case 3:
                    this.Equality = (EqualityType)_input.ReadUint();
                    break;
                case 4:
                    this.Amount = _input.ReadLong();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.Stat != StatType.None)
            {
                _output.Write(1U, (uint)this.Stat);
            }
            if (this.Scope != StatScopeType.Global)
            {
                _output.Write(2U, (uint)this.Scope);
            }
            if (this.Equality != EqualityType.EqualTo)
            {
                _output.Write(3U, (uint)this.Equality);
            }
            if (this.Amount != 0L)
            {
                _output.Write(4U, this.Amount);
            }
        }
    }
}
