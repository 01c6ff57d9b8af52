/*
 * Runs a plunger NPC through a scripted dive into the pool, then lets it swim like a regular
 * swimmer, and handles it leaving the pool. The private plunger state is shared by the turn-ended
 * handler, the out-of-pool callback, EndMove and the move animation coroutine, and it picks which
 * animation branch runs. EndMove reads the controller's completed-move count to change moves per
 * turn at move 3, restore obstacle handling at move 4 and switch to Swimming at move 5. The
 * turn-ended handler is subscribed on the controller's turn-ended event, and it arms the dive or
 * replaces the object once it is getting out.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class MoveableNPCPlungerBehaviour : MoveableNPCBehaviour
{

    /// <summary>
    /// Plunger State
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private PlungerStateEnum _plungerState;

    /// <summary>
    /// Get Out Duration
    /// </summary>
    [Header("Plunger Properties")]
    [Range(0f, 2f)]
    public float GetOutDuration = 0.1f;

    /// <summary>
    /// OnEnable can run again after the object is re-enabled, so the handler is re-attached here
    /// whenever a controller is already assigned.
    /// </summary>
    public override void OnEnable()
    {
        if(MoveableController!=null)
        {
            RegisterNPCController();
        }
    }

    public override void SetNPCController(NPCController controller)
    {
        // Detaching from the current controller before the base call keeps the handler off the old
        // controller, and keeps it from being attached twice if the same controller is set again.
        UnregisterNPCController();
        base.SetNPCController(controller);
        RegisterNPCController();
    }

    private void UnregisterNPCController()
    {
        if (MoveableController != null)
        {
            MoveableController.OnTurnEndedEvent -= Moveable_OnTurnEnded;
        }
    }

    private void RegisterNPCController()
    {
        if (MoveableController != null)
        {
            MoveableController.OnTurnEndedEvent += Moveable_OnTurnEnded;
        }
    }

    /// <summary>
    /// Choose sprite here (can use this.DoBehaviour(), here no parameter
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Moveable_OnTurnEnded(object sender, EventArgs e)
    {
        // On turns where the item is still skipping (SkipXTurns not zero), the handler changes
        // nothing.
        if (MoveableController.Item.SkipXTurns == 0)
        {
            // Swimming with zero completed moves arms the dive: every sprite controller under the
            // sprites transform advances one sprite over MoveDuration, and WillPlung makes the
            // next move animation take the plunging branch.
            if (this._plungerState == PlungerStateEnum.Swimming && MoveableController.NbCompletedMoves == 0)
            {
                MultipleSpritesController[] multipleSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                for (int i = 0; i < multipleSpritesControllers.Length; i++)
                {
                    multipleSpritesControllers[i].GoToNextSprite(MoveDuration);
                }
                this._plungerState = PlungerStateEnum.WillPlung;
            }

            // Once GettingOut, the object is rebuilt from the plunger prefab at its current
            // coordinates, with the current direction passed through the Reverse transformation.
            if (this._plungerState == PlungerStateEnum.GettingOut)
            {
                MoveableController.UpdatePrefabAtNewCoordinatesAndDirection(
                    ScriptableObjectsManager.PrefabLibrary.NPCPlungerPrefab,
                    MoveableController.CurrentCoordinates,
                    GameDataHelper.TransformDirection(MoveableController.CurrentDirection, DirectionComparisonEnum.Reverse));
            }
        }
    }

    /// <summary>
    /// Forsee asked during move in pool if out of pool detected
    /// </summary>
    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        // Moves 0 to 4 are the dive, so reaching the pool border with fewer than 5 completed moves
        // is treated as a level design error and throws.
        if(MoveableController.NbCompletedMoves<5)
        {
            throw new Exception("LEVEL DESIGN RULE VIOLATION : A Plunger must never reach out the border of the pool while plunging (= first 5 moves). Incriminated : " + gameObject.name);
        }
        // While leaving, the item takes no more Molus and is drawn on the layer above swimmers;
        // the state change then routes the animation and the next turn end to the GettingOut
        // branches.
        this.MoveableController.Item.CanReceiveMolus = false;
        MoveableController.MainSpriteRenderer.sortingLayerName = ScriptableObjectsManager.Settings.OverSwimmerSortingLayer;
        this._plungerState = PlungerStateEnum.GettingOut;
    }

    /// <summary>
    /// Called when Move() finishes
    /// </summary>
    public override void EndMove()
    {
        // Settings change by completed-move count, and any count other than 3, 4 or 5 leaves them
        // as they are; e.g. at 3 the NPC takes two moves per turn until 5 sets it back to one.
        switch(MoveableController.NbCompletedMoves)
        {
            //Move 3 : two moves per turn
            case 3:
                MoveableController.UpdateNbMovesPerTurn(2);
                break;

            //Move 4 : behave as a regular swimmer
            case 4:
                // From move 4 the NPC stops threatening, no longer ignores corners, tries a new
                // direction on lines, static characters and static floating objects, and can take
                // Molus again.
                MoveableController.Item.ThreatLevel = 0;
                this._ignoreCorners = false;
                this._onLines = PathFindingOnObstacleEnum.AttemptNewDirection;
                this._onStaticCharacters = PathFindingOnObstacleEnum.AttemptNewDirection;
                this._onStaticFloatingObjects = PathFindingOnObstacleEnum.AttemptNewDirection;
                this.MoveableController.Item.CanReceiveMolus = true;
                break;

            //Move 5 : swim in pool
            case 5:
                this.MoveableController.UpdateNbMovesPerTurn(1);
                // Returning to the swimmer sorting layer and the Swimming state ends the dive, so
                // later moves use the default animation and rearrangement.
                MoveableController.MainSpriteRenderer.sortingLayerName = ScriptableObjectsManager.Settings.SwimmerSortingLayer;
                this._plungerState = PlungerStateEnum.Swimming;
                break;
        }
        
        // The base EndMove runs last, so it sees the settings already updated for this count.
        base.EndMove();
    }
    
    /// <summary>
    /// Animation WaitMove for Moveable only (in Pool)
    /// </summary>
    /// <returns></returns>
    protected override System.Collections.IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        //Kill DoTween
        MoveableController.SpritesTransform.DOKill();
        // Killing both transforms' tweens first stops leftover tweens from an earlier animation
        // from fighting the new ones.
        MoveableController.GlobalTransform.DOKill();

        switch(_plungerState)
        {
            //Plunging in pool, override
            case PlungerStateEnum.WillPlung:
                // Dive branch: the global move toward the foreseen tile starts at once and is
                // awaited later, so it runs alongside the sprite change and offset.
                Vector3 destination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(destination, this.MoveDuration).SetEase(Ease.InOutExpo);
                MultipleSpritesController[] multipleSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                for (int i = 0; i < multipleSpritesControllers.Length; i++)
                {
                    multipleSpritesControllers[i].GoToNextSprite(MoveDuration);    
                }
                
                // At completed-move count 2 a splash sound plays and a splash particle system is
                // spawned as a child of the global transform, so it follows the NPC.
                if(MoveableController.NbCompletedMoves == 2)
                {
                    gameView.SoundManager.PlayPlungerSound(1f);
                    GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.SplashParticleSystem, MoveableController.GlobalTransform, false);
                }
               
                //Rotation on swimmer if rotation occured between this.Direction and NextDirection
                DirectionComparisonEnum directionComparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
                // Any change of direction during the dive throws, because this branch has no
                // rotation animation.
                if (directionComparison != DirectionComparisonEnum.Same)
                {
                    throw new Exception("LEVEL DESIGN RULE VIOLATION : A Plunger must never Attempt New Direction on Obstacles while plunging (= first 5 moves). Incriminated : " + this.gameObject.name);
                }

                //Mouvement de rearrangement 
                if (MoveableController.NbCompletedMoves > 3)
                {
                    // Past move 3 the sprites also slide to the rearrange offset; the move tween
                    // keeps running while the offset is awaited, then the move is awaited.
                    Vector3 offset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
                    Tween offsetTween = MoveableController.SpritesTransform.DOLocalMove(offset, MoveDuration).SetEase(Ease.InOutExpo);
                    yield return offsetTween.WaitForCompletion();
                }
               
                yield return moveTween.WaitForCompletion();

                if(MoveableController.NbCompletedMoves == 2)
                {
                    // The game-zone shake is started only after the move to the count-2 tile ends,
                    // and it is not awaited.
                    StartCoroutine(gameView.DoAnimationShakeGameZone());
                }

                break;

            //Move Far Away from Pool
            case PlungerStateEnum.GettingOut:
                MultipleSpritesController[] multipleSpritesControllersForGettingOut = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                for (int i = 0; i < multipleSpritesControllersForGettingOut.Length; i++)
                {
                    // Each sprite controller plays sequence 2 over GetOutDuration, the same span
                    // as the two movement legs below.
                    multipleSpritesControllersForGettingOut[i].PlaySequence(2, this.GetOutDuration);
                }

                Vector3 unreachableDestination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                // The foreseen tile is never reached: the NPC moves to 33% and then 66% of the way
                // from its item position. With GetOutDuration 0.1, the first leg takes 0.035 s and
                // the second waits 0.01 s, then takes 0.055 s, 0.1 s in all.
                Vector3 intermediateStep = Vector3.Lerp(GameDataHelper.GetPositionFromTiledItem(MoveableController.Item), unreachableDestination, 0.33f);
                moveTween = MoveableController.GlobalTransform.DOLocalMove(intermediateStep, 0.35f * this.GetOutDuration).SetEase(Ease.OutQuad);
                yield return moveTween.WaitForCompletion();

                intermediateStep = Vector3.Lerp(GameDataHelper.GetPositionFromTiledItem(MoveableController.Item), unreachableDestination, 0.66f);
                moveTween = MoveableController.GlobalTransform.DOLocalMove(intermediateStep, 0.55f * GetOutDuration).SetDelay(0.1f * this.GetOutDuration);
                yield return moveTween.WaitForCompletion();

                break;
            

            // Swimming branch: shade effect, swim sound, scale tween, sorting-order coroutine,
            // then an optional rotation and the move.
            default:

                //Sea Sparkling
                if (MoveableController.WaterShadesController != null)
                {
                    StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
                }

                gameView.SoundManager.PlaySwimSound();

                //Scale up swimmer
                Tween scaleTween;
                // The scale tween starts here and is awaited only at the end, so it overlaps the
                // rotation and the move.
                float destinationScale = 1f + MoveableController.OffsetScaleRearrange;
                scaleTween = MoveableController.SpritesTransform
                    .DOScale(destinationScale, this.MoveDuration);

                // The sorting-order coroutine receives MoveDuration scaled by the settings factor
                // for the sorting order change timing.
                StartCoroutine(this.DoAnimateSortingOrderRearrange(this.MoveDuration * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

                //Rotation on swimmer if rotation occured between this.Direction and NextDirection
                directionComparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
                // Turning is awaited before the move starts; a reversed direction uses
                // Rotate180Duration instead of Rotate90Duration.
                if (directionComparison != DirectionComparisonEnum.Same)
                {
                    float duration = this.Rotate90Duration;
                    if (directionComparison == DirectionComparisonEnum.Reverse)
                    {
                        duration = this.Rotate180Duration;
                    }

                    Tween rotationTween;
                    // Z angles are set from the new direction: Left 90, Right -90, Down 180, and 0
                    // for any other value, including None.
                    switch (MoveableController.ForseenDirection)
                    {
                        case DirectionEnum.Left:
                            rotationTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 90), duration, RotateMode.Fast);
                            break;

                        case DirectionEnum.Right:
                            rotationTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, -90), duration, RotateMode.Fast);
                            break;

                        case DirectionEnum.Down:
                            rotationTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 180), duration, RotateMode.Fast);
                            break;

                        case DirectionEnum.None:
                        default:
                            rotationTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 0), duration, RotateMode.Fast);
                            break;
                    }

                    yield return rotationTween.WaitForCompletion();
                }

                //Do move
                destination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                // The global move and the sprite offset start together and both are awaited, so
                // the branch ends when the move, the offset and the scale are done.
                moveTween = MoveableController.GlobalTransform.DOLocalMove(destination, this.MoveDuration).SetEase(Ease.InOutExpo);
                Vector3 offset2 = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
                Tween offsetTween2 = MoveableController.SpritesTransform.DOLocalMove(offset2, MoveDuration).SetEase(Ease.InOutExpo);

                yield return moveTween.WaitForCompletion();
                yield return offsetTween2.WaitForCompletion();

                yield return scaleTween.WaitForCompletion();

                break;
        }
    }

    /// <summary>
    /// Animation WaitMove for Rearrangement (forseen coordinates and direction unchanged)
    /// </summary>
    /// <returns></returns>
    protected override System.Collections.IEnumerator DoWaitAnimationRearrangeOnly()
    {
        // Rearrangement is animated only while swimming; during the dive or while leaving, the
        // coroutine yields once and does nothing else.
        if (this._plungerState == PlungerStateEnum.Swimming)
        {   
            yield return base.DoWaitAnimationRearrangeOnly();
        }
        else
        {
            yield return null;
        }
    }

}
