/*
 * Ties a notification id to an event type, an offset and a list of payloads, and ReadKey and Write
 * move them by key number. Unlike most records here, the id is written only when it is not empty.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;

	public class LocalNotificationConfig : RakshaItem
	{
		[DefaultValue("")]
		public string id = String.Empty;
		[DefaultValue(LocalNotificationType.Unknown)]
		public LocalNotificationType eventType;
		[DefaultValue(0)]
		public int offset;
		public LocalNotificationPayload[] payloads = new LocalNotificationPayload[0];

		public LocalNotificationConfig()
		{
		}

		public LocalNotificationConfig(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					id = _input.ReadString();
					break;
				}

				case 2:
				{
					// Carried as uint on the wire; Write casts the same way.
					eventType = (LocalNotificationType) _input.ReadUint();
					break;
				}

				case 3:
				{
					// Read with the Z form to match WriteZ for key 3 in Write.
					offset = _input.ReadIntZ();
					break;
				}

				case 4:
				{
					payloads = (LocalNotificationPayload[]) _input.ReadObjects(typeof(LocalNotificationPayload));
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
			// Each field at its default (empty id, Unknown, zero offset or null array) is left
			// out.
			if (!String.IsNullOrEmpty(id))
			{
				_output.Write(1, id);
			}
			if (eventType != LocalNotificationType.Unknown)
			{
				_output.Write(2, (uint) eventType);
			}
			if (offset != 0)
			{
				_output.WriteZ(3, offset);
			}
			// Only null is checked, so an empty payload array is still written.
			if (payloads != null)
			{
				_output.Write(4, payloads);
			}
		}
	}
}
