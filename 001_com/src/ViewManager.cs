/*
 * Keeps the views of a race session's models in step with that session. Init builds parent
 * containers and a pool, fills the pool from game config and the player's profile, then subscribes
 * to the session's created and destroyed events. Each created event builds a view through that
 * view type's MakeView and stores it in a per-kind list. Each destroyed event finds the view by
 * its Model and then releases or destroys it, and dead vehicles and obstacles explode first. Tick
 * forwards the frame delta to every stored view. Cleanup, which OnDestroy also runs once Init has
 * run, removes the subscriptions again.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.unityui;
using com.torvinex.utils;
using UnityEngine;

public class ViewManager : MonoBehaviour, ITickable
{
	/// <summary>
	/// Each list holds the live views of one model kind. A Created handler adds entries and the
	/// matching Destroyed handler removes them.
	/// </summary>
	List<VehicleView> Vehicles = new List<VehicleView>();

	List<DroneView> Drones = new List<DroneView>();

	List<RoadChunkView> RoadChunks = new List<RoadChunkView>();

	List<BulletView> Bullets = new List<BulletView>();

	List<PickupView> Pickups = new List<PickupView>();

	List<ObstacleView> Obstacles = new List<ObstacleView>();

	List<ForeshadowView> Foreshadows = new List<ForeshadowView>();

	/// <summary>
	/// Init sets this, and OnDestroy treats a non-null value as proof that listeners were added and
	/// must now be removed.
	/// </summary>
	private GameSessionModel GameSessionModel;

	private GameObjectPool Pool;

	private GameObject RoadParent;

	private GameObject VehicleParent;

	private GameObject DroneParent;

	private GameObject BulletParent;

	private GameObject PickupParent;

	private GameObject ObstacleParent;

	/// <summary>
	/// Listeners are attached last, after prewarming. Events the session raised before Init are not
	/// replayed, so models created earlier get no view. Calling Init again would build a second set
	/// of parents and a second pool.
	/// </summary>
	public void Init(GameSessionModel gameSessionModel)
	{
		GameSessionModel = gameSessionModel;
		// Passing false to SetParent keeps each parent's local transform, so it sits at this
		// object's origin. The pool hangs under this object too, so it goes with the race.
		RoadParent = new GameObject("Roads");
		RoadParent.transform.SetParent(base.transform, false);
		VehicleParent = new GameObject("Vehicles");
		VehicleParent.transform.SetParent(base.transform, false);
		DroneParent = new GameObject("Drones");
		DroneParent.transform.SetParent(base.transform, false);
		BulletParent = new GameObject("Bullets");
		BulletParent.transform.SetParent(base.transform, false);
		PickupParent = new GameObject("Pickups");
		PickupParent.transform.SetParent(base.transform, false);
		ObstacleParent = new GameObject("Obstacles");
		ObstacleParent.transform.SetParent(base.transform, false);
		Pool = new GameObject("Pool", typeof(GameObjectPool)).GetComponent<GameObjectPool>();
		Pool.transform.SetParent(base.transform, false);
		Pool.transform.localPosition = new Vector3(-5000f, 0f, 0f);
		// The pool class's debug setting is off only while the prewarm calls run. Afterwards it is
		// set on, whatever it was before.
		GameObjectPool.SetIsDebug(false);
		// The dynamic prewarm depends on the current profile and config. The three prewarmers
		// after it come from fixed resource paths, and any that is missing is skipped.
		PrewarmDynamicPool();
		PrewarmPool("PoolPrewarmers/EffectsPrewarm", Pool);
		PrewarmPool("PoolPrewarmers/ProjectilesPrewarm", Pool);
		PrewarmPool("PoolPrewarmers/HudOverlayPrewarm", Pool);
		GameObjectPool.SetIsDebug(true);
		GameSessionModel.OnRoadChunkCreated.AddListener(OnRoadChunkCreated);
		GameSessionModel.OnRoadChunkDestroyed.AddListener(OnRoadChunkDestroyed);
		// Road overlays share the road chunk handlers. Overlay views therefore also live in
		// RoadChunks and are found by Model on destroy, just like chunks.
		GameSessionModel.OnRoadOverlayCreated.AddListener(OnRoadChunkCreated);
		GameSessionModel.OnRoadOverlayDestroyed.AddListener(OnRoadChunkDestroyed);
		GameSessionModel.OnVehicleCreated.AddListener(OnVehicleCreated);
		GameSessionModel.OnVehicleDestroyed.AddListener(OnVehicleDestroyed);
		GameSessionModel.OnDroneCreated.AddListener(OnDroneCreated);
		GameSessionModel.OnDroneDestroyed.AddListener(OnDroneDestroyed);
		GameSessionModel.OnProjectileCreated.AddListener(OnProjectileCreated);
		GameSessionModel.OnProjectileDestroyed.AddListener(OnProjectileDestroyed);
		GameSessionModel.OnPickupCreated.AddListener(OnPickupCreated);
		GameSessionModel.OnPickupDestroyed.AddListener(OnPickupDestroyed);
		GameSessionModel.OnObstacleCreated.AddListener(OnObstacleCreated);
		GameSessionModel.OnObstacleDestroyed.AddListener(OnObstacleDestroyed);
	}

	/// <summary>
	/// The null check skips Cleanup when Init never ran, because Cleanup reads the session model
	/// without checking it.
	/// </summary>
	private void OnDestroy()
	{
		if (GameSessionModel != null)
		{
			Cleanup();
		}
	}

	/// <summary>
	/// Loads assets through ResourceCache and creates pooled instances via PrePool with a fixed
	/// count per kind. Player, boss and transformation vehicles get 1, rivals, pickups, weapons and
	/// road pieces get 5, obstacles get 10 and NPC vehicles get 15. Assets such as textures and
	/// effects are only loaded, and the returned object is discarded.
	/// </summary>
	private void PrewarmDynamicPool()
	{
		PlayerProfile profile = App.Instance.Profile;
		// A null league room skips all zone prewarming, special zones included, and also skips the
		// league boss further down.
		LeagueRoomTemplate leagueRoom = GameConfigHandler.Instance.GetLeagueRoom(profile.LeagueTier);
		if (leagueRoom != null)
		{
			foreach (ZoneTemplate zone in leagueRoom.Zones)
			{
				PrewarmZone(zone);
			}
			// Special zones come from the whole zone database, whatever the league. A special zone
			// that the league room also lists goes through PrewarmZone twice.
			foreach (ZoneTemplate specialZone in GameConfigHandler.Instance.Data.ZoneDatabase)
			{
				if (specialZone.specialZone)
				{
					PrewarmZone(specialZone);
				}
			}
		}
		// vehicleTemplate stays null when there is no current vehicle or no matching template. The
		// NPC filter below then keeps only levels up to 1.5.
		VehicleProfileTO currentVehicle = App.Instance.Profile.Garage.CurrentVehicle;
		VehicleTemplate vehicleTemplate = null;
		if (currentVehicle != null)
		{
			vehicleTemplate = GameConfigHandler.Instance.GetVehicleById(currentVehicle.Template);
			if (vehicleTemplate != null)
			{
				if (!string.IsNullOrEmpty(vehicleTemplate.specular))
				{
					ResourceCache.Load<Texture2D>(vehicleTemplate.specular);
				}
				if (!string.IsNullOrEmpty(vehicleTemplate.explosionPrefab))
				{
					ResourceCache.Load<GameObject>(vehicleTemplate.explosionPrefab);
				}
				VehicleView vehicleView = ResourceCache.Load<VehicleView>(vehicleTemplate.prefab);
				if (vehicleView != null)
				{
					Pool.PrePool(vehicleView.gameObject, 1);
				}
				ArmorView armorView = ResourceCache.Load<ArmorView>(vehicleTemplate.armorPrefab);
				if (armorView != null)
				{
					Pool.PrePool(armorView.gameObject, 1);
				}
			}
		}
		foreach (VehicleTemplate npcVehicle in GameConfigHandler.Instance.Data.NpcVehicleDatabase)
		{
			// Keeps NPCs of level 1.5 or lower, or NPCs from half a level below to 3.5 above the
			// player's level. For player level 5, levels 1, 4.5 and 8.5 are kept, while 4 and 9
			// are skipped. The upper check never rejects anything when there is no player
			// template.
			if (npcVehicle.level <= 1.5f || (vehicleTemplate != null && npcVehicle.level >= vehicleTemplate.level - 0.5f))
			{
				if (vehicleTemplate == null || !(npcVehicle.level > vehicleTemplate.level + 3.5f))
				{
					ResourceCache.Load<GameObject>(npcVehicle.explosionPrefab);
					VehicleView npcView = ResourceCache.Load<VehicleView>(npcVehicle.prefab);
					if (npcView != null)
					{
						Pool.PrePool(npcView.gameObject, 15);
					}
				}
			}
		}
		// Every boss in the database is pooled, whatever the league. The league's own boss below
		// is pooled again whenever the room names one.
		foreach (VehicleTemplate bossVehicle in GameConfigHandler.Instance.Data.BossVehicleDatabase)
		{
			VehicleView bossView = ResourceCache.Load<VehicleView>(bossVehicle.prefab);
			if (bossView != null)
			{
				Pool.PrePool(bossView.gameObject, 1);
			}
		}
		if (leagueRoom != null && leagueRoom.BossVehicle != null)
		{
			VehicleView leagueBossView = ResourceCache.Load<VehicleView>(leagueRoom.BossVehicle.prefab);
			if (leagueBossView != null)
			{
				Pool.PrePool(leagueBossView.gameObject, 1);
			}
		}
		foreach (VehicleTemplate currentTransVehicle in GameConfigHandler.Instance.Data.TransformationVehicleDatabase)
		{
			// Only transformation vehicles for which the garage holds an entry are pooled.
			if (profile.Garage.GetVehicleTO(currentTransVehicle) != null)
			{
				VehicleView transformationView = ResourceCache.Load<VehicleView>(currentTransVehicle.prefab);
				if (transformationView != null)
				{
					Pool.PrePool(transformationView.gameObject, 1);
				}
			}
		}
		foreach (VehicleTemplate rivalVehicle in GameConfigHandler.Instance.Data.RivalVehicleDatabase)
		{
			VehicleView rivalView = ResourceCache.Load<VehicleView>(rivalVehicle.prefab);
			if (rivalView != null)
			{
				Pool.PrePool(rivalView.gameObject, 5);
			}
		}
		foreach (PickupTemplate pickup in GameConfigHandler.Instance.Data.PickupDatabase)
		{
			GameObject prefab = ResourceCache.Load<GameObject>(pickup.prefab);
			if (prefab != null)
			{
				Pool.PrePool(prefab, 5);
			}
			// The boosted variant is pooled next to the normal prefab, 5 of each.
			prefab = ResourceCache.Load<GameObject>(pickup.boostedPrefab);
			if (prefab != null)
			{
				Pool.PrePool(prefab, 5);
			}
		}
		foreach (BuffTemplate buff in GameConfigHandler.Instance.Data.BuffDatabase)
		{
			if (!string.IsNullOrEmpty(buff.effect))
			{
				ResourceCache.Load<GameObject>(buff.effect);
			}
		}
		foreach (DroneTemplate drone in GameConfigHandler.Instance.Data.DroneDatabase)
		{
			if (!string.IsNullOrEmpty(drone.prefab))
			{
				ResourceCache.Load<GameObject>(drone.prefab);
			}
			if (!string.IsNullOrEmpty(drone.explosionPrefab))
			{
				ResourceCache.Load<GameObject>(drone.explosionPrefab);
			}
			// The specular texture of every colour variant is loaded, not just the one in use.
			foreach (ColorTemplate color in drone.colors)
			{
				if (!string.IsNullOrEmpty(color.Specular))
				{
					ResourceCache.Load<Texture2D>(color.Specular);
				}
			}
		}
		foreach (WeaponTemplate weapon in GameConfigHandler.Instance.Data.WeaponDatabase)
		{
			GameObject weaponPrefab = ResourceCache.Load<GameObject>(weapon.prefab);
			if (weaponPrefab != null)
			{
				Pool.PrePool(weaponPrefab, 5);
			}
			if (weapon != null && weapon.projectile != null)
			{
				// Projectile prefabs are loaded here but not pooled.
				ResourceCache.Load<GameObject>(weapon.projectile.prefab);
			}
		}
		foreach (ObstacleTemplate obstacle in GameConfigHandler.Instance.Data.ObstacleDatabase)
		{
			if (!string.IsNullOrEmpty(obstacle.prefab))
			{
				GameObject obstaclePrefab = ResourceCache.Load<GameObject>(obstacle.prefab);
				if (obstaclePrefab != null)
				{
					Pool.PrePool(obstaclePrefab, 10);
				}
			}
			// The foreshadow prefab is pooled independently of the obstacle prefab, so an obstacle
			// may have either prefab, both or neither.
			if (!string.IsNullOrEmpty(obstacle.foreshadowPrefab))
			{
				GameObject foreshadowPrefab = ResourceCache.Load<GameObject>(obstacle.foreshadowPrefab);
				if (foreshadowPrefab != null)
				{
					Pool.PrePool(foreshadowPrefab, 10);
				}
			}
		}
		LoadCacheMisses();
	}

	/// <summary>
	/// Loads the health bar, boss health bar and score prefabs named by VehicleView constants, plus
	/// the impact prefab. The results are discarded.
	/// </summary>
	private static void LoadCacheMisses()
	{
		ResourceCache.Load<SAUIWorldTracker>(VehicleView.HealthBarBossPrefab);
		ResourceCache.Load<SAUIWorldTracker>(VehicleView.HealthBarPrefab);
		ResourceCache.Load<WorldTrackingUI>(VehicleView.ScorePrefab);
		ResourceCache.Load<GameObject>("Sprites/Impacts/Impact");
	}

	/// <summary>
	/// The start, end and transition chunks are optional for each zone and skipped when null.
	/// PrePool runs once per listed chunk and overlay, so a prefab shared by several entries is
	/// requested again each time.
	/// </summary>
	private void PrewarmZone(ZoneTemplate zone)
	{
		if (zone.startChunk != null)
		{
			GameObject startPrefab = ResourceCache.Load<GameObject>(zone.startChunk.prefab);
			if (startPrefab != null)
			{
				Pool.PrePool(startPrefab, 5);
			}
		}
		if (zone.endChunk != null)
		{
			GameObject endPrefab = ResourceCache.Load<GameObject>(zone.endChunk.prefab);
			if (endPrefab != null)
			{
				Pool.PrePool(endPrefab, 5);
			}
		}
		if (zone.transitionChunk != null)
		{
			GameObject transitionPrefab = ResourceCache.Load<GameObject>(zone.transitionChunk.prefab);
			if (transitionPrefab != null)
			{
				Pool.PrePool(transitionPrefab, 5);
			}
		}
		foreach (RoadChunkTemplate chunk in zone.chunks)
		{
			GameObject chunkPrefab = ResourceCache.Load<GameObject>(chunk.prefab);
			if (chunkPrefab != null)
			{
				Pool.PrePool(chunkPrefab, 5);
			}
		}
		foreach (RoadChunkTemplate overlay in zone.overlays)
		{
			GameObject overlayPrefab = ResourceCache.Load<GameObject>(overlay.prefab);
			if (overlayPrefab != null)
			{
				Pool.PrePool(overlayPrefab, 5);
			}
		}
	}

	/// <summary>
	/// A missing asset at the path is skipped without error. Otherwise the asset's own Prewarm
	/// fills the given pool.
	/// </summary>
	private void PrewarmPool(string path, GameObjectPool pool)
	{
		PoolPrewarmer poolPrewarmer = ResourceCache.Load<PoolPrewarmer>(path);
		if (poolPrewarmer != null)
		{
			poolPrewarmer.Prewarm(pool);
		}
	}

	/// <summary>
	/// Removes exactly the listeners Init added, including the two overlay events routed to the
	/// road chunk handlers. Views already created stay in their lists.
	/// </summary>
	public void Cleanup()
	{
		GameSessionModel.OnRoadChunkCreated.RemoveListener(OnRoadChunkCreated);
		GameSessionModel.OnRoadChunkDestroyed.RemoveListener(OnRoadChunkDestroyed);
		GameSessionModel.OnRoadOverlayCreated.RemoveListener(OnRoadChunkCreated);
		GameSessionModel.OnRoadOverlayDestroyed.RemoveListener(OnRoadChunkDestroyed);
		GameSessionModel.OnVehicleCreated.RemoveListener(OnVehicleCreated);
		GameSessionModel.OnVehicleDestroyed.RemoveListener(OnVehicleDestroyed);
		GameSessionModel.OnDroneCreated.RemoveListener(OnDroneCreated);
		GameSessionModel.OnDroneDestroyed.RemoveListener(OnDroneDestroyed);
		GameSessionModel.OnProjectileCreated.RemoveListener(OnProjectileCreated);
		GameSessionModel.OnProjectileDestroyed.RemoveListener(OnProjectileDestroyed);
		GameSessionModel.OnPickupCreated.RemoveListener(OnPickupCreated);
		GameSessionModel.OnPickupDestroyed.RemoveListener(OnPickupDestroyed);
		GameSessionModel.OnObstacleCreated.RemoveListener(OnObstacleCreated);
		GameSessionModel.OnObstacleDestroyed.RemoveListener(OnObstacleDestroyed);
	}

	/// <summary>
	/// Forwards the same delta to every tracked view, kind by kind. The order is roads, vehicles,
	/// drones, bullets, pickups, obstacles, then foreshadows.
	/// </summary>
	public void Tick(float deltaTime)
	{
		// Entries that compare equal to null are skipped, not removed, so they stay in the list.
		for (int i = 0; i < RoadChunks.Count; i++)
		{
			if (RoadChunks[i] != null)
			{
				RoadChunks[i].Tick(deltaTime);
			}
		}
		for (int j = 0; j < Vehicles.Count; j++)
		{
			if (Vehicles[j] != null)
			{
				Vehicles[j].Tick(deltaTime);
			}
		}
		for (int k = 0; k < Drones.Count; k++)
		{
			if (Drones[k] != null)
			{
				Drones[k].Tick(deltaTime);
			}
		}
		for (int l = 0; l < Bullets.Count; l++)
		{
			if (Bullets[l] != null)
			{
				Bullets[l].Tick(deltaTime);
			}
		}
		for (int m = 0; m < Pickups.Count; m++)
		{
			if (Pickups[m] != null)
			{
				Pickups[m].Tick(deltaTime);
			}
		}
		for (int n = 0; n < Obstacles.Count; n++)
		{
			if (Obstacles[n] != null)
			{
				Obstacles[n].Tick(deltaTime);
			}
		}
		for (int o = 0; o < Foreshadows.Count; o++)
		{
			if (Foreshadows[o] != null)
			{
				Foreshadows[o].Tick(deltaTime);
			}
		}
	}

	private T MakeView<T>(string name, GameObject parent)
	{
		GameObject obj = new GameObject(name, typeof(T));
		obj.transform.SetParent(parent.transform, false);
		return obj.GetComponent<T>();
	}

	/// <summary>
	/// The two factors of 100 cancel, so a positive wantedWorldSize yields wantedWorldSize /
	/// boundsHeight. For example, 2 and 0.5 give scaledHeight 50, ratio 0.04 and result 4. A wanted
	/// size of zero or less returns 100.
	/// </summary>
	public static float CalculateWorldScale(float wantedWorldSize, float boundsHeight)
	{
		float result = 100f;
		if (wantedWorldSize > 0f)
		{
			float scaledHeight = boundsHeight * 100f;
			float ratio = wantedWorldSize / scaledHeight;
			result = 100f * ratio;
		}
		return result;
	}

	private void OnRoadChunkCreated(RoadChunkModel roadChunk)
	{
		// MakeView may return null. Such a chunk is not tracked, so its destroy event later finds
		// nothing.
		RoadChunkView roadChunkView = RoadChunkView.MakeView(roadChunk, RoadParent, Pool);
		if (roadChunkView != null)
		{
			RoadChunks.Add(roadChunkView);
		}
	}

	private void OnRoadChunkDestroyed(RoadChunkModel roadChunk)
	{
		// Matching is by model reference. The first match goes back to the pool and is then
		// dropped from the list.
		RoadChunkView roadChunkView = RoadChunks.Find((RoadChunkView r) => r.Model == roadChunk);
		if (roadChunkView != null)
		{
			GameObjectPool.Release(roadChunkView);
			RoadChunks.Remove(roadChunkView);
		}
	}

	private void OnVehicleCreated(VehicleModel vehicle)
	{
		VehicleView item = VehicleView.MakeView(vehicle, VehicleParent, Pool);
		Vehicles.Add(item);
	}

	private void OnVehicleDestroyed(VehicleModel vehicle)
	{
		VehicleView vehicleView = FindVehicleView(vehicle);
		if (vehicleView != null)
		{
			DestroyVehicleView(vehicleView);
		}
	}

	/// <summary>
	/// A linear search that returns the first view whose Model is this vehicle, or null when none
	/// matches.
	/// </summary>
	private VehicleView FindVehicleView(VehicleModel vehicle)
	{
		VehicleView result = null;
		foreach (VehicleView vehicleView in Vehicles)
		{
			if (vehicleView.Model == vehicle)
			{
				result = vehicleView;
				break;
			}
		}
		return result;
	}

	private void DestroyVehicleView(VehicleView vehicleView)
	{
		// Dead vehicles explode before their view goes back to the pool. Vehicles removed while
		// still alive are released without calling Explode.
		if (!vehicleView.Model.Health.IsAlive)
		{
			vehicleView.Explode();
		}
		GameObjectPool.Release(vehicleView);
		Vehicles.Remove(vehicleView);
	}

	private void OnDroneCreated(DroneModel drone)
	{
		DroneView item = DroneView.MakeView(drone, DroneParent, Pool);
		Drones.Add(item);
	}

	private void OnDroneDestroyed(DroneModel drone)
	{
		// Removing inside a foreach works only because the loop breaks right after. Continuing
		// would make the enumerator throw InvalidOperationException. The other destroy handlers
		// below use the same pattern.
		foreach (DroneView droneView in Drones)
		{
			// The implicit bool test skips null entries before Model is read.
			if (droneView && droneView.Model == drone)
			{
				// Drones are torn down through the view's own Destroy method instead of
				// GameObjectPool.Release.
				droneView.Destroy();
				Drones.Remove(droneView);
				break;
			}
		}
	}

	private void OnProjectileCreated(ProjectileModel bullet)
	{
		BulletView item = BulletView.MakeView(bullet, BulletParent, Pool);
		Bullets.Add(item);
	}

	private void OnProjectileDestroyed(ProjectileModel bullet)
	{
		foreach (BulletView bulletView in Bullets)
		{
			if (bulletView && bulletView.Model == bullet)
			{
				GameObjectPool.Release(bulletView);
				Bullets.Remove(bulletView);
				break;
			}
		}
	}

	private void OnPickupCreated(PickupModel pickup)
	{
		// Pickup views are the only views given the session model when they are created.
		PickupView item = PickupView.MakeView(pickup, VehicleParent, Pool, GameSessionModel);
		Pickups.Add(item);
	}

	private void OnPickupDestroyed(PickupModel pickup)
	{
		foreach (PickupView pickupView in Pickups)
		{
			if (pickupView && pickupView.Model == pickup)
			{
				GameObjectPool.Release(pickupView);
				Pickups.Remove(pickupView);
				break;
			}
		}
	}

	private void OnObstacleCreated(ObstacleModel obstacle)
	{
		// One obstacle model can yield an obstacle view, a foreshadow view, both or neither. Each
		// view is tracked only when it was actually created.
		ObstacleView item = ObstacleView.MakeView(obstacle, ObstacleParent, Pool);
		if (item != null)
		{
			Obstacles.Add(item);
		}
		ForeshadowView foreshadowView = ForeshadowView.MakeView(obstacle, ObstacleParent, Pool);
		if (foreshadowView != null)
		{
			Foreshadows.Add(foreshadowView);
		}
	}

	private void OnObstacleDestroyed(ObstacleModel obstacle)
	{
		// The two lists are searched independently, so a foreshadow is still released even when no
		// obstacle view matches.
		foreach (ObstacleView obstacleView in Obstacles)
		{
			if (obstacleView && obstacleView.Model == obstacle)
			{
				// Only obstacles destroyed with no health left explode. Obstacles removed while
				// alive are just released.
				if (!obstacle.Health.IsAlive)
				{
					obstacleView.Explode();
				}
				GameObjectPool.Release(obstacleView);
				Obstacles.Remove(obstacleView);
				break;
			}
		}
		foreach (ForeshadowView foreshadow in Foreshadows)
		{
			if (foreshadow && foreshadow.Model == obstacle)
			{
				GameObjectPool.Release(foreshadow);
				Foreshadows.Remove(foreshadow);
				break;
			}
		}
	}
}
