/*
 * Animates and applies a pool object's foreseen move on the computer's turn, and flags the object
 * for removal when its path meets the pool's border. DoWaitMove picks one of three animations from
 * the controller's forecast. A null forecast plays a scale bump in place. A plain forecast slides
 * to the foreseen tile, then writes the new coordinates and direction to the item. A frontal crash
 * plays a short bounce out and back. Every member reads the controller, so SetPoolObjectController
 * must run first.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

// Moves a pool object (moving molus) on the computer's turn; at the border of the pool it leaves the game
public class MoveablePoolObjectBehaviour : AbstractMoveableAIBaseBehaviour
{
    /// <summary>
    /// Hidden from the inspector but serialized, so the reference set by SetPoolObjectController is
    /// kept when the object is cloned.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected PoolObjectController _moveableController;
    protected PoolObjectController MoveableController
    {
        get { return _moveableController; }
    }

    public virtual void SetPoolObjectController(PoolObjectController controller)
    {
        _moveableController = controller;
    }

    /// <summary>
    /// Hands the same controller to the base class through its IMoveable side.
    /// </summary>
    public override IMoveable Moveable
    {
        get { return _moveableController; }
    }

    #region Base Method Overrides

    public override IEnumerator DoWaitMove(GameView gameView)
    {
        // When the forecast says the move will not complete, nothing plays and the item keeps its
        // coordinates.
        if (MoveableController.WillCompleteMove)
        {
            // No foreseen coordinates means the object stays on its tile, so only the bump plays.
            if (MoveableController.ForseenCoordinates == null)
            {
                yield return StartCoroutine(DoWaitAnimationStayPut());
            }
            else if (MoveableController.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.None)
            {
                yield return StartCoroutine(DoWaitAnimationMoveToForseen(gameView));
                // Coordinates and direction are written only after the tween ends, so the slide
                // starts from the old tile; the other two branches never change the item.
                MoveableController.Item.Coordinates = MoveableController.ForseenCoordinates;
                MoveableController.Item.Direction = MoveableController.ForseenDirection;
            }
            else
            {
                yield return StartCoroutine(DoWaitAnimationBounceBack());
            }
        }
    }

    protected virtual IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        // Stops any tween still running on the transform, so two moves never drive localPosition
        // at once.
        MoveableController.GlobalTransform.DOKill();

        Vector3 dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
        yield return MoveableController.GlobalTransform.DOLocalMove(dest, MoveDuration).SetEase(Ease.InOutExpo).WaitForCompletion();
    }

    private IEnumerator DoWaitAnimationStayPut()
    {
        MoveableController.GlobalTransform.DOKill();

        // Two yoyo loops of half StayPutDuration each grow the scale and shrink it back, taking
        // StayPutDuration in all; with a bump factor of 1.2, a scale of 1 goes to 1.2 and returns
        // to 1.
        Vector3 bumpScale = MoveableController.GlobalTransform.localScale * StayPutBumpScale;
        yield return MoveableController.GlobalTransform.DOScale(bumpScale, StayPutDuration / 2f).SetLoops(2, LoopType.Yoyo).WaitForCompletion();
    }

    // A quarter of the way to the forecast, and back
    private IEnumerator DoWaitAnimationBounceBack()
    {
        MoveableController.GlobalTransform.DOKill();

        Vector3 dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
        // Example: current x 0 and destination x 4 give a turning point at x 1.
        Vector3 middlePos = Vector3.Lerp(MoveableController.GlobalTransform.localPosition, dest, 0.25f);
        float moveDuration = ScriptableObjectsManager.Settings.AnimationBounceBackMoveDuration;
        // The out-and-back pair lasts twice the settings' bounce duration, and MoveDuration is not
        // used here.
        yield return MoveableController.GlobalTransform.DOLocalMove(middlePos, moveDuration).SetLoops(2, LoopType.Yoyo).WaitForCompletion();
    }

    // Stopped by the border: it stays and leaves the pool
    protected override void ForseeStopByOutOfPool(GroundTypeEnum groundType)
    {
        // The ground type is not read here, so any border stop requests removal.
        MoveableController.IsRequestingDepop = true;
    }

    // Forced out of the pool: it goes and leaves the pool, unless a subclass's rules keep it (crab, sea wave)
    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        // The ground type is not read here either.
        MoveableController.IsRequestingDepop = true;
    }

    #endregion
}
