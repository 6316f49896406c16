/*
 * Describes a mission rank with an id, name, description, star count and rewards, which ReadKey
 * and Write move through a numbered-key stream. name and desc are plain strings here, not
 * translation ids.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;

	public class MissionRankTemplate : RakshaItem
	{
		public string id = String.Empty;
		[DefaultValue("")]
		public string name = String.Empty;
		[DefaultValue("")]
		public string desc = String.Empty;
		[DefaultValue(0)]
		public int starCount;
		public Resource[] Rewards = new Resource[0];

		public MissionRankTemplate()
		{
		}

		public MissionRankTemplate(RakshaRoot root) : base(root)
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
					name = _input.ReadString();
					break;
				}

				case 3:
				{
					desc = _input.ReadString();
					break;
				}

				case 4:
				{
					starCount = _input.ReadInt();
					break;
				}

				case 5:
				{
					// Replaces Rewards with the array read for key 5.
					Rewards = (Resource[]) _input.ReadObjects(typeof(Resource));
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
			// id is always written; the other fields only when they are not empty, zero or null.
			_output.Write(1, id);
			if (!String.IsNullOrEmpty(name))
			{
				_output.Write(2, name);
			}
			if (!String.IsNullOrEmpty(desc))
			{
				_output.Write(3, desc);
			}
			if (starCount != 0)
			{
				_output.Write(4, starCount);
			}
			// Only null is checked, so an empty Rewards array is still written.
			if (Rewards != null)
			{
				_output.Write(5, Rewards);
			}
		}
	}
}
