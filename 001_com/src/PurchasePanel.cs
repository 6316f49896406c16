/*
 * Shows the buy-or-locked panel for whichever vehicle or drone a selector has focused. Start draws
 * the current focus and subscribes Set to the matching selector's focus event; OnDestroy
 * unsubscribes. Set hides the panel for items already owned, probes the garage unlock to choose
 * between the purchase view and a list of unmet requirements, then fills the price, button and
 * reward texts. Buying a vehicle unlocks it for real and refires the focus event, which runs Set
 * again so the panel shows the new state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;

public class PurchasePanel : MonoBehaviour
{
	public enum PurchasePanelTypes
	{
		Vehicles = 0,
		Drones
	}

	/// <summary>
	/// Picks which selector Start and OnDestroy bind to.
	/// </summary>
	public PurchasePanelTypes PurchasePanelType;

	public GameObject PurchaseRoot;
	public GameObject OwnedRoot;

	public Text UnlockRequirementText;
	public ResourceSymbol CostSymbol;

	public ResourceSymbol ResourceSymbol;
	public ButtonSymbol ButtonSymbol;

	public VehicleSelector VehicleSelector;
	public DroneSelector DroneSelector;

	public Text CashMultiplier;
	public Text NewCarPoints;
	public Image NewCarSprite;

	public Pop Pop;

	protected void Start()
	{
		switch (PurchasePanelType)
		{
			case PurchasePanelTypes.Vehicles:
				Set(VehicleSelector.FocusedVehicle);
				VehicleSelector.OnVehicleFocused.AddListener(Set);
				break;
			case PurchasePanelTypes.Drones:
				Set(DroneSelector.Slot, DroneSelector.FocusedDrone);
				DroneSelector.OnDroneFocused.AddListener(Set);
				break;
		}
	}

	protected void OnDestroy()
	{
		switch (PurchasePanelType)
		{
			case PurchasePanelTypes.Vehicles:
				VehicleSelector.OnVehicleFocused.RemoveListener(Set);
				break;
			case PurchasePanelTypes.Drones:
				DroneSelector.OnDroneFocused.RemoveListener(Set);
				break;
		}
	}

	private void Set(VehicleTemplate focusedVehicle)
	{
		var ownedVehicle = GameConfigHandler.Instance.GetVehicleIfOwned(App.Instance.Profile.Garage, focusedVehicle);
		if (ownedVehicle != null)
		{
			gameObject.SetActive(false);
			return;
		}
		// Called with OpTypes.Fake and only its result read here; BuyVehicle makes the same call
		// with OpTypes.Real. Success and "can't afford" both show the purchase view, so a player
		// short of funds can still press buy and be offered the shop; any other result shows the
		// locked view.
		var unlockResult = App.Instance.Profile.Garage.UnlockVehicle(VehicleSelector.FocusedVehicle, OpTypes.Fake);
		if (unlockResult == PlayerGarage.UnlockVehicleResult.Success || unlockResult == PlayerGarage.UnlockVehicleResult.Error_CantAffordUnlock)
		{
			PurchaseRoot.SetActive(true);
			OwnedRoot.SetActive(false);
		}
		else
		{
			PurchaseRoot.SetActive(false);
			OwnedRoot.SetActive(true);
			List<object> unmetRequirements = App.Instance.Profile.Garage.CheckVehicleUnlockValidation(VehicleSelector.FocusedVehicle);
			UnlockRequirementText.text = string.Empty;
			// One line per unmet requirement, e.g. a vehicle and a level requirement give "Unlock
			// X first" and "Reach level 5" on two lines; an entry of any other type adds only its
			// separating line break.
			for (int i = 0; i < unmetRequirements.Count; i++)
			{
				if (i != 0)
				{
					UnlockRequirementText.text += "\n";
				}
				VehicleUnlockRequirementOtherVehicle vehicleUnlockRequirementOtherVehicle = unmetRequirements[i] as VehicleUnlockRequirementOtherVehicle;
				if (vehicleUnlockRequirementOtherVehicle != null)
				{
					UnlockRequirementText.text += string.Format(Lang.Tran("garage-unlockfirst", "Unlock {0} first"), string.Format("<color=#fa9c00>{0}</color>", Lang.Tran(vehicleUnlockRequirementOtherVehicle.vehicle.name, null)));
				}
				VehicleUnlockRequirementPlayerLevel vehicleUnlockRequirementPlayerLevel = unmetRequirements[i] as VehicleUnlockRequirementPlayerLevel;
				if (vehicleUnlockRequirementPlayerLevel != null)
				{
					UnlockRequirementText.text += string.Format(Lang.Tran("garage-reachlevel", "Reach level {0}"), string.Format("<color=#fa9c00>{0}</color>", vehicleUnlockRequirementPlayerLevel.level));
				}
				VehicleUnlockRequirementStat vehicleUnlockRequirementStat = unmetRequirements[i] as VehicleUnlockRequirementStat;
				if (vehicleUnlockRequirementStat != null)
				{
					UnlockRequirementText.text += string.Format("<color=#fa9c00>{0}</color> at <color=#fa9c00>{1}</color>", vehicleUnlockRequirementStat.stat.ToString(), vehicleUnlockRequirementStat.value);
				}
			}
			VehicleTemplate requiredVehicle = (VehicleSelector.FocusedVehicle.requireOtherVehicle == null ? null : VehicleSelector.FocusedVehicle.requireOtherVehicle.vehicle);
			// Cost shows only when a cost symbol is assigned, the vehicle has an unlock cost, it
			// requires another vehicle, and that vehicle is already owned; every other case hides
			// it.
			bool showCost = (!(CostSymbol != null) || focusedVehicle.unlockCost == null || requiredVehicle == null || GameConfigHandler.Instance.GetVehicleIfOwned(App.Instance.Profile.Garage, requiredVehicle) == null ? false : true);
			if (CostSymbol != null)
			{
				GameObjectUtils.SetActiveIfExists(CostSymbol.gameObject, showCost);
			}
			if (showCost)
			{
				CostSymbol.Set(focusedVehicle.unlockCost.type,  focusedVehicle.unlockCost.amount, 0, 0);
			}
		}
		// Reached for every vehicle not owned, so the panel is visible in both views.
		gameObject.SetActive(true);
		if (ResourceSymbol)
		{
			ResourceSymbol.Set(focusedVehicle.unlockCost.type,  focusedVehicle.unlockCost.amount, 0, 0);
		}
		ButtonSymbol.SetOnClick(BuyVehicle);
		// Reward texts: the cash multiplier is the vehicle's level, and the points and sprite come
		// from the flagship NPC vehicle of that same level.
		CashMultiplier.text = Lang.Tran("times-number", "Number", focusedVehicle.level.ToString(), "x[Number]");
		VehicleTemplate vehicleTemplate = ArrayUtils.Find<VehicleTemplate>(GameConfigHandler.Instance.Data.NpcVehicleDatabase, (VehicleTemplate s) => (s.level != focusedVehicle.level ? false : s.tierFlagship));
		NewCarPoints.text = Lang.Tran("number-points", "Number", StringUtils.AddCommasToNumber(vehicleTemplate.pointsValue), "[Number]pts"); 
		NewCarSprite.sprite = ResourceCache.Load<SpriteRenderer>(vehicleTemplate.prefab).sprite;
		if (Pop)
		{
			Pop.PopBegin(true);
		}
	}

	/// <summary>
	/// Hides when no drone is focused or it is owned; otherwise runs the same probe and requirement
	/// list as vehicles but with no cost symbol, and its button opens the shop instead of buying.
	/// </summary>
	private void Set(int slot, DroneTemplate focusedDrone)
	{
		if (focusedDrone == null)
		{
			gameObject.SetActive(false);
			return;
		}
		var ownedDrone = GameConfigHandler.Instance.GetDroneIfOwned(App.Instance.Profile.Garage, focusedDrone);
		if (ownedDrone != null)
		{
			gameObject.SetActive(false);
			return;
		}
		var unlockResult = App.Instance.Profile.Garage.UnlockDrone(DroneSelector.FocusedDrone, OpTypes.Fake);
		if (unlockResult == PlayerGarage.UnlockDroneResult.Success || unlockResult == PlayerGarage.UnlockDroneResult.Error_CantAffordUnlock)
		{
			PurchaseRoot.SetActive(true);
			OwnedRoot.SetActive(false);
		}
		else
		{
			PurchaseRoot.SetActive(false);
			OwnedRoot.SetActive(true);
			List<object> unmetRequirements = App.Instance.Profile.Garage.CheckDroneUnlockValidation(DroneSelector.FocusedDrone);
			UnlockRequirementText.text = string.Empty;
			for (int i = 0; i < unmetRequirements.Count; i++)
			{
				if (i != 0)
				{
					UnlockRequirementText.text += "\n";
				}
				// Drone requirements are read with the vehicle requirement types.
				VehicleUnlockRequirementOtherVehicle vehicleUnlockRequirementOtherVehicle = unmetRequirements[i] as VehicleUnlockRequirementOtherVehicle;
				if (vehicleUnlockRequirementOtherVehicle != null)
				{
					UnlockRequirementText.text += string.Format(Lang.Tran("garage-unlockfirst", "Unlock {0} first"), string.Format("<color=#fa9c00>{0}</color>", Lang.Tran(vehicleUnlockRequirementOtherVehicle.vehicle.name, null)));
				}
				VehicleUnlockRequirementPlayerLevel vehicleUnlockRequirementPlayerLevel = unmetRequirements[i] as VehicleUnlockRequirementPlayerLevel;
				if (vehicleUnlockRequirementPlayerLevel != null)
				{
					UnlockRequirementText.text += string.Format(Lang.Tran("garage-reachlevel", "Reach level {0}"), string.Format("<color=#fa9c00>{0}</color>", vehicleUnlockRequirementPlayerLevel.level));
				}
				VehicleUnlockRequirementStat vehicleUnlockRequirementStat = unmetRequirements[i] as VehicleUnlockRequirementStat;
				if (vehicleUnlockRequirementStat != null)
				{
					UnlockRequirementText.text += string.Format("<color=#fa9c00>{0}</color> at <color=#fa9c00>{1}</color>", vehicleUnlockRequirementStat.stat.ToString(), vehicleUnlockRequirementStat.value);
				}
			}
		}
		gameObject.SetActive(true);
		// The price shows only when the drone has an unlock cost.
		if (focusedDrone.unlock_cost != null && ResourceSymbol) 
		{
			ResourceSymbol.Set(focusedDrone.unlock_cost.type, focusedDrone.unlock_cost.amount, 0, 0);
		}
		ButtonSymbol.SetOnClick(() =>
		{
			// Passes a fixed panel tag where BuyVehicle passes the vehicle id.
			App.Instance.OpenShopMenu("garage_purchase_panel");
		});
		if (Pop)
		{
			Pop.PopBegin(true);
		}
	}
		
	private void BuyVehicle()
	{
		// Real unlock; on success the refired focus event below finds the vehicle owned and hides
		// the panel.
		var result = App.Instance.Profile.Garage.UnlockVehicle(VehicleSelector.FocusedVehicle, OpTypes.Real);

		if (result == PlayerGarage.UnlockVehicleResult.Error_CantAffordUnlock)
		{
			// Copied into a local so the shop action reports the vehicle that was clicked even if
			// focus moves before the dialog is answered.
			string itemIdForReporting = VehicleSelector.FocusedVehicle.id;
			
			Action openShopAction = () =>
			{
				App.Instance.OpenShopMenu(itemIdForReporting);
			};
			
			ConfirmDialog.AppendSequence(new ConfirmDialog.Parameters(
				Lang.Tran("shop-cantafford-message", "You can't afford this item."), 
				Lang.Tran("shop-cantafford-goshopbutton", "Go to shop"),
				openShopAction));
		}
		// Fired for every result so listeners, this panel included, redraw.
		VehicleSelector.OnVehicleFocused.Fire(VehicleSelector.FocusedVehicle);
	}

	[Obsolete("We just send you to the shop now")]
	private void BuyDrone()
	{
		// Unlocks for real, then refires focus so the panel redraws.
		App.Instance.Profile.Garage.UnlockDrone(DroneSelector.FocusedDrone, OpTypes.Real);
		DroneSelector.OnDroneFocused.Fire(DroneSelector.Slot, DroneSelector.FocusedDrone);
	}
}
