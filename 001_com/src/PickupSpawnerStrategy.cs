/*
 * Decides which pickups appear and where, and builds their starting state. Destroyed vehicles and
 * obstacles roll their loot tables. Each table is filtered once by load-time restrictions when the
 * player spawns, then again by runtime restrictions every time it is rolled. Weighted picks go
 * through the SpawnPickup command, which creates the model, seeds its motion and fires
 * OnPickupSpawned. Each Tick, while the game is playing, it checks for transformation spawns,
 * handles debug keys, and culls pickups that have passed behind the player. Init must run before
 * Tick, because it sets the session and the spawner's own runner.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using com.torvinex.utils;
using com.torvinex.pangolin.config;
using UnityEngine;

using Random = UnityEngine.Random;

public class PickupSpawnerStrategy : IPickupSpawnerStrategy, IRoadRunner, ITickable
{
    private GameSessionModel GameSession;
    private IPangolinCoroutineRunner CoroutineRunner;

    public readonly Command<PickupTemplate, IRoadRunner> SpawnPickup = new Command<PickupTemplate, IRoadRunner>();
    public readonly Command<PickupModel, IRoadRunner> OnPickupSpawned = new Command<PickupModel, IRoadRunner>();
    public readonly Command<PickupModel, IRoadRunner> OnPickupCollected = new Command<PickupModel, IRoadRunner>();

    /// <summary>
    /// Maps each loot table to its items that passed the load-time spawn restriction. It is rebuilt
    /// on every player spawn.
    /// </summary>
    private Dictionary<LootTableTemplate, LootItem[]> lootTableCache = new Dictionary<LootTableTemplate, LootItem[]>();

    public RoadRunner Runner { get; private set; }

    /// <summary>
    /// The method-group delegates are built once here, so each weighted selection reuses them.
    /// </summary>
    public PickupSpawnerStrategy()
    {
        this.selectLootGetItem = SelectLootGetItem;
        this.selectLootGetWeighting = SelectLootGetWeighting;
    }

    public void Init(GameSessionModel gameSession, IPangolinCoroutineRunner coroutineRunner)
    {
        GameSession = gameSession;
        CoroutineRunner = coroutineRunner;

        // The spawner's own runner is the spawn point for debug and transformation pickups. It
        // starts 1800 units down the road, in the centre.
        Runner = new RoadRunner();
        Runner.Position = 0.0f;
        Runner.Distance = 1800.0f;

        GameSession.OnVehicleDestroyed.AddListener(VehicleDestroyed);
        GameSession.OnObstacleDestroyed.AddListener(ObstacleDestroyed);
        SpawnPickup.AddListener(spawnPickup);

        gameSession.OnPlayerSpawned.AddListener((VehicleModel v) => {
            PopulateLootItemCache();
        });
    }

    void PopulateLootItemCache()
    {
        foreach (var template in GameConfigHandler.Instance.Data.LootTableDatabase)
        {
            PopulateLootItemsCacheTable(template);
        }
    }

    LootItem[] PopulateLootItemsCacheTable(LootTableTemplate lootTable)
    {
        // Keeps only items allowed by the load-time restriction. The cache entry is overwritten on
        // every call.
        var itemsToCache = ArrayUtils.FindAll(lootTable.lootItems, s => GameSession.CheckSpawnRestrictionLoadTime(s.spawnRestriction));
        lootTableCache[lootTable] = itemsToCache;
        return itemsToCache;
    }

    private void ObstacleDestroyed(ObstacleModel obstacle)
    {
        // Only objects that died drop loot.
        if (!obstacle.Health.IsAlive)
        {
            SpawnFromObstacle(obstacle);
        }
    }

    private void VehicleDestroyed(VehicleModel vehicle)
    {
        if (!vehicle.Health.IsAlive)
        {
            SpawnFromVehicle(vehicle);
        }
    }

    /// <summary>
    /// Listener for SpawnPickup. Copies the source's road coordinates into the new model.
    /// </summary>
    private void spawnPickup(PickupTemplate template, IRoadRunner runner)
    {
        var model = GameSession.CreatePickupModel(template);
        model.Runner.Position = runner.Runner.Position;
        model.Runner.Distance = runner.Runner.Distance;

        model.Rotation = template.rotate ? UnityEngine.Random.Range(0f, 360f) : 0;
        model.RotationSpeed = template.rotate ? Random.Range(0f, 360f) : 0;

        switch (model.Definition.verticalMotionType)
        {
            case VerticalPickupMotionType.Random:
                // Random vertical motion starts with a random sideways speed in [−500, 500] and a
                // forward speed in [50, 700]. Constant deceleration pulls it back: with speed 0.5
                // the acceleration is −1800 × 1.5 = −2700.
                model.Velocity = new Vector2(Random.Range(-500f, 500f), Random.Range(50f, 700f));
                model.Acceleration = new Vector2(0f, -1800f * (1 + model.Definition.speed));
                model.Direction = GameSession.ActiveVehicle.Template.handlingDirection;
                break;
        }

        OnPickupSpawned.Fire(model, runner);
    }

    /// <summary>
    /// A null table drops nothing. A table that has not been cached yet is filtered and cached on
    /// first use.
    /// </summary>
    public void SpawnFromLootTable(LootTableTemplate template, IRoadRunner runner)
    {
        if (template == null)
        {
            return;
        }

        LootItem[] itemsToCache = null;
        if (!lootTableCache.TryGetValue(template, out itemsToCache))
        {
            itemsToCache = PopulateLootItemsCacheTable(template);
        }
        
        if (itemsToCache == null || itemsToCache.Length == 0)
        {
            return;
        }

        // The filtered list is static and shared by every instance. SelectLootGetItem and
        // SelectLootGetWeighting index it, so it must be refilled before each selection.
        lootItemsFiltered.Clear();
        foreach (var lootItem in itemsToCache)
        {
            if (GameSession.CheckSpawnRestrictionRuntime(lootItem.spawnRestriction))
            {
                lootItemsFiltered.Add(lootItem);
            }
        }

        // Each of the table's quantity rolls picks independently, so duplicates are possible. A
        // null pick or one blocked by a pickup restriction is skipped rather than re-rolled.
        for (var i = 0; i < template.quantity; i++)
        {
            var lootItem = GameSessionModel.SelectWeighted(lootItemsFiltered.Count, selectLootGetWeighting, selectLootGetItem);
            if (lootItem != null && GameSession.CheckPickupRestriction(lootItem))
            {
                SpawnPickup.Fire(lootItem, runner);
            }
        }
    }

    static List<LootItem> lootItemsFiltered = new List<LootItem>();
    Func<int, PickupTemplate> selectLootGetItem;
    Func<int, float> selectLootGetWeighting;

    PickupTemplate SelectLootGetItem(int i)
    {
        return lootItemsFiltered[i].pickup;
    }

    float SelectLootGetWeighting(int i)
    {
        return lootItemsFiltered[i].weighting;
    }

    private void SpawnFromVehicle(VehicleModel vehicle)
    {
        LootTableTemplate template = vehicle.Template.lootTable;
        SpawnFromLootTable(template, vehicle);
    }

    private void SpawnFromObstacle(ObstacleModel obstacle)
    {
        LootTableTemplate template = obstacle.Definition.lootTable;
        SpawnFromLootTable(template, obstacle);
    }

    /// <summary>
    /// The index advances only when an item is kept. After RemoveAt, the next item shifts into slot
    /// i and is checked there.
    /// </summary>
    void CleanupPickups()
    {
        int i = 0;
        while (i < GameSession.Pickups.Count)
        {
            var item = GameSession.Pickups[i];
            if (item.Definition == null)
            {
                GameSession.Pickups.RemoveAt(i);
            }
            else
            {
                // A pickup counts as gone once it is more than its own world size behind zero.
                // With worldSize 64, that means a distance below −64.
                if (item.Runner.Distance < -item.Definition.worldSize)
                {
                    GameSession.DestroyPickupModel(item, false);
                }
                else
                {
                    ++i;
                }
            }
        }
    }

    /// <summary>
    /// True when there is no boss, nothing is spawning or pending, and the race distance has passed
    /// the next transformation threshold.
    /// </summary>
    public bool CanSpawnTransformation
    {
        get
        {
            return GameSession.BossVehicle == null &&
            false == GameSession.IsSpawningOrPending &&
            GameSession.Player.Stats.Get(StatType.DistanceToTransformation, StatScopeType.Race) < GameSession.DistanceTravelled;
        }
    }

    public void Tick(float deltaTime)
    {
        // Nothing spawns or gets culled outside the Playing state.
        if (GameSession.State != GameSessionModel.GameState.Playing)
        {
            return;
        }

        CheckTransformationSpawn();
        // Debug keys spawn specific pickups or roll specific loot tables at the spawner's own
        // runner.
        if (App.CheatKeyHeld(KeyCode.C))
        {
            PickupTemplate lootItem = ArrayUtils.Find(GameConfigHandler.Instance.Data.PickupDatabase, s => s.id == "Coinx10");
            if (lootItem != null)
            {
                SpawnPickup.Fire(lootItem, this);
            }
        }
        if (App.CheatKeyHeld(KeyCode.V))
        {
            PickupTemplate lootItem = ArrayUtils.Find(GameConfigHandler.Instance.Data.PickupDatabase, s => s.id == "Diamonds");
            if (lootItem != null)
            {
                SpawnPickup.Fire(lootItem, this);
            }
        }
        if (App.CheatKeyHeld(KeyCode.U))
        {
            LootTableTemplate lootTable = ArrayUtils.Find(GameConfigHandler.Instance.Data.LootTableDatabase, s => s.id == "Standard");
            if (lootTable != null)
            {
                SpawnFromLootTable(lootTable, this);
            }
        }
        if (App.CheatKeyHeld(KeyCode.J))
        {
            LootTableTemplate lootTable = ArrayUtils.Find(GameConfigHandler.Instance.Data.LootTableDatabase, s => s.id == "Powerup");
            if (lootTable != null)
            {
                SpawnFromLootTable(lootTable, this);
            }
        }        
        if (App.CheatKeyHeld(KeyCode.X))
        {
            PickupTemplate lootItem = ArrayUtils.Find(GameConfigHandler.Instance.Data.PickupDatabase, s => s.id == "Xp1");
            if (lootItem != null)
            {
                SpawnPickup.Fire(lootItem, this);
            }
        }
        if (App.CheatKeyHeld(KeyCode.H))
        {
            PickupTemplate lootItem = ArrayUtils.Find(GameConfigHandler.Instance.Data.PickupDatabase, s => s.id == "PickupCurrency1");
            if (lootItem != null)
            {
                // This key fires ten separate spawns at the same runner position.
                for(var i = 0; i < 10; ++i)
                {
                    SpawnPickup.Fire(lootItem, this);
                }
            }
        }

        // Cleanup runs after this frame's spawns.
        CleanupPickups();
    }

    private void CheckTransformationSpawn()
    {
        if (false == FeatureFlags.Transformations)
        {
            return;
        }

        // The spawn point sweeps across the full track width over time, so transformation pickups
        // appear at varying lateral positions.
        Runner.Position = Mathf.Sin(Time.time) * TouchInputController.TrackWidth * 0.5f;

        var cheatDown = App.CheatKeyDown(KeyCode.T);

        if (this.CanSpawnTransformation || cheatDown)
        {
            Debug.LogFormat("Spawned transformation pickup at frame {0}", Time.frameCount);

            SpawnFromLootTable(GameConfigHandler.Instance.Data.GlobalConfig.TransformationLootTable, this);
            // A natural spawn pushes the threshold forward by a random interval, truncated to a
            // whole number. With bounds 1000 and 3000, a roll of 2000.7 adds 2000. The debug key
            // spawns without moving the threshold.
            if (cheatDown == false)
            {
                GameSession.Player.Stats.Add(StatType.DistanceToTransformation, (long)UnityEngine.Random.Range((float)GameConfigHandler.Instance.BalanceConstants.TransformationMinSpawnInterval, (float)GameConfigHandler.Instance.BalanceConstants.TransformationMaxSpawnInterval), null);
            }
        }
    
    }
}
