using System.Collections.Generic;
using System.Linq;
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;

/// <summary>
/// A wallet of resources, such as what the player picks up in a race, apart from the player's own.
/// Each addition is told on its event bus as a ResourceAddedEvent.
/// </summary>
public class ResourcesCollection
{
	private readonly Dictionary<ResourceType, int> amounts = new Dictionary<ResourceType, int>();

	public ResourcesCollection(EventBus eventBus)
	{
		EventBus = eventBus;
	}

	public EventBus EventBus { get; private set; }

	/// <summary>What the wallet holds, a Resource for each type with a non-zero amount.</summary>
	public IEnumerable<Resource> All
	{
		get { return amounts.Where(a => a.Value != 0).Select(a => new Resource { type = a.Key, amount = a.Value }); }
	}

	public int Get(ResourceType type)
	{
		int amount;
		return amounts.TryGetValue(type, out amount) ? amount : 0;
	}

	public void Add(ResourceType type, int amount)
	{
		if (amount == 0)
		{
			return;
		}
		amounts[type] = Get(type) + amount;
		EventBus.Fire(new ResourceAddedEvent { type = type, delta = amount });
	}

	public void Add(Resource resource)
	{
		Add(resource.type, resource.amount);
	}

	/// <summary>
	/// The extra an end-of-race buff gives on what the wallet holds: its percentage of the soft
	/// currency, the premium currency and the experience, each rounded down; none where it is 0.
	/// </summary>
	public IEnumerable<Resource> ComputeBonusResources(PlayerBuffTemplate buff)
	{
		var bonuses = new[]
		{
			new Resource { type = ResourceType.SoftCurrency1, amount = Get(ResourceType.SoftCurrency1) * buff.EndOfRaceSoftCurrency1BonusPercent / 100 },
			new Resource { type = ResourceType.PremiumCurrency, amount = Get(ResourceType.PremiumCurrency) * buff.EndOfRacePremiumBonusPercent / 100 },
			new Resource { type = ResourceType.Xp, amount = Get(ResourceType.Xp) * buff.EndOfRaceXPBonusPercent / 100 },
		};
		return bonuses.Where(b => b.amount > 0);
	}
}
