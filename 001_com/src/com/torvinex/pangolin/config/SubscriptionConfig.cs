/*
 * Stores a subscription's id and name. Write always emits the id under key 1 but adds the name
 * under key 2 only when it is not null or empty.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A subscription the player can hold; name is its translation id.
    /// </summary>
    public class SubscriptionConfig : RakshaItem
    {
        /// <summary>
        /// This field has no DefaultValue, and Write emits it under key 1 every time, even when it
        /// is empty.
        /// </summary>
        public string id = string.Empty;
        [DefaultValue("")]
        public string name = string.Empty;

        public SubscriptionConfig()
        {
        }

        public SubscriptionConfig(RakshaRoot root) : base(root)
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
                    this.name = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1U, this.id);
            // When name is null or empty it is left out, and a fresh instance reads it back as an
            // empty string.
            if (!string.IsNullOrEmpty(this.name))
            {
                _output.Write(2U, this.name);
            }
        }
    }
}
