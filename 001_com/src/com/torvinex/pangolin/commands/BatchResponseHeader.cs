/*
 * A response header with one string under key 1. Reading skips any other key, and a null or empty
 * ticket is not written, so it reads back as empty.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.commands
{
    public class BatchResponseHeader : ProtoItem
    {
        [DefaultValue("")]
        public string authenticationTicket = string.Empty;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_key != 1)
            {
                _input.Skip();
            }
            else
            {
                this.authenticationTicket = _input.ReadString();
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(this.authenticationTicket))
            {
                _output.Write(1u, this.authenticationTicket);
            }
        }
    }
}
