/*
 * Animates and validates an NPC moved by the AI, holding the NPC controller that supplies every
 * position, visual and sorting value. DoWaitMove picks one of four animations from the
 * controller's forecast: a full move, a bounce back from a frontal crash, staying put, or only
 * rearranging when no move completes. Each animation first kills running tweens, then tweens the
 * global transform for tile position and the sprites transform for offset, scale and rotation, and
 * starts a delayed sorting-order change. After the chosen animation, DoWaitMove copies the
 * rearrange values into the item's visual offsets. The two Forsee overrides throw when ground
 * settings ask for Stop or Force.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoveableNPCBehaviour : AbstractMoveableAIBaseBehaviour {

	[HideInInspector]
	[SerializeField]
	private NPCController _moveableController;
	protected virtual NPCController MoveableController {
		get {
			return _moveableController;
		}
	}

	public virtual void SetNPCController(NPCController controller) {
		this._moveableController = controller;
	}

	public override void OnDestroy() {
		base.OnDestroy();
		this.SetNPCController(null);
	}

#region Protected Methods

	protected override void CheckRulesConsistency() {
		if (MoveableController == null) {
			throw new Exception("A MoveableNPCBehaviour has a MoveableController null. Incriminated : " + this.name);
		}

		// A ground-aware object reads a single ground tile, so a 2x1 item fails here while a 1x1
		// passes.
		if (IsPoolAware && !IgnoreGroundType) {
			if (MoveableController.Item.Width > 1 || MoveableController.Item.Height > 1) {
				throw new Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour that do not IgnoreGroundType cannot have a size different from 1x1, otherwise we don't know which ground tile should be considered. Incriminated : " + this.gameObject.name);
			}
		}

		base.CheckRulesConsistency();
	}

	public override IMoveable Moveable {
		get {
			return this._moveableController;
		}
	}

#endregion

#region Base Method Overrides

	public override IEnumerator DoWaitMove(GameView gameView) {
		if (MoveableController.WillCompleteMove) {
			if (MoveableController.ForseenCoordinates != null) {
				// Only the plain move commits the forecast coordinates and direction to the item,
				// and only after its animation ends. A bounce back or stay put leaves the item
				// where it was.
				if (MoveableController.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.None) {
					yield return StartCoroutine(DoWaitAnimationMoveToForseen(gameView));
					MoveableController.Item.Coordinates = MoveableController.ForseenCoordinates;
					MoveableController.Item.Direction = MoveableController.ForseenDirection;
				}
				else {
					yield return StartCoroutine(DoWaitAnimationBounceBack(gameView));
				}
			}
			else {
				yield return StartCoroutine(DoWaitAnimationStayPut(gameView));
			}
		}
		else {
			yield return StartCoroutine(DoWaitAnimationRearrangeOnly());
		}

		// Stored after the animation because DoAnimateSortingOrderRearrange compares
		// SortingOrderRearrange with the previous VisualSortingOrderOffset at the moment it
		// starts. If this were set earlier, the two would match and the sorting order would never
		// change.
		MoveableController.Item.VisualSortingOrderOffset = MoveableController.SortingOrderRearrange;
		MoveableController.Item.VisualPositionOffset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange);
		MoveableController.Item.VisualScaleOffset = new Vector3(MoveableController.OffsetScaleRearrange, MoveableController.OffsetScaleRearrange);
	}

	protected virtual IEnumerator DoWaitAnimationStayPut(GameView gameView) {
		MoveableController.SpritesTransform.DOKill();
		MoveableController.GlobalTransform.DOKill();

		MultipleSpritesController[] multipleSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
		for (int i = 0; i < multipleSpritesControllers.Length; i++) {
			MultipleSpritesController controller = multipleSpritesControllers[i];
			controller.GoToNextSprite(StayPutDuration);
		}

		// The bump scales from the current local scale, then settles on 1 + OffsetScaleRearrange.
		// With OffsetScaleRearrange 0.2 and StayPutDuration 0.4, it reaches the bump at 0.2 s and
		// 1.2 at 0.4 s.
		Vector3 bumpScale = this.MoveableController.SpritesTransform.localScale * StayPutBumpScale;
		float destinationScale = 1f + MoveableController.OffsetScaleRearrange;

		Sequence bumpSequence = DOTween.Sequence();
		bumpSequence.Append(MoveableController.SpritesTransform.DOScale(bumpScale, StayPutDuration/2f));
		bumpSequence.Append(MoveableController.SpritesTransform.DOScale(destinationScale, StayPutDuration/2f));

		Vector3 offset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange);
		// The offset tween runs for MoveDuration while the bump runs for StayPutDuration, and the
		// coroutine waits for both.
		Tween offsetTween = MoveableController.SpritesTransform.DOLocalMove(offset, MoveDuration).SetEase(Ease.InOutExpo);

		StartCoroutine(DoAnimateSortingOrderRearrange((StayPutDuration) * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

		yield return offsetTween.WaitForCompletion();
		yield return bumpSequence.WaitForCompletion();
	}

	protected virtual IEnumerator DoWaitAnimationMoveToForseen(GameView gameView) {
		MoveableController.SpritesTransform.DOKill();
		MoveableController.GlobalTransform.DOKill();

		if (MoveableController.WaterShadesController != null) {
			// Started without waiting, so the two-second shade runs alongside the move.
			StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
		}

		MultipleSpritesController[] multipleSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
		for (int i = 0; i < multipleSpritesControllers.Length; i++) {
			MultipleSpritesController controller = multipleSpritesControllers[i];
			controller.GoToNextSprite(MoveDuration);
		}

		gameView.SoundManager.PlaySwimSound();
		float destinationScale = 1f + MoveableController.OffsetScaleRearrange;
		Tween scaleTween = MoveableController.SpritesTransform.DOScale(destinationScale, MoveDuration);

		Vector3 dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
		Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(dest, MoveDuration).SetEase(Ease.InOutExpo);

		Vector3 offset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
		Tween offsetTween = MoveableController.SpritesTransform.DOLocalMove(offset, MoveDuration).SetEase(Ease.InOutExpo);

		// Only the sprites transform turns here. The rotation is awaited before anything else
		// while the move, offset and scale tweens keep running.
		DirectionComparisonEnum directionComparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
		if (directionComparison != DirectionComparisonEnum.Same) {
			float duration = Rotate90Duration;
			if (directionComparison == DirectionComparisonEnum.Reverse) {
				duration = Rotate180Duration;
			}

			Tween rotationTween;
			switch (MoveableController.ForseenDirection) {
				case DirectionEnum.Left:
					rotationTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 90), duration, RotateMode.Fast);
					break;

				case DirectionEnum.Right:
					rotationTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, -90), duration, RotateMode.Fast);
					break;

				case DirectionEnum.Down:
					rotationTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 180), duration, RotateMode.Fast);
					break;

				default:
				case DirectionEnum.None:
				case DirectionEnum.Up:
					rotationTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 0), duration, RotateMode.Fast);
					break;
			}

			yield return rotationTween.WaitForCompletion();
		}

		// Started after the rotation wait, so the sorting delay counts from the end of the turn
		// rather than the start of the move.
		StartCoroutine(DoAnimateSortingOrderRearrange((MoveDuration) * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

		yield return moveTween.WaitForCompletion();
		yield return offsetTween.WaitForCompletion();
		yield return scaleTween.WaitForCompletion();
	}

	protected virtual IEnumerator DoWaitAnimationBounceBack(GameView gameView) {
		MoveableController.SpritesTransform.DOKill();
		MoveableController.GlobalTransform.DOKill();

		Vector3 startPos = this.transform.position;
		float moveDuration = ScriptableObjectsManager.Settings.AnimationBounceBackMoveDuration;
		Vector3 destPos = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
		// Stops a quarter of the way toward the blocked destination; from x 0 toward x 4 it
		// reaches x 1 before returning.
		Vector3 middlePos = MoveableController.GlobalTransform.position + (destPos - MoveableController.GlobalTransform.position) * 0.25f;
		MoveableController.GlobalTransform.DOLocalMove(middlePos, moveDuration).SetEase(Ease.InOutExpo);

		float bumpDuration = ScriptableObjectsManager.Settings.AnimationBounceBackScaleDuration;
		Vector3 scale = MoveableController.SpritesTransform.localScale;
		scale = new Vector3(1.5f * scale.x, 0.5f * scale.y, scale.z);
		// Squashes to 1.5 width and 0.5 height, and the yoyo second loop restores the scale. It
		// starts halfway through the forward move, so with moveDuration 0.2 and bumpDuration 0.4
		// the squash runs from 0.1 s to 0.5 s.
		MoveableController.SpritesTransform.DOScale(scale, bumpDuration / 2f).SetLoops(2, LoopType.Yoyo).SetDelay(moveDuration / 2f);

		MultipleSpritesController[] multipleSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
		for (int i = 0; i < multipleSpritesControllers.Length; i++) {
			MultipleSpritesController controller = multipleSpritesControllers[i];
			controller.GoToNextSprite(MoveDuration);
		}

		gameView.SoundManager.PlayNPCHitSound(2.5f);

		// The later SetEase call leaves the ease as OutExpo. The delay of moveDuration +
		// bumpDuration starts the return after the squash, from 0.6 s to 0.8 s with the figures
		// above, and the wait below covers the whole bounce.
		Tween moveBackTween = MoveableController.GlobalTransform.DOLocalMove(startPos, moveDuration).SetEase(Ease.InOutExpo).SetDelay(moveDuration + bumpDuration).SetEase(Ease.OutExpo);

		yield return moveBackTween.WaitForCompletion();

		StartCoroutine(DoAnimateSortingOrderRearrange(moveDuration * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

		// Instantiate Particles
		GameObject particles = MonoBehaviour.Instantiate(ScriptableObjectsManager.PrefabLibrary.DrownParticleSystem);
		// Particles are created only after the return completes. They go in the pool layer at the
		// position recorded before the bounce, with a random spin and 60% of the prefab's emission
		// rate.
		particles.transform.SetParent(gameView.PoolLayer.transform, false);
		particles.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
		particles.transform.position = startPos;

		ParticleSystem particlesPS = particles.GetComponent<ParticleSystem>();

		particlesPS.SetEmissionRateOverTime(particlesPS.GetEmissionRateOverTime() * 0.6f);

		float particlesDuration = 1 + UnityEngine.Random.Range(0f, 1f);
		Vector3 endScale = particles.transform.localScale;
		// Scale starts at zero and grows back to the prefab scale between 0.6 s and 0.8 s. From
		// 0.8 s the second tween shrinks it to zero over 1.8 to 2.8 s, since particlesDuration
		// lies between 1 and 2.
		particles.transform.localScale = Vector3.zero;
		float scaleInDuration = 0.8f;
		particles.transform.DOScale(endScale, 0.2f).SetDelay(scaleInDuration - 0.2f);
		particles.transform.DOScale(0, particlesDuration + scaleInDuration).SetDelay(scaleInDuration).SetEase(Ease.InCirc);

	}

	protected virtual IEnumerator DoWaitAnimationRearrangeOnly() {
		MoveableController.SpritesTransform.DOKill();
		MoveableController.GlobalTransform.DOKill();

		float destinationScale = 1f + MoveableController.OffsetScaleRearrange;
		Tween scaleTween = MoveableController.SpritesTransform.DOScale(destinationScale, MoveDuration);

		// Targets the item's current tile, so it only pulls the object back into place and eases
		// the sprites to the rearrange offset and scale.
		Vector3 dest = GameDataHelper.GetPositionFromTiledItem(MoveableController.Item);
		Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(dest, MoveDuration).SetEase(Ease.InOutExpo);

		Vector3 offset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
		Tween offsetTween = MoveableController.SpritesTransform.DOLocalMove(offset, MoveDuration).SetEase(Ease.InOutExpo);

		StartCoroutine(DoAnimateSortingOrderRearrange((MoveDuration) * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

		yield return moveTween.WaitForCompletion();
		yield return offsetTween.WaitForCompletion();
		yield return scaleTween.WaitForCompletion();
	}

	protected IEnumerator DoAnimateSortingOrderRearrange(float delay) {
		// Does nothing when the rearrange order equals the item's stored offset. Otherwise it
		// waits the delay and applies the item order plus the rearrange, so order 10 with
		// rearrange 2 gives 12.
		if (MoveableController.SortingOrderRearrange != MoveableController.Item.VisualSortingOrderOffset) {
			yield return new WaitForSeconds(delay);
			MoveableController.MainSpriteRenderer.sortingOrder = MoveableController.Item.SortingOrder + MoveableController.SortingOrderRearrange;
		}
	}

	protected override void ForseeStopByOutOfPool(GroundTypeEnum groundType) {
		if (IsPoolAware) {
			// Any Stop setting for the current ground mode makes the subclass responsible for this
			// case; otherwise nothing happens. With IgnoreGroundType only _onOutOfPool is checked,
			// and without it the three ground-type settings are checked.
			if ((IgnoreGroundType && _onOutOfPool == PathFindingOnObstacleEnum.Stop) || (!IgnoreGroundType && (_onRaisedGround == PathFindingOnObstacleEnum.Stop || _onWildWaterGround == PathFindingOnObstacleEnum.Stop  || _onWaterFloorGround == PathFindingOnObstacleEnum.Stop))) {
				throw new Exception("RULE CONSISTENCY VIOLATION : A MoveableBEhaviour that choose to Stop on Ground must override ForseeStopByOutOfPool method. Incriminated :" + gameObject.name);
			}
		}

	}

	protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType) {
		if (IsPoolAware) {
			// Same rule applied to Force settings. When none is Force, this returns without
			// effect.
			if ((IgnoreGroundType && _onOutOfPool == PathFindingOnObstacleEnum.Force) || (!IgnoreGroundType && (_onRaisedGround == PathFindingOnObstacleEnum.Force || _onWildWaterGround == PathFindingOnObstacleEnum.Force || _onWaterFloorGround == PathFindingOnObstacleEnum.Force))) {
				throw new Exception("RULE CONSISTENCY VIOLATION : A MoveableBEhaviour that choose to Force on Ground must override ForseeForceOnOutOfPool method. Incriminated :" + gameObject.name);
			}
		}
	}

#endregion

}
