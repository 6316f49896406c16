/*
 * Holds one tutorial phase's settings and converts them to and from a keyed stream. ReadKey
 * receives one numbered key at a time and assigns the matching field. Write emits numbered keys
 * and leaves out most fields that still hold their default. Content, Title and RaceZoneOverride
 * are stored as id strings, and their object properties resolve those ids through GetDb lookups,
 * caching the result in a private field. Setting one of these properties also rewrites the id
 * string, and that id string is what gets serialized.
 */
using raksha;
using System.ComponentModel;
using JsonFx.Json;
using com.torvinex.sharedlang;

namespace com.torvinex.pangolin.config
{
    public class TutorialPhaseTemplate : RakshaItem {
        public string id = string.Empty;
        [DefaultValue("")]
        public string uiPrefab = string.Empty;
        [DefaultValue(0f)]
        public float yOffset;
        [DefaultValue("")]
        public string CharacterSprite = string.Empty;
        public string[] TutorialObjects = new string[0];
        
        
        private Translation _Content;
        /// <summary>
        /// JsonIgnore keeps the resolved Translation out of JsonFx output, so only Content_id
        /// appears there.
        /// </summary>
        [JsonIgnore]
        public Translation Content 
		{ 
			get 
			{
				// The translation is looked up again only when _IsPropertyDirty returns true for
				// the cached object and the current Content_id; otherwise the cached object is
				// returned as it is.
				if (_IsPropertyDirty (_Content, this.Content_id)) 
					_Content = GetDb<com.torvinex.sharedlang.LangConfig> ().GetTranslationById (this.Content_id);
				return _Content; 
			} 
			set 
			{
				// A null value sets the id to an empty string rather than null, and Write then
				// omits key 11.
				this.Content_id = (value == null) ? string.Empty : value.id;
				_Content = value; 
			}
		}
        [DefaultValue("")]
        public string Content_id = string.Empty;
        [DefaultValue(UIStates.None)] 
        public UIStates requiredUIState;
        
        private Translation _Title;
        [JsonIgnore]
        public Translation Title
		{
			get { 
				if (_IsPropertyDirty (_Title, this.Title_id)) {
					_Title = GetDb<com.torvinex.sharedlang.LangConfig> ().GetTranslationById (this.Title_id);
				}
				return _Title;  
			}
			set 
			{
				Title_id = (value == null) ? string.Empty : value.id;
				_Title = value; 
			}
		}
        [DefaultValue("")]
        public string Title_id = string.Empty;
        [DefaultValue(null)] public TutorialPhaseAction OnCloseAction;
        [DefaultValue(false)]
        public bool ClickAnywhereToClose;
        [DefaultValue(false)]
        public bool ClickTutorialObjectToClose;
        [DefaultValue(false)]
        public bool IsCheckpoint;
        
        private ZoneTemplate _RaceZoneOverride;
        [JsonIgnore]
		public ZoneTemplate RaceZoneOverride
		{
			get 
            { 
                // Follows the same caching rule as Content and Title, but resolves the id through
                // GameConfig's zone lookup instead of LangConfig.
                if(_IsPropertyDirty(_RaceZoneOverride, this.RaceZoneOverride_id))
				    _RaceZoneOverride = GetDb<com.torvinex.pangolin.config.GameConfig>().GetZoneDatabaseById(this.RaceZoneOverride_id);
				return _RaceZoneOverride; 
			}
			set 
			{
				this.RaceZoneOverride_id = (value == null) ? string.Empty : value.id;
				_RaceZoneOverride = value; 
			}
		}
        [DefaultValue("")]
        public string RaceZoneOverride_id = string.Empty;
        /// <summary>
        /// Because this defaults to true, Write stores key 19 only when it is false; if the key is
        /// missing on read, the initializer's true stays in place.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowResources = true;
        [DefaultValue(true)]
        public bool ShowRadio = true;
        
        public TutorialPhaseTemplate()
        {
        }
        
        public TutorialPhaseTemplate(RakshaRoot root) : base (root) 
        {
        }
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch(_key)
            {
            case 1: id = _input.ReadString(); break;
            case 2: uiPrefab = _input.ReadString(); break;
            case 3: yOffset = _input.ReadFloat(); break;
            case 6: CharacterSprite = _input.ReadString(); break;
            case 7: TutorialObjects = _input.ReadStrings(); break;
            // The enum arrives as an unsigned integer and is cast directly, and Write sends it
            // back the same way.
            case 10: requiredUIState = (UIStates)_input.ReadUint(); break;
            case 11: Content_id = _input.ReadString(); break;
            case 12: Title_id = _input.ReadString(); break;
            // The nested action is built by TutorialPhaseAction's own ReadAndCreate from the
            // stream, not by ReadObject.
            case 14: OnCloseAction = TutorialPhaseAction.ReadAndCreate(_input); break;
            case 15: ClickAnywhereToClose = _input.ReadBool(); break;
            case 16: ClickTutorialObjectToClose = _input.ReadBool(); break;
            case 17: IsCheckpoint = _input.ReadBool(); break;
            case 18: RaceZoneOverride_id = _input.ReadString(); break;
            case 19: ShowResources = _input.ReadBool(); break;
            case 20: ShowRadio = _input.ReadBool(); break;
            // Any key without a case, such as 4, 5 or 13, is passed to Skip.
            default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            // The id and TutorialObjects are written unconditionally, so an empty id or an empty
            // array still produces keys 1 and 7.
            _output.Write(1, id);
            if (!string.IsNullOrEmpty(uiPrefab)) _output.Write(2, uiPrefab);
            // A yOffset of 0 is left out; on read the field then keeps its 0f default, so the
            // round trip gives back the same value.
            if (yOffset != 0f) _output.Write(3, yOffset);
            if (!string.IsNullOrEmpty(CharacterSprite)) _output.Write(6, CharacterSprite);
            _output.Write(7, TutorialObjects);
            if (requiredUIState != (UIStates)0) _output.Write(10, (uint)requiredUIState);
            if (!string.IsNullOrEmpty(Content_id)) _output.Write(11, Content_id);
            if (!string.IsNullOrEmpty(Title_id)) _output.Write(12, Title_id);
            if (OnCloseAction != null) _output.Write(14, OnCloseAction, true);
            if (ClickAnywhereToClose) _output.Write(15, ClickAnywhereToClose);
            if (ClickTutorialObjectToClose) _output.Write(16, ClickTutorialObjectToClose);
            if (IsCheckpoint) _output.Write(17, IsCheckpoint);
            if (!string.IsNullOrEmpty(RaceZoneOverride_id)) _output.Write(18, RaceZoneOverride_id);
            // These two tests are inverted to match the true initializers, so a key is written
            // only for false; for example, ShowRadio = false writes key 20 with false, and reading
            // it sets the field back to false.
            if (!ShowResources) _output.Write(19, ShowResources);
            if (!ShowRadio) _output.Write(20, ShowRadio);
        }
    }
}
