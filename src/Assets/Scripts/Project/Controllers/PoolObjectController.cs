/*
 * Ties a pool object's optional behaviours to this controller and loads its per-turn move values
 * into Item. The behaviours can be a molus, a pop visual, water shades and a move behaviour. On
 * the computer's turn, the move behaviour is asked through CanMove, and EndMove counts each
 * completed move. Other code learns of removal through OnDepop, which RaiseOnDepop fires.
 */
using UnityEngine;

// A floating object or a molus: static, or moved on the computer's turn by its MoveablePoolObjectBehaviour
public class PoolObjectController : GenericTiledItemController<PoolObject>, IMoveablePoolObjectController, IMoveable, IWaterShadeable
{
    #region Events
    public event DepopEventHandler OnDepop;
    #endregion

    #region Properties
    // Asked by its behaviour; GameManager then removes it (SelfRequest)
    public bool IsRequestingDepop { get; set; }

    public MolusBaseBehaviour MolusBehaviour
    {
        // Looked up on the item's object at every read, never cached, so the answer follows
        // components added or destroyed at runtime.
        get { return _itemGameObject.SafeGetComponent<MolusBaseBehaviour>(false); }
    }

    public bool HasMolusBehaviour
    {
        get { return MolusBehaviour != null; }
    }

    public Sprite MolusSprite
    {
        get { return SpriteRenderer.sprite; }
    }

    public AbstractPoolObjectPopVisualBehaviour PopBehaviour
    {
        get { return _itemGameObject.SafeGetComponent<AbstractPoolObjectPopVisualBehaviour>(false); }
    }

    // None once the behaviour is destroyed (the hook becomes a static molus)
    public AbstractMoveableAIBaseBehaviour MoveableAIBehaviour
    {
        // Typed as the abstract base, but only a MoveablePoolObjectBehaviour is looked up, so any
        // other moveable AI on the object is ignored here.
        get { return _itemGameObject.SafeGetComponent<MoveablePoolObjectBehaviour>(false); }
    }

    public bool HasMoveableAIBehaviour
    {
        get { return MoveableAIBehaviour != null; }
    }

    public int NbCompletedMoves
    {
        get { return Item.NbCompletedMoves; }
    }
    #endregion

    #region Setup
    /// <summary>
    /// With preserveExistingValues the completed-move count survives a new setup; otherwise it
    /// restarts at 0. An object without a move behaviour gets 0 moves per turn.
    /// </summary>
    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        if (HasMolusBehaviour)
        {
            MolusBehaviour.PoolObjectController = this;
        }
        PopBehaviour.SetPoolObjectController(this);
        WaterShadesController.SetupFromIWaterShadeable(this);

        MoveablePoolObjectBehaviour moveBehaviour = _itemGameObject.SafeGetComponent<MoveablePoolObjectBehaviour>(false);
        Item.LoadMovingValues(moveBehaviour != null ? moveBehaviour.NbMovesPerTurnByDefault : 0, preserveExistingValues ? Item.NbCompletedMoves : 0, true);
        if (moveBehaviour != null)
        {
            moveBehaviour.SetPoolObjectController(this);
        }
    }

    public PoolObjectController InstanciateCloneOnLayer(PoolLayerEnum layer)
    {
        // The clone is given a new PoolObject built from this Item, not the same Item instance.
        return InstanciateCloneOnLayer<PoolObjectController>(new PoolObject(Item), layer);
    }
    #endregion

    #region Turn
    public bool CanMove(int currentMove)
    {
        // Inclusive bound: with NbMovesPerTurn 2, currentMove 2 still passes and 3 fails.
        return HasMoveableAIBehaviour && currentMove <= Item.NbMovesPerTurn;
    }

    // Counts the move if it moved, then its behaviour ends it
    public void EndMove()
    {
        // The move counts only when the forecast said it completes and the behaviour still exists.
        // ResetForecast runs in every case, so the next move starts without a stale forecast.
        if (WillCompleteMove && HasMoveableAIBehaviour)
        {
            Item.NbCompletedMoves++;
            MoveableAIBehaviour.EndMove();
        }
        ResetForecast();
    }

    public void RaiseOnDepop(PoolObjectDepopTypeEnum depopType)
    {
        if (OnDepop != null)
        {
            OnDepop(this, new DepopEventArgs(depopType));
        }
    }
    #endregion
}
