/*
 * Holds a tutorial's title, content and sprite together with a stat test (Stat, Test, Amount,
 * OnceOnly), and reads or writes them as numbered keys, leaving out fields that equal their
 * defaults.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.pangolin.config
{
    public class TutorialTemplate : RakshaItem {
        public string id = string.Empty;
        [DefaultValue("")]
        public string Title = string.Empty;
        [DefaultValue("")]
        public string Content = string.Empty;
        [DefaultValue("")]
        public string CharacterSprite = string.Empty;
        /// <summary>
        /// Stat starts at StatType.None and is written on key 5 only when it differs from None.
        /// </summary>
        [DefaultValue(StatType.None)] public StatType Stat = StatType.None;
        [DefaultValue(EqualityType.EqualTo)] public EqualityType Test;
        [DefaultValue(true)]
        public bool OnceOnly = true;
        [DefaultValue(0L)]
        public long Amount;
        
        public TutorialTemplate()
        {
        }
        
        public TutorialTemplate(RakshaRoot root) : base (root) 
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
            case 1: id = _input.ReadString(); break;
            case 2: Title = _input.ReadString(); break;
            case 3: Content = _input.ReadString(); break;
            case 4: CharacterSprite = _input.ReadString(); break;
            // Enum values travel as unsigned integers; key 6 has no case and is skipped like any
            // unknown key.
            case 5: Stat = (StatType)_input.ReadUint(); break;
            case 7: Test = (EqualityType)_input.ReadUint(); break;
            case 8: OnceOnly = _input.ReadBool(); break;
            case 9: Amount = _input.ReadLong(); break;
            default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            if (!string.IsNullOrEmpty(Title)) _output.Write(2, Title);
            if (!string.IsNullOrEmpty(Content)) _output.Write(3, Content);
            if (!string.IsNullOrEmpty(CharacterSprite)) _output.Write(4, CharacterSprite);
            if (Stat != StatType.None) _output.Write(5, (uint)Stat);
            if (Test != (EqualityType)0) _output.Write(7, (uint)Test);
            // OnceOnly defaults to true, so only a false value is written; reading an item without
            // key 8 leaves it true.
            if (!OnceOnly) _output.Write(8, OnceOnly);
            // Amount is a long and goes out on key 9 only when it is non-zero.
            if (Amount != 0L) _output.Write(9, Amount);
        }
    }
}
