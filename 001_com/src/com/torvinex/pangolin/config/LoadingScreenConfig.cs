/*
 * Groups a set of loading screen entries under an id; ReadKey and Write carry the id on key 1 and
 * the entries on key 2.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.Linq;
	using JsonFx.Json;
	using raksha;

	public class LoadingScreenConfig : RakshaItem
	{
		public string id = String.Empty;
		public LoadingScreenTemplate[] LoadingScreens = new LoadingScreenTemplate[0];

		public LoadingScreenConfig()
		{
		}

		public LoadingScreenConfig(RakshaRoot root) : base(root)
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
					// Replaces the array with whatever ReadObjects returns for key 2.
					LoadingScreens = (LoadingScreenTemplate[]) _input.ReadObjects(typeof(LoadingScreenTemplate));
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
			// id is always written, even when empty; the list is written whenever it is not null.
			_output.Write(1, id);
			if (LoadingScreens != null)
			{
				_output.Write(2, LoadingScreens);
			}
		}
	}
}
