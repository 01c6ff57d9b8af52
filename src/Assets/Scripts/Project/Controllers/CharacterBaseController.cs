/*
 * Builds the swimmer's state from its item and keeps it in step with turns and molus effects.
 * SetupComponents loads the character, moving and receiver values into Item, then wires the pop
 * behaviour, the water shades and the badge; replacing the prefab destroys the item object, builds
 * a new one and runs setup again. CanMove and EndTurn read and count down Item's two skip counters
 * and the active effect's remaining turns. The active effect is a component added to this
 * controller's object: receiving a molus removes the old one first, and removal unsubscribes,
 * withdraws, destroys and then raises the removed event.
 */
using System;
using System.Collections;
using UnityEngine;

// A swimmer (hero or NPC): its turns, its badge, and the molus effect it receives.
// The prefab's child "Sprites" faces the direction; the effect lives on this object, so it survives prefab updates.
public abstract class CharacterBaseController : GenericTiledItemController<Character>, IMoveable, IMoveableController, IMolusEffectReceiver, IWaterShadeable
{
    #region Fields
    /// <summary>
    /// Null when no effect is active; set only in DoWaitReceiveMolus and cleared only in
    /// ForceRemoveActiveMolusEffect.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private AbstractMolusEffectBaseBehaviour _activeMolusEffect;

    /// <summary>
    /// Sprite of the molus that gave the active effect; set and cleared together with
    /// _activeMolusEffect.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Sprite _activeMolusSprite;

    /// <summary>
    /// When set, the next EndTurn leaves a positive molus offset as it is and clears the flag, so
    /// one countdown is skipped.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private bool _doNotCountDownNextTurnFromSkipXTurnsMolusOffset;
    #endregion

    #region Events
    /// <summary>
    /// Raised after the new effect is set up, applied and stored, so handlers can read
    /// ActiveMolusEffect.
    /// </summary>
    public event EventHandler OnActiveMolusEffectSetupEvent;
    /// <summary>
    /// Raised after the effect is withdrawn and destroyed, while ActiveMolusEffect is already null.
    /// </summary>
    public event EventHandler OnActiveMolusEffectRemovedEvent;
    public event EventHandler OnMolusEffectLastForXTurnsChangedEvent;
    #endregion

    #region Properties
    public override Transform SpritesTransform
    {
        // Transform.Find gives null when the object has no child with that name.
        get { return GlobalTransform.Find("Sprites"); }
    }

    public SpriteRenderer MainSpriteRenderer
    {
        get { return SpriteRenderer; }
    }

    public CharacterBadgeController BadgeController
    {
        // Looked up on the current item object at each call, so it follows prefab swaps; null when
        // absent, with no error logged.
        get { return _itemGameObject.SafeGetComponent<CharacterBadgeController>(false); }
    }

    public CharacterBasePopVisualBehaviour PopBehaviour
    {
        get { return _itemGameObject.SafeGetComponent<CharacterBasePopVisualBehaviour>(false); }
    }

    public AbstractMolusEffectReceiverBaseVisualBehaviour MolusEffectReceiverVisualBehaviour
    {
        get { return _itemGameObject.SafeGetComponent<AbstractMolusEffectReceiverBaseVisualBehaviour>(false); }
    }

    public int NbCompletedMoves
    {
        get { return Item.NbCompletedMoves; }
    }

    public int NbMovesPerTurn
    {
        get { return Item.NbMovesPerTurn; }
    }

    public GameObject Prefab
    {
        get { return Item.Entity.Prefab; }
    }

    public bool DoNotCountDownNextTurnFromSkipXTurnsMolusOffset
    {
        set { _doNotCountDownNextTurnFromSkipXTurnsMolusOffset = value; }
    }

    public AbstractMolusEffectBaseBehaviour ActiveMolusEffect
    {
        get { return _activeMolusEffect; }
    }

    public Sprite ActiveMolusSprite
    {
        get { return _activeMolusSprite; }
    }

    // Frozen forever: the molus offset is -1
    public bool WillSkipTurnForever
    {
        get { return Item.SkipXTurnsMolusEffectOffset < 0; }
    }
    #endregion

    #region Setup
    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        // Without a move behaviour NbMovesPerTurn is 0, so CanMove with its default currentMove of
        // 1 is false (1 <= 0 fails).
        AbstractMoveableBaseBehaviour moveBehaviour = _itemGameObject.SafeGetComponent<AbstractMoveableBaseBehaviour>(false);
        Item.LoadCharacterValues(0, 0, true);
        Item.LoadMovingValues(moveBehaviour != null ? moveBehaviour.NbMovesPerTurnByDefault : 0, preserveExistingValues ? Item.NbCompletedMoves : 0, true);
        Item.LoadMolusEffectReceiverValues(true, true);

        // PopBehaviour and BadgeController are used without a null check: the prefab must carry
        // both components.
        PopBehaviour.SetCharacterController(this);
        // emitters have no water shades
        if (WaterShadesController != null)
        {
            WaterShadesController.SetupFromIWaterShadeable(this);
        }
        BadgeController.SetupFromCharacterController(this);
        UpdateBadge();
    }

    // Swaps the visual prefab, keeping this controller, its item and its effect
    public void UpdatePrefabAtNewCoordinatesAndDirection(GameObject prefab, TileCoordinates coordinates, DirectionEnum direction)
    {
        // Set before UpdatePrefab, which rebuilds and places the item object.
        Item.Coordinates = coordinates.Copy();
        Item.Direction = direction;
        UpdatePrefab(prefab);
    }

    public virtual void UpdatePrefab(GameObject prefab)
    {
        ReplaceItemGameObject(prefab);
        // true keeps NbCompletedMoves, so a swap in the middle of a turn does not give back moves
        // already made.
        SetupComponents(true);
    }

    // The new prefab keeps its own sprites, and has its own size (1x1 without a TiledItemControllerSetup)
    protected void ReplaceItemGameObject(GameObject prefab)
    {
        // DestroyImmediate removes the old object at once, so the lookups that follow only see the
        // new instance; its tweens are stopped first.
        KillItemTweens();
        DestroyImmediate(_itemGameObject);

        Item.Entity.Prefab = prefab;
        Item.Width = 1;
        Item.Height = 1;
        InstanciateItemGameObject();
        // The new renderer gets the item's sorting order.
        MainSpriteRenderer.sortingOrder = Item.SortingOrder;
        PlaceItemGameObject();
    }
    #endregion

    #region Turn
    public virtual bool CanMove(int currentMove = 1)
    {
        // With NbMovesPerTurn 2, moves 1 and 2 pass and move 3 fails; any SkipXTurns above 0 or
        // any nonzero offset, including the -1 of a permanent freeze, blocks the move.
        return currentMove <= Item.NbMovesPerTurn && Item.SkipXTurns <= 0 && Item.SkipXTurnsMolusEffectOffset == 0;
    }

    public abstract void EndMove();

    // Counts down the turns to skip, then the effect (which may freeze again)
    public virtual void EndTurn()
    {
        // Example: SkipXTurns 2 and offset 1 become 1 and 0, and the badge shows 1. An offset of
        // -1 is never counted down, because only positive values are.
        if (Item.SkipXTurns > 0)
        {
            Item.SkipXTurns--;
        }
        if (Item.SkipXTurnsMolusEffectOffset > 0)
        {
            if (_doNotCountDownNextTurnFromSkipXTurnsMolusOffset)
            {
                _doNotCountDownNextTurnFromSkipXTurnsMolusOffset = false;
            }
            else
            {
                Item.SkipXTurnsMolusEffectOffset--;
            }
        }

        if (ActiveMolusEffect != null)
        {
            ActiveMolusEffect.CountDownFromRemainingTurns();
            // Checked after the countdown, so an effect with 1 remaining turn is removed at this
            // EndTurn.
            if (ActiveMolusEffect.LastForXRemainingTurns == 0)
            {
                ForceRemoveActiveMolusEffect();
            }
        }

        UpdateBadge();
    }

    // Turns left to wait
    protected void UpdateBadge()
    {
        // Example: SkipXTurns 1 and offset 2 show 3. An offset of -1 is clamped to 0, so a
        // permanent freeze adds nothing to the count.
        BadgeController.UpdateBadge(Item.SkipXTurns + Math.Max(0, Item.SkipXTurnsMolusEffectOffset));
    }
    #endregion

    #region Molus Effect
    public bool CanApplyMolusEffectOfMolus(MolusBaseBehaviour molus)
    {
        // All three are needed: the item accepts molus, the molus has an effect behaviour, and the
        // prefab has a receiver visual.
        return Item.CanReceiveMolus && molus.MolusEffectBehaviour != null && MolusEffectReceiverVisualBehaviour != null;
    }

    // A copy of the molus's effect replaces the active one; receiverIsMoving: this turn is not counted down
    public IEnumerator DoWaitReceiveMolus(MolusBaseBehaviour molus, bool receiverIsMoving)
    {
        if (CanApplyMolusEffectOfMolus(molus))
        {
            Sprite molusSprite = molus.MolusSprite;
            // The old effect is withdrawn and destroyed before the new one is added, so at most
            // one effect component is active.
            ForceRemoveActiveMolusEffect();

            // A new component of the molus effect's runtime type, on this controller's object
            // rather than on the item object. It starts with default field values, and Setup fills
            // it from the molus.
            AbstractMolusEffectBaseBehaviour effect = (AbstractMolusEffectBaseBehaviour)gameObject.AddComponent(molus.MolusEffectBehaviour.GetType());
            effect.Setup(this, molus);
            effect.Apply(receiverIsMoving, _gameView);

            _activeMolusEffect = effect;
            _activeMolusSprite = molusSprite;
            // Undone in ForceRemoveActiveMolusEffect, so a removed effect no longer reaches this
            // controller.
            effect.OnLastForXTurnsChangedEvent += ActiveMolusEffect_OnLastForXTurnsChangedEvent;
            if (OnActiveMolusEffectSetupEvent != null)
            {
                OnActiveMolusEffectSetupEvent(this, EventArgs.Empty);
            }
        }
        // The caller waits one frame even when no effect was applied.
        yield return null;
    }

    public void ForceRemoveActiveMolusEffect()
    {
        // The fields are cleared before Withdraw, so ActiveMolusEffect reads null during Withdraw
        // and in the removed handlers. Nothing happens when no effect is active.
        AbstractMolusEffectBaseBehaviour effect = _activeMolusEffect;
        if (effect != null)
        {
            effect.OnLastForXTurnsChangedEvent -= ActiveMolusEffect_OnLastForXTurnsChangedEvent;
            _activeMolusEffect = null;
            _activeMolusSprite = null;

            effect.Withdraw();
            DestroyImmediate(effect);

            if (OnActiveMolusEffectRemovedEvent != null)
            {
                OnActiveMolusEffectRemovedEvent(this, EventArgs.Empty);
            }
        }
    }

    private void ActiveMolusEffect_OnLastForXTurnsChangedEvent(object sender, EventArgs e)
    {
        if (OnMolusEffectLastForXTurnsChangedEvent != null)
        {
            // Relayed with this controller as sender; the effect's event args are passed on as
            // they are.
            OnMolusEffectLastForXTurnsChangedEvent(this, e);
        }
    }

    public void UpdateSkipXTurnsMolusEffectOffset(int nbTurnsToSkip)
    {
        // 0 lets the swimmer move, a positive value is counted down in EndTurn, and a negative
        // value is never counted down.
        Item.SkipXTurnsMolusEffectOffset = nbTurnsToSkip;
        UpdateBadge();
    }

    public void ForceSkipTurnsForever()
    {
        Item.SkipXTurnsMolusEffectOffset = -1;
        UpdateBadge();
    }

    public void UpdateNbMovesPerTurn(int nbMovesPerTurn)
    {
        // Read by CanMove; the badge is not updated, because it shows only skipped turns.
        Item.NbMovesPerTurn = nbMovesPerTurn;
    }
    #endregion
}
