/*
 * Carries the content of one local notification: an iOS body, an Android headline and body, an
 * icon, a colour, a sound, a big icon and a list of actions. The three text fields are stored as
 * ids and resolved to Translation objects from LangConfig through cached properties. ReadKey and
 * Write map each field to a fixed key, and neither of them uses key 5.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;
	using com.torvinex.sharedlang;

	public class LocalNotificationPayload : RakshaItem
	{
		[DefaultValue("")]
		public string iosBody_id = String.Empty;
		/// <summary>
		/// Cache behind iosBody; only iosBody_id goes into the stream.
		/// </summary>
		Translation _iosBody;

		[DefaultValue("")]
		public string icon = String.Empty;
		[DefaultValue("")]
		public string androidHeadline_id = String.Empty;
		Translation _androidHeadline;

		[DefaultValue("")]
		public string androidBody_id = String.Empty;
		Translation _androidBody;

		[DefaultValue("")]
		public string backgroundColour = String.Empty;
		public LocalNotificationAction[] actions = new LocalNotificationAction[0];
		[DefaultValue("")]
		public string sound = String.Empty;
		[DefaultValue("")]
		public string bigIcon = String.Empty;

		public LocalNotificationPayload()
		{
		}

		public LocalNotificationPayload(RakshaRoot root) : base(root)
		{
		}

		[JsonIgnore]
		public Translation iosBody
		{
			get
			{
				// Fetched again from LangConfig only when _IsPropertyDirty(_iosBody, iosBody_id)
				// is true.
				if (this._IsPropertyDirty(_iosBody, iosBody_id))
				{
					_iosBody = GetDb<LangConfig>().GetTranslationById(iosBody_id);
				}
				return _iosBody;
			}

			set
			{
				// Setting null clears the id to empty, so Write drops key 1.
				iosBody_id = (value == null ? string.Empty : value.id);
				_iosBody = value;
			}
		}

		[JsonIgnore]
		public Translation androidHeadline
		{
			get
			{
				if (this._IsPropertyDirty(_androidHeadline, androidHeadline_id))
				{
					_androidHeadline = GetDb<LangConfig>().GetTranslationById(androidHeadline_id);
				}
				return _androidHeadline;
			}

			set
			{
				// Same pattern as iosBody: the id and the cache are set together, and null gives
				// an empty id.
				androidHeadline_id = (value == null ? string.Empty : value.id);
				_androidHeadline = value;
			}
		}

		[JsonIgnore]
		public Translation androidBody
		{
			get
			{
				if (this._IsPropertyDirty(_androidBody, androidBody_id))
				{
					_androidBody = GetDb<LangConfig>().GetTranslationById(androidBody_id);
				}
				return _androidBody;
			}

			set
			{
				// A null value leaves androidBody_id empty, so key 4 is not written.
				androidBody_id = (value == null ? string.Empty : value.id);
				_androidBody = value;
			}
		}

		/// <summary>
		/// Each case returns at once, which has the same effect as break here; a key 5 in the
		/// stream falls to the default case and is skipped.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					iosBody_id = _input.ReadString();
					return;
				}

				case 2:
				{
					icon = _input.ReadString();
					return;
				}

				case 3:
				{
					androidHeadline_id = _input.ReadString();
					return;
				}

				case 4:
				{
					androidBody_id = _input.ReadString();
					return;
				}

				case 6:
				{
					backgroundColour = _input.ReadString();
					return;
				}

				case 7:
				{
					// Actions are read as a nested object array, and each LocalNotificationAction
					// reads its own keys 1 to 4.
					actions = (LocalNotificationAction[]) _input.ReadObjects(typeof(LocalNotificationAction));
					return;
				}

				case 8:
				{
					sound = _input.ReadString();
					return;
				}

				case 9:
				{
					bigIcon = _input.ReadString();
					return;
				}

				default:
				{
					_input.Skip();
					return;
				}
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Only non-empty strings and a non-null actions array are written, so a fresh reader's
			// initializers supply the rest.
			if (!String.IsNullOrEmpty(iosBody_id))
			{
				_output.Write(1, iosBody_id);
			}
			if (!String.IsNullOrEmpty(icon))
			{
				_output.Write(2, icon);
			}
			if (!String.IsNullOrEmpty(androidHeadline_id))
			{
				_output.Write(3, androidHeadline_id);
			}
			if (!String.IsNullOrEmpty(androidBody_id))
			{
				_output.Write(4, androidBody_id);
			}
			if (!String.IsNullOrEmpty(backgroundColour))
			{
				_output.Write(6, backgroundColour);
			}
			// Only null is checked, so an empty actions array is still written.
			if (actions != null)
			{
				_output.Write(7, actions);
			}
			if (!String.IsNullOrEmpty(sound))
			{
				_output.Write(8, sound);
			}
			if (!String.IsNullOrEmpty(bigIcon))
			{
				_output.Write(9, bigIcon);
			}
		}
	}
}
