/*
 * Gathers validation settings: a list of ValidationControl entries, per-environment bool and long
 * arrays for the dry-run flags and ban threshold, hack score values, and three plain settings.
 * Both classes read fields by numbered key in ReadKey and write them back in Write.
 * ValidationConfig nests ValidationControl entries through ReadObjects and the array Write
 * overload. Every array starts empty and is written whenever non-null, while the scalars are
 * written only when they differ from their initializers.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
    public class ValidationConfig : RakshaItem {
        public ValidationControl[] ValidationControls = new ValidationControl[0];
        public EnvironmentBool[] hackScoreDryRun = new EnvironmentBool[0];
        public EnvironmentBool[] banPlayerDryRun = new EnvironmentBool[0];
        public EnvironmentLong[] hackScoreBanThreshold = new EnvironmentLong[0];
        public HackScoreValue[] hackScoreValues = new HackScoreValue[0];
        [DefaultValue(false)]
        public bool useServerConfig = false;
        /// <summary>
        /// Initialized to 80 to match its DefaultValue. Write omits 80, so a value of 90 is stored
        /// on key 9, while 80 reaches the reader only through this initializer.
        /// </summary>
        [DefaultValue(80)]
        public int profileSizeThresholdPercentageWarning = 80;
        [DefaultValue(false)]
        public bool useHackConfigTable = false;
        
        public ValidationConfig()
        {
        }
        
        public ValidationConfig(RakshaRoot root) : base (root) 
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
            case 1: ValidationControls = (ValidationControl[])_input.ReadObjects(typeof(ValidationControl)); break;
            // Keys 2 and 3 have no case and fall through to Skip.
            case 4: hackScoreDryRun = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool)); break;
            case 5: banPlayerDryRun = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool)); break;
            case 6: hackScoreBanThreshold = (EnvironmentLong[])_input.ReadObjects(typeof(EnvironmentLong)); break;
            case 7: hackScoreValues = (HackScoreValue[])_input.ReadObjects(typeof(HackScoreValue)); break;
            case 8: useServerConfig = _input.ReadBool(); break;
            case 9: profileSizeThresholdPercentageWarning = _input.ReadInt(); break;
            case 10: useHackConfigTable = _input.ReadBool(); break;
            default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            if (ValidationControls != null) _output.Write(1, ValidationControls);
            if (hackScoreDryRun != null) _output.Write(4, hackScoreDryRun);
            if (banPlayerDryRun != null) _output.Write(5, banPlayerDryRun);
            if (hackScoreBanThreshold != null) _output.Write(6, hackScoreBanThreshold);
            if (hackScoreValues != null) _output.Write(7, hackScoreValues);
            if (useServerConfig) _output.Write(8, useServerConfig);
            if (profileSizeThresholdPercentageWarning != 80) _output.Write(9, profileSizeThresholdPercentageWarning);
            if (useHackConfigTable) _output.Write(10, useHackConfigTable);
        }
    }

    /// <summary>
    /// A single named control with an enabled flag and a tolerance; id and enabled are always
    /// written, even when empty or false, and tolerance only when non-zero.
    /// </summary>
    public class ValidationControl : RakshaItem {
        public string id = string.Empty;
        public bool enabled;
        [DefaultValue(0L)]
        public long tolerance;
        
        public ValidationControl()
        {
        }
        
        public ValidationControl(RakshaRoot root) : base (root) 
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
            case 1: id = _input.ReadString(); break;
            case 2: enabled = _input.ReadBool(); break;
            case 3: tolerance = _input.ReadLong(); break;
            default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            _output.Write(2, enabled);
            if (tolerance != 0L) _output.Write(3, tolerance);
        }
    }
}
