using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// How much one kind of suspicious play counts towards the hack score.
    /// </summary>
    public class HackScoreValue : RakshaItem
    {
        public HackScoreValue()
        {
        }

        public HackScoreValue(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
        }
    }
}
