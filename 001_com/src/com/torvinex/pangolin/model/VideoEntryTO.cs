/*
 * Reads and writes the offered video event as five keyed fields. Write leaves out every field
 * still at its default: empty string, None, false or 0. A reader that gets no key for a field
 * keeps its initializer, and each initializer matches its DefaultValue attribute, so defaults
 * survive the round trip without being sent.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.model
{
    /// <summary>
    /// The video ad event the player is offered: its template, kind, and the time it runs out if it has one.
    /// </summary>
    public class VideoEntryTO : ProtoItem
    {
        [DefaultValue("")]
        public string ActiveEvent = string.Empty;
        [DefaultValue(com.torvinex.pangolin.config.VideoEventType.None)]
        public com.torvinex.pangolin.config.VideoEventType Event = com.torvinex.pangolin.config.VideoEventType.None;
        [DefaultValue(false)]
        public bool HasTimer = false;
        [DefaultValue(0L)]
        public long StartMs = 0L;
        [DefaultValue(0)]
        public int DurationSeconds = 0;

        public VideoEntryTO()
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.ActiveEvent = _input.ReadString();
                    break;
                case 2:
                    // The event travels as an unsigned int. A number with no named VideoEventType
                    // member is still cast and kept as it is.
                    this.Event = (com.torvinex.pangolin.config.VideoEventType)_input.ReadUint();
                    break;
                case 3:
                    this.HasTimer = _input.ReadBool();
                    break;
                case 4:
                    this.StartMs = _input.ReadLong();
                    break;
                case 5:
                    this.DurationSeconds = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// For example, an entry whose only non-default fields are HasTimer true and
        /// DurationSeconds 30 writes keys 3 and 5 and nothing else.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.ActiveEvent))
            {
                _output.Write(1U, this.ActiveEvent);
            }
            if (this.Event != com.torvinex.pangolin.config.VideoEventType.None)
            {
                _output.Write(2U, (uint)this.Event);
            }
            if (this.HasTimer != false)
            {
                _output.Write(3U, this.HasTimer);
            }
            if (this.StartMs != 0L)
            {
                _output.Write(4U, this.StartMs);
            }
            if (this.DurationSeconds != 0)
            {
                _output.Write(5U, this.DurationSeconds);
            }
        }
    }
}
