/*
 * Holds one league room place's score multiplier and moves it to and from the keyed binary form.
 * ReadKey stores key 1 as a float and skips unknown keys, and Write emits key 1 only when the
 * value is not 1.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A place in a league room and the score multiplier it gives.
    /// </summary>
    public class LeagueRoomEntryTemplate : RakshaItem
    {
        [DefaultValue(1F)]
        public float multiplier = 1F;

        public LeagueRoomEntryTemplate()
        {
        }

        public LeagueRoomEntryTemplate(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.multiplier = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // A multiplier of exactly 1 is left out, so a reader that never sees key 1 keeps the
            // initializer's 1.
            if (this.multiplier != 1F)
            {
                _output.Write(1U, this.multiplier);
            }
        }
    }
}
