/*
 * Emission runs as a cycle of states driven by StartTurn, EndTurn and OnEmittedDepop.
 * PreparingToEmit becomes WillEmit at a turn end once the NPC has no turns left to skip, WillEmit
 * emits at the next turn start, and what follows depends on LoopingMode. Loop restarts the cycle
 * by putting NbTurnsBeforeLooping into the NPC's SkipXTurns. The state is serialized, so copies
 * made by Instantiate carry it over.
 */
using UnityEngine;

// Beside an NPC (the emitter, on the border): emits its moving molus at the start of a computer turn through its
// NPCController, which tracks it, then emits again as its looping mode says. The NPC first waits its SkipXTurns,
// and announces the emission at the end of the turn before (next sprite).
public class NPCEmitterBehaviour : MonoBehaviour
{
    [Header("Emitted Moving Molus")]
    public GameObject EmittedPrefab;
    public string EmittedSpriteName;

    [Header("Looping")]
    public EmitterLoopingModeEnum LoopingMode = EmitterLoopingModeEnum.LoopAfterAnyDepop;
    [Tooltip("Turns waited (on the badge) before emitting again")]
    public int NbTurnsBeforeLooping = 1;

    /// <summary>
    /// Must be set through SetNPCController before any turn, since StartTurn, EndTurn and
    /// AnimateSprites use it.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private NPCController _npcController;

    [HideInInspector]
    [SerializeField]
    private EmitterBaseStateEnum _emitterState = EmitterBaseStateEnum.PreparingToEmit;

    public EmitterBaseStateEnum EmitterState
    {
        get { return _emitterState; }
    }

    public void SetNPCController(NPCController controller)
    {
        _npcController = controller;
    }

    public void StartTurn()
    {
        // Only WillEmit emits; a start of turn in any other state does nothing.
        if (_emitterState == EmitterBaseStateEnum.WillEmit)
        {
            _emitterState = EmitterBaseStateEnum.IsEmitting;
            AnimateSprites();

            // The emitted object is one tile at the NPC's own coordinates and direction, and is
            // never flipped.
            TiledItem emitted = new TiledItem(new Entity(EmittedPrefab, EntityTypeEnum.Object), EmittedSpriteName,
                _npcController.CurrentCoordinates, 1, 1, _npcController.CurrentDirection, false);
            _npcController.EmitPoolObject(new PoolObject(emitted), true);

            // StopAfterEmission ends at once; LoopAfterEmission stays IsEmitting, so the EndTurn
            // of this same turn loops; any other mode waits for OnEmittedDepop.
            switch (LoopingMode)
            {
                case EmitterLoopingModeEnum.StopAfterEmission:
                    _emitterState = EmitterBaseStateEnum.Stopped;
                    break;
                case EmitterLoopingModeEnum.LoopAfterEmission:
                    break;
                default:
                    _emitterState = EmitterBaseStateEnum.WaitingForDepop;
                    break;
            }
        }
    }

    // The NPC's turns to skip are already counted down
    public void EndTurn()
    {
        switch (_emitterState)
        {
            case EmitterBaseStateEnum.IsEmitting:
                Loop();
                break;
            case EmitterBaseStateEnum.PreparingToEmit:
                // For example, after Loop sets SkipXTurns to 1 and the NPC counts it down to 0,
                // this turn end moves to WillEmit and shows the next frame as the announcement.
                if (_npcController.Item.SkipXTurns <= 0)
                {
                    _emitterState = EmitterBaseStateEnum.WillEmit;
                    AnimateSprites();
                }
                break;
            // The emitted object was removed, but not at its own request: only LoopAfterAnyDepop
            // restarts, and any other mode stops.
            case EmitterBaseStateEnum.EmittedIsDepopping:
                if (LoopingMode == EmitterLoopingModeEnum.LoopAfterAnyDepop)
                {
                    Loop();
                }
                else
                {
                    _emitterState = EmitterBaseStateEnum.Stopped;
                }
                break;
            // A self-requested depop stops only StopAfterAnyDepop; any other mode loops.
            case EmitterBaseStateEnum.EmittedIsSelfDepopping:
                if (LoopingMode == EmitterLoopingModeEnum.StopAfterAnyDepop)
                {
                    _emitterState = EmitterBaseStateEnum.Stopped;
                }
                else
                {
                    Loop();
                }
                break;
        }
    }

    public void OnEmittedDepop(PoolObjectDepopTypeEnum depopType)
    {
        // Depops reported in any other state are ignored, such as that of an object emitted under
        // LoopAfterEmission, where the state has already moved on.
        if (_emitterState == EmitterBaseStateEnum.WaitingForDepop)
        {
            _emitterState = depopType == PoolObjectDepopTypeEnum.SelfRequest
                ? EmitterBaseStateEnum.EmittedIsSelfDepopping
                : EmitterBaseStateEnum.EmittedIsDepopping;
        }
    }

    private void Loop()
    {
        // The NPC's own skip counter serves as the wait, so the countdown happens on the NPC, and
        // EndTurn checks it there.
        _npcController.Item.SkipXTurns = NbTurnsBeforeLooping;
        _emitterState = EmitterBaseStateEnum.PreparingToEmit;
    }

    private void AnimateSprites()
    {
        foreach (MultipleSpritesController multipleSpritesController in _npcController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>())
        {
            // Moves each frame controller under the NPC's sprites one frame along its cycle;
            // called both when announcing (WillEmit) and when emitting.
            multipleSpritesController.GoToNextSprite(0.4f);
        }
    }
}
