using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A group of obstacles spawned together.
    /// </summary>
    public class ObstacleSequenceTemplate : RakshaItem
    {
        public string id = string.Empty;

        public ObstacleSequenceTemplate()
        {
        }

        public ObstacleSequenceTemplate(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1U, this.id);
        }
    }
}
