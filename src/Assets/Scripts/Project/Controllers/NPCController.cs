/*
 * Adds computer control and emission to the base swimmer. After the base setup, SetupComponents
 * hands this controller to the prefab's move behaviour and emitter, and the first setup also keeps
 * a snapshot of the Character in _levelCharacter. UpdatePrefab copies four values back from that
 * snapshot and runs setup without keeping completed moves. Turn calls are passed on to the
 * emitter, and a registered emitted object is followed through its OnDepop event until it depops.
 */
using System;
using UnityEngine;

// A computer-driven swimmer (its MoveableNPCBehaviour moves it; without one it is static),
// or an emitter (NPCEmitterBehaviour) of a pool object it keeps track of.
public class NPCController : CharacterBaseController, IMoveableNPCController
{
    #region Fields
    // The NPC as the level placed it, for a fresh prefab
    private Character _levelCharacter;

    /// <summary>
    /// At most one object is tracked; RewireRegisteredEmitted keeps the OnDepop subscription
    /// matched to this field.
    /// </summary>
    private PoolObjectController _registeredEmitted;
    #endregion

    #region Events
    /// <summary>
    /// Raised in EndTurn after the base countdown and after the emitter's EndTurn.
    /// </summary>
    public event EventHandler OnTurnEndedEvent;
    #endregion

    #region Properties
    // Tile-mates' rearrangement, for the coming move
    public float OffsetXRearrange { get; set; }
    public float OffsetYRearrange { get; set; }
    public float OffsetScaleRearrange { get; set; }
    public int SortingOrderRearrange { get; set; }

    public AbstractMoveableAIBaseBehaviour MoveableAIBehaviour
    {
        // Null when the item object has no MoveableNPCBehaviour; CanMove then stays false.
        get { return _itemGameObject.SafeGetComponent<MoveableNPCBehaviour>(false); }
    }

    public bool HasMoveableAIBehaviour
    {
        get { return MoveableAIBehaviour != null; }
    }

    public bool IsThreateningCharacter
    {
        get { return Item.ThreatLevel > 0; }
    }

    private NPCEmitterBehaviour Emitter
    {
        get { return _itemGameObject.SafeGetComponent<NPCEmitterBehaviour>(false); }
    }
    #endregion

    #region Setup
    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        base.SetupComponents(preserveExistingValues);

        MoveableNPCBehaviour moveBehaviour = _itemGameObject.SafeGetComponent<MoveableNPCBehaviour>(false);
        if (moveBehaviour != null)
        {
            moveBehaviour.SetNPCController(this);
        }
        if (Emitter != null)
        {
            Emitter.SetNPCController(this);
        }
        // Only the first setup takes the snapshot; later setups after a prefab swap keep it.
        if (_levelCharacter == null)
        {
            _levelCharacter = new Character(Item);
        }
    }

    // A new prefab (bomber boy, plunger getting out) is a fresh NPC, as the level placed it
    public override void UpdatePrefab(GameObject prefab)
    {
        // Only these four values return to the level's values; coordinates, direction and any
        // active molus effect stay.
        Item.SkipXTurns = _levelCharacter.SkipXTurns;
        Item.ThreatLevel = _levelCharacter.ThreatLevel;
        Item.CanReceiveMolus = _levelCharacter.CanReceiveMolus;
        Item.NbMovesPerTurn = _levelCharacter.NbMovesPerTurn;

        ReplaceItemGameObject(prefab);
        SetupComponents(false);
    }

    public NPCController InstanciateCloneOnLayer(PoolLayerEnum layer)
    {
        NPCController clone = InstanciateCloneOnLayer<NPCController>(new Character(Item), layer);
        // Replaces the clone's own snapshot with this one, so after a prefab swap the clone also
        // goes back to the original placement.
        clone._levelCharacter = _levelCharacter;
        return clone;
    }
    #endregion

    #region Turn
    public override bool CanMove(int currentMove = 1)
    {
        return HasMoveableAIBehaviour && base.CanMove(currentMove);
    }

    public void StartTurn()
    {
        if (Emitter != null)
        {
            Emitter.StartTurn();
        }
    }

    // Counts the move if it moved, then its behaviour ends it
    public override void EndMove()
    {
        // When WillCompleteMove is false, no move is counted and the behaviour is not told, but
        // the forecast and rearrangement are still reset.
        if (WillCompleteMove && HasMoveableAIBehaviour)
        {
            Item.NbCompletedMoves++;
            MoveableAIBehaviour.EndMove();
        }

        ResetForecast();
        // The rearrangement holds for one move only.
        OffsetXRearrange = 0f;
        OffsetYRearrange = 0f;
        OffsetScaleRearrange = 0f;
        SortingOrderRearrange = 0;
    }

    public override void EndTurn()
    {
        base.EndTurn();

        if (Emitter != null)
        {
            Emitter.EndTurn();
        }
        if (OnTurnEndedEvent != null)
        {
            OnTurnEndedEvent(this, EventArgs.Empty);
        }
        // The base already updated the badge; this second update also shows changes made after it
        // by the emitter or by OnTurnEndedEvent handlers.
        UpdateBadge();
    }
    #endregion

    #region Emitted
    // Through the view, into the current pool, made visible; a registered one is tracked until it depops
    public PoolObjectController EmitPoolObject(PoolObject poolObject, bool register = false)
    {
        PoolObjectController emitted = _gameView.EmitPoolObject(poolObject);
        // Init hides the sprites and stops their tweens, then the object fades in.
        emitted.PopBehaviour.Init();
        emitted.PopBehaviour.AnimateOnEnterPool();

        if (register)
        {
            // Without register, the object tracked so far stays tracked.
            RewireRegisteredEmitted(emitted);
        }
        return emitted;
    }

    public PoolObjectController GetRegisteredEmittedIfAny()
    {
        return _registeredEmitted;
    }

    public void RewireRegisteredEmitted(PoolObjectController emitted)
    {
        // Unsubscribes from the old object, so its later depop no longer reaches this NPC; passing
        // null just stops tracking.
        if (_registeredEmitted != null)
        {
            _registeredEmitted.OnDepop -= RegisteredEmitted_OnDepop;
        }

        _registeredEmitted = emitted;

        if (_registeredEmitted != null)
        {
            _registeredEmitted.OnDepop += RegisteredEmitted_OnDepop;
        }
    }

    private void RegisteredEmitted_OnDepop(object sender, DepopEventArgs e)
    {
        // Cleared before the emitter is told, so GetRegisteredEmittedIfAny gives null during
        // OnEmittedDepop.
        RewireRegisteredEmitted(null);
        if (Emitter != null)
        {
            Emitter.OnEmittedDepop(e.DepopType);
        }
    }
    #endregion
}
