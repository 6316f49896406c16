/*
 * A request header carrying game and language content versions and the client time in milliseconds
 * under keys 1 to 3. Reading skips any other key. Writing omits empty strings and a zero time, so
 * omitted fields read back as their initial values.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.commands
{
    public class BatchRequestHeader : ProtoItem
    {
        [DefaultValue("")]
        public string gameContentVersion = string.Empty;
        [DefaultValue("")]
        public string langContentVersion = string.Empty;
        [DefaultValue(0L)]
        public long clientUtcTimeMs = 0L;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        this.gameContentVersion = _input.ReadString();
                        break;
                    }
                case 2:
                    {
                        this.langContentVersion = _input.ReadString();
                        break;
                    }
                case 3:
                    {
                        // ReadLongZ pairs with the WriteZ used for key 3 in Write.
                        this.clientUtcTimeMs = _input.ReadLongZ();
                        break;
                    }
                default:
                    {
                        _input.Skip();
                        break;
                    }
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.gameContentVersion))
            {
                _output.Write(1u, this.gameContentVersion);
            }
            if (!string.IsNullOrEmpty(this.langContentVersion))
            {
                _output.Write(2u, this.langContentVersion);
            }
            if (this.clientUtcTimeMs != 0L)
            {
                _output.WriteZ(3u, this.clientUtcTimeMs);
            }
        }
    }
}
