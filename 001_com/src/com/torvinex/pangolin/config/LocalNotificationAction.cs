/*
 * Describes one notification action: an identifier, a translated title, an icon and a foreground
 * flag. ReadKey and Write move the fields by key number. The title property turns title_id into a
 * Translation from LangConfig and caches it, looking it up again when _IsPropertyDirty says so.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;
	using com.torvinex.sharedlang;

	public class LocalNotificationAction : RakshaItem
	{
		[DefaultValue(false)]
		public bool foreground;
		[DefaultValue("")]
		public string identifier = String.Empty;
		[DefaultValue("")]
		public string title_id = String.Empty;
		Translation _title;

		[DefaultValue("")]
		public string icon = String.Empty;

		public LocalNotificationAction()
		{
		}

		public LocalNotificationAction(RakshaRoot root) : base(root)
		{
		}

		[JsonIgnore]
		public Translation title
		{
			get
			{
				// The lookup runs again only when _IsPropertyDirty(_title, title_id) is true;
				// otherwise the cached Translation is returned.
				if (this._IsPropertyDirty(_title, title_id))
				{
					_title = GetDb<LangConfig>().GetTranslationById(title_id);
				}
				return _title;
			}

			set
			{
				// Null becomes an empty id, which Write omits.
				title_id = (value == null ? string.Empty : value.id);
				_title = value;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					identifier = _input.ReadString();
					break;
				}

				case 2:
				{
					title_id = _input.ReadString();
					break;
				}

				case 3:
				{
					icon = _input.ReadString();
					break;
				}

				case 4:
				{
					// Key 4 sits last in the switch, but each key sets only its own field, so the
					// order of keys in the stream does not matter.
					foreground = _input.ReadBool();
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
			if (!String.IsNullOrEmpty(identifier))
			{
				_output.Write(1, identifier);
			}
			if (!String.IsNullOrEmpty(title_id))
			{
				_output.Write(2, title_id);
			}
			if (!String.IsNullOrEmpty(icon))
			{
				_output.Write(3, icon);
			}
			// Only true is written; false is the value a fresh reader already starts with.
			if (foreground)
			{
				_output.Write(4, foreground);
			}
		}
	}
}
