/*
 * Holds a road piece's id, prefab name and three floats for length, weighting and position as keys
 * 1 to 5 of the keyed binary form. ReadKey fills each by key and skips others. Write always emits
 * the id and each other field only when non-empty or non-zero, so defaults read back as the
 * initializers.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A piece of road: its prefab, its length along the track and how often it is picked.
    /// </summary>
    public class RoadChunkTemplate : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string prefab = string.Empty;
        [DefaultValue(0F)]
        public float length = 0F;
        [DefaultValue(0F)]
        public float weighting = 0F;
        [DefaultValue(0F)]
        public float position = 0F;

        public RoadChunkTemplate()
        {
        }

        public RoadChunkTemplate(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.prefab = _input.ReadString();
                    break;
                case 3:
                    this.length = _input.ReadFloat();
                    break;
                case 4:
                    // The weighting is stored as read; nothing here checks its sign or scales it
                    // against other chunks.
                    this.weighting = _input.ReadFloat();
                    break;
                case 5:
                    this.position = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1U, this.id);
            if (!string.IsNullOrEmpty(this.prefab))
            {
                _output.Write(2U, this.prefab);
            }
            // Floats are compared with exact inequality, so only a value of exactly 0 is dropped
            // and a tiny non-zero length such as 0.0001 is still written.
            if (this.length != 0F)
            {
                _output.Write(3U, this.length);
            }
            if (this.weighting != 0F)
            {
                _output.Write(4U, this.weighting);
            }
            if (this.position != 0F)
            {
                _output.Write(5U, this.position);
            }
        }
    }
}
