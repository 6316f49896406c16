/*
 * Shows one reward on a prefab that holds a serialized display component for each reward kind. Set
 * routes a Reward by its runtime type to an overload that hides all six components and then
 * activates and fills the matching one. CloneInner instead instantiates a copy of the matching
 * component under this transform, fills the copy and returns its GameObject. The static SetOn
 * helpers do the filling, and each does nothing when its target component is missing.
 */
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using UI.Subscription;
using UnityEngine;
using UI.Common;
using RootUIState = com.torvinex.pangolin.config.UIStates;

public class RewardProxy : MonoBehaviour
{
	[SerializeField]
	private ResourceSymbol RewardResourceSymbol;
	[SerializeField]
	private ResourceBoostSymbol RewardBoostItem;
	[SerializeField]
	private PermanentBoost PermanentBoostItem;
	[SerializeField]
	private DroneItem RewardDrone;
	[SerializeField]
	private SprayCanItem sprayCanItem;
	[SerializeField]
	private SubscriptionInfo subscriptionInfo;

	/// <summary>
	/// The type checks run in this order. A null item or an unhandled Reward subtype matches none
	/// of them, and the display currently shown is left as it is.
	/// </summary>
	public void Set(Reward item)
	{
		if(item is PlayerBuffReward)
		{
			Set(((PlayerBuffReward) item).PlayerBuff);
		}
		else if(item is CurrencyReward)
		{
			Set((CurrencyReward) item);
		}
		else if(item is DroneReward)
		{
			Set(((DroneReward) item).Drone);
		}
		else if(item is SkinReward)
		{
			Set(((SkinReward) item).Skin);
		}
		else if (item is SubscriptionReward) 
		{
			Set((SubscriptionReward) item);
		}
	}

	/// <summary>
	/// Returns null for an unhandled type or when the clone lacks the expected component; the
	/// serialized originals are not touched.
	/// </summary>
	public GameObject CloneInner(Reward item)
	{
		GameObject res = null;
		if(item is PlayerBuffReward)
		{
			PlayerBuffTemplate bonus = ((PlayerBuffReward) item).PlayerBuff;
			// Same split as Set(PlayerBuffTemplate): a positive PermanentCashBonusPercent uses the
			// permanent boost display, and zero or less uses the resource boost symbol.
			if(bonus.PermanentCashBonusPercent > 0)
			{
				PermanentBoost newPopup = CloneReward<PermanentBoost>(PermanentBoostItem);
				if(newPopup)
				{
					SetOn(newPopup, bonus);
					res = newPopup.gameObject;
				}
			}
			else
			{
				ResourceBoostSymbol newPopup = CloneReward<ResourceBoostSymbol>(RewardBoostItem);
				if(newPopup)
				{
					SetOn(newPopup, bonus);
					res = newPopup.gameObject;
				}
			}
		}
		else if(item is CurrencyReward)
		{
			ResourceSymbol newPopup = CloneReward<ResourceSymbol>(RewardResourceSymbol);
			if(newPopup)
			{
				SetOn(newPopup, (CurrencyReward) item);
				res = newPopup.gameObject;
			}
		}
		else if(item is DroneReward)
		{
			DroneItem newPopup = CloneReward<DroneItem>(RewardDrone);
			if(newPopup)
			{
				SetOn(newPopup, ((DroneReward) item).Drone);
				res = newPopup.gameObject;
			}
		}
		else if(item is SkinReward)
		{
			var newPopup = CloneReward<SprayCanItem>(sprayCanItem);
			if(newPopup)
			{
				SetOn(newPopup, ((SkinReward) item).Skin);
				res = newPopup.gameObject;
			}
		}
		else if (item is SubscriptionReward) 
		{
			var newPopup = CloneReward<SubscriptionInfo>(subscriptionInfo);
			if(newPopup)
			{
				SetOn(newPopup, (SubscriptionReward) item);
				res = newPopup.gameObject;
			}
		}
		return res;
	}

	private T CloneReward<T>(T prefab) where T : Component
	{
		// The clone is parented to this transform with worldPositionStays true, so it keeps the
		// prefab's world position rather than its local offset.
		return Instantiate(prefab.gameObject, transform, true).GetComponent<T>();
	}

	/// <summary>
	/// Every Set overload calls this first, so only one reward display is visible at a time.
	/// </summary>
	private void DisableAllRewards()
	{
		GameObjectUtils.SetActiveIfExists(RewardResourceSymbol, false);
		GameObjectUtils.SetActiveIfExists(RewardBoostItem, false);
		GameObjectUtils.SetActiveIfExists(RewardDrone, false);
		GameObjectUtils.SetActiveIfExists(sprayCanItem, false);
		GameObjectUtils.SetActiveIfExists(PermanentBoostItem, false);
		GameObjectUtils.SetActiveIfExists(subscriptionInfo, false);
	}

	private void Set(CurrencyReward reward)
	{
		DisableAllRewards();
		SetOn(RewardResourceSymbol, reward);
	}

	/// <summary>
	/// Unlike the CurrencyReward path, these public overloads show the amount as given, with no
	/// level-based change.
	/// </summary>
	public void Set(Resource currency)
	{
		DisableAllRewards();
		SetOn(RewardResourceSymbol, currency);
	}

	private void Set(PlayerBuffTemplate playerBuff)
	{
		DisableAllRewards();
		if(playerBuff.PermanentCashBonusPercent > 0)
		{
			SetOn(PermanentBoostItem, playerBuff);
		}
		else
		{
			SetOn(RewardBoostItem, playerBuff);
		}
	}

	private void Set(DroneTemplate drone)
	{
		DisableAllRewards();
		SetOn(RewardDrone, drone);
	}

	private void Set(SkinConfig skin)
	{
		DisableAllRewards();
		SetOn(sprayCanItem, skin);
	}

	public void Set(ResourceType type, int amount)
	{
		DisableAllRewards();
		SetOn(RewardResourceSymbol, type, amount);
	}

	private void Set(SubscriptionReward subscriptionReward)
	{
		DisableAllRewards();
		SetOn(subscriptionInfo, subscriptionReward);
	}

	private static void SetOn(ResourceSymbol rewardResourceSymbol, CurrencyReward reward)
	{
		ResourceType type = ResourceType.NA;
		int amount = 0;
		// A missing currency or a raw amount of 0 becomes NA with 0, which the final SetOn
		// ignores, so the symbol stays hidden. Otherwise the shown amount comes from RewardUtil at
		// the current level.
		if(reward != null && reward.Currency != null && reward.Currency.amount != 0)
		{
			type = reward.Currency.type;
			amount = RewardUtil.GetModifiedRewardAmountAtCurrentLevel(reward);
		}
		SetOn(rewardResourceSymbol, type, amount);
	}

	private static void SetOn(PermanentBoost permanentBoost, PlayerBuffTemplate playerBuff)
	{
		if(playerBuff != null && permanentBoost)
		{
			GameObjectUtils.SetActiveIfExists(permanentBoost, true);
			permanentBoost.Setup(playerBuff);
		}
	}

	private static void SetOn(ResourceBoostSymbol resourceBoostSymbol, PlayerBuffTemplate playerBuff)
	{
		if(playerBuff != null && resourceBoostSymbol)
		{
			GameObjectUtils.SetActiveIfExists(resourceBoostSymbol, true);
			resourceBoostSymbol.Set(playerBuff);
		}
	}

	private static void SetOn(SprayCanItem canItem, SkinConfig skin)
	{
		if(canItem != null)
		{
			GameObjectUtils.SetActiveIfExists(canItem, true);
			canItem.Setup(skin);
			canItem.SetState(SprayCanItem.State.Available);
		}
	}

	private static void SetOn(DroneItem rewardDrone, DroneTemplate drone)
	{
		if(rewardDrone != null)
		{
			// Shows one star above what the garage reports, so a drone at 2 stars is displayed
			// with 3.
			int starLevel = App.Instance.Profile.Garage.GetStarLevel(drone) + 1;
			GameObjectUtils.SetActiveIfExists(rewardDrone, true);
			rewardDrone.Setup(drone, starLevel, 1);
		}
	}

	private static void SetOn(ResourceSymbol rewardResourceSymbol, Resource currency)
	{
		ResourceType type = ResourceType.NA;
		int amount = 0;
		if(currency != null)
		{
			type = currency.type;
			amount = currency.amount;
		}
		SetOn(rewardResourceSymbol, type, amount);
	}

	private static void SetOn(ResourceSymbol rewardResourceSymbol, ResourceType type, int amount)
	{
		// Only a zero amount is skipped; negative amounts are still shown.
		if(amount != 0 && rewardResourceSymbol)
		{
			GameObjectUtils.SetActiveIfExists(rewardResourceSymbol, true);
			rewardResourceSymbol.Set(type, amount, 0, 0);
		}
	}

	private static void SetOn(SubscriptionInfo info, SubscriptionReward subscriptionReward)
	{

		if(info)
		{
			GameObjectUtils.SetActiveIfExists(info, true);
			info.Setup(subscriptionReward);
		}

	}
}
