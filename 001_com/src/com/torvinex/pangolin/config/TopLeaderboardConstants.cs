/*
 * Stores three integer settings under keys 1 to 3. Write omits any that are 0, so a missing key
 * reads back as 0.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// How the global top list is fetched: chunk size, seconds between fetches, and its size.
    /// </summary>
    public class TopLeaderboardConstants : RakshaItem
    {
        [DefaultValue(0)]
        public int FetchChunkSize = 0;
        [DefaultValue(0)]
        public int MinTimeBetweenFetches = 0;
        [DefaultValue(0)]
        public int Size = 0;

        public TopLeaderboardConstants()
        {
        }

        public TopLeaderboardConstants(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// A key that appears more than once keeps the last value read, and any key other than 1 to
        /// 3 is skipped.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.FetchChunkSize = _input.ReadInt();
                    break;
                case 2:
                    this.MinTimeBetweenFetches = _input.ReadInt();
                    break;
                case 3:
                    this.Size = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Writes only nonzero fields. For example, FetchChunkSize 50, MinTimeBetweenFetches 0 and
        /// Size 100 produce keys 1 and 3 only.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (this.FetchChunkSize != 0)
            {
                _output.Write(1U, this.FetchChunkSize);
            }
            if (this.MinTimeBetweenFetches != 0)
            {
                _output.Write(2U, this.MinTimeBetweenFetches);
            }
            if (this.Size != 0)
            {
                _output.Write(3U, this.Size);
            }
        }
    }
}
