/*
 * Defines seven alliance notification types that add one optional AllianceMemberDataTO field,
 * named player, to the shared Notification base and serialize it with the raksha protobuf-style
 * input and output classes. Each class repeats one two-level layout: an outer level holding the
 * subtype's polymorphic id, a nested polymorphic-content object holding only the player field, and
 * then whatever the base Notification writes. One private _rwself flag per instance tells ReadKey
 * and Write whether they are running at the outer level or inside that nested object. The seven
 * _PolymorphicId values, 11 through 17, are all distinct, so each subtype writes its own id.
 */
namespace com.torvinex.pangolin.notifications {
	using com.torvinex.alliances.model;
	using com.torvinex.common.notification.model;
	using com.torvinex.common.pangolin.notification;
	using raksha;
	using System.ComponentModel;
	
	/// <summary>
	/// The other six classes match this one member for member and differ only in _PolymorphicId, so
	/// a change to this layout must be made in all seven.
	/// </summary>
	public class AllianceMembershipAcceptedNotification : Notification {
		/// <summary>
		/// Written under RakshaConstants.ReservedFieldNumberPolymorphicId whenever Write runs at
		/// the outer level.
		/// </summary>
		public const int _PolymorphicId = 12;
		[DefaultValue(null)]
		public AllianceMemberDataTO player = null;
		/// <summary>
		/// False while handling the outer message and true only while this same instance reads or
		/// writes its own nested content; both methods set it just before the nested call and clear
		/// it just after.
		/// </summary>
		private bool _rwself = false;
		
		public AllianceMembershipAcceptedNotification()
		{
		}
		
		public AllianceMembershipAcceptedNotification(RakshaRoot root) : base (root)
		{
		}
		
		/// <summary>
		/// Dispatches on _rwself: nested keys go to the switch below, and outer keys are either the
		/// polymorphic content or base fields.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
				// Field 1 is the only field this subtype adds; a missing field leaves player at
				// its default of null.
				case 1:
					player = (AllianceMemberDataTO)_input.ReadObject(typeof(AllianceMemberDataTO));
					break;
				default:
					// Unknown keys inside the nested content are skipped rather than handed to the
					// base class.
					_input.Skip();
					break;
				}
			} else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
				// Reading this object as nested content sends each inner key back into ReadKey,
				// and the flag routes those keys to the switch above.
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			} else {
				// Every other outer key, including the polymorphic id key, goes to Notification
				// unchanged.
				base.ReadKey(_key, _input);
			}
		}
		
		/// <summary>
		/// Produces the outer layout in a fixed order: id, then nested content, then base fields.
		/// For example, an accepted notification with player set writes id 12, then content holding
		/// field 1, then the Notification fields.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!_rwself) {
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
				_rwself = true;
				// Passing this makes the output call Write again on the same instance; with
				// _rwself now true that inner call takes the else branch and emits only the player
				// field.
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
				// Cleared before base.Write so a later call on this instance starts again at the
				// outer level.
				_rwself = false;
				base.Write(_output);
			} else {
				// A null player adds no field, so the nested content is empty.
				if (player != null) {
					_output.Write((uint)1, player, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Same layout as AllianceMembershipAcceptedNotification, written with id 13.
	/// </summary>
	public class AllianceMembershipCancelledNotification : Notification {
		public const int _PolymorphicId = 13;
		[DefaultValue(null)]
		public AllianceMemberDataTO player = null;
		private bool _rwself = false;
		
		public AllianceMembershipCancelledNotification()
		{
		}
		
		public AllianceMembershipCancelledNotification(RakshaRoot root) : base (root)
		{
		}
		
		/// <summary>
		/// Routes keys exactly as in AllianceMembershipAcceptedNotification; only the id written by
		/// Write differs.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
				case 1:
					player = (AllianceMemberDataTO)_input.ReadObject(typeof(AllianceMemberDataTO));
					break;
				default:
					_input.Skip();
					break;
				}
			} else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			} else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!_rwself) {
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
				_rwself = true;
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
				_rwself = false;
				base.Write(_output);
			} else {
				if (player != null) {
					_output.Write((uint)1, player, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Same layout, written with id 14.
	/// </summary>
	public class AllianceMembershipRejectedNotification : Notification {
		public const int _PolymorphicId = 14;
		[DefaultValue(null)]
		public AllianceMemberDataTO player = null;
		private bool _rwself = false;
		
		public AllianceMembershipRejectedNotification()
		{
		}
		
		public AllianceMembershipRejectedNotification(RakshaRoot root) : base (root)
		{
		}
		
		/// <summary>
		/// Key routing identical to the classes above.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
				case 1:
					player = (AllianceMemberDataTO)_input.ReadObject(typeof(AllianceMemberDataTO));
					break;
				default:
					_input.Skip();
					break;
				}
			} else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			} else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!_rwself) {
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
				_rwself = true;
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
				_rwself = false;
				base.Write(_output);
			} else {
				if (player != null) {
					_output.Write((uint)1, player, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Same layout, written with id 15.
	/// </summary>
	public class AllianceMembershipRequestNotification : Notification {
		public const int _PolymorphicId = 15;
		[DefaultValue(null)]
		public AllianceMemberDataTO player = null;
		private bool _rwself = false;
		
		public AllianceMembershipRequestNotification()
		{
		}
		
		public AllianceMembershipRequestNotification(RakshaRoot root) : base (root)
		{
		}
		
		/// <summary>
		/// Key routing identical to the classes above.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
				case 1:
					player = (AllianceMemberDataTO)_input.ReadObject(typeof(AllianceMemberDataTO));
					break;
				default:
					_input.Skip();
					break;
				}
			} else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			} else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!_rwself) {
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
				_rwself = true;
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
				_rwself = false;
				base.Write(_output);
			} else {
				if (player != null) {
					_output.Write((uint)1, player, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Same layout, written with id 17.
	/// </summary>
	public class PlayerInfoUpdatedNotification : Notification {
		public const int _PolymorphicId = 17;
		[DefaultValue(null)]
		public AllianceMemberDataTO player = null;
		private bool _rwself = false;
		
		public PlayerInfoUpdatedNotification()
		{
		}
		
		public PlayerInfoUpdatedNotification(RakshaRoot root) : base (root)
		{
		}
		
		/// <summary>
		/// Key routing identical to the classes above.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
				case 1:
					player = (AllianceMemberDataTO)_input.ReadObject(typeof(AllianceMemberDataTO));
					break;
				default:
					_input.Skip();
					break;
				}
			} else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			} else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!_rwself) {
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
				_rwself = true;
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
				_rwself = false;
				base.Write(_output);
			} else {
				if (player != null) {
					_output.Write((uint)1, player, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Same layout, written with id 11.
	/// </summary>
	public class PlayerJoinedAllianceNotification : Notification {
		public const int _PolymorphicId = 11;
		[DefaultValue(null)]
		public AllianceMemberDataTO player = null;
		private bool _rwself = false;
		
		public PlayerJoinedAllianceNotification()
		{
		}
		
		public PlayerJoinedAllianceNotification(RakshaRoot root) : base (root)
		{
		}
		
		/// <summary>
		/// Key routing identical to the classes above.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
				case 1:
					player = (AllianceMemberDataTO)_input.ReadObject(typeof(AllianceMemberDataTO));
					break;
				default:
					_input.Skip();
					break;
				}
			} else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			} else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!_rwself) {
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
				_rwself = true;
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
				_rwself = false;
				base.Write(_output);
			} else {
				if (player != null) {
					_output.Write((uint)1, player, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Same layout, written with id 16.
	/// </summary>
	public class PlayerLeftAllianceNotification : Notification {
		public const int _PolymorphicId = 16;
		[DefaultValue(null)]
		public AllianceMemberDataTO player = null;
		private bool _rwself = false;
		
		public PlayerLeftAllianceNotification()
		{
		}
		
		public PlayerLeftAllianceNotification(RakshaRoot root) : base (root)
		{
		}
		
		/// <summary>
		/// Key routing identical to the classes above.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
				case 1:
					player = (AllianceMemberDataTO)_input.ReadObject(typeof(AllianceMemberDataTO));
					break;
				default:
					_input.Skip();
					break;
				}
			} else if (_key == RakshaConstants.ReservedFieldNumberPolymorphicContent) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			} else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			// As in each class, the outer branch must leave _rwself false again so a reused
			// instance serializes its header once more.
			if (!_rwself) {
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicId, _PolymorphicId);
				_rwself = true;
				_output.Write(RakshaConstants.ReservedFieldNumberPolymorphicContent, this, true);
				_rwself = false;
				base.Write(_output);
			} else {
				if (player != null) {
					// Field number 1 here must match case 1 in ReadKey above, or the player will
					// not round-trip.
					_output.Write((uint)1, player, true);
				}
			}
		}
	}
}
