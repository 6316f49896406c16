/*
 * A persisted command message with five common fields under keys 1 to 5. Each concrete command
 * type is identified by which of keys 8 to 13 appears. ReadAndCreate scans field headers to find
 * that key, creates the matching subclass, rewinds and reads the whole message into it. ReadKey
 * reads a nested object for keys 8 to 13 into the same instance, so the subtype's fields are
 * merged in. Write omits every field that still holds its default.
 */
using System.ComponentModel;
using System.Linq;
using raksha;

namespace com.torvinex.pangolin.commands
{
    public class BaseCommsPersistence : RakshaItem, DerivedRakshaItem
    {
        /// <summary>
        /// The DefaultValue attributes match the initializers and the skip conditions in Write, and
        /// ProtoUtil uses them to reset fields when measuring.
        /// </summary>
        [DefaultValue(0L)]
        public long id = 0L;
        [DefaultValue("")]
        public string gameConfigVersion = string.Empty;
        [DefaultValue("")]
        public string langConfigVersion = string.Empty;
        [DefaultValue(null)]
        public com.torvinex.pangolin.model.AnalyticsDataTO analyticsData = null;
        [DefaultValue(0L)]
        public long clientUtcTimeMs = 0L;

        public BaseCommsPersistence()
        {
        }

        public BaseCommsPersistence(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        // ReadLongZ pairs with the WriteZ used for key 1 in Write.
                        this.id = _input.ReadLongZ();
                        break;
                    }
                case 2:
                    {
                        this.gameConfigVersion = _input.ReadString();
                        break;
                    }
                case 3:
                    {
                        this.langConfigVersion = _input.ReadString();
                        break;
                    }
                case 4:
                    {
                        this.analyticsData = (com.torvinex.pangolin.model.AnalyticsDataTO)_input.ReadObject(typeof(com.torvinex.pangolin.model.AnalyticsDataTO));
                        break;
                    }
                case 5:
                    {
                        this.clientUtcTimeMs = _input.ReadLongZ();
                        break;
                    }
                case 8:
                    {
                        // The nested message is read into this same object, so fields carried
                        // under the subtype key land on the instance created by ReadAndCreate.
                        _input.ReadObject(this);
                        break;
                    }
                case 9:
                    {
                        _input.ReadObject(this);
                        break;
                    }
                case 10:
                    {
                        _input.ReadObject(this);
                        break;
                    }
                case 11:
                    {
                        _input.ReadObject(this);
                        break;
                    }
                case 12:
                    {
                        _input.ReadObject(this);
                        break;
                    }
                case 13:
                    {
                        _input.ReadObject(this);
                        break;
                    }
                default:
                    {
                        // Unknown keys are skipped so extra fields do not stop the read.
                        _input.Skip();
                        break;
                    }
            }
        }

        public static BaseCommsPersistence ReadAndCreate(ProtoInput _input)
        {
            // The checkpoint lets the header scan be undone before the real read.
            ProtoInput.CheckpointItem checkpointItem = _input.StartCheckPoint();
            BaseCommsPersistence instance = null;
            do
            {
                int key = _input.ReadFieldHeader();
                // Key 0 ends the scan, leaving instance null if no subtype key was found.
                if (key == 0)
                {
                    break;
                }
                switch (key)
                {
                    case 8:
                        instance = new com.torvinex.pangolin.commands.PersistedUpdateProfileAudit();
                        break;
                    case 9:
                        instance = new com.torvinex.pangolin.commands.PersistedConsumeRewards();
                        break;
                    case 10:
                        instance = new com.torvinex.pangolin.commands.PersistedUpdateLeagueRoom();
                        break;
                    case 11:
                        instance = new com.torvinex.pangolin.commands.PersistedCompleteRestoreAudit();
                        break;
                    case 12:
                        instance = new com.torvinex.pangolin.commands.PersistedStartEventMission();
                        break;
                    case 13:
                        instance = new com.torvinex.pangolin.commands.PersistedCompleteEventMission();
                        break;
                    default:
                        // Common fields and unknown keys are skipped while searching for a subtype
                        // key.
                        _input.Skip();
                        break;
                }
            }
            while (instance == null);
            // A message without any subtype key is read as the base type. Example: keys 1, 2 and
            // 10 give a PersistedUpdateLeagueRoom, with 1 and 2 read into the base fields.
            if (instance == null)
            {
                instance = new com.torvinex.pangolin.commands.BaseCommsPersistence();
            }
            // Rewinding means ReadObject sees every field, including those skipped during the
            // scan.
            _input.RestoreCheckpoint(checkpointItem);
            _input.ReadObject(instance);
            return instance;
        }

        public override void Write(ProtoOutput _output)
        {
            // Defaults are not written, and reading leaves the initializers in place, so an id of
            // 0 round-trips as 0.
            if (this.id != 0L)
            {
                _output.WriteZ(1u, this.id);
            }
            if (!string.IsNullOrEmpty(this.gameConfigVersion))
            {
                _output.Write(2u, this.gameConfigVersion);
            }
            if (!string.IsNullOrEmpty(this.langConfigVersion))
            {
                _output.Write(3u, this.langConfigVersion);
            }
            if (this.analyticsData != null)
            {
                _output.Write(4u, this.analyticsData, true);
            }
            if (this.clientUtcTimeMs != 0L)
            {
                _output.WriteZ(5u, this.clientUtcTimeMs);
            }
        }
    }
}
