/*
 * Pairs an id with a prefab string and carries both through a numbered-key stream, with key 1 for
 * id and key 2 for prefab.
 */
namespace com.torvinex.pangolin.config
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using JsonFx.Json;
	using raksha;

	public class LoadingScreenTemplate : RakshaItem
	{
		public string id = String.Empty;
		[DefaultValue("")]
		public string prefab = String.Empty;

		public LoadingScreenTemplate()
		{
		}

		public LoadingScreenTemplate(RakshaRoot root) : base(root)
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
					prefab = _input.ReadString();
					break;
				}

				default:
				{
					// Unknown keys are skipped, so the reader moves past them.
					_input.Skip();
					break;
				}
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// id is written even when empty; prefab only when it has text.
			_output.Write(1, id);
			if (!String.IsNullOrEmpty(prefab))
			{
				_output.Write(2, prefab);
			}
		}
	}
}
