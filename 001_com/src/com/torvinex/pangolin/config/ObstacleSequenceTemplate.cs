/*
 * Describes an obstacle group by its id, a list of obstacle ids and a float spacing, read from and
 * written to keys 1 to 3 of the keyed binary form. The obstacles property turns the id list into
 * ObstacleTemplate objects through the GameConfig database on first use and keeps the result.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// A group of obstacles spawned together, one behind the other, spacing apart along the road.
    /// </summary>
    public class ObstacleSequenceTemplate : RakshaItem
    {
        public string id = string.Empty;
        public string[] obstacles_id = new string[0];
        /// <summary>
        /// Filled by the obstacles getter; null means the lookup has not run yet.
        /// </summary>
        private ObstacleTemplate[] _obstacles;
        [DefaultValue(0F)]
        public float spacing = 0F;

        public ObstacleSequenceTemplate()
        {
        }

        public ObstacleSequenceTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public ObstacleTemplate[] obstacles
        {
            get
            {
                // Only null triggers the lookup, so after the first successful read, later changes
                // to obstacles_id are not reflected in what this returns; a null result from the
                // lookup means it runs again on the next read.
                if (_obstacles == null)
                {
                    _obstacles = this.GetDb<GameConfig>().GetObstacleDatabaseList(obstacles_id);
                }
                return _obstacles;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.obstacles_id = _input.ReadStrings();
                    break;
                case 3:
                    this.spacing = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1U, this.id);
            // The id list is written without a null check, unlike the array fields of other
            // templates.
            _output.Write(2U, this.obstacles_id);
            if (this.spacing != 0F)
            {
                _output.Write(3U, this.spacing);
            }
        }
    }
}
