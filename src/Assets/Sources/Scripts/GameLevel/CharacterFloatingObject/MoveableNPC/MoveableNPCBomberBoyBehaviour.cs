/*
 * Runs a pool NPC through a fixed cycle. At a turn end it goes from Swimming to WillJump. Its
 * first move of a turn plays a jump and sets WillBomb. Its second plays a splash, emits waves and
 * drops it to one move per turn, and its next step is then forced in the reverse direction. The
 * private _bomberBoyState field is the shared state: the turn-end handler, EndMove and
 * ForseeForceOnOutOfPool write it, and DoWaitAnimationMoveToForseen reads it to pick the
 * animation. A step that would leave the pool after bombing sets GettingOut, and the next turn end
 * swaps in a fresh prefab facing back.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Per-move logic keys off MoveableController.NbCompletedMoves, so it depends on the
/// two-moves-per-turn default that CheckRulesConsistency enforces.
/// </summary>
public class MoveableNPCBomberBoyBehaviour : MoveableNPCBehaviour
{

    /// <summary>
    /// Bomber Boy State
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private NPCBomberBoyStateEnum _bomberBoyState;

    /// <summary>
    /// Get Out Duration
    /// </summary>
    [Header("Bomber Boy Properties")]
    [Range(0f, 2f)]
    public float GetOutDuration = 0.1f;

    public override void OnEnable()
    {
        // The controller may still be unset when the object is enabled; SetNPCController registers
        // the handler later in that case.
        if(MoveableController!=null)
        {
            RegisterNPCController();
        }
    }

    private void OnDisable()
    {
        // Detaching on disable stops a disabled behaviour from reacting to turn ends and from
        // being subscribed twice when it is enabled again.
        UnregisterNPCController();
    }

    public override void SetNPCController(NPCController controller)
    {
        // Detach from the previous controller first, otherwise the old controller would keep
        // calling this handler and setting the same controller again would subscribe it twice.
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
        // Nothing happens while SkipXTurns is non-zero, so the state stays unchanged until the NPC
        // is active again.
        if (MoveableController.Item.SkipXTurns == 0)
        {
            // Swimming moves to WillJump: every child sprite controller advances one sprite over
            // MoveDuration, and the jump is armed for the next move.
            if (this._bomberBoyState == NPCBomberBoyStateEnum.Swimming)
            {
                MultipleSpritesController[] multipleSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                for (int i = 0; i < multipleSpritesControllers.Length; i++)
                {
                    multipleSpritesControllers[i].GoToNextSprite(MoveDuration);
                }
                this._bomberBoyState = NPCBomberBoyStateEnum.WillJump;
            }

            // The Swimming branch never produces GettingOut, so at most one of these two branches
            // acts per call.
            if (this._bomberBoyState == NPCBomberBoyStateEnum.GettingOut)
            {
                // Replaces the object with a new bomber boy prefab on the same cell, facing the
                // reverse of its current direction.
                MoveableController.UpdatePrefabAtNewCoordinatesAndDirection(
                    ScriptableObjectsManager.PrefabLibrary.NPCBomberBoyPrefab, 
                    MoveableController.CurrentCoordinates, 
                    GameDataHelper.TransformDirection(MoveableController.CurrentDirection, DirectionComparisonEnum.Reverse));
            }
        }
    }

    /// <summary>
    /// Check rules consistency
    /// </summary>
    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();

        // EndMove and GetAutoNextDirection key on completed move counts 1 and 2, and
        // ForseeForceOnOutOfPool on pool handling, so these defaults must not be changed.
        if (IsPoolAware == false //obligatory mandatory for this NPC
            || NbMovesPerTurnByDefault != 2)
        {
            throw new Exception("EDITOR RULE VIOLATION: Do not change defaut MoveableNPCBomberBoyBehaviour values");
        }
    }
    
    /// <summary>
    /// Called when Move() finishes
    /// </summary>
    public override void EndMove()
    {
        // The count already includes the move that just finished: 1 after the first move, 2 after
        // the second.
        switch (MoveableController.NbCompletedMoves)
        {
            //Move 1 : just move at first
            case 1:
                this._bomberBoyState = NPCBomberBoyStateEnum.WillBomb;
                break;

            //Move 2 : Blow and re-adapt
            case 2:
                // Dropping to one move per turn ends the bombing phase, so later turns are a
                // single swim step.
                this.MoveableController.UpdateNbMovesPerTurn(1);
                this._bomberBoyState = NPCBomberBoyStateEnum.WillSwimBack;
                // Waves start from the cell where the bomb landed.
                this.EmitWaves();
                break;

        }

        base.EndMove();
    }

    /// <summary>
    /// Emits Waves
    /// </summary>
    private void EmitWaves()
    {
        // Three 1x1 waves start on the bomb cell: one in the current direction, one clockwise and
        // one counter-clockwise. No wave goes in the reverse direction, which is where the boy
        // swims next.
        TiledItem wave = new TiledItem(
            new Entity(ScriptableObjectsManager.PrefabLibrary.MomoBomberBoyWavePrefab, EntityTypeEnum.Object),
            "1x1_Game_62",
            MoveableController.CurrentCoordinates,
            1, 1, MoveableController.CurrentDirection,
            false);
        MoveableController.EmitPoolObject(new PoolObject(wave));

        wave = new TiledItem(
            new Entity(ScriptableObjectsManager.PrefabLibrary.MomoBomberBoyWavePrefab, EntityTypeEnum.Object),
            "1x1_Game_62",
            MoveableController.CurrentCoordinates,
            1, 1, GameDataHelper.TransformDirection(MoveableController.CurrentDirection, DirectionComparisonEnum.ClockWise),
            false);
        MoveableController.EmitPoolObject(new PoolObject(wave));

        wave = new TiledItem(
            new Entity(ScriptableObjectsManager.PrefabLibrary.MomoBomberBoyWavePrefab, EntityTypeEnum.Object),
            "1x1_Game_62",
            MoveableController.CurrentCoordinates,
            1, 1, GameDataHelper.TransformDirection(MoveableController.CurrentDirection, DirectionComparisonEnum.CounterClockWise),
            false);
        MoveableController.EmitPoolObject(new PoolObject(wave));
    }

    /// <summary>
    /// Force the next direction during auto-move in pool process
    /// </summary>
    /// <param name="currentMove"></param>
    /// <returns></returns>
    protected override DirectionEnum GetAutoNextDirection(int currentMove)
    {
        // After two completed moves the next step is forced backwards; for example, a boy that
        // bombed heading Right swims Left.
        if (MoveableController.NbCompletedMoves == 2)
        {
            return GameDataHelper.TransformDirection(Moveable.CurrentDirection, DirectionComparisonEnum.Reverse);
        }
        else
        {
            return base.GetAutoNextDirection(currentMove);
        }
    }

    /// <summary>
    /// Forsee asked during move in pool if out of pool detected
    /// </summary>
    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        // Both bombing moves must stay inside the pool; an exit before then is a level design
        // error, reported with the object name.
        if(MoveableController.NbCompletedMoves<2)
        {
            throw new Exception("LEVEL DESIGN RULE VIOLATION : A Bomber Boy must never reach out the border of the pool while bombing (= first 2 moves). Incriminated : " + gameObject.name);
        }
        // Read by DoWaitAnimationMoveToForseen for this move and by Moveable_OnTurnEnded to swap
        // in the fresh prefab.
        this._bomberBoyState = NPCBomberBoyStateEnum.GettingOut;       
    }

    /// <summary>
    /// Animation WaitMove for Moveable only (in Pool)
    /// </summary>
    /// <returns></returns>
    protected override System.Collections.IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        //Kill DoTween
        MoveableController.SpritesTransform.DOKill();
        // Killing leftover tweens on both transforms keeps a previous animation from fighting the
        // new one.
        MoveableController.GlobalTransform.DOKill();

        // Only WillJump, WillBomb and GettingOut have their own cases; every other state, such as
        // Swimming or WillSwimBack, takes the swim animation.
        switch(_bomberBoyState)
        {
            //Jump on pool
            case NPCBomberBoyStateEnum.WillJump:
                Vector3 destination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                // The jump eases exponentially to the forseen tile while each sprite controller
                // plays sequence 2 over the same MoveDuration.
                Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(destination, this.MoveDuration).SetEase(Ease.InOutExpo);
                MultipleSpritesController[] multipleSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                for (int i = 0; i < multipleSpritesControllers.Length; i++)
                {
                    multipleSpritesControllers[i].PlaySequence(2, MoveDuration);
                }
                yield return moveTween.WaitForCompletion();
                break;

            //Bombing on pool
            case NPCBomberBoyStateEnum.WillBomb:
                destination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                moveTween = MoveableController.GlobalTransform.DOLocalMove(destination, this.MoveDuration).SetEase(Ease.InOutExpo);
                multipleSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                for (int i = 0; i < multipleSpritesControllers.Length; i++)
                {
                    multipleSpritesControllers[i].GoToNextSprite(MoveDuration);
                }
                // Sound and splash particles start together with the move; the splash is parented
                // to the global transform, so it follows the NPC.
                gameView.SoundManager.PlayBomberboySound();
                GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.SplashParticleSystem, MoveableController.GlobalTransform, false);

                yield return moveTween.WaitForCompletion();

                // The shake starts after arrival and is not awaited, so this coroutine can end
                // while the shake is still playing.
                StartCoroutine(gameView.DoAnimationShakeGameZone());
                break;

            //Move Far Away from Pool
            case NPCBomberBoyStateEnum.GettingOut:
                MultipleSpritesController[] multipleSpritesControllersForGettingOut = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                for (int i = 0; i < multipleSpritesControllersForGettingOut.Length; i++)
                {
                    multipleSpritesControllersForGettingOut[i].PlaySequence(2, GetOutDuration);
                }

                Vector3 unreachableDestination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                // The destination lies outside the pool, so the NPC goes only partway: from its
                // item position to 33% of the way, then on to 80%.
                Vector3 intermediateStep = Vector3.Lerp(GameDataHelper.GetPositionFromTiledItem(MoveableController.Item), unreachableDestination, 0.33f);
                moveTween = MoveableController.GlobalTransform.DOLocalMove(intermediateStep, 0.2f * GetOutDuration).SetEase(Ease.OutQuad);
                yield return moveTween.WaitForCompletion();

                intermediateStep = Vector3.Lerp(GameDataHelper.GetPositionFromTiledItem(MoveableController.Item), unreachableDestination, 0.8f);
                // Timing is split into fractions of GetOutDuration: 0.2, then a 0.4 delay, then
                // 0.4. With the default 0.1 that is 0.02 s, a 0.04 s pause and 0.04 s, 0.1 s in
                // all, the same span given to PlaySequence above.
                moveTween = MoveableController.GlobalTransform.DOLocalMove(intermediateStep, 0.4f * GetOutDuration).SetDelay(0.4f * GetOutDuration);
                yield return moveTween.WaitForCompletion();

                break;


            default:

                //Sea Sparkling
                if (MoveableController.WaterShadesController != null)
                {
                    // The shade effect runs as its own coroutine and is not awaited.
                    StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
                }

                //Swim
                MultipleSpritesController[] multipleSpritesControllersForSwiming = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                for (int i = 0; i < multipleSpritesControllersForSwiming.Length; i++)
                {
                    multipleSpritesControllersForSwiming[i].GoToNextSprite(MoveDuration);
                }
                // Every child sprite controller advances one sprite, and the swim sound plays at
                // the start of the step.
                gameView.SoundManager.PlaySwimSound();

                //Scale up swimmer
                Tween scaleTween;
                // Scale target is 1 plus the controller's rearrange offset. The tween runs
                // alongside the rotation and move and is awaited last.
                float destinationScale = 1f + MoveableController.OffsetScaleRearrange;
                scaleTween = MoveableController.SpritesTransform
                    .DOScale(destinationScale, this.MoveDuration);

                //Rotation on swimmer if rotation occured between this.Direction and NextDirection
                DirectionComparisonEnum directionComparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
                if (directionComparison != DirectionComparisonEnum.Same)
                {
                    // A quarter turn uses Rotate90Duration and a reversal uses Rotate180Duration.
                    float duration = this.Rotate90Duration;
                    if (directionComparison == DirectionComparisonEnum.Reverse)
                    {
                        duration = this.Rotate180Duration;
                    }

                    Tween rotationTween;
                    // Angles are absolute z values: Left 90, Right -90, Down 180, anything else 0.
                    // RotateMode.Fast takes the shortest way round.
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

                    // The rotation finishes before the move tween is created, so turning and
                    // swimming happen one after the other.
                    yield return rotationTween.WaitForCompletion();
                }

                //Do move
                destination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                moveTween = MoveableController.GlobalTransform.DOLocalMove(destination, this.MoveDuration).SetEase(Ease.InOutExpo);
                yield return moveTween.WaitForCompletion();

                // Awaiting the scale tween last means the coroutine ends only after both the move
                // and the scale are done.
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
        // Rearrangement keeps coordinates and direction, so this NPC plays no animation and only
        // yields one frame.
        yield return null;
    }
    
}
