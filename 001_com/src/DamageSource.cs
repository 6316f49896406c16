using System.Collections.Generic;
using com.torvinex.pangolin.config;

/// <summary>What dealt damage: its kind ("collision", "projectile", "pickup", "buff") and the id of its definition.</summary>
public class DamageSource
{
	public string type;
	public string id;
}

public static class DamageSources
{
	public static DamageSource GetBuff(BuffTemplate buff)
	{
		return new DamageSource { type = "buff", id = buff == null ? null : buff.id };
	}

	/// <summary>The first active buff that deals damage.</summary>
	public static DamageSource GetBuff(List<BuffModel> buffs)
	{
		var damaging = buffs.Find(b => b.Template.damage > 0);
		return GetBuff(damaging == null ? null : damaging.Template);
	}
}
