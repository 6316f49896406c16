/*
 * Three messages for completing an event mission. The request carries an event id, a mission id
 * and an optional user profile. The response and the audit carry no fields: they skip every key on
 * read and write nothing.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.commands
{
    public class CompleteEventMissionReq : ProtoItem
    {
        public string eventId = string.Empty;
        public string missionId = string.Empty;
        [DefaultValue(null)]
        public UserProfileTO userProfile = null;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        this.eventId = _input.ReadString();
                        break;
                    }
                case 2:
                    {
                        this.missionId = _input.ReadString();
                        break;
                    }
                case 3:
                    {
                        this.userProfile = (UserProfileTO)_input.ReadObject(typeof(UserProfileTO));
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
            // Unlike userProfile, the two ids have no DefaultValue attribute and are written even
            // when empty.
            _output.Write(1u, this.eventId);
            _output.Write(2u, this.missionId);
            if (this.userProfile != null)
            {
                _output.Write(3u, this.userProfile, true);
            }
        }
    }

    public class CompleteEventMissionResp : ProtoItem
    {
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Every key is skipped, so any content is consumed and ignored.
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
        }
    }

    public class CompleteRestoreAudit : ProtoItem
    {
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
        }
    }
}
