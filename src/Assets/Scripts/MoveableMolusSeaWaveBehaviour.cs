/*
 * Drives a pool object that moves in a three-move cycle. The completed-move count, taken modulo 3,
 * sets how many moves the next turn has and whether the wave sound ascends. The object requests
 * depop when a move fails or when it stays on wild water too long. A counter tracks consecutive
 * wild-water moves by comparing completed-move numbers. The move animation tweens the whole global
 * transform and waits for any rotation before the move ends.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoveableMolusSeaWaveBehaviour : MoveablePoolObjectBehaviour {

	[HideInInspector]
	[SerializeField]
	private int _isOnWildWaterSinceXMoves = 0;

	[Header("SeaWave Properties")]
	public int NbMovesOnWildWater = 2;
	[HideInInspector]
	[SerializeField]
	private int _lastNbCompletedMoveWhenOnWildWater = -1;

#region Public Methods

	public override void EndMove() {
		// Remainder 0 leaves NbMovesPerTurn unchanged. After the 4th completed move (4 % 3 = 1)
		// the next turn gets 2 moves, and after the 5th it gets 1.
		switch (MoveableController.Item.NbCompletedMoves % 3) {
			case 1:
				// Next moves : 1 doubly descending with the state, then 1 flying
				MoveableController.Item.NbMovesPerTurn = 2;
				break;

			case 2:
				// Next moves : 1 flying
				MoveableController.Item.NbMovesPerTurn = 1;
				break;
		}

		base.EndMove();
	}

#endregion

#region Base Method Overrides

	protected override DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection) {
		// Any failed move flags the object for depop before the base picks a fallback direction.
		MoveableController.IsRequestingDepop = true;
		return base.GetAutoNextDirectionWhenFailedToMoveInDirection(currentMove, failedDirection);
	}

	protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType) {
		if (groundType == GroundTypeEnum.WildWater) {
			// A run continues only when this count is exactly one past the last wild-water move.
			// Checks at counts 5, 6 and 7 give runs of 1, 2 and 3, so with NbMovesOnWildWater at 2
			// the third requests depop. A jump to count 9 restarts the run at 1.
			if (MoveableController.NbCompletedMoves == _lastNbCompletedMoveWhenOnWildWater + 1) {
				_isOnWildWaterSinceXMoves++;
				_lastNbCompletedMoveWhenOnWildWater++;
			}
			else {
				_isOnWildWaterSinceXMoves = 1;
				_lastNbCompletedMoveWhenOnWildWater = MoveableController.NbCompletedMoves;
			}

			if (_isOnWildWaterSinceXMoves > NbMovesOnWildWater) {
				MoveableController.IsRequestingDepop = true;
			}
		}
		else {
			base.ForseeForceOnOutOfPool(groundType);
		}
	}

	protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView) {
		MoveableController.GlobalTransform.DOKill();

		MultipleSpritesController[] multipleSpritesControllers = MoveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>();
		for (int i = 0; i < multipleSpritesControllers.Length; i++) {
			MultipleSpritesController controller = multipleSpritesControllers[i];
			controller.GoToNextSprite(MoveDuration);
		}

		// Uses the same remainder 1 that EndMove checks.
		bool isAscendingSound = MoveableController.Item.NbCompletedMoves % 3 == 1;

		gameView.SoundManager.PlayWaveSound(isAscendingSound);

		Vector3 dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
		Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(dest, MoveDuration).SetEase(Ease.InOutExpo);

		DirectionComparisonEnum directionComparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
		// Move and rotation run together on the global transform. The rotation is awaited first,
		// then whatever remains of the move.
		if (directionComparison != DirectionComparisonEnum.Same) {
			float duration = Rotate90Duration;
			if (directionComparison == DirectionComparisonEnum.Reverse) {
				duration = Rotate180Duration;
			}

			Tween rotationTween;
			switch (MoveableController.ForseenDirection) {
				case DirectionEnum.Left:
					rotationTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 90), duration, RotateMode.Fast);
					break;

				case DirectionEnum.Right:
					rotationTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, -90), duration, RotateMode.Fast);
					break;

				case DirectionEnum.Down:
					rotationTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 180), duration, RotateMode.Fast);
					break;

				default:
				case DirectionEnum.None:
				case DirectionEnum.Up:
					rotationTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 0), duration, RotateMode.Fast);
					break;
			}

			yield return rotationTween.WaitForCompletion();
		}

		yield return moveTween.WaitForCompletion();
	}

#endregion
}
