/*
 * Describes one buff as a flat set of combat, scoring and lifetime modifiers, serialized under
 * keys 1 and 3 to 33. Write always emits id and emits each other field only when it differs from a
 * fixed value: zero for additive bonuses and counts, 1 for the modifiers, false for flags and
 * empty for strings. An omitted key leaves the field at its initializer on read, so each Write
 * condition must track the initializer of the same field. Key 2 is not read and goes to Skip.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
	public class BuffTemplate : RakshaItem
	{
		public BuffTemplate() : base() {}

		public BuffTemplate(RakshaRoot root) : base(root) {}

		public string id = string.Empty;
		
		[DefaultValue(0)]
		public int damage;

		[DefaultValue(0)]
		public int heal;

		[DefaultValue(0)]
		public int damageBonus;

		/// <summary>
		/// Fields named ...Modifier start at 1 rather than 0, and Write compares them to 1f. For
		/// example, 1.5 is written under key 6, while 1 is omitted and read back from this
		/// initializer.
		/// </summary>
		[DefaultValue(1f)]
		public float damageModifier = 1.0f;

		[DefaultValue(0f)]
		public float speedBonus;

		[DefaultValue(1f)]
		public float speedModifer = 1.0f;

		[DefaultValue(1f)]
		public float fireRateModifier = 1.0f;

		[DefaultValue(1f)]
		public float difficultyModifier = 1.0f;

		[DefaultValue(false)]
		public bool invulnerable;

		[DefaultValue(false)]
		public bool piercing;

		[DefaultValue(false)]
		public bool screenWipe;

		[DefaultValue(0)]
		public int stacks;

		[DefaultValue(BuffLifetimeType.Timed)]
		public BuffLifetimeType lifeTimeType;

		[DefaultValue(0f)]
		public float duration;

		/// <summary>
		/// This int's neutral value is 1. Write omits 1, so a value of 0 is written explicitly
		/// under key 17.
		/// </summary>
		[DefaultValue(1)]
		public int shotCountModifier = 1;

		[DefaultValue("")]
		public string effect = string.Empty;

		[DefaultValue(false)]
		public bool magnet;

		[DefaultValue(1f)]
		public float collisionScaleModifier = 1f;

		[DefaultValue(0f)]
		public float difficultyBonus;

		[DefaultValue(1f)]
		public float scoreModifier = 1f;

		[DefaultValue(false)]
		public bool zoom;

		[DefaultValue(MissionTagType.NA)]
		public MissionTagType missionTag = MissionTagType.NA;

		[DefaultValue(false)]
		public bool refreshDurationOnStack = false;

		[DefaultValue(1f)]
		public float cashModifier = 1f;

		[DefaultValue(false)]
		public bool critical;

		[DefaultValue("")]
		public string sfxEvent = string.Empty;

		[DefaultValue(1f)]
		public float xpModifier = 1f;

		[DefaultValue(0)]
		public int shields;

		[DefaultValue(0)]
		public int extraShots = 0;

		[DefaultValue(0f)]
		public float boostedExtraDuration = 0f;

		[DefaultValue(false)]
		public bool durationBoost = false;

		/// <summary>
		/// The cases follow key numbers 1 and 3 to 33. A new field needs both a new case here and a
		/// matching conditional Write under a fresh key.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 3: damage = _input.ReadInt(); break;
			case 4: heal = _input.ReadInt(); break;
			case 5: damageBonus = _input.ReadInt(); break;
			case 6: damageModifier = _input.ReadFloat(); break;
			case 7: speedBonus = _input.ReadFloat(); break;
			case 8: speedModifer = _input.ReadFloat(); break;
			case 9: fireRateModifier = _input.ReadFloat(); break;
			case 10: difficultyModifier = _input.ReadFloat(); break;
			case 11: invulnerable = _input.ReadBool(); break;
			case 12: piercing = _input.ReadBool(); break;
			case 13: screenWipe = _input.ReadBool(); break;
			case 14: stacks = _input.ReadInt(); break;
			// Enum fields travel as uint and are cast back with no range check, so an out-of-range
			// number becomes an unnamed BuffLifetimeType value.
			case 15: lifeTimeType = (BuffLifetimeType)_input.ReadUint(); break;
			case 16: duration = _input.ReadFloat(); break;
			case 17: shotCountModifier = _input.ReadInt(); break;
			case 18: effect = _input.ReadString(); break;
			case 19: magnet = _input.ReadBool(); break;
			case 20: collisionScaleModifier = _input.ReadFloat(); break;
			case 21: difficultyBonus = _input.ReadFloat(); break;
			case 22: scoreModifier = _input.ReadFloat(); break;
			case 23: zoom = _input.ReadBool(); break;
			case 24: missionTag = (MissionTagType)_input.ReadUint(); break;
			case 25: refreshDurationOnStack = _input.ReadBool(); break;
			case 26: cashModifier = _input.ReadFloat(); break;
			case 27: critical = _input.ReadBool(); break;
			case 28: sfxEvent = _input.ReadString(); break;
			case 29: xpModifier = _input.ReadFloat(); break;
			case 30: shields = _input.ReadInt(); break;
			case 31: extraShots = _input.ReadInt(); break;
			case 32: boostedExtraDuration = _input.ReadFloat(); break;
			case 33: durationBoost = _input.ReadBool(); break;
			default: _input.Skip(); break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			// id is the only field written unconditionally, even when it is empty.
			_output.Write(1, id);
			if (damage != 0) _output.Write(3, damage);
			if (heal != 0) _output.Write(4, heal);
			if (damageBonus != 0) _output.Write(5, damageBonus);
			if (damageModifier != 1f) _output.Write(6, damageModifier);
			// speedBonus and difficultyBonus are additive and compared to zero, unlike the
			// ...Modifier fields, which are compared to 1.
			if (speedBonus != 0) _output.Write(7, speedBonus);
			if (speedModifer != 1f) _output.Write(8, speedModifer);
			if (fireRateModifier != 1f) _output.Write(9, fireRateModifier);
			if (difficultyModifier != 1f) _output.Write(10, difficultyModifier);
			// Bool flags are written only when true; false is never written and reads back from
			// the false default.
			if (invulnerable) _output.Write(11, invulnerable);
			if (piercing) _output.Write(12, piercing);
			if (screenWipe) _output.Write(13, screenWipe);
			if (stacks != 0) _output.Write(14, stacks);
			// Enums are written as their uint value, and only when that value is non-zero.
			if (lifeTimeType != 0) _output.Write(15, (uint)lifeTimeType);
			if (duration != 0) _output.Write(16, duration);
			if (shotCountModifier != 1) _output.Write(17, shotCountModifier);
			// Strings are omitted when null or empty, so a null effect reads back as string.Empty.
			if (!string.IsNullOrEmpty(effect)) _output.Write(18, effect);
			if (magnet) _output.Write(19, magnet);
			if (collisionScaleModifier != 1f) _output.Write(20, collisionScaleModifier);
			if (difficultyBonus != 0f) _output.Write(21, difficultyBonus);
			if (scoreModifier != 1f) _output.Write(22, scoreModifier);
			if (zoom) _output.Write(23, zoom);
			if (missionTag != 0) _output.Write(24, (uint)missionTag);
			if (refreshDurationOnStack) _output.Write(25, refreshDurationOnStack);
			if (cashModifier != 1f) _output.Write(26, cashModifier);
			if (critical) _output.Write(27, critical);
			if (!string.IsNullOrEmpty(sfxEvent)) _output.Write(28, sfxEvent);
			if (xpModifier != 1f) _output.Write(29, xpModifier);
			if (shields != 0) _output.Write(30, shields);
			if (extraShots != 0) _output.Write(31, extraShots);
			if (boostedExtraDuration != 0) _output.Write(32, boostedExtraDuration);
			if (durationBoost) _output.Write(33, durationBoost);
		}
	}
}
