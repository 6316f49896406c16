/*
 * Declares a range record whose ReadKey skips every key and whose Write outputs nothing, so no
 * value survives a round trip.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A range of whole numbers.
    /// </summary>
    public class IntRange : RakshaItem
    {
        public IntRange()
        {
        }

        public IntRange(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                default:
                    // Every key reaches this branch, so all incoming data is consumed and
                    // discarded.
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
        }
    }
}
