/*
 * Builds and scrolls the road for a race. Init picks the starting zone and subscribes to zone and
 * vehicle events. After that, each Tick advances the zone when the traveller count rises, moves
 * chunks and overlays toward and past zero distance, destroys those far behind, and appends new
 * ones until the road reaches a fixed horizon. Zone switches go through OnZoneChanged, whose
 * ZoneChanged handler swaps the active template and mission tag and sets PendingZoneChange, so the
 * next spawned chunk is marked as a zone boundary. GameSession is set only in Init, so Init must
 * run before any Tick.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

public class WorldBuilderStrategy : IWorldBuilderStrategy, ITickable {

    public enum ZoneNotifyTypes { Difficulty, Vehicle, Obstacle }

    private GameSessionModel GameSession;
    private IPangolinCoroutineRunner CoroutineRunner;

    private bool PendingZoneChange;
    public readonly Command<ZoneTemplate, ZoneNotifyTypes> OnZoneChanged = new Command<ZoneTemplate, ZoneNotifyTypes>();
    public readonly Command<RoadChunkModel> OnRoadChunkPassed = new Command<RoadChunkModel>();
    private ZoneTemplate PrevZoneTemplate = null;
    private int LastZoneTraveller;
    private int ZoneChunkCount;
    private int NextLeagueZone;
    private static int DebugZoneRequested;
    /// <summary>
    /// These delegates are created once in the constructor and passed to SelectWeighted on every
    /// spawn, so the method groups are not converted into new delegates inside the spawn loops.
    /// </summary>
    private readonly System.Func<int, float> selectChunkGetWeighting;
    private readonly System.Func<int, RoadChunkTemplate> selectChunkGetItem;
    private readonly System.Func<int, float> selectOverlayGetWeighting;
    private System.Func<int, RoadChunkTemplate> selectOverlayGetItem;

    public WorldBuilderStrategy() {
        selectChunkGetWeighting = SelectChunkGetWeighting;
        selectChunkGetItem = SelectChunkGetItem;
        selectOverlayGetWeighting = SelectOverlayGetWeighting;
        selectOverlayGetItem = SelectOverlayGetItem;
    }

    // World Init
    // ---------------------------------------------

    public void Init(GameSessionModel gameSession, IPangolinCoroutineRunner coroutineRunner) {
        GameSession = gameSession;
        CoroutineRunner = coroutineRunner;

        var zones = GameConfigHandler.Instance.Data.ZoneDatabase;
        // A race setting override wins. Otherwise a league room with zones starts at its first
        // zone, and without one a weighted pick is made among zones not marked special.
        if (GameSession.RaceSettingOverride == null) {
            if (GameSession.LeagueRoom.Zones == null || GameSession.LeagueRoom.Zones.Length == 0) {
                GameSession.ActiveZoneTemplate = GameSessionModel.SelectWeighted(zones.Length,
                    (i) => zones[i].weighting, (i) => zones[i],
                    (template) => !template.specialZone);
            }
            else {
                GameSession.ActiveZoneTemplate = GameSession.LeagueRoom.Zones[0];
                // Index 0 is in use now, so the first league zone change in CheckZoneTraveller
                // takes index 1.
                NextLeagueZone = 1;
            }
        }
        else {
            GameSession.ActiveZoneTemplate = GameSession.RaceSettingOverride.ZoneTemplate;
        }

        // The mission tag of the starting zone is added here; ZoneChanged removes the outgoing
        // zone's tag and adds the new one on every switch.
        GameSession.Player.Stats.AddTag(GameSession.ActiveZoneTemplate.missionTag);
        OnZoneChanged.AddListener(ZoneChanged);
        // Vehicle creation is watched so that vehicles whose template forces a zone can switch the
        // road into that zone.
        GameSession.OnVehicleCreated.AddListener(OnVehicleCreated);
    }

    private void OnVehicleCreated(VehicleModel vehicle) {
        // Such a vehicle switches into its forced zone as soon as it is created, and its
        // destruction switches back through OnPortalVehicleDestroyed.
        if (vehicle.Template.forcedZoneChange != null) {
            vehicle.OnDestroyed.AddListener(OnPortalVehicleDestroyed);
            OnZoneChanged.Fire(vehicle.Template.forcedZoneChange, ZoneNotifyTypes.Vehicle);
        }
    }

    private void OnPortalVehicleDestroyed(VehicleModel model) {
        // PrevZoneTemplate holds whatever zone was active before the latest switch, so any switch
        // in between changes where this returns to.
        OnZoneChanged.Fire(PrevZoneTemplate, ZoneNotifyTypes.Vehicle);
    }

    // Zone
    // ---------------------------------------------

    private void ZoneChanged(ZoneTemplate zone, ZoneNotifyTypes notify) {
        // A null zone means no specific target, so a weighted pick is made among ordinary zones
        // other than the current one.
        if (zone == null) {
            var zones = GameConfigHandler.Instance.Data.ZoneDatabase;
            zone = GameSessionModel.SelectWeighted(zones.Length,
                    (i) => zones[i].weighting, (i) => zones[i],
                    (template) => !template.specialZone && !template.Equals(GameSession.ActiveZoneTemplate));
            // With no other ordinary zone the road stays in the one it is in.
            if (zone == null) {
                return;
            }
        }

        // The outgoing zone is kept so SpawnNewRoadChunks can use its endChunk and a destroyed
        // portal vehicle can return to it.
        PrevZoneTemplate = GameSession.ActiveZoneTemplate;
        GameSession.Player.Stats.RemoveTag(GameSession.ActiveZoneTemplate.missionTag);
        GameSession.ActiveZoneTemplate = zone;
        GameSession.Player.Stats.AddTag(GameSession.ActiveZoneTemplate.missionTag);
        // Resetting the count makes the next spawned chunk the zone's startChunk, if it has one.
        ZoneChunkCount = 0;
        PendingZoneChange = true;
    }

    // Road
    // ---------------------------------------------

    private void MoveRoadChunks(float deltaTime) {
        // With the vehicle inactive the road still advances at least 1600/10 = 160 units per tick,
        // whatever the nonzero frame time. At deltaTime 0.02 the override is 8000, and 8000 times 0.02
        // gives 160.
        SpeedOverride = (GameSession.ActiveVehicle.IsActive || deltaTime <= 0f) ? 0 : (1600f / deltaTime / 10f);
        // While the session is Starting, the difficulty modifier is ignored and the vehicle moves
        // at its plain speed.
        float diff = GameSession.State == GameSessionModel.GameState.Starting ? 1 : GameSession.FinalDifficultyModifier;
        // Example: move speed 100, modifier 1.5 and deltaTime 0.02 give 150 × 0.02 = 3 units,
        // unless the inactive-vehicle override is larger.
        float distance = (Mathf.Max(SpeedOverride, GameSession.ActiveVehicle.FinalMoveSpeed * diff)) * deltaTime;

        for (int i = 0; i < GameSession.RoadChunks.Count; i++) {
            RoadChunkModel chunk = GameSession.RoadChunks[i];
            float previousDistance = chunk.Runner.Distance;
            chunk.Runner.Distance -= distance;
            // OnRoadChunkPassed fires once per chunk, on the tick its distance goes from zero or
            // above to below zero.
            if (previousDistance >= 0 && chunk.Runner.Distance < 0)
            {
                OnRoadChunkPassed.Fire(chunk);
            }
        }

        for(int i = 0; i < GameSession.RoadOverlays.Count; i++)
        {
            RoadChunkModel overlay = GameSession.RoadOverlays[i];
            // Overlays move by the same distance as chunks so the two layers stay aligned, but
            // overlays raise no event.
            overlay.Runner.Distance -= distance;
        }
    }

    private float SpeedOverride;

    private void CleanupOldRoadChunks() {
        for (int i = 0; i < GameSession.RoadChunks.Count; i++) {
            RoadChunkModel chunk = GameSession.RoadChunks[i];
            // A chunk is destroyed once its end is more than half its length behind zero. Example:
            // for length 200 this happens when Distance + 200 < -100, that is, when Distance <
            // -300.
            if (chunk.Runner.Distance + chunk.Template.length < -chunk.Template.length * 0.5f) {
                GameSession.DestroyRoadChunkModel(chunk);
            }
        }
        for (int i = 0; i < GameSession.RoadOverlays.Count; i++) {
            RoadChunkModel overlay = GameSession.RoadOverlays[i];
            if (overlay.Runner.Distance + overlay.Template.length < -overlay.Template.length * 0.5f) {
                GameSession.DestroyRoadOverlayModel(overlay);
            }
        }
    }

    private void SpawnNewRoadChunks()
    {
        // With no chunks, the road is rebuilt starting from distance zero.
        float lastChunkEndDistance = 0;

        if(GameSession.RoadChunks.Count > 0) {
            RoadChunkModel lastChunk = GameSession.RoadChunks[GameSession.RoadChunks.Count - 1];
            lastChunkEndDistance = lastChunk.Runner.Distance + lastChunk.Template.length;
        }

        // Chunks are appended until the road's end passes 1920. Example: an end at 1800 plus a
        // chunk of length 200 reaches 2000, and the loop stops.
        while(lastChunkEndDistance <= 1920.0001f)
        {
            RoadChunkTemplate template;
            // The first chunk of each zone is its startChunk when one is set; every later chunk is
            // a weighted pick from the zone's chunk list.
            if (ZoneChunkCount == 0 && GameSession.ActiveZoneTemplate.startChunk != null)
            {
                template = GameSession.ActiveZoneTemplate.startChunk;
            }
            else
            {
                template = GameSessionModel.SelectWeighted(GameSession.ActiveZoneTemplate.chunks.Length, selectChunkGetWeighting, selectChunkGetItem);
            }

            // At a zone boundary, LastRoadChunkTemplate briefly becomes the previous zone's
            // endChunk so that CreateRoadChunkModel sees it. It is overwritten with the new
            // template right after the chunk is created.
            if (PendingZoneChange && PrevZoneTemplate.endChunk != null)
            {
                GameSession.LastRoadChunkTemplate = PrevZoneTemplate.endChunk;
            }

            // PendingZoneChange is passed in and then cleared below, so only the first chunk after
            // a switch is created with the flag set.
            RoadChunkModel Chunk = GameSession.CreateRoadChunkModel(GameSession.ActiveZoneTemplate, template, lastChunkEndDistance, PendingZoneChange);
            GameSession.LastRoadChunkTemplate = template;
            
            ZoneChunkCount++;
            lastChunkEndDistance += Chunk.Template.length;
            PendingZoneChange = false;
        }
    }

    private RoadChunkTemplate SelectChunkGetItem(int i) {
        return GameSession.ActiveZoneTemplate.chunks[i];
    }

    private float SelectChunkGetWeighting(int i) {
        return GameSession.ActiveZoneTemplate.chunks[i].weighting;
    }

    private void SpawnNewRoadOverlays() {
        // Zones without overlays spawn none, and their existing overlays keep scrolling until
        // cleanup removes them.
        if (GameSession.ActiveZoneTemplate.overlays == null || GameSession.ActiveZoneTemplate.overlays.Length == 0)
        {
            return;
        }

        float lastOverlayEndDistance = 0;
        if(GameSession.RoadOverlays.Count > 0) {
            RoadChunkModel lastOverlay = GameSession.RoadOverlays[GameSession.RoadOverlays.Count - 1];
            lastOverlayEndDistance = lastOverlay.Runner.Distance + lastOverlay.Template.length;
        }
        // Overlays are filled only to 1760, a shorter horizon than the 1920 used for chunks.
        while(lastOverlayEndDistance <= 1760f)
        {
            RoadChunkTemplate template = GameSessionModel.SelectWeighted(GameSession.ActiveZoneTemplate.overlays.Length, selectOverlayGetWeighting, selectOverlayGetItem);
            RoadChunkModel Overlay = GameSession.CreateRoadOverlayModel(template, lastOverlayEndDistance);
            lastOverlayEndDistance += Overlay.Template.length;
        }
    }

    private RoadChunkTemplate SelectOverlayGetItem(int i)
    {
        return GameSession.ActiveZoneTemplate.overlays[i];
    }

    private float SelectOverlayGetWeighting(int i)
    {
        return GameSession.ActiveZoneTemplate.overlays[i].weighting;
    }

    // League Rooms
    // ----------------------------------------------------------

    private void CheckZoneTraveller()
    {
        // A zone change is due each time the integer part of NextZoneTraveller rises.
        int travellers = Mathf.FloorToInt(GameSession.NextZoneTraveller);
        // Inside a special zone, LastZoneTraveller is not updated. Example: with Last at 2 and the
        // value reaching 3.4 during a special zone, the change fires on the first tick back in an
        // ordinary zone.
        if (!GameSession.ActiveZoneTemplate.specialZone)
        {
            if (travellers > LastZoneTraveller)
            {
                // Without league zones a random ordinary zone is chosen. With league zones they
                // are taken in order, and once the list is used up no further changes happen.
                if (GameSession.LeagueRoom.Zones == null || GameSession.LeagueRoom.Zones.Length == 0)
                {
                    OnZoneChanged.Fire(null, ZoneNotifyTypes.Difficulty);
                }
                else if (NextLeagueZone < GameSession.LeagueRoom.Zones.Length)
                {
                    ZoneTemplate template = GameSession.LeagueRoom.Zones[NextLeagueZone];
                    NextLeagueZone++;
                    OnZoneChanged.Fire(template, ZoneNotifyTypes.Difficulty);
                }
            }
            LastZoneTraveller = travellers;
        }
    }

    // Update
    // ---------------------------------------------

    public void Tick(float deltaTime) {
        // The zone check runs first so chunks spawned this tick use the new zone. Movement runs
        // before cleanup, and cleanup before spawning, so freed space is refilled in the same
        // tick.
        CheckZoneTraveller();
        MoveRoadChunks(deltaTime);
        CleanupOldRoadChunks();
        SpawnNewRoadChunks();
        SpawnNewRoadOverlays();
    }

    public static void DebugZoneChange(int delta)
    {
    }
}
