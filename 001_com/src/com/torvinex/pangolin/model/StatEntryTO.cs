/*
 * Pairs a StatType with a long value under keys 1 and 2. Write leaves out None and 0, so an entry
 * with both at their defaults serializes to nothing. Reading that entry back into a new instance
 * gives None and 0.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.model
{
    /// <summary>
    /// The value of one player stat.
    /// </summary>
    public class StatEntryTO : ProtoItem
    {
        [DefaultValue(com.torvinex.pangolin.config.StatType.None)]
        public com.torvinex.pangolin.config.StatType Stat = com.torvinex.pangolin.config.StatType.None;
        [DefaultValue(0L)]
        public long Value = 0L;

        public StatEntryTO()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // The cast keeps any uint, including values with no named StatType member.
                    this.Stat = (com.torvinex.pangolin.config.StatType)_input.ReadUint();
                    break;
                case 2:
                    this.Value = _input.ReadLong();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.Stat != com.torvinex.pangolin.config.StatType.None)
            {
                _output.Write(1U, (uint)this.Stat);
            }
            // Any nonzero value is written under key 2, including negative values.
            if (this.Value != 0L)
            {
                _output.Write(2U, this.Value);
            }
        }
    }
}
