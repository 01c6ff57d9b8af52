/*
 * Runs one puzzle level in a Unity scene: loads the level through the tile map controller, builds
 * controllers for every pool's water, floating objects, NPCs and decos plus the portals and the
 * hero, then alternates hero and computer turns through chained coroutines. A hero move checks
 * portals, bounds and lines, plays the step and resolves collisions and pick-ups. The computer
 * turn forecasts each mover's next tiles, settles crashes, drownings and tile sharing, plays all
 * moves together and removes what collided. Only the pool named by CurrentPoolId is simulated.
 * Taking a portal saves a checkpoint of that pool, which a loss restores. DoWaitSetupGame must
 * finish before any input or turn runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

[DisallowMultipleComponent]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Object holding the shared SoundManager and TmxController. Awake reads both from it, and the
    /// SoundManager property looks it up by the configured tag when it is null.
    /// </summary>
    public GameObject GlobalControllers;

    #region Controllers
    private HeroController _heroController;
    private GamePage _gamePage;
    /// <summary>
    /// _gamePage and _gameView are components on this same GameObject, fetched in Awake. The page
    /// receives UI updates, and the view builds and animates the scene.
    /// </summary>
    private GameView _gameView;
    private SoundManager _soundManager;
    private TmxController _tmxController;
    #endregion

    #region Data
    public Level Level { get; private set; }
    /// <summary>
    /// Key into every per-pool dictionary below. It changes only through ChangeCurrentPool, which
    /// first checks that the level has such a pool, and setup starts it at 1.
    /// </summary>
    public int CurrentPoolId { get; private set; }

    /// <summary>
    /// Inventory slots, one per Level.NbInventorySlots. A null entry is an empty slot, and each
    /// index matches the index of the molus button shown on the game page.
    /// </summary>
    private PoolObjectController[] _activableMoluses;
    /// <summary>
    /// Slot index of the molus whose manual activation is in progress, or -1 when none is.
    /// AttemptManualMolusActivation compares against it to toggle cancellation.
    /// </summary>
    private int _activatingMolusIndex;
    /// <summary>
    /// Counts accepted hero move inputs, one per input whatever the number of steps it plays. It
    /// feeds goal checks, stats on a win, the tutorial arrow and the checkpoint.
    /// </summary>
    private int _nbMoveInputs;
    /// <summary>
    /// Set when a move ends with the hero on a portal and the camera zoomed in. The next move
    /// attempt moves the camera back and clears it.
    /// </summary>
    private bool _isHeroOnPortal;

    /// <summary>
    /// Hand-off between target input and the throwing coroutine. Empty() means a target is awaited,
    /// a coordinate means one was accepted, and null means the selection was aborted.
    /// </summary>
    private GenericHolder<TileCoordinates> _targetTileCoords;
    #endregion

    #region Check Point
    /// <summary>
    /// All checkpoint fields stay null until the first SaveCheckPoint. A non-null
    /// _checkPointNPCControllers is what RestoreCheckPoint and DoLose take as a checkpoint being
    /// present.
    /// </summary>
    private List<NPCController> _checkPointNPCControllers;
    private List<PoolObjectController> _checkPointFloatingObjectControllers;
    private PoolObjectController[] _checkPointActivableMoluses;
    /// <summary>
    /// Filled only when the level has more than one goal. Restoring tests the same condition, so
    /// that path never reads it while null.
    /// </summary>
    private List<AimedGoal> _checkPointAimedGoals;
    private int _checkPointNbMoveInput;

    private TileCoordinates _checkPointHeroTile;
    private DirectionEnum _checkPointHeroDirection;

    /// <summary>
    /// Replaces the previous snapshot, then clones the current pool's NPCs, floating objects and
    /// inventory onto the CheckPoint layer and records the hero's tile, direction, goals and move
    /// count. An NPC's registered emitted object is cloned together with that NPC and rewired to
    /// the NPC clone, so the link survives. That object is also kept out of the general
    /// floating-object pass, so it is not copied twice. DoTakePortal calls this after the pool
    /// change, so the snapshot is of the destination pool.
    /// </summary>
    public void SaveCheckPoint()
    {
        // On the first call these fields are null and nothing is destroyed. DestroyImmediate
        // removes the old clones at once rather than at the end of the frame.
        if (_checkPointNPCControllers != null)
        {
            foreach (var npcController in _checkPointNPCControllers)
            {
                DestroyImmediate(npcController.gameObject);
            }
            _checkPointNPCControllers.Clear();
        }
        if (_checkPointFloatingObjectControllers != null)
        {
            foreach (var floatingObjectController in _checkPointFloatingObjectControllers)
            {
                DestroyImmediate(floatingObjectController.gameObject);
            }
            _checkPointFloatingObjectControllers.Clear();
        }
        if (_checkPointActivableMoluses != null)
        {
            // The array was allocated with NbInventorySlotsInLevel entries, so the index stays in
            // range while the level is unchanged.
            for (var i = 0; i < NbInventorySlotsInLevel; i++)
            {
                var molus = _checkPointActivableMoluses[i];
                if (molus != null)
                {
                    DestroyImmediate(molus.gameObject);
                }
            }
            _checkPointActivableMoluses = null;
        }

        _checkPointHeroTile = HeroController.CurrentCoordinates;
        _checkPointHeroDirection = HeroController.CurrentDirection;

        _checkPointNPCControllers = new List<NPCController>();
        _checkPointFloatingObjectControllers = new List<PoolObjectController>();
        // Originals already cloned through their emitting NPC; the floating-object loop below
        // consults this list.
        var rewiredFloatingObjects = new List<PoolObjectController>();

        foreach (var npcController in NPCControllers[CurrentPoolId])
        {
            var npcControllerClone = npcController.InstanciateCloneOnLayer(PoolLayerEnum.CheckPoint);

            var registeredPoolObjectController = npcController.GetRegisteredEmittedIfAny();
            if (registeredPoolObjectController != null)
            {
                rewiredFloatingObjects.Add(registeredPoolObjectController);

                var registeredPoolObjectControllerClone = registeredPoolObjectController.InstanciateCloneOnLayer(PoolLayerEnum.CheckPoint);
                npcControllerClone.RewireRegisteredEmitted(registeredPoolObjectControllerClone);
                _checkPointFloatingObjectControllers.Add(registeredPoolObjectControllerClone);
            }

            _checkPointNPCControllers.Add(npcControllerClone);
        }
        // Example: NPC A emitted object B. B was cloned and rewired while handling A and sits in
        // rewiredFloatingObjects, so here only objects other than B get cloned.
        foreach (var poolObjectController in FloatingObjectControllers[CurrentPoolId])
        {
            if (!rewiredFloatingObjects.Contains(poolObjectController))
            {
                _checkPointFloatingObjectControllers.Add(poolObjectController.InstanciateCloneOnLayer(PoolLayerEnum.CheckPoint));
            }
        }

        // Clones keep their slot index, so restored buttons reappear in the same slots.
        _checkPointActivableMoluses = new PoolObjectController[NbInventorySlotsInLevel];
        for (var i = 0; i < NbInventorySlotsInLevel; i++)
        {
            var molus = _activableMoluses[i];
            if (molus != null)
            {
                _checkPointActivableMoluses[i] = molus.InstanciateCloneOnLayer(PoolLayerEnum.CheckPoint);
            }
        }

        // With a single goal, neither save nor restore touches the goal list.
        if (Level.Goals.Count > 1)
        {
            _checkPointAimedGoals = new List<AimedGoal>();
            foreach (var aimedGoal in Level.Goals)
            {
                _checkPointAimedGoals.Add(new AimedGoal(aimedGoal));
            }
        }

        _checkPointNbMoveInput = _nbMoveInputs;
    }

    /// <summary>
    /// Coroutine run after a loss. Without a checkpoint it only plays the error sound. Otherwise it
    /// resets the hero to the saved tile and direction and destroys the live NPCs and floating
    /// objects of the current pool. It then clones the checkpoint copies back onto the Pool layer,
    /// again pairing emitted objects with their NPC, rebuilds the inventory and its buttons,
    /// restores goals and move count, and re-enters the pool with animation. The checkpoint clones
    /// stay in place, so a later loss can restore the same snapshot again.
    /// </summary>
    public IEnumerator RestoreCheckPoint()
    {
        if (_checkPointNPCControllers != null)
        {
            // The active molus effect is removed before the hero prefab is rebuilt at the saved
            // tile and direction.
            HeroController.ForceRemoveActiveMolusEffect();
            HeroController.UpdatePrefabAtNewCoordinatesAndDirection(
                ScriptableObjectsManager.PrefabLibrary.HeroPrefab,
                _checkPointHeroTile,
                _checkPointHeroDirection
            );

            SoundManager.PlayTookPortalSound();

            if (NPCControllers[CurrentPoolId] != null)
            {
                foreach (var npcController in NPCControllers[CurrentPoolId])
                {
                    DestroyImmediate(npcController.gameObject);
                }
                NPCControllers[CurrentPoolId].Clear();
            }
            if (FloatingObjectControllers[CurrentPoolId] != null)
            {
                foreach (var floatingObjectController in FloatingObjectControllers[CurrentPoolId])
                {
                    DestroyImmediate(floatingObjectController.gameObject);
                }
                FloatingObjectControllers[CurrentPoolId].Clear();
            }

            // Checkpoint-layer objects already cloned with their NPC. The floating-object loop
            // skips them so each appears once.
            var registeredEmittedControllers = new List<PoolObjectController>();
            foreach (var npcController in _checkPointNPCControllers)
            {
                var npcControllerClone = npcController.InstanciateCloneOnLayer(
                    PoolLayerEnum.Pool);

                var registeredEmitted = npcController.GetRegisteredEmittedIfAny();
                if (registeredEmitted != null)
                {
                    registeredEmittedControllers.Add(registeredEmitted);

                    var registeredEmittedClone = registeredEmitted.InstanciateCloneOnLayer(
                        PoolLayerEnum.Pool);

                    // Each restored clone gets its pop behaviour initialised, as SetupLevel does
                    // for freshly built controllers.
                    registeredEmittedClone.PopBehaviour.Init();
                    npcControllerClone.RewireRegisteredEmitted(registeredEmittedClone);
                    FloatingObjectControllers[CurrentPoolId].Add(registeredEmittedClone);
                }

                npcControllerClone.PopBehaviour.Init();
                NPCControllers[CurrentPoolId].Add(npcControllerClone);
            }
            foreach (var poolObjectController in _checkPointFloatingObjectControllers)
            {
                if (!registeredEmittedControllers.Contains(poolObjectController))
                {
                    var floatingObjectControllerClone = poolObjectController.InstanciateCloneOnLayer(
                        PoolLayerEnum.Pool);
                    floatingObjectControllerClone.PopBehaviour.Init();
                    FloatingObjectControllers[CurrentPoolId].Add(floatingObjectControllerClone);
                }
            }

            // First empties every live slot, removing its button and destroying the molus, so
            // refilling below never meets an occupied slot or a stale button.
            for (var i = 0; i < NbInventorySlotsInLevel; i++)
            {
                var molus = _activableMoluses[i];

                if (molus != null)
                {
                    _gamePage.RemoveMolusButtonAtIndex(i);
                    _activableMoluses[i] = null;

                    DestroyImmediate(molus.gameObject);
                }
            }
            for (var i = 0; i < NbInventorySlotsInLevel; i++)
            {
                // Each refilled slot gets a new clone on the Pool layer, and its button shows the
                // NumberOfActivation read from that clone.
                var molus = _checkPointActivableMoluses[i];
                if (molus != null)
                {
                    var moluscClone = molus.InstanciateCloneOnLayer(PoolLayerEnum.Pool);

                    _activableMoluses[i] = moluscClone;
                    _gamePage.AddMolusButton(i, moluscClone.MolusSprite, moluscClone.MolusBehaviour.NumberOfActivation);
                }
            }

            // Goals are rebuilt from the snapshot. Indicators are refreshed for each goal with a
            // non-zero Index that is not completed.
            if (Level.Goals.Count > 1)
            {
                Level.Goals.Clear();
                foreach (var aimedGoal in _checkPointAimedGoals)
                {
                    var clone = new AimedGoal(aimedGoal);
                    Level.Goals.Add(clone);

                    if (clone.Index != 0 && clone.GoalCompletion != GoalCompletionEnum.Completed)
                    {
                        _gamePage.UpdateObjectiveIndicators(clone.Index, clone.GoalCompletion);
                    }
                }
            }

            _nbMoveInputs = _checkPointNbMoveInput;
            _gamePage.UpdateNbMovesPanel(_checkPointNbMoveInput);

            // Animates every pool member back in and waits for the camera move before notifying
            // the page.
            yield return StartCoroutine(DoWaitEnterCurrentPool(true));

            _gamePage.OnPlayerTakePortal();
        } else
        {
            _soundManager.PlayErrorSound();
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// The setter moves the three molus-effect event subscriptions from the old hero to the new
    /// one, so only the current hero drives the page. OnDestroy assigns null to detach them.
    /// </summary>
    public HeroController HeroController
    {
        get
        {
            return _heroController;
        }
        private set
        {
            if (_heroController != null)
            {
                _heroController.OnActiveMolusEffectRemovedEvent -= HeroController_OnMolusEffectRemovedEvent;
                _heroController.OnActiveMolusEffectSetupEvent -= HeroController_OnMolusEffectAppliedEvent;
                _heroController.OnMolusEffectLastForXTurnsChangedEvent -= HeroController_OnMolusEffectLastForXTurnsChangedEvent;
            }

            _heroController = value;

            if (_heroController != null)
            {
                _heroController.OnActiveMolusEffectRemovedEvent += HeroController_OnMolusEffectRemovedEvent;
                _heroController.OnActiveMolusEffectSetupEvent += HeroController_OnMolusEffectAppliedEvent;
                _heroController.OnMolusEffectLastForXTurnsChangedEvent += HeroController_OnMolusEffectLastForXTurnsChangedEvent;
            }
        }
    }
    /// <summary>
    /// Water per pool id, as an [x, y] grid of Level.Width by Level.Height with null where the pool
    /// has no water. IsOutOfCurrentPoolFromModel reads the model, not this grid.
    /// </summary>
    public Dictionary<int, WaterController[,]> WaterControllers { get; private set; }
    /// <summary>
    /// Portals are level-wide, not per pool; each portal's Item carries its own PoolId.
    /// </summary>
    public List<PortalController> PortalControllers { get; private set; }
    /// <summary>
    /// NPCs, floating objects and deco pop behaviours per pool id. The current pool's lists are
    /// changed in place as NPCs drown and objects depop.
    /// </summary>
    public Dictionary<int, List<NPCController>> NPCControllers { get; private set; }
    public Dictionary<int, List<PoolObjectController>> FloatingObjectControllers { get; private set; }
    public Dictionary<int, List<AbstractBasePopVisualBehaviour>> PoolDecoPopBehaviours { get; private set; }

    public GenericHolder<TileCoordinates> CurrentlySelectedTileCoords { get; private set; }
    #endregion

    #region Utility
    /// <summary>
    /// Resolves the sibling components and the shared controllers before any coroutine runs.
    /// _targetTileCoords is created here because target selection waits on it.
    /// </summary>
    private void Awake()
    {
        _gamePage = gameObject.GetComponent<GamePage>();
        _gameView = gameObject.GetComponent<GameView>();
        _soundManager = GlobalControllers.SafeGetComponent<SoundManager>(true);
        _tmxController = GlobalControllers.SafeGetComponent<TmxController>();

        _targetTileCoords = new GenericHolder<TileCoordinates>();
    }

    /// <summary>
    /// Lazily resolves the sound manager. If the cached one is null, it finds GlobalControllers by
    /// the configured tag when needed and reads the component again.
    /// </summary>
    SoundManager SoundManager
    {
        get
        {
            if (_soundManager == null)
            {
                if (GlobalControllers == null)
                {
                    GlobalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
                }
                _soundManager = GlobalControllers.SafeGetComponent<SoundManager>(true);
            }
            return _soundManager;
        }
    }
    
    /// <summary>
    /// Clearing the hero through the property unsubscribes its events from this manager.
    /// </summary>
    void OnDestroy()
    {
        HeroController = null;
    }

    /// <summary>
    /// Coroutine that prepares the level, and the order matters. The map must be loaded before
    /// Level is built, and goals are set up from saved progress once Level exists. The inventory is
    /// then sized from Level, SetupLevel builds the controllers, and only then is pool 1 made
    /// current; ChangeCurrentPool throws if the level has no pool 1. Chapter 1 level 1 also starts
    /// the move tutorial arrow without waiting for it.
    /// </summary>
    public IEnumerator DoWaitSetupGame()
    {
        yield return StartCoroutine(_tmxController.DoWaitLoadTmxMap(UserDataManager.CurrentChapter, UserDataManager.CurrentLevel));
        Level = _tmxController.LoadCurrentLevel();

        _nbMoveInputs = 0;
        SetUpAimedGoalsCompletion();

        _activableMoluses = new PoolObjectController[NbInventorySlotsInLevel];
        for (var i = 0; i < NbInventorySlotsInLevel; i++)
        {
            _activableMoluses[i] = null;
        }
        // No manual activation is pending at start.
        _activatingMolusIndex = -1;

        SetupLevel();
        ChangeCurrentPool(1, true);

        if (Level.Chapter == 1 && Level.Number == 1)
        {
            StartCoroutine(_gameView.DoDisplayMoveTutorialArrow());
        }

        yield return true;
    }

    /// <summary>
    /// Plays the exit animation on the hero and on every NPC, floating object and deco of the given
    /// pool, then starts the view's exit without waiting. DoTakePortal calls it before switching
    /// CurrentPoolId, so poolId is the pool being left.
    /// </summary>
    public void ExitPool(int poolId)
    {
        HeroController.PopBehaviour.AnimateOnExitPool();
        foreach (var npcController in NPCControllers[poolId])
        {
            npcController.PopBehaviour.AnimateOnExitPool();
        }
        foreach (var poolObjectController in FloatingObjectControllers[poolId])
        {
            poolObjectController.PopBehaviour.AnimateOnExitPool();
        }
        foreach (var decoPopBehaviour in PoolDecoPopBehaviours[poolId])
        {
            decoPopBehaviour.AnimateOnExitPool();
        }

        StartCoroutine(_gameView.DoWaitExitPool(poolId));
    }

    /// <summary>
    /// Starts the camera move first so the enter animations run during it, then waits only for the
    /// camera coroutine. With animateOnEnterPool false, only the camera moves.
    /// </summary>
    public IEnumerator DoWaitEnterCurrentPool(bool animateOnEnterPool)
    {
        var gameViewEnterCurrentPoolCoroutine = StartCoroutine(
            _gameView.DoWaitEnterCurrentPool(Level.GetPool(CurrentPoolId).CameraPos, Level.GetPool(CurrentPoolId).CameraZoomLevel)
        );

        if (animateOnEnterPool)
        {
            HeroController.PopBehaviour.AnimateOnEnterPool();
            foreach (var npcController in NPCControllers[CurrentPoolId])
            {
                npcController.PopBehaviour.AnimateOnEnterPool();
            }
            foreach (var poolObjectController in FloatingObjectControllers[CurrentPoolId])
            {
                poolObjectController.PopBehaviour.AnimateOnEnterPool();
            }
            foreach (var decoPopBehaviour in PoolDecoPopBehaviours[CurrentPoolId])
            {
                decoPopBehaviour.AnimateOnEnterPool();
            }
        }

        yield return gameViewEnterCurrentPoolCoroutine;
    }

    /// <summary>
    /// Builds every controller from Level, after clearing the view and the per-pool collections.
    /// Ground tiles and level decos become uncontrolled visuals on the Level layer. For each pool
    /// it creates water controllers, a PoolObjectController per Object item, NPC controllers and
    /// deco pop behaviours, then initialises their pop behaviours. Other item types, such as lines,
    /// stay uncontrolled visuals but remain in the pool's Items model, where the move checks find
    /// them. Portals come next and the hero last. If Level or its pools are null, it only logs an
    /// error.
    /// </summary>
    void SetupLevel()
    {
        if (Level != null && Level.Pools != null)
        {
            #region Init
            PortalControllers = new List<PortalController>();
            WaterControllers = new Dictionary<int, WaterController[,]>();
            NPCControllers = new Dictionary<int, List<NPCController>>();
            FloatingObjectControllers = new Dictionary<int, List<PoolObjectController>>();
            PoolDecoPopBehaviours = new Dictionary<int, List<AbstractBasePopVisualBehaviour>>();

            _gameView.ResetCurrentLevel();
            #endregion

            #region Un-controlled static items
            for (var i = 0; i < Level.Width; i++)
            {
                for (var j = 0; j < Level.Height; j++)
                {
                    var g = Level.Grounds[i, j];
                    if (g != null)
                    {
                        _gameView.SetupUncontrolledItem(g, PoolLayerEnum.Level);
                    }
                }
            }
            #endregion

            #region Iterate on Pools to add Water, Floating Objects, NPC and Deco
            foreach (var p in Level.Pools)
            {
                #region Water
                WaterControllers[p.Id] = new WaterController[Level.Width, Level.Height];
                for (var i = 0; i < Level.Width; i++)
                {
                    for (var j = 0; j < Level.Height; j++)
                    {
                        var w = p.Water[i, j];
                        if (w != null)
                        {
                            WaterControllers[p.Id][i, j] = _gameView.SetupControlledItem<WaterController, TiledItem>(w);
                        }
                    }
                }
                #endregion

                #region Items
                // Every pool gets a list, possibly empty, so later lookups by pool id find one
                // even when the pool has no items.
                FloatingObjectControllers[p.Id] = new List<PoolObjectController>();
                if (p.Items != null)
                {
                    foreach (var i in p.Items)
                    {
                        switch (i.Entity.EntityType)
                        {
                            case EntityTypeEnum.Object:
                                FloatingObjectControllers[p.Id].Add(
                                    _gameView.SetupControlledItem<PoolObjectController, PoolObject>(i as PoolObject)
                                );
                                break;

                            default:
                                _gameView.SetupUncontrolledItem(i, PoolLayerEnum.Pool);
                                break;
                        }
                    }
                }
                #endregion

                #region Characters
                NPCControllers[p.Id] = new List<NPCController>();
                if (p.Characters != null)
                {
                    foreach (var npc in p.Characters)
                    {
                        NPCControllers[p.Id].Add(
                            _gameView.SetupControlledItem<NPCController, Character>(npc)
                        );
                    }
                }
                #endregion

                #region Deco
                PoolDecoPopBehaviours[p.Id] = new List<AbstractBasePopVisualBehaviour>();
                if (p.Decos != null)
                {
                    foreach (var i in p.Decos)
                    {
                        PoolDecoPopBehaviours[p.Id].Add(
                            _gameView.SetupPopableUncontrolledItem(i, PoolLayerEnum.Pool)
                        );
                    }
                }
                #endregion

                #region Init Behaviours
                // Pop behaviours are initialised only after all of the pool's controllers exist.
                foreach (var npc in NPCControllers[p.Id])
                {
                    npc.PopBehaviour.Init();
                }
                foreach (var floating in FloatingObjectControllers[p.Id])
                {
                    floating.PopBehaviour.Init();
                }
                foreach (var deco in PoolDecoPopBehaviours[p.Id])
                {
                    deco.Init();
                }
                #endregion
            }
            #endregion

            #region Level
            if (Level.Decos != null)
            {
                foreach (var d in Level.Decos)
                {
                    _gameView.SetupUncontrolledItem(d, PoolLayerEnum.Level);
                }
            }

            if (Level.Portals != null)
            {
                foreach (var p in Level.Portals)
                {
                    PortalControllers.Add(
                        _gameView.SetupControlledItem<PortalController, Portal>(p)
                    );
                }
            }

            #endregion

            #region Hero
            if (Level.Hero != null)
            {
                // Assigning through the property subscribes the hero's molus-effect events.
                HeroController = _gameView.SetupControlledItem<HeroController, Character>(Level.Hero);
                HeroController.PopBehaviour.Init();
            }
            #endregion

        } else
        {
            DebugHelper.LogError("SetupLevel : level or its pool are null");
        }
    }

    /// <summary>
    /// Makes poolId current after checking that the level defines it, and throws otherwise, leaving
    /// CurrentPoolId unchanged. It only sets the id; the callers drive the exit and enter
    /// animations.
    /// </summary>
    public void ChangeCurrentPool(int poolId, bool setSpritesAlphaTo0 = true)
    {
        if (Level.GetPool(poolId) == null)
        {
            throw new Exception("ChangeCurrentPool : pool id " + poolId + " is null");
        }

        CurrentPoolId = poolId;
    }

    /// <summary>
    /// Coroutine that opens the player's turn unless the hero cannot move. The
    /// StartCoroutine&lt;bool&gt; wrapper exposes the last value the inner coroutine yields, which
    /// is its mustSkip flag. On chapter 1 level 1, the move tutorial arrow is hidden once at least
    /// one move has been counted.
    /// </summary>
    public IEnumerator DoStartPlayerTurn()
    {
        var skipPlayerTurn = this.StartCoroutine<bool>(DoSkipPlayerTurnIfCannotMove());
        yield return skipPlayerTurn.coroutine;
        if (!skipPlayerTurn.Value)
        {
            _gamePage.StartPlayerTurn();
        }

        if (Level.Chapter == 1 && Level.Number == 1 && _nbMoveInputs > 0)
        {
            _gameView.HideMoveTutorialArrow();
        }
    }

    /// <summary>
    /// Yields a final bool telling whether the turn was skipped. When the hero cannot move, it
    /// drops the pending input action. A hero that will skip forever loses; otherwise, after the
    /// configured pause, the hero's turn ends and the computer turn starts without being awaited.
    /// That computer turn ends by starting the next player turn, so turns chain through these
    /// coroutines rather than a central loop.
    /// </summary>
    IEnumerator DoSkipPlayerTurnIfCannotMove()
    {
        var mustSkip = false;
        if (!HeroController.CanMove())
        {
            _gamePage.RemoveWaitingAction();

            mustSkip = true;
            if (HeroController.WillSkipTurnForever)
            {
                StartCoroutine(DoLose());
            } else
            {
                yield return new WaitForSeconds(ScriptableObjectsManager.Settings.SkipPlayerTurnDuration);
                HeroController.EndTurn();
                StartCoroutine(DoStartComputerTurn());
            }
        }
        yield return mustSkip;
    }

    /// <summary>
    /// A DestinationId above zero teleports, and any other value leads to the win sequence. The
    /// destination is the single portal whose PortalId equals the origin's DestinationId:
    /// SingleOrDefault throws if two portals share that id, and a null result throws here. The hero
    /// loses its effect and is rebuilt on the destination's water tile, facing its arrival
    /// direction. Exit and enter animations play only when the destination lies in another pool.
    /// The checkpoint is saved after entering, so it records the new pool.
    /// </summary>
    IEnumerator DoTakePortal(PortalController originPortal)
    {
        if (originPortal.Item.DestinationId > 0)
        {
            var destinationPortal = PortalControllers.SingleOrDefault(p =>
            {
                return p.Item.PortalId == originPortal.Item.DestinationId;
            });
            if (destinationPortal == null)
            {
                throw new Exception("DoTakePortal : destination's portal is null");
            }

            HeroController.ForceRemoveActiveMolusEffect();
            HeroController.UpdatePrefabAtNewCoordinatesAndDirection(
                ScriptableObjectsManager.PrefabLibrary.HeroPrefab,
                destinationPortal.GetWaterTile(),
                destinationPortal.GetArrivalDirection()
            );

            var isSamePool = destinationPortal.Item.PoolId == originPortal.Item.PoolId;
            if (!isSamePool)
            {
                ExitPool(CurrentPoolId);
            }
            ChangeCurrentPool(destinationPortal.Item.PoolId);

            SoundManager.PlayTookPortalSound();
            yield return StartCoroutine(DoWaitEnterCurrentPool(!isSamePool));

            SaveCheckPoint();

            _gamePage.OnPlayerTakePortal();
        } else
        {
            yield return StartCoroutine(DoWaitWin());
        }

        yield return null;
    }

    /// <summary>
    /// Coroutine played when the hero leaves through a portal without destination. It starts a
    /// camera zoom and works out the newly completed goals. It then saves mission progress, stats
    /// and app data, may show the rating panel, and starts the page's win handling. Level.Goals
    /// must hold exactly one swim-out-only goal, or Single throws.
    /// </summary>
    IEnumerator DoWaitWin()
    {
        var pos = HeroController.Item.GetPositionFromTiledItem();
        StartCoroutine(_gameView.DoWaitZoomCameraTo(pos, 0.2f, 0.85f, 6f));


        #region Goals
        var firstSwimOutOfThisLevel = false;
        // Example: a swim-out goal not yet completed plus two other goals in WillSucceed gives
        // three ids. Progress is saved for them, and 3 is passed to the stats as the goal count.
        var newlyCompletedGoalUIds = new List<int>();

        var swimOutOnlyGoal = Level.Goals.Where(e => e.IsSwimOutOnly()).Single();
        if (swimOutOnlyGoal.GoalCompletion != GoalCompletionEnum.Completed)
        {
            firstSwimOutOfThisLevel = true;
            newlyCompletedGoalUIds.Add(swimOutOnlyGoal.UniqueId);
        }

        // Goals that were only marked WillSucceed during play become completed here, when the
        // level is actually won.
        var otherGoalsAppearingToBeCompleted = Level.Goals.Where(e => e.GoalCompletion == GoalCompletionEnum.WillSucceed)
                .Select(g => g.UniqueId);

        newlyCompletedGoalUIds.AddRange(otherGoalsAppearingToBeCompleted);

        if (newlyCompletedGoalUIds.Count > 0)
        {
            UserDataManager.UpdateUserMissionCompletion(Level.Chapter, Level.Number, newlyCompletedGoalUIds);
            UserDataManager.SaveUserMissionCompletion();
        }
        #endregion

        #region Stats
        if (StoreManager.HasStats)
        {
            UserDataManager.CheckUserStatDataConsistency();
            UserDataManager.UpdateUserStatData(_nbMoveInputs, newlyCompletedGoalUIds.Count, 1);
            UserDataManager.SaveUserStatData();
        }
        #endregion

        #region App
        if (UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == 1 && !UserDataManager.UserAppData.HasFinishedLevel1)
        {
            UserDataManager.UserAppData.HasFinishedLevel1 = true;
        }
        if (UserDataManager.UserAppData.LastVersionNbUsed != Application.version)
        {
            UserDataManager.UserAppData.LastVersionNbUsed = Application.version;
        }
        // Rating is asked only on the first win of this level, once both configured thresholds are
        // reached and if not already asked for this version. The flag is set after the panel
        // closes and saved just below.
        if (firstSwimOutOfThisLevel)
        {
            var nbLevelsWon = UserDataManager.GetNumberOfLevelsCompleted();
            var nbLevelsWonSinceLastUpdate = UserDataManager.IncrementNbLevelsWonSinceLastUpdate();

            if (nbLevelsWon >= ScriptableObjectsManager.Settings.NbLevelsWonToAskForRating &&
                nbLevelsWonSinceLastUpdate >= ScriptableObjectsManager.Settings.NbLevelsWonSinceLastUpdateToAskForRating &&
                !UserDataManager.UserAppData.HasBeenAskedToRateThisVersion)
            {
                yield return StartCoroutine(_gamePage.DoWaitShowRatingPanel());
                UserDataManager.UserAppData.HasBeenAskedToRateThisVersion = true;
            }
        }

        UserDataManager.SaveUserAppData();
        #endregion

        StartCoroutine(_gamePage.ManageWin());

        yield return null;
    }
    /// <summary>
    /// Plays the whistle and zooms on the hero in both branches. With a checkpoint it restores that
    /// checkpoint and play continues; without one, the page's lost handling starts.
    /// </summary>
    IEnumerator DoLose()
    {
        _soundManager.PlayWhistleSound();

        if (_checkPointNPCControllers != null)
        {
            var pos = HeroController.Item.GetPositionFromTiledItem();
            yield return StartCoroutine(_gameView.DoWaitZoomCameraTo(pos, 0.2f, 0.85f, 1, true));

            yield return StartCoroutine(RestoreCheckPoint());
        } else
        {
            var pos = HeroController.Item.GetPositionFromTiledItem();
            yield return StartCoroutine(_gameView.DoWaitZoomCameraTo(pos, 0.2f, 0.85f, 1, true));

            StartCoroutine(_gamePage.ManageLost());

            yield return null;
        }
    }

    /// <summary>
    /// Opens the store page for this app by its application identifier. It tries the store app's
    /// URI scheme first and, if OpenURL throws, falls back to the web page.
    /// </summary>
    public void OpenStorePageForRating()
    {
        try
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        } catch (Exception)
        {
            Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.identifier);
        }
    }

    /// <summary>
    /// Coroutine for the computer side. It runs numbered move steps from 1 while any current-pool
    /// NPC or floating object can move at that step. Each step marks the movers, stores forecast
    /// tiles and directions, settles frontal crashes, and forecasts drownings and NPC layouts on
    /// shared tiles. It then plays every AI move at once and waits for all of them. If an NPC then
    /// stands on the hero, the player loses and the turn stops without restarting the player turn.
    /// Otherwise drownings, depops and overcrowding are resolved before the next step. At the end,
    /// NPCs end their turn and a player turn starts.
    /// </summary>
    public IEnumerator DoStartComputerTurn()
    {
        foreach (var npcController in CurrentPoolNPCs)
        {
            npcController.StartTurn();
        }

        var moveWillAbruptlyEndTurn = false;

        for (var currentMove = 1; ; ++currentMove)
        {
            // The step number lets a mover with several moves per turn go on while others have
            // stopped. The loop ends at the first step where nobody can move.
            var moveableControllers = CurrentPoolNPCs.Where(e => e.CanMove(currentMove)).Select(f => (IMoveableAIController)f).ToList();
            moveableControllers.AddRange(CurrentPoolFloatingObjects.Where(e => e.CanMove(currentMove)).Select(f => (IMoveableAIController)f));

            if (moveableControllers.Count > 0)
            {
                moveableControllers.ForEach(e => e.WillCompleteMove = true);
                // Only movers with a forecast move are checked for crashes, and
                // SetForseenBounceBack trims this list as it classifies them.
                var frontBouncingControllers = SetForseenCoordsAndDirection(currentMove, moveableControllers);
                SetForseenBounceBack(frontBouncingControllers);

                var forseenCollateralFloatingObjectsToDestroy = new List<PoolObjectController>();
                var forseenNPCsToDrown = ForseeNPCsToDrown(out forseenCollateralFloatingObjectsToDestroy);

                SetForseenRearrange();

                #region Play moves
                // Every controller with a moveable AI behaviour plays its move, not only those
                // selected above.
                var allMoveableControllers = CurrentPoolNPCs.Where(e => e.HasMoveableAIBehaviour).Select(e => (IMoveableAIController)e).ToList();
                allMoveableControllers.AddRange(CurrentPoolFloatingObjects.Where(e => e.HasMoveableAIBehaviour).Select(e => (IMoveableAIController)e));

                var moveablesToWait = new List<YieldInstruction>();
                foreach (var moveableController in allMoveableControllers)
                {
                    // All move coroutines are started before any is awaited, so they animate
                    // together and the step lasts as long as the slowest one.
                    moveablesToWait.Add(StartCoroutine(moveableController.MoveableAIBehaviour.DoWaitMove(_gameView)));
                }

                foreach (var coroutine in moveablesToWait)
                {
                    yield return coroutine;
                }
                #endregion

                #region Depop
                // Checked right after the moves and before any removal.
                if (ExistsNPCsOnTiles(HeroController.GetCurrentOccupiedTiles()))
                {
                    moveWillAbruptlyEndTurn = true;

                    StartCoroutine(DoLose());
                }

                if (!moveWillAbruptlyEndTurn)
                {
                    #region Forseen depop
                    // Each drowned NPC starts its animation, leaves both the pool model and the
                    // controller list, and is destroyed at once. The loop walks the separate
                    // forecast list, so removing from CurrentPoolNPCs here is allowed.
                    foreach (var npcController in forseenNPCsToDrown)
                    {
                        StartCoroutine(_gameView.DoAnimationDrown(npcController.Item));
                        Level.GetPool(CurrentPoolId).Characters.Remove(npcController.Item);
                        CurrentPoolNPCs.Remove(npcController);
                        DestroyImmediate(npcController.gameObject);
                    }

                    foreach (var floatingObject in forseenCollateralFloatingObjectsToDestroy)
                    {
                        StartCoroutine(DoWaitDepopPoolObject(floatingObject, PoolObjectDepopTypeEnum.Dump));
                    }
                    #endregion

                    #region Other floating object depops
                    // A copy is needed because DoWaitDepopPoolObject removes the object from
                    // CurrentPoolFloatingObjects before its first yield, and StartCoroutine runs
                    // it that far immediately.
                    var poolObjects = CurrentPoolFloatingObjects.Select(e => e).ToList();

                    var moveablePoolObjects = new List<PoolObjectController>();
                    foreach (var floatingObject in poolObjects)
                    {
                        if (floatingObject.HasMoveableAIBehaviour)
                        {
                            moveablePoolObjects.Add(floatingObject);
                        }
                        else
                        {
                            // For a non-moving object under an NPC: a molus triggered only by NPC
                            // encounter depops, applies its effect to those NPCs and is destroyed
                            // when its depop animation ends. Any other object is dumped.
                            var floatingObjectTile = floatingObject.GetCurrentOccupiedTiles();
                            var npcsOnTile = GetNPCsOnTiles(floatingObjectTile);
                            if (npcsOnTile.Count > 0)
                            {
                                if (floatingObject.HasMolusBehaviour &&
                                    floatingObject.MolusBehaviour.ActivationTrigger == MolusActivationTriggerEnum.OnEncounterNPCOnly)
                                {
                                    var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(floatingObject, PoolObjectDepopTypeEnum.EncounterNPC));

                                    yield return StartCoroutine(floatingObject.MolusBehaviour.DoWaitApplyMolusOnTargets(npcsOnTile, true, _gameView));


                                    StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, floatingObject));
                                }
                                else
                                {
                                    StartCoroutine(DoWaitDepopPoolObject(floatingObject, PoolObjectDepopTypeEnum.Dump));
                                }
                            }
                        }
                    }
                    #endregion

                    #region Moving Molus depop
                    var poolObjectsToDepop = new List<PoolObjectController>();
                    // Each moving molus is resolved in this order. If it meets the hero, the hero
                    // receives it; otherwise, if NPCs are on its tiles, its effect is applied to
                    // them. Failing both, when another object shares its tiles or it was forecast
                    // to be destroyed in a frontal crash, every object on its tiles is collected
                    // for dumping.
                    foreach (var movingMolus in moveablePoolObjects)
                    {
                        var movingMolusTile = movingMolus.GetCurrentOccupiedTiles();

                        if (GameDataHelper.ExistsAreaIntersection(movingMolusTile, HeroController.GetCurrentOccupiedTiles()))
                        {
                            var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(movingMolus, PoolObjectDepopTypeEnum.EncounterHero));

                            yield return StartCoroutine(HeroController.DoWaitReceiveMolus(movingMolus.MolusBehaviour, false));

                            StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, movingMolus));
                        }
                        else
                        {
                            var npcsOnTile = GetNPCsOnTiles(movingMolusTile);
                            if (npcsOnTile.Count > 0)
                            {
                                var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(movingMolus, PoolObjectDepopTypeEnum.EncounterNPC));

                                yield return StartCoroutine(movingMolus.MolusBehaviour.DoWaitApplyMolusOnTargets(npcsOnTile, true, _gameView));


                                StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, movingMolus));
                            }
                            else
                            {
                                var floatingsOnTile = GetFloatingObjectsOnTiles(movingMolusTile);
                                // The count includes the moving molus itself while it is still
                                // listed, so more than one means it shares its tiles. Example: a
                                // moving molus ending on a static object gives 2, and both are
                                // dumped.
                                if (floatingsOnTile.Count > 1 || movingMolus.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.BounceBackAndGetDestroyed)
                                {
                                    foreach (var floatingOnTile in floatingsOnTile)
                                    {
                                        if (!poolObjectsToDepop.Contains(floatingOnTile))
                                        {
                                            poolObjectsToDepop.Add(floatingOnTile);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Collected objects are dumped after the loop, each once, whichever molus
                    // found them.
                    foreach (var p in poolObjectsToDepop)
                    {
                        StartCoroutine(DoWaitDepopPoolObject(p, PoolObjectDepopTypeEnum.Dump));
                    }
                    #endregion

                    // Drowns every group of more than four NPCs sharing a tile, after the depops
                    // above.
                    DrownOverCrowdedTiles();

                    #region Reset move info
                    foreach (var npcController in CurrentPoolNPCs)
                    {
                        npcController.EndMove();
                    }
                    foreach (var floatingObject in CurrentPoolFloatingObjects)
                    {
                        floatingObject.EndMove();
                    }
                    // ToList takes a copy because each self-requested depop removes its object
                    // from the live list as it starts.
                    var requestingDepopObjects = CurrentPoolFloatingObjects.Where(e => e.IsRequestingDepop).ToList();
                    foreach (var r in requestingDepopObjects)
                    {
                        StartCoroutine(DoWaitDepopPoolObject(r, PoolObjectDepopTypeEnum.SelfRequest));
                    }
                    #endregion

                    continue;
                } else
                {
                    break;
                }
                #endregion
            } else
            {
                break;
            }
        }

        // Skipped after a loss, since DoLose drives what happens next.
        if (!moveWillAbruptlyEndTurn)
        {
            foreach (var npcController in CurrentPoolNPCs)
            {
                npcController.EndTurn();
            }

            StartCoroutine(DoStartPlayerTurn());
        }
    }

    /// <summary>
    /// Stores a picked-up molus in the first empty slot and adds its button. When every slot is
    /// taken, it only shows the bag-full warning at the hero and leaves the molus out of the
    /// inventory. The caller tests whether the molus landed in the inventory to decide whether to
    /// destroy it. On the ball tutorial level, the bag tutorial is shown after storing.
    /// </summary>
    void AddMolusToInventory(PoolObjectController molus)
    {
        var emptySlotIndex = -1;
        for (var i = 0; i < NbInventorySlotsInLevel; i++)
        {
            if (_activableMoluses[i] == null)
            {
                emptySlotIndex = i;
                break;
            }
        }

        if (emptySlotIndex < 0)
        {
            _gameView.DisplayBagIsFullWarning(HeroController.SpritesTransform.position);
        }
        else
        {
            _activableMoluses[emptySlotIndex] = molus;
            _gamePage.AddMolusButton(emptySlotIndex, molus.MolusSprite, molus.MolusBehaviour.NumberOfActivation);

            if (UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == ScriptableObjectsManager.Settings.BallTutorialLevelNumber)
            {
                StartCoroutine(_gamePage.DoDisplayMolusTutorialOnBagPanel());
            }
        }
    }

    /// <summary>
    /// Records the slot being activated and starts its button highlight without waiting for it.
    /// </summary>
    IEnumerator DoWaitStartAnimateMolusActivationAtIndex(int molusIndex)
    {
        _activatingMolusIndex = molusIndex;
        StartCoroutine(_gamePage.DoWaitHighlightMolusButtonAtIndex(_activatingMolusIndex));

        yield return null;
    }

    /// <summary>
    /// Clears the highlight and resets the active slot to -1 before the first yield, so a caller
    /// reading _activatingMolusIndex right after starting this coroutine already sees -1.
    /// </summary>
    IEnumerator DoWaitStopAnimateMolusActivation()
    {
        _gamePage.StopHighlightMolusButtons();
        _activatingMolusIndex = -1;

        yield return null;
    }
    #endregion

    #region Input
    /// <summary>
    /// Reads Level, so it is only usable after DoWaitSetupGame has built the level.
    /// </summary>
    public int NbInventorySlotsInLevel
    {
        get
        {
            return Level.NbInventorySlots;
        }
    }

    public void AttemptMoveHero(DirectionEnum direction)
    {
        StartCoroutine(DoAttemptMoveHero(direction));
    }

    /// <summary>
    /// Selecting the slot already being activated cancels it. Any other slot starts its own
    /// activation, which first aborts a pending one. An index at or beyond the slot count throws.
    /// </summary>
    public void AttemptManualMolusActivation(int molusIndex)
    {
        if (molusIndex >= _activableMoluses.Length)
        {
            throw new Exception("AttemptMolusActivation(" + molusIndex + ") : list contains " + _activableMoluses.Length + " moluses");
        }

        if (_activatingMolusIndex != molusIndex)
        {
            StartCoroutine(DoAttemptMolusManualActivation(molusIndex));
        } else
        {
            StartCoroutine(DoWaitCancelMolusManualActivation());
        }
    }

    public void AttemptManualMolusCancellation()
    {
        StartCoroutine(DoWaitCancelMolusManualActivation());
    }

    /// <summary>
    /// Plays the error sound when the view refuses to move the selection in that direction.
    /// </summary>
    public void AttemptMoveTargetableTileSelection(DirectionEnum direction)
    {
        if (!_gameView.AttemptMoveTargetableTileSelection(direction))
        {
            _soundManager.PlayErrorSound();
        }
    }

    /// <summary>
    /// A null coordinate stands for the view's current keyboard or joystick selection. Only a tile
    /// in the view's targetable set is accepted, and storing it ends the wait in
    /// DoWaitHeroActivateAndApplyMolusOnTargets.
    /// </summary>
    public void AttemptSelectTarget(TileCoordinates coord)
    {
        if (coord == null)
        {
            coord = _gameView.SelectableTileSelectionCoords;
        }
        if (_gameView.TargetableTiles.Contains(coord))
        {
            _targetTileCoords.SetValue(coord);
            _gamePage.OnSelectTargetInputAccepted();
        } else
        {
            _gamePage.OnSelectTargetInputRefused();
        }
    }
    #endregion

    #region Game logic
    /// <summary>
    /// Asks each mover's AI for its forecast tile and direction at this step and stores them on the
    /// controller. It returns only the movers that reported a forecast move, in input order.
    /// </summary>
    private List<IMoveableAIController> SetForseenCoordsAndDirection(int currentMove, List<IMoveableAIController> moveableControllers)
    {
        var frontBouncingControllers = new List<IMoveableAIController>();

        foreach (var moveableController in moveableControllers)
        {
            TileCoordinates fwdCoordinates = null;
            DirectionEnum fwdDirection = DirectionEnum.None;

            var hasForseenMove = moveableController.MoveableAIBehaviour.GetForseenCoordinatesAndDirection(
                currentMove, this, out fwdCoordinates, out fwdDirection);

            if (hasForseenMove)
            {
                moveableController.UpdateForseenCoordinatesAndDirection(fwdCoordinates, fwdDirection);
                frontBouncingControllers.Add(moveableController);
            }
        }

        return frontBouncingControllers;
    }

    /// <summary>
    /// Classifies forecast frontal crashes in three passes, removing settled movers between passes
    /// so each is classified once. Pass one: two pool objects, or two threatening NPCs, that crash
    /// both get BounceBackAndGetDestroyed. Pass two: any NPC crashing into a remaining pool object
    /// gets BounceBackAndWait. Pass three: a non-threatening NPC crashing into a threatening one
    /// gets BounceBackAndWait. Two non-threatening NPCs are left unmarked. The passed list is
    /// changed in place.
    /// </summary>
    private void SetForseenBounceBack(List<IMoveableAIController> forseeingControllers)
    {
        // A frontal crash means each mover's forecast tiles meet the other's current tiles, so
        // they would swap places. Example: A on (2,3) forecast to (3,3) and B on (3,3) forecast to
        // (2,3) crash. If B instead moves on to (4,3), they do not.
        Func<IMoveableAIController, IMoveableAIController, bool> SelfWillCrashFrontally = (IMoveableAIController moveable1, IMoveableAIController moveable2) =>
        {
            return GameDataHelper.ExistsAreaIntersection(moveable1.GetCurrentOccupiedTiles(), moveable2.GetForseenOccupiedTiles())
                    &&
                    GameDataHelper.ExistsAreaIntersection(moveable2.GetCurrentOccupiedTiles(), moveable1.GetForseenOccupiedTiles());
        };
        for (var i = 0; i < forseeingControllers.Count; ++i)
        {
            if (forseeingControllers[i] is IMoveablePoolObjectController)
            {
                // Starting at i + 1 checks each pair once.
                for (var j = i + 1; j < forseeingControllers.Count; ++j)
                {
                    if (forseeingControllers[j] is IMoveablePoolObjectController &&
                        SelfWillCrashFrontally(forseeingControllers[i], forseeingControllers[j]))
                    {
                        forseeingControllers[i].ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndGetDestroyed;
                        forseeingControllers[j].ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndGetDestroyed;
                    }
                }
            }
            else if (forseeingControllers[i] is IMoveableNPCController &&
                ((IMoveableNPCController)forseeingControllers[i]).IsThreateningCharacter)
            {
                for (var j = i + 1; j < forseeingControllers.Count; ++j)
                {
                    if (forseeingControllers[j] is IMoveableNPCController &&
                        ((IMoveableNPCController)forseeingControllers[j]).IsThreateningCharacter &&
                        SelfWillCrashFrontally(forseeingControllers[i], forseeingControllers[j]))
                    {
                        forseeingControllers[i].ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndGetDestroyed;
                        forseeingControllers[j].ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndGetDestroyed;
                    }
                }
            }
        }

        // Movers destroyed in a crash take no part in the later passes.
        forseeingControllers.RemoveAll(e => e.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.BounceBackAndGetDestroyed);
        foreach (var forseeingController in forseeingControllers)
        {
            if (forseeingController is IMoveablePoolObjectController)
            {
                foreach (var forseenController in forseeingControllers)
                {
                    if (forseenController is IMoveableNPCController &&
                        SelfWillCrashFrontally(forseeingController, forseenController))
                    {
                        forseenController.ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndWait;
                    }
                }
            }
        }


        forseeingControllers.RemoveAll(e => e.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.BounceBackAndWait);
        foreach (var forseeingController in forseeingControllers)
        {
            if (forseeingController is IMoveableNPCController &&
                ((IMoveableNPCController)forseeingController).IsThreateningCharacter)
            {
                foreach (var forseenController in forseeingControllers)
                {
                    if (forseenController is IMoveableNPCController &&
                        !((IMoveableNPCController)forseenController).IsThreateningCharacter &&
                        SelfWillCrashFrontally(forseeingController, forseenController))
                    {
                        forseenController.ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndWait;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works out visual offsets and sorting orders for two to four NPCs forecast on one tile, so
    /// they stand side by side instead of overlapping. Each NPC's direction is its forecast one if
    /// it will move without bouncing back, and its current facing otherwise. The most common
    /// direction leads, and the layout branches on how many NPCs lead and how many share the tile.
    /// Offsets are added to the controllers' existing rearrange values, using distances from
    /// settings.
    /// </summary>
    void SetForseenRearrangeForTileMates(List<NPCController> npcsToRearrange)
    {
        // NPCs that bounce back or stay put keep their item's direction for the layout.
        Func<NPCController, DirectionEnum> GetForseenOrDefaultDirection = moveable =>
        {
            if (moveable.HasMoveableAIBehaviour &&
                moveable.ForseenCoordinates != null &&
                moveable.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.None)
            {
                return moveable.ForseenDirection;
            } else
            {
                return moveable.Item.Direction;
            }
        };
        // Counts other than 2, 3 or 4 add nothing.
        Action<NPCController, int> SetCommonXYOffset = (pcc, npcOnTileCount) =>
        {
            switch (npcOnTileCount)
            {
                case 4:
                    pcc.OffsetScaleRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetScaleFor4;
                    break;

                case 3:
                    pcc.OffsetScaleRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetScaleFor3;
                    break;

                case 2:
                    pcc.OffsetScaleRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetScaleFor2;
                    break;
            }
        };
        // Pushes the NPC forward along its direction, with +Y taken as Up.
        Action<NPCController> SetMainForseenDirectionOffset = (pcc) =>
        {
            var direction = GetForseenOrDefaultDirection(pcc);
            switch (direction)
            {
                case DirectionEnum.Up:
                    pcc.OffsetYRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetForward;
                    break;

                case DirectionEnum.Down:
                    pcc.OffsetYRearrange -= ScriptableObjectsManager.Settings.RearrangeOffsetForward;
                    break;

                case DirectionEnum.Right:
                    pcc.OffsetXRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetForward;
                    break;

                case DirectionEnum.Left:
                    pcc.OffsetXRearrange -= ScriptableObjectsManager.Settings.RearrangeOffsetForward;
                    break;
            }
        };
        // Pushes the NPC backward, against its direction.
        Action<NPCController> SetNonOppossedForseenDirectionOffset = (pcc) =>
        {
            var direction = GetForseenOrDefaultDirection(pcc);
            switch (direction)
            {
                case DirectionEnum.Up:
                    pcc.OffsetYRearrange -= ScriptableObjectsManager.Settings.RearrangeOffsetBackward;
                    break;

                case DirectionEnum.Down:
                    pcc.OffsetYRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetBackward;
                    break;

                case DirectionEnum.Right:
                    pcc.OffsetXRearrange -= ScriptableObjectsManager.Settings.RearrangeOffsetBackward;
                    break;

                case DirectionEnum.Left:
                    pcc.OffsetXRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetBackward;
                    break;
            }
        };
        // Shifts the NPC sideways. With byRight true it goes toward its own right-hand side, so Up
        // moves +X and Right moves -Y; with false it goes toward its left.
        Action<NPCController, bool> SetPerpendicularForseenDirectionOffset = (pcc, byRight) =>
        {
            var offset = byRight
                ? ScriptableObjectsManager.Settings.RearrangeOffsetSplitTile
                : -ScriptableObjectsManager.Settings.RearrangeOffsetSplitTile;

            var direction = GetForseenOrDefaultDirection(pcc);
            switch (direction)
            {
                case DirectionEnum.Up:
                    pcc.OffsetXRearrange += offset;
                    break;

                case DirectionEnum.Down:
                    pcc.OffsetXRearrange -= offset;
                    break;

                case DirectionEnum.Right:
                    pcc.OffsetYRearrange -= offset;
                    break;

                case DirectionEnum.Left:
                    pcc.OffsetYRearrange += offset;
                    break;
            }
        };
        // Sorting orders 0, 1 and 2 mark rows on the tile, as set in each case below.
        Action<NPCController, int> SetSortingOrderRearrange = (pcc, sortingOrder) => pcc.SortingOrderRearrange = sortingOrder;
        Func<DirectionEnum, bool> IsUpOrRight = (direction) => direction == DirectionEnum.Up || direction == DirectionEnum.Right;
        
        #region extract groups
        // Every NPC first gets the scale offset for the group size.
        foreach (var npcController in npcsToRearrange)
        {
            SetCommonXYOffset(npcController, npcsToRearrange.Count);
        }

        var directions = npcsToRearrange.Select(e => new
        {
            Controller = e,
            PredicatedDirection = GetForseenOrDefaultDirection(e)
        });
        // GroupBy keeps first-appearance order and OrderByDescending is stable, so ties go to the
        // direction seen first. Example: Up, Left, Up, Right leads with Up (count 2).
        var leadingGroupingStats = directions
            .GroupBy(e => e.PredicatedDirection)
            .Select(grp =>
            new
            {
                Direction = grp.Key,
                Count = grp.Count()
            })
        .OrderByDescending(a => a.Count)
        .First();

        DirectionEnum leadingDirection;
        // Here three NPCs face three different directions, so two share an axis and one is alone
        // on the other. Grouping by axis and taking the smaller group picks the lone one. Example:
        // Up, Left, Right gives vertical 1 and horizontal 2, so Up leads, with Left and Right
        // following.
        if (npcsToRearrange.Count == 3 && leadingGroupingStats.Count == 1)
        {
            var leadingIsHorizontalStats = directions
            .Select(f => new
            {
                Controller = f.Controller,
                PredicatedDirection = f.PredicatedDirection,
                IsHorizontal = GameDataHelper.IsHorizontal(f.PredicatedDirection)
            })
            .GroupBy(e => e.IsHorizontal)
            .Select(grp =>
            new
            {
                IsHorizontal = grp.Key,
                Total = grp.Count()
            })
            .OrderBy(a => a.Total)
            .First();

            var leadingIsHorizontal = leadingIsHorizontalStats.IsHorizontal;
            var directionsList = directions.Select(f => new
            {
                Controller = f.Controller,
                PredicatedDirection = f.PredicatedDirection,
                IsHorizontal = GameDataHelper.IsHorizontal(f.PredicatedDirection)
            });
            
            leadingDirection = directionsList.First(e => e.IsHorizontal == leadingIsHorizontal).PredicatedDirection;
        } else
        {
            leadingDirection = leadingGroupingStats.Direction;
        }

        var leadingList = directions.Where(e => e.PredicatedDirection == leadingDirection).Select(a => a.Controller).ToList();
        var followingList = directions.Where(e => !(e.PredicatedDirection == leadingDirection)).Select(a => a.Controller).ToList();

        var countLeading = leadingList.Count;
        #endregion

        switch (countLeading)
        {
            #region 4 leading
            // Four NPCs facing the same way form a diamond: one ahead, two beside, one behind.
            // IsUpOrRight picks which index takes the right side.
            case 4:
                SetMainForseenDirectionOffset(leadingList[0]);

                SetPerpendicularForseenDirectionOffset(leadingList[IsUpOrRight(leadingDirection) ? 1 : 2], true);
                SetPerpendicularForseenDirectionOffset(leadingList[IsUpOrRight(leadingDirection) ? 2 : 1], false);

                SetNonOppossedForseenDirectionOffset(leadingList[3]);

                SetSortingOrderRearrange(leadingList[0], 0);
                SetSortingOrderRearrange(leadingList[1], 1);
                SetSortingOrderRearrange(leadingList[2], 1);
                SetSortingOrderRearrange(leadingList[3], 2);
                break;
            #endregion

            #region 3 leading
            case 3:
                // Three same-facing NPCs alone on the tile: the first two step forward side by
                // side and the third stays behind.
                if (npcsToRearrange.Count == 3)
                {
                    SetMainForseenDirectionOffset(leadingList[0]);

                    SetPerpendicularForseenDirectionOffset(leadingList[IsUpOrRight(leadingDirection) ? 0 : 1], true);
                    SetMainForseenDirectionOffset(leadingList[1]);
                    SetPerpendicularForseenDirectionOffset(leadingList[IsUpOrRight(leadingDirection) ? 1 : 0], false);

                    SetNonOppossedForseenDirectionOffset(leadingList[2]);

                    SetSortingOrderRearrange(leadingList[0], 0);
                    SetSortingOrderRearrange(leadingList[1], 0);
                    SetSortingOrderRearrange(leadingList[2], 1);
                } else
                {
                    // Three leaders form a front-and-sides wedge. The fourth steps forward along
                    // its own direction if it points the opposite way. Otherwise it steps
                    // sideways, to its right when CompareDirection reports CounterClockWise.
                    SetMainForseenDirectionOffset(leadingList[0]);

                    SetPerpendicularForseenDirectionOffset(leadingList[IsUpOrRight(leadingDirection) ? 1 : 2], true);
                    SetPerpendicularForseenDirectionOffset(leadingList[IsUpOrRight(leadingDirection) ? 2 : 1], false);

                    var followingDirection = GetForseenOrDefaultDirection(followingList[0]);
                    var comparisonResult = GameDataHelper.CompareDirection(followingDirection, leadingDirection);
                    if (comparisonResult == DirectionComparisonEnum.Reverse)
                    {
                        SetMainForseenDirectionOffset(followingList[0]);
                        SetSortingOrderRearrange(followingList[0], 1);
                    } else
                    {
                        SetPerpendicularForseenDirectionOffset(followingList[0], comparisonResult == DirectionComparisonEnum.CounterClockWise);
                        SetSortingOrderRearrange(followingList[0], 2);
                    }

                    SetSortingOrderRearrange(leadingList[0], 0);
                    SetSortingOrderRearrange(leadingList[1], 1);
                    SetSortingOrderRearrange(leadingList[2], 1);
                }
                break;
            #endregion

            #region 2 leading
            case 2:
                // The two leaders always stand side by side.
                SetPerpendicularForseenDirectionOffset(leadingList[IsUpOrRight(leadingDirection) ? 0 : 1], true);
                SetPerpendicularForseenDirectionOffset(leadingList[IsUpOrRight(leadingDirection) ? 1 : 0], false);

                if (npcsToRearrange.Count == 3)
                {
                    SetMainForseenDirectionOffset(leadingList[0]);
                    SetMainForseenDirectionOffset(leadingList[1]);

                    var followingDirection = GetForseenOrDefaultDirection(followingList[0]);
                    var comparisonResult = GameDataHelper.CompareDirection(followingDirection, leadingDirection);
                    if (comparisonResult == DirectionComparisonEnum.Reverse)
                    {
                        SetMainForseenDirectionOffset(followingList[0]);
                        // cannot set same positon as leading one are not comparable
                    } else
                    {
                        SetPerpendicularForseenDirectionOffset(followingList[0], comparisonResult == DirectionComparisonEnum.CounterClockWise);

                        SetSortingOrderRearrange(leadingList[0], 0);
                        SetSortingOrderRearrange(leadingList[1], 0);
                        SetSortingOrderRearrange(followingList[0], 1);
                    }
                }
                else if (npcsToRearrange.Count == 4)
                {
                    // Four NPCs, two leading. Followers facing the same way also stand side by
                    // side, and if they point opposite to the leaders, everyone steps forward too.
                    // Otherwise everyone steps forward and the followers are pushed sideways. When
                    // the followers point opposite to each other they go to opposite sides;
                    // otherwise both go to the same side, chosen from the follower not pointing
                    // against the leaders.
                    var followingDirection0 = GetForseenOrDefaultDirection(followingList[0]);
                    var followingDirection1 = GetForseenOrDefaultDirection(followingList[1]);
                    var comparisonFollowing = GameDataHelper.CompareDirection(followingDirection0, followingDirection1);
                    var comparisonLeadingFollowing = GameDataHelper.CompareDirection(followingDirection0, leadingDirection);

                    if (comparisonFollowing == DirectionComparisonEnum.Same)
                    {
                        SetPerpendicularForseenDirectionOffset(followingList[IsUpOrRight(leadingDirection) ? 0 : 1], true);
                        SetPerpendicularForseenDirectionOffset(followingList[IsUpOrRight(leadingDirection) ? 1 : 0], false);
                        if (comparisonLeadingFollowing == DirectionComparisonEnum.Reverse)
                        {
                            SetMainForseenDirectionOffset(leadingList[0]);
                            SetMainForseenDirectionOffset(leadingList[1]);
                            SetMainForseenDirectionOffset(followingList[0]);
                            SetMainForseenDirectionOffset(followingList[1]);
                        }
                    } else
                    {
                        SetMainForseenDirectionOffset(leadingList[0]);
                        SetMainForseenDirectionOffset(leadingList[1]);
                        SetMainForseenDirectionOffset(followingList[0]);
                        SetMainForseenDirectionOffset(followingList[1]);

                        if (comparisonFollowing == DirectionComparisonEnum.Reverse)
                        {
                            SetPerpendicularForseenDirectionOffset(followingList[0], comparisonLeadingFollowing == DirectionComparisonEnum.CounterClockWise);
                            SetPerpendicularForseenDirectionOffset(followingList[1], comparisonLeadingFollowing != DirectionComparisonEnum.CounterClockWise);

                            SetSortingOrderRearrange(leadingList[0], 0);
                            SetSortingOrderRearrange(leadingList[1], 0);
                            SetSortingOrderRearrange(followingList[0], 1);
                            SetSortingOrderRearrange(followingList[1], 1);
                        }
                        else
                        {
                            var dirFollowingToUse = comparisonLeadingFollowing == DirectionComparisonEnum.Reverse
                                ? followingDirection1
                                : followingDirection0;
                            var comparisonLeadingFollowingToUse = GameDataHelper.CompareDirection(dirFollowingToUse, leadingDirection);

                            SetPerpendicularForseenDirectionOffset(followingList[0], comparisonLeadingFollowingToUse == DirectionComparisonEnum.CounterClockWise);
                            SetPerpendicularForseenDirectionOffset(followingList[1], comparisonLeadingFollowingToUse == DirectionComparisonEnum.CounterClockWise);

                            SetSortingOrderRearrange(leadingList[0], 0);
                            SetSortingOrderRearrange(leadingList[1], 0);
                            SetSortingOrderRearrange(followingList[comparisonLeadingFollowing == DirectionComparisonEnum.Reverse ? 1 : 0], 1);
                            SetSortingOrderRearrange(followingList[comparisonLeadingFollowing == DirectionComparisonEnum.Reverse ? 0 : 1], 2);
                        }
                    }
                }
                break;
            #endregion

            #region 1 leading
            case 1:
                // Two NPCs with different directions. When they point opposite ways, both move to
                // their own right so they pass; otherwise the leader steps forward and the
                // follower steps aside.
                if (npcsToRearrange.Count == 2)
                {
                    var followingDirection = GetForseenOrDefaultDirection(followingList[0]);
                    var comparisonResult = GameDataHelper.CompareDirection(followingDirection, leadingDirection);

                    // Opposite groups -> push them sideways
                    if (comparisonResult == DirectionComparisonEnum.Reverse)
                    {
                        SetPerpendicularForseenDirectionOffset(leadingList[0], true);
                        SetPerpendicularForseenDirectionOffset(followingList[0], true);
                    } else
                    {
                        SetMainForseenDirectionOffset(leadingList[0]);

                        SetPerpendicularForseenDirectionOffset(followingList[0], comparisonResult == DirectionComparisonEnum.CounterClockWise);

                        SetSortingOrderRearrange(leadingList[0], 0);
                        SetSortingOrderRearrange(followingList[0], 1);
                    }
                }
                else if (npcsToRearrange.Count == 3)
                {
                    // Three directions: the leader steps forward, and the two followers step
                    // forward and to opposite sides.
                    SetMainForseenDirectionOffset(leadingList[0]);

                    SetMainForseenDirectionOffset(followingList[0]);
                    SetMainForseenDirectionOffset(followingList[1]);

                    var followingDirection = GetForseenOrDefaultDirection(followingList[0]);
                    var comparisonResult = GameDataHelper.CompareDirection(followingDirection, leadingDirection);

                    SetPerpendicularForseenDirectionOffset(followingList[0], comparisonResult == DirectionComparisonEnum.CounterClockWise);
                    SetPerpendicularForseenDirectionOffset(followingList[1], comparisonResult != DirectionComparisonEnum.CounterClockWise);

                    SetSortingOrderRearrange(leadingList[0], 0);
                    SetSortingOrderRearrange(followingList[0], 1);
                    SetSortingOrderRearrange(followingList[1], 1);
                } else if (npcsToRearrange.Count == 4)
                {
                    // Four different directions: each steps forward and to its own right, giving a
                    // pinwheel.
                    SetMainForseenDirectionOffset(leadingList[0]);
                    SetPerpendicularForseenDirectionOffset(leadingList[0], true);

                    SetMainForseenDirectionOffset(followingList[0]);
                    SetPerpendicularForseenDirectionOffset(followingList[0], true);

                    SetMainForseenDirectionOffset(followingList[1]);
                    SetPerpendicularForseenDirectionOffset(followingList[1], true);

                    SetMainForseenDirectionOffset(followingList[2]);
                    SetPerpendicularForseenDirectionOffset(followingList[2], true);
                }
                break;
                #endregion
        }
    }

    /// <summary>
    /// Runs the tile-sharing layout once per forecast tile group. For each moving non-threatening
    /// NPC, keyed by the first of its forecast tiles, it gathers the NPCs forecast onto those
    /// tiles. It lays them out when there are two to four and none is threatening. Groups of five
    /// or more are left to DrownOverCrowdedTiles after the move.
    /// </summary>
    void SetForseenRearrange()
    {
        var tileCheckedForReorder = new List<TileCoordinates>();
        foreach (var moveableNpc in CurrentPoolNPCs)
        {
            if (moveableNpc.HasMoveableAIBehaviour && !moveableNpc.IsThreateningCharacter)
            {
                var tiles = moveableNpc.GetForseenOccupiedTiles();

                var firstTile = tiles[0];
                if (!tileCheckedForReorder.Contains(firstTile))
                {
                    var forseenNPCs = GetForseenNPCsOnTiles(tiles);
                    if (forseenNPCs.Count(e => e.IsThreateningCharacter) == 0)
                    {
                        if (forseenNPCs.Count > 1 && forseenNPCs.Count < 5)
                        {
                            SetForseenRearrangeForTileMates(forseenNPCs);
                        }
                    }
                    tileCheckedForReorder.Add(firstTile);
                }
            }
        }
    }

    /// <summary>
    /// Forecasts which NPCs drown this step, from each threatening NPC's forecast tiles. Normally
    /// the other NPCs forecast there drown. If that threatening NPC will be destroyed in a frontal
    /// crash, or more than one threatening NPC is forecast there, every NPC there drowns,
    /// threatening ones included, since the tile search finds them too. In that case the floating
    /// objects forecast there are returned as collateral. Example: two threatening NPCs and one
    /// other forecast on one tile drown all three. Lists hold no duplicates.
    /// </summary>
    List<NPCController> ForseeNPCsToDrown(out List<PoolObjectController> collateralFloatingObjectsToDestroy)
    {
        var forseenNPCsToDrown = new List<NPCController>();

        collateralFloatingObjectsToDestroy = new List<PoolObjectController>();
        foreach (var npcController in CurrentPoolNPCs)
        {
            if (npcController.IsThreateningCharacter)
            {
                var hasForseenDrown = true;
                var forseenTiles = npcController.GetForseenOccupiedTiles();
                var forseenNPCsOnTiles = GetForseenNPCsOnTiles(forseenTiles);

                if (npcController.HasMoveableAIBehaviour && npcController.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.BounceBackAndGetDestroyed)
                {
                    hasForseenDrown = false;
                } else if (forseenNPCsOnTiles.Count(e => e.IsThreateningCharacter) > 1)
                {
                    hasForseenDrown = false;
                } else
                {
                    foreach (var forseenNPC in forseenNPCsOnTiles)
                    {
                        if (forseenNPC != npcController && !forseenNPCsToDrown.Contains(forseenNPC))
                        {
                            forseenNPCsToDrown.Add(forseenNPC);
                        }
                    }
                }

                if (!hasForseenDrown)
                {
                    foreach (var forseenNPC in forseenNPCsOnTiles)
                    {
                        if (!forseenNPCsToDrown.Contains(forseenNPC))
                        {
                            forseenNPCsToDrown.Add(forseenNPC);
                        }
                    }
                    
                    var forseenOccupiedFloatingObjects = GetForseenFloatingObjectsOnTiles(forseenTiles);
                    foreach (var forseenOccupiedFloatingObject in forseenOccupiedFloatingObjects)
                    {
                        if (!collateralFloatingObjectsToDestroy.Contains(forseenOccupiedFloatingObject))
                        {
                            collateralFloatingObjectsToDestroy.Add(forseenOccupiedFloatingObject);
                        }
                    }
                }
            }
        }
        return forseenNPCsToDrown;
    }

    /// <summary>
    /// After the move, drowns every NPC on a tile holding more than four. Only tiles that are the
    /// first occupied tile of some moving non-threatening NPC are checked. Example: five NPCs
    /// ending on one tile are all removed, while four are left for the layout. GetNPCsOnTiles
    /// returns a new list, so removing from CurrentPoolNPCs inside the loop is allowed.
    /// </summary>
    void DrownOverCrowdedTiles()
    {
        var tileCheckedForReorder = new List<TileCoordinates>();
        foreach (var moveableNpc in CurrentPoolNPCs)
        {
            if (moveableNpc.HasMoveableAIBehaviour && !moveableNpc.IsThreateningCharacter)
            {
                var tiles = moveableNpc.GetCurrentOccupiedTiles();

                var firstTile = tiles[0];
                if (!tileCheckedForReorder.Contains(firstTile))
                {
                    tileCheckedForReorder.Add(firstTile);
                }
            }
        }

        foreach (var tileCoord in tileCheckedForReorder)
        {
            var npcsOnTile = GetNPCsOnTiles(new List<TileCoordinates> { tileCoord });
            if (npcsOnTile.Count > 4)
            {
                foreach (var npc in npcsOnTile)
                {
                    StartCoroutine(_gameView.DoAnimationDrown(npc.Item));
                    Level.GetPool(CurrentPoolId).Characters.Remove(npc.Item);
                    CurrentPoolNPCs.Remove(npc);
                    DebugHelper.Log(npc.name + " has been removed (over-crowded)");
                    DestroyImmediate(npc.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Coroutine behind a hero move input. It clears portal highlights and the portal camera zoom,
    /// then runs numbered steps while the hero can move. Each step may take a portal and checks
    /// bounds, lines and possible alternatives. It then plays the step, handles NPC contact,
    /// pick-ups and molus hits, and highlights any portal reached. Refusing the first step refuses
    /// the input and keeps the player's turn. Otherwise, unless a portal or a loss ended it, the
    /// hero's turn ends and the computer turn starts.
    /// </summary>
    IEnumerator DoAttemptMoveHero(DirectionEnum direction)
    {
        foreach (var p in PortalControllers)
        {
            p.StopHighlight();
        }
        if (_isHeroOnPortal)
        {
            StartCoroutine(_gameView.DoWaitMoveCameraBackToSavedSettings(2));
            _isHeroOnPortal = false;
        }

        var moveWillAbruptlyEndTurn = false;
        for (var currentMove = 1; !moveWillAbruptlyEndTurn && HeroController.CanMove(currentMove); ++currentMove)
        {
            var occupiedTiles = HeroController.GetCurrentOccupiedTiles();
            // A portal on the hero's tiles is taken when its escaping direction equals the input.
            // Portals are ordered by DestinationId, and the first match wins.
            var pcs = GetPortalsOnTiles(occupiedTiles);
            foreach (var p in pcs)
            {
                if (p.GetEscapingDirection() == direction)
                {
                    moveWillAbruptlyEndTurn = true;

                    StartCoroutine(DoTakePortal(p));
                    break;
                }
            }

            if (!moveWillAbruptlyEndTurn)
            {
                #region Lines observation
                // A hero standing on a line may not step onto that line's other tiles; the hero's
                // own tiles are removed from the forbidden set. Example: on one end of a
                // three-tile line, the other two tiles are forbidden.
                var forbiddenLineTiles = new List<TileCoordinates>();

                var lines = GetCurrentPoolLinesOnTilesFromModel(occupiedTiles);
                foreach (var l in lines)
                {
                    forbiddenLineTiles.AddRange(l.GetOccupiedTiles());
                }
                forbiddenLineTiles.RemoveAll(t => occupiedTiles.Contains(t));
                #endregion

                #region Move constraint
                var existsAlternative = false;
                var canMoveInNextDirection = true;

                var nextCoordinates = HeroController.MoveBehaviour.GetForseenCoordinatesWhenMovingInDirection(
                    currentMove,
                    direction,
                    out existsAlternative);
                var nextTiles = HeroController.GetOccupiedTilesAtCoordAndDirection(
                    nextCoordinates,
                    direction);

                // Tries the primary step; while it is blocked and the move behaviour reports an
                // alternative, it asks again with the alternative flag. The next tiles must all be
                // water of the current pool and avoid forbidden line tiles. They also may not
                // include two tiles of the same line, which shows as a line repeated in the
                // per-tile result.
                while (true)
                {
                    if (IsOutOfCurrentPoolFromModel(nextTiles))
                    {
                        canMoveInNextDirection = false;
                    }

                    if (canMoveInNextDirection)
                    {
                        if (nextTiles.Any(t => forbiddenLineTiles.Contains(t)) ||
                            GetCurrentPoolLinesOnTilesFromModel(nextTiles).GroupBy(a => a).Any(b => b.Count() > 1))
                        {
                            canMoveInNextDirection = false;
                        }
                    }

                    if (!canMoveInNextDirection && existsAlternative)
                    {
                        canMoveInNextDirection = true;
                        nextCoordinates = HeroController.MoveBehaviour.GetForseenCoordinatesWhenMovingInDirection(
                            currentMove,
                            direction,
                            out existsAlternative,
                            true);
                        nextTiles = HeroController.GetOccupiedTilesAtCoordAndDirection(
                            nextCoordinates,
                            direction);
                    }
                    else
                    {
                        break;
                    }
                }

                // A blocked later step only plays a softer error. The loop goes on with the next
                // step number, so a later step may still play.
                if (!canMoveInNextDirection)
                {
                    if (currentMove == 1)
                    {
                        moveWillAbruptlyEndTurn = true;

                        _gamePage.OnMoveHeroInputRefused();
                    } else
                    {
                        SoundManager.PlayErrorSound(1.5f);
                    }

                    continue;
                }
                #endregion

                #region Play move
                // Only the first step counts as a move input, and it triggers a goal check on the
                // new count.
                if (currentMove == 1)
                {
                    _gamePage.OnMoveHeroInputAccepted();

                    _nbMoveInputs++;
                    _gamePage.UpdateNbMovesPanel(_nbMoveInputs);

                    CheckForAimedGoalsCompletion(AimedGoalCompletionTriggerEnum.NbMoveInputsUpdate, null);
                }

                HeroController.UpdateForseenCoordinatesAndDirection(nextCoordinates, direction);
                yield return StartCoroutine(HeroController.MoveBehaviour.DoWaitMove(_gameView));
                #endregion

                #region Depop
                // The hero stepped onto an NPC: the turn ends in a loss and the remaining steps
                // are skipped.
                if (ExistsNPCsOnTiles(HeroController.GetCurrentOccupiedTiles()))
                {
                    moveWillAbruptlyEndTurn = true;

                    StartCoroutine(DoLose());
                    break;
                }

                var poolObjects = GetFloatingObjectsOnTiles(HeroController.GetCurrentOccupiedTiles());
                var moveablePoolObjects = new List<PoolObjectController>();
                // Static objects start their depop first. A manual molus is stored, and destroyed
                // after its depop only if the bag was full. Any other molus is activated at once,
                // and plain objects are destroyed after their depop animation.
                foreach (var poolObject in poolObjects)
                {
                    if (poolObject.HasMoveableAIBehaviour)
                    {
                        moveablePoolObjects.Add(poolObject);
                    } else
                    {
                        var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(poolObject, PoolObjectDepopTypeEnum.EncounterHero));

                        if (poolObject.HasMolusBehaviour)
                        {
                            if (poolObject.MolusBehaviour.ActivationTrigger == MolusActivationTriggerEnum.ByPlayerManualActivation)
                            {
                                AddMolusToInventory(poolObject);
                                if (!_activableMoluses.Contains(poolObject))
                                {
                                    StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, poolObject));
                                }
                            } else
                            {
                                yield return StartCoroutine(DoWaitHeroActivateMolus(poolObject, true));

                                StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, poolObject));
                            }
                        } else
                        {
                            StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, poolObject));
                        }
                    }
                }
                // Moving moluses on the hero's tiles are received while the hero is moving, then
                // destroyed after their depop animation.
                foreach (var movingMolus in moveablePoolObjects)
                {
                    var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(movingMolus, PoolObjectDepopTypeEnum.EncounterHero));

                    yield return StartCoroutine(HeroController.DoWaitReceiveMolus(movingMolus.MolusBehaviour, true));

                    StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, movingMolus));
                }
                #endregion

                HeroController.EndMove();
                #region Observer

                // Highlights every portal now under the hero and zooms on the first one. Its
                // DestinationId picks the portal sound or the ladder sound.
                var portalsOnNextCoordinates = GetPortalsOnTiles(HeroController.GetCurrentOccupiedTiles());
                PortalController firstPortalController = null;
                foreach (var portalController in portalsOnNextCoordinates)
                {
                    portalController.StartHighlight();
                    if (firstPortalController == null)
                    {
                        firstPortalController = portalController;
                    }
                }
                if (firstPortalController != null)
                {
                    var tilePos = firstPortalController.GetWaterTile().GetPositionFromTileCoordinates();
                    StartCoroutine(_gameView.DoWaitZoomCameraTo(tilePos, 0.3f, 0.95f, 2f));

                    _isHeroOnPortal = true;

                    if (firstPortalController.Item.DestinationId > 0)
                    {
                        _soundManager.PlayOnPortalSound();
                    } else
                    {
                        _soundManager.PlayOnLadderSound();
                    }
                }

                #endregion
            }
        }

        if (!moveWillAbruptlyEndTurn)
        {
            HeroController.EndTurn();

            StartCoroutine(DoStartComputerTurn());
        }
    }

    /// <summary>
    /// Coroutine for a manual molus from the bag. A pending activation is aborted first, then the
    /// slot is highlighted. If the molus can be activated, activation may wait for a target. On
    /// success the highlight stops and a charge is spent; when none is left, the slot is cleared
    /// and the molus destroyed. The skip check then decides whether the hero's turn goes on. A
    /// molus that cannot be activated is cancelled.
    /// </summary>
    IEnumerator DoAttemptMolusManualActivation(int molusIndex)
    {
        if (_activatingMolusIndex != -1)
        {
            yield return StartCoroutine(DoWaitAbortManualMolusActivation());
        }

        yield return StartCoroutine(DoWaitStartAnimateMolusActivationAtIndex(molusIndex));

        var molus = _activableMoluses[molusIndex];
        if (molus != null && molus.MolusBehaviour != null && molus.MolusBehaviour.CanBeActivated())
        {
            var activateCoroutine = this.StartCoroutine<bool>(DoWaitHeroActivateMolus(molus, false));
            yield return activateCoroutine.coroutine;
            var hasActivated = activateCoroutine.Value;

            if (hasActivated)
            {
                // Read before the stop coroutine starts, because that coroutine resets
                // _activatingMolusIndex to -1 immediately.
                var previouslySelectedIndex = _activatingMolusIndex;
                StartCoroutine(DoWaitStopAnimateMolusActivation());

                // Example: NumberOfActivation 2 leaves 1, so the count is decremented and shown.
                // At 1 it leaves 0 and the slot is emptied.
                var NbActivationLeft = molus.MolusBehaviour.NumberOfActivation - 1;
                if (NbActivationLeft <= 0)
                {
                    _gamePage.RemoveMolusButtonAtIndex(previouslySelectedIndex);

                    _activableMoluses[previouslySelectedIndex] = null;
                    DestroyImmediate(molus.gameObject);
                } else
                {
                    molus.MolusBehaviour.NumberOfActivation--;
                    _gamePage.UpdateMolusDisplay(previouslySelectedIndex, NbActivationLeft);
                }

                var skipPlayerTurn = this.StartCoroutine<bool>(DoSkipPlayerTurnIfCannotMove());
                yield return skipPlayerTurn.coroutine;
                _gamePage.OnManualMolusConsumed(skipPlayerTurn.Value);
            }
        }
        else
        {
            StartCoroutine(DoWaitCancelMolusManualActivation());

        }
    }

    IEnumerator DoWaitCancelMolusManualActivation()
    {
        yield return StartCoroutine(DoWaitAbortManualMolusActivation());
        _gamePage.OnManualMolusActivationCancelled();
    }

    /// <summary>
    /// A null target is what DoWaitHeroActivateAndApplyMolusOnTargets reads as no activation, so it
    /// is set before anything else. The area highlight is then cleared before the slot highlight.
    /// </summary>
    IEnumerator DoWaitAbortManualMolusActivation()
    {
        _targetTileCoords.SetValue(null);

        yield return StartCoroutine(DoWaitStopHighlightTargetableArea());
        yield return StartCoroutine(DoWaitStopAnimateMolusActivation());
    }

    /// <summary>
    /// Raises the depop event and removes the object from the pool model and the live list before
    /// its first yield, so callers' lists are updated at once. Encounter types only animate and
    /// leave destruction to the caller through DoWaitDestroyPoolObjectAfterDepop. Dump and
    /// SelfRequest destroy the object themselves. A hero encounter also counts toward goals.
    /// </summary>
    IEnumerator DoWaitDepopPoolObject(PoolObjectController poolObjectController, PoolObjectDepopTypeEnum depopType)
    {
        poolObjectController.RaiseOnDepop(depopType);
        Level.GetPool(CurrentPoolId).Items.Remove(poolObjectController.Item);
        CurrentPoolFloatingObjects.Remove(poolObjectController);

        switch (depopType)
        {
            case PoolObjectDepopTypeEnum.EncounterNPC:
                yield return StartCoroutine(poolObjectController.PopBehaviour.DoWaitAnimationEncounterCharacter(_gameView));
                break;

            case PoolObjectDepopTypeEnum.EncounterHero:
                CheckForAimedGoalsCompletion(AimedGoalCompletionTriggerEnum.PoolObjectDepop, poolObjectController);
                yield return StartCoroutine(poolObjectController.PopBehaviour.DoWaitAnimationEncounterCharacter(_gameView));
                break;

            case PoolObjectDepopTypeEnum.Dump:
                yield return StartCoroutine(poolObjectController.PopBehaviour.DoWaitAnimationDump(_gameView));
                DestroyImmediate(poolObjectController.gameObject);
                break;

            case PoolObjectDepopTypeEnum.SelfRequest:
                yield return StartCoroutine(poolObjectController.PopBehaviour.DoWaitAnimationSelfRemoval(_gameView));
                DestroyImmediate(poolObjectController.gameObject);
                break;

            default:
                throw new Exception("DoWaitDepopPoolObject : unknown depop type");
        }
    }

    /// <summary>
    /// Waits for the given depop coroutine, so the object is destroyed only after its animation
    /// ends.
    /// </summary>
    IEnumerator DoWaitDestroyPoolObjectAfterDepop(YieldInstruction depopCoroutine, PoolObjectController floatingObject)
    {
        yield return depopCoroutine;
        DestroyImmediate(floatingObject.gameObject);
    }

    /// <summary>
    /// Activates a molus on the hero's side according to its activation mode. A throwable one waits
    /// for a target and can come back unactivated, an equipment one swaps the hero's equipment, and
    /// any other is received by the hero. Success triggers a goal check. The last yield is the bool
    /// read through StartCoroutine&lt;bool&gt;.
    /// </summary>
    IEnumerator DoWaitHeroActivateMolus(PoolObjectController molus, bool heroIsMoving)
    {
        var hasActivated = false;

        switch (molus.MolusBehaviour.HeroSpecificActivationMode)
        {
            case HeroSpecificMolusActivationModeEnum.ThrowOnTargets:
                _soundManager.PlayThrowableMolusActivatedSound();
                var activationCoroutine = this.StartCoroutine<bool>(DoWaitHeroActivateAndApplyMolusOnTargets(molus));
                yield return activationCoroutine.coroutine;
                hasActivated = activationCoroutine.Value;
                _soundManager.PlayMolusThrownSound();
                break;

            case HeroSpecificMolusActivationModeEnum.ChangeEquipmentPrefab:
                _soundManager.PlayNotThrowableMolusActivatedSound();
                yield return StartCoroutine(molus.MolusBehaviour.DoWaitChangeEquipment(HeroController, _gameView));
                hasActivated = true;
                break;

            default:
                _soundManager.PlayNotThrowableMolusActivatedSound();
                yield return StartCoroutine(HeroController.DoWaitReceiveMolus(molus.MolusBehaviour, heroIsMoving));
                hasActivated = true;
                break;
        }

        if (hasActivated)
        {
            CheckForAimedGoalsCompletion(AimedGoalCompletionTriggerEnum.PoolObjectActivated, molus);
        }

        yield return hasActivated;
    }

    /// <summary>
    /// Highlights the area, empties the target holder and polls once per frame until input or an
    /// abort fills it. A null value means aborted, and the abort path clears the highlights.
    /// Otherwise it clears them, plays a self-removal for hero-only moluses and throws at the
    /// chosen tile. It throws onto any targetable NPCs there, or else onto the tile, dumping the
    /// first floating object found on it. It yields whether a target was chosen.
    /// </summary>
    IEnumerator DoWaitHeroActivateAndApplyMolusOnTargets(PoolObjectController molus)
    {
        StartHighlightTargetableArea(molus.MolusBehaviour);

        _targetTileCoords.Empty();
        while (_targetTileCoords.IsEmpty)
        {
            yield return null;
        }
        var coords = _targetTileCoords.Value;
        var hasActivated = coords != null;
        if (hasActivated)
        {
            StartCoroutine(DoWaitStopHighlightTargetableArea());

            if(molus.MolusBehaviour.ActivationTrigger == MolusActivationTriggerEnum.OnEncounterHeroOnly)
            {
                StartCoroutine(molus.PopBehaviour.DoWaitAnimationSelfRemoval(_gameView, 0.2f));
            }

            var npcs = GetTargetableNPCsOnTiles(molus.MolusBehaviour, new List<TileCoordinates> { coords });
            var poolObjects = GetTargetablePoolObjectsOnTiles(molus.MolusBehaviour, new List<TileCoordinates> { coords });

            // On the ball tutorial level, a throw that hits no NPC or is aimed at the checked row
            // invites the player to restart.
            if (UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == ScriptableObjectsManager.Settings.BallTutorialLevelNumber)
            {
                if (npcs.Count == 0 || coords.y == 4)
                {
                    StartCoroutine(_gamePage.DoInviteToRestart());
                }
            }

            if (npcs.Count > 0)
            {
                yield return StartCoroutine(molus.MolusBehaviour.DoWaitThrowAndApplyMolusOnTargets(coords, npcs, false, _gameView));
            } else
            {
                yield return StartCoroutine(molus.MolusBehaviour.DoWaitThrowMolusOnPoolObject(coords, _gameView));
                if (poolObjects.Count > 0)
                {
                    StartCoroutine(DoWaitDepopPoolObject(poolObjects[0], PoolObjectDepopTypeEnum.Dump));
                }
            }
        }

        yield return hasActivated;
    }

    /// <summary>
    /// Gets the targetable area and an initial selection from the molus, given the hero's tiles and
    /// facing. The initial selection is passed only once the player has moved with keyboard or
    /// joystick. Targetable NPCs and floating objects in the area are highlighted. On the ball
    /// tutorial level with one target NPC, the tutorial arrow is placed by that NPC's row.
    /// </summary>
    void StartHighlightTargetableArea(MolusBaseBehaviour molusBehaviour)
    {
        TileCoordinates originalSelectionCoord = null;
        var potentiallyTargetableArea = molusBehaviour.GetTargetableArea(
            HeroController.GetCurrentOccupiedTiles(), HeroController.CurrentDirection, out originalSelectionCoord);

        _gameView.StartHighlightSelectableTilesArea(HeroController.GetCurrentOccupiedTiles(), potentiallyTargetableArea, _gamePage.HasAlreadyMovedUsingKeyboardOrJoystick ? originalSelectionCoord : null);
        var npcs = GetTargetableNPCsOnTiles(molusBehaviour, _gameView.TargetableTiles);
        foreach (var npc in npcs)
        {
            npc.StartHighlight();
        }

        if (UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == ScriptableObjectsManager.Settings.BallTutorialLevelNumber)
        {
            _gamePage.HideMolusTutorialOnBagPanel();
            if (npcs.Count == 1)
            {
                Vector2 pos;
                if (npcs[0].CurrentCoordinates.y == 5)
                {
                    pos = ScriptableObjectsManager.Settings.TutorialArrowIfNPCOnTop;
                }
                else if (npcs[0].CurrentCoordinates.y == 4)
                {
                    pos = ScriptableObjectsManager.Settings.TutorialArrowIfNPCInMiddle;
                } else
                {
                    pos = ScriptableObjectsManager.Settings.TutorialArrowIfNPCOnBottom;
                }

                _gamePage.DisplayMolusTutorialTargetArrowAtPosition(pos);
            }
        }

        var poolObjects = GetTargetablePoolObjectsOnTiles(molusBehaviour, _gameView.TargetableTiles);
        foreach (var poolObject in poolObjects)
        {
            poolObject.StartHighlight();
        }

        _gamePage.OnPlayerAttemptTargetSelection();
    }

    /// <summary>
    /// Reads the view's targetable tiles before asking the view to stop its highlight, and
    /// unhighlights every NPC and floating object on them, targetable or not.
    /// </summary>
    IEnumerator DoWaitStopHighlightTargetableArea()
    {
        var npcs = GetNPCsOnTiles(_gameView.TargetableTiles);
        foreach(var npc in npcs)
        {
            npc.StopHighlight();
        }
        if (npcs.Count == 1 && UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == ScriptableObjectsManager.Settings.BallTutorialLevelNumber)
        {
            _gamePage.HideMolusTutorialArrowOnNPC();
        }

        var poolObjects = GetFloatingObjectsOnTiles(_gameView.TargetableTiles);
        foreach (var poolObject in poolObjects)
        {
            poolObject.StopHighlight();
        }

        yield return StartCoroutine(_gameView.DoWaitStopHighlightArea());
    }
    #endregion

    #region Event
    /// <summary>
    /// These handlers forward hero molus-effect changes to the page; the HeroController setter
    /// subscribes them.
    /// </summary>
    private void HeroController_OnMolusEffectAppliedEvent(object sender, EventArgs args)
    {
        _gamePage.OnEffectiveMolusSetOnHero(HeroController.ActiveMolusSprite, HeroController.ActiveMolusEffect.LastForXRemainingTurns);
    }
    private void HeroController_OnMolusEffectRemovedEvent(object sender, EventArgs args)
    {
        _gamePage.OnEffectiveMolusRemovedFromHero();
    }

    void HeroController_OnMolusEffectLastForXTurnsChangedEvent(object sender, EventArgs e)
    {
        _gamePage.OnEffectiveMolusUpdate(HeroController.ActiveMolusEffect.LastForXRemainingTurns);
    }
    #endregion

    #region Aims
    /// <summary>
    /// Loads the saved completion for each goal, indexed by its UniqueId. Each goal not yet
    /// completed is then checked for a WillSucceed state it already meets.
    /// </summary>
    private void SetUpAimedGoalsCompletion()
    {
        var levelGoalsCompletion = UserDataManager.GetLevelMission(Level.Chapter, Level.Number).GetGoalMissions();
        foreach (var aimedGoal in Level.Goals)
        {
            aimedGoal.Setup(levelGoalsCompletion[aimedGoal.UniqueId]);
            if (aimedGoal.GoalCompletion != GoalCompletionEnum.Completed)
            {
                aimedGoal.CheckAndSetCompletionToWillSucceed();
            }
        }
    }

    /// <summary>
    /// Feeds a trigger to every goal still open, meaning neither completed nor WillFail. The first
    /// aim that fails marks its goal WillFail and stops updating that goal's later aims. If an aim
    /// just succeeded, the goal itself checks whether all aims hold and becomes WillSucceed.
    /// poolObject is null for the move-count trigger, but the trigger test comes first, so it is
    /// never dereferenced then.
    /// </summary>
    private void CheckForAimedGoalsCompletion(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject)
    {
        // A hero picking up a non-moving molus is not counted as a depop; its activation reports
        // PoolObjectActivated instead.
        if (checkTrigger == AimedGoalCompletionTriggerEnum.PoolObjectDepop &&
            poolObject.HasMolusBehaviour && !poolObject.HasMoveableAIBehaviour)
        {
            return;
        }

        foreach (var aimedGoal in Level.Goals)
        {
            if (aimedGoal.GoalCompletion != GoalCompletionEnum.Completed &&
                aimedGoal.GoalCompletion != GoalCompletionEnum.WillFail)
            {
                var testAllAimsSucceed = false;

                foreach (var aim in aimedGoal.Aims)
                {
                    var updateStatus = aim.UpdateOnTrigger(checkTrigger, poolObject);

                    if (updateStatus == AimStatusUpdateOnTriggerEnum.HasJustFailed)
                    {
                        testAllAimsSucceed = false;
                        aimedGoal.SetCompletionToWillFail();
                        _gamePage.UpdateObjectiveIndicators(aimedGoal.Index, GoalCompletionEnum.WillFail);
                        break;
                    }
                    else if (updateStatus == AimStatusUpdateOnTriggerEnum.HasJustSucceed)
                    {
                        testAllAimsSucceed = true;
                    }
                }

                if (testAllAimsSucceed && aimedGoal.CheckAndSetCompletionToWillSucceed())
                {
                    _gamePage.UpdateObjectiveIndicators(aimedGoal.Index, GoalCompletionEnum.WillSucceed);
                }
            }
        }
    }
    #endregion

    #region Observer

    /// <summary>
    /// Get actual model lines from current pool and compare them to tile coordinates
    /// </summary>
    public List<TiledItem> GetCurrentPoolLinesOnTilesFromModel(List<TileCoordinates> areaToCheck)
    {
        // Reads the model's pool items, not the controllers, tile by tile. A line covering several
        // of the checked tiles is added once per tile, which lets the hero move check spot a
        // footprint spanning one line twice.
        var lineItems = new List<TiledItem>();
        foreach (var tileCoord in areaToCheck)
        {
            // Search in lines
            var lines = Level.GetPool(CurrentPoolId).Items.Where(i => i.Entity.EntityType == EntityTypeEnum.Line &&
                    i.GetOccupiedTiles().Contains(tileCoord));

            if (lines != null && lines.Count() > 0)
            {
                lineItems.AddRange(lines);
            }
        }

        return lineItems;
    }

    /// <summary>
    /// Get actual model corners from current pool and compare them to tile coordinates
    /// </summary>
    public List<TiledItem> GetCurrentPoolCornersOnTilesFromModel(List<TileCoordinates> areaToCheck)
    {
        // Corners match only by their anchor Coordinates, unlike lines, which match any occupied
        // tile.
        var cornerItems = new List<TiledItem>();
        foreach (var tileCoord in areaToCheck)
        {
            var corners = Level.GetPool(CurrentPoolId).Items.Where(i => i.Entity.EntityType == EntityTypeEnum.Corner &&
                    i.Coordinates.Equals(tileCoord));

            if (corners != null && corners.Count() > 0)
            {
                cornerItems.AddRange(corners);
            }
        }

        return cornerItems;
    }

    /// <summary>
    /// Check whether any of the tile coordinates is outside the current pool's water
    /// </summary>
    public bool IsOutOfCurrentPoolFromModel(List<TileCoordinates> areaToCheck)
    {
        // Returns true when any tile lies outside the level grid or has no water in the current
        // pool. The bounds test comes first, so the array is never indexed out of range. An empty
        // list gives false.
        bool isOut = false;
        foreach (var tileCoord in areaToCheck)
        {
            if (tileCoord.x < 0 || tileCoord.x >= Level.Width || tileCoord.y < 0 || tileCoord.y >= Level.Height ||
                Level.GetPool(CurrentPoolId).Water[tileCoord.x, tileCoord.y] == null)
            {
                isOut = true;
                break;
            }
        }

        return isOut;
    }

    public bool TileHasGroundType(TileCoordinates tileCoord, out GroundTypeEnum groundType)
    {
        // Out of bounds or without ground it returns false and leaves groundType at RaisedGround,
        // so callers must check the result.
        var hasGround = false;
        groundType = GroundTypeEnum.RaisedGround;
        if (tileCoord.x >= 0 && tileCoord.x < Level.Width && tileCoord.y >= 0 && tileCoord.y < Level.Height)
        {
            var ground = Level.Grounds[tileCoord.x, tileCoord.y];
            if (ground != null)
            {
                hasGround = true;
                groundType = ground.GroundType;
            }
        }
        return hasGround;
    }

    public bool ExistsNPCsOnTiles(List<TileCoordinates> areaToCheck)
    {
        // Uses current tiles, not forecast ones, and stops at the first tile with an NPC.
        bool hasFound = false;
        foreach (var tileCoord in areaToCheck)
        {
            hasFound = CurrentPoolNPCs.Exists(pcc => pcc.GetCurrentOccupiedTiles().Contains(tileCoord));
            if (hasFound)
            {
                break;
            }
        }
        return hasFound;
    }

    public List<PortalController> GetPortalsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var pcs = new List<PortalController>();
        foreach (var tileCoord in areaToCheck)
        {
            // A portal is added once per checked tile it covers, and on each tile portals come in
            // ascending DestinationId.
            var pcsOnTile = PortalControllers.Where(p => p.GetCurrentOccupiedTiles().Contains(tileCoord)).OrderBy(p => p.Item.DestinationId);
            if (pcsOnTile != null && pcsOnTile.Count() > 0)
            {
                pcs.AddRange(pcsOnTile);
            }
        }
        return pcs;
    }

    public List<PoolObjectController> GetFloatingObjectsOnTiles(List<TileCoordinates> areaToCheck)
    {
        // Deduplicated, in order of first appearance across the tiles.
        var pcs = new List<PoolObjectController>();
        foreach (var tileCoord in areaToCheck)
        {
            var pcsOnTile = CurrentPoolFloatingObjects.Where(e => e.GetCurrentOccupiedTiles().Contains(tileCoord));
            if (pcsOnTile != null)
            {
                foreach (var p in pcsOnTile)
                {
                    if(!pcs.Contains(p))
                    {
                        pcs.Add(p);
                    }
                }
            }
        }
        return pcs;
    }

    public List<PoolObjectController> GetTargetablePoolObjectsOnTiles(MolusBaseBehaviour molusBehaviour, List<TileCoordinates> areaToCheck)
    {
        return GetFloatingObjectsOnTiles(areaToCheck);
    }

    public List<NPCController> GetNPCsOnTiles(List<TileCoordinates> areaToCheck)
    {
        // Not deduplicated: an NPC covering several checked tiles appears once per tile, which
        // raises Count accordingly.
        var npcs = new List<NPCController>();
        foreach (var tileCoord in areaToCheck)
        {
            var pccsOnTile = CurrentPoolNPCs.Where(pcc => pcc.GetCurrentOccupiedTiles().Contains(tileCoord));
            if (pccsOnTile != null && pccsOnTile.Count() > 0)
            {
                npcs.AddRange(pccsOnTile);
            }
        }
        return npcs;
    }
    
    public List<NPCController> GetTargetableNPCsOnTiles(MolusBaseBehaviour molusBehaviour, List<TileCoordinates> areaToCheck)
    {
        // Keeps only NPCs the molus can target, each once.
        var npcs = new List<NPCController>();
        foreach (var tileCoord in areaToCheck)
        {
            var pccsOnTile = CurrentPoolNPCs.Where(pcc => pcc.GetCurrentOccupiedTiles().Contains(tileCoord) &&
                molusBehaviour.CanTarget(pcc));
            if (pccsOnTile != null)
            {
                foreach(var pcc in pccsOnTile)
                {
                    if (!npcs.Contains(pcc))
                    {
                        npcs.Add(pcc);
                    }
                }
            }
        }
        return npcs;
    }

    public List<WaterController> GetWaterControllersFromPool(int poolId)
    {
        // Walks x, then y, over the level grid and returns the non-null water controllers. It
        // returns an empty list when Level is null, and a pool id absent from WaterControllers
        // throws KeyNotFoundException.
        var ws = new List<WaterController>();

        if (Level != null)
        {
            for (var i = 0; i < Level.Width; i++)
            {
                for (var j = 0; j < Level.Height; j++)
                {
                    var w = WaterControllers[poolId][i, j];
                    if (w != null)
                    {
                        ws.Add(w);
                    }
                }
            }
        }

        return ws;
    }

    private List<NPCController> CurrentPoolNPCs
    {
        get
        {
            // Live list from the dictionary: removing from it removes the NPC from the current
            // pool.
            return NPCControllers[CurrentPoolId];
        }
    }

    private List<PoolObjectController> CurrentPoolFloatingObjects
    {
        get
        {
            return FloatingObjectControllers[CurrentPoolId];
        }
    }

    public bool ExistsStaticPoolObjectsOnTiles(List<TileCoordinates> areaToCheck)
    {
        // Matches any floating object on the tiles, moving or not, except moluses triggered only
        // by NPC encounter.
        bool hasFound = false;
        foreach (var tileCoord in areaToCheck)
        {
            hasFound = CurrentPoolFloatingObjects.Exists(
                    e => (!e.HasMolusBehaviour || e.MolusBehaviour.ActivationTrigger != MolusActivationTriggerEnum.OnEncounterNPCOnly) &&
                    e.GetCurrentOccupiedTiles().Contains(tileCoord)
                );
            if (hasFound)
            {
                break;
            }
        }
        return hasFound;
    }

    public bool ExistsStaticNPCsOnTiles(List<TileCoordinates> areaToCheck)
    {
        bool hasFound = false;
        foreach (var tileCoord in areaToCheck)
        {
            // Matches only NPCs without a moveable AI behaviour.
            hasFound = CurrentPoolNPCs.Exists(e => !e.HasMoveableAIBehaviour && e.GetCurrentOccupiedTiles().Contains(tileCoord));
            if (hasFound)
            {
                break;
            }
        }
        return hasFound;
    }

    private List<NPCController> GetForseenNPCsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var npcs = new List<NPCController>();

        // Matches NPCs whose forecast tiles meet the area, each once.
        foreach (var npcController in CurrentPoolNPCs)
        {
            if (GameDataHelper.ExistsAreaIntersection(areaToCheck, npcController.GetForseenOccupiedTiles()) && !npcs.Contains(npcController))
            {
                npcs.Add(npcController);
            }
        }

        return npcs;
    }

    private List<PoolObjectController> GetForseenFloatingObjectsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var floatingObjects = new List<PoolObjectController>();

        // Same rule as GetForseenNPCsOnTiles, applied to floating objects; drowning forecasts use
        // it to find collateral objects.
        foreach (var floatingObject in CurrentPoolFloatingObjects)
        {
            if (GameDataHelper.ExistsAreaIntersection(areaToCheck, floatingObject.GetForseenOccupiedTiles()) && !floatingObjects.Contains(floatingObject))
            {
                floatingObjects.Add(floatingObject);
            }
        }

        return floatingObjects;
    }
    #endregion
}
