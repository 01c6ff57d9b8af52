/*
 * Animates a ricochet object through a fixed series of hops, each hop scaling it while it moves to
 * its foreseen tile. The completed-move count drives everything: EndMove lowers the moves per
 * turn, and the coroutine uses the count to pick a scale and decide which effects to play.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MoveableMolusRicochetBehaviour : MoveableDepopablePoolObjectBehaviour {

	/// <summary>
	/// Target scale for each hop, indexed by completed moves 0 to 5.
	/// </summary>
	private float[] animationScales = new float[6] { 1.2f, 1.5f, 1.0f, 1.25f, 0.9f, 0.8f };

#region Public Methods

	public override void EndMove() {
		// After 3 completed moves the item gets 2 moves per turn; after 5 it gets 1. Other counts
		// leave it unchanged.
		switch (MoveableController.NbCompletedMoves) {
			case 3:
				// Next moves : 1 molus each in straight lines
				MoveableController.Item.NbMovesPerTurn = 2;
				break;

			case 5:
				// Next move : 1 molus
				MoveableController.Item.NbMovesPerTurn = 1;
				break;
		}

		base.EndMove();
	}

#endregion

#region Base Method Overrides

	protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView) {
		MoveableController.GlobalTransform.DOKill();

		if (MoveableController.NbCompletedMoves == 0) {
			gameView.SoundManager.PlayRicochetThrowSound();
		}

		float destinationScale = animationScales[MoveableController.NbCompletedMoves];

		Tween scaleTween = MoveableController.GlobalTransform.DOScale(destinationScale, MoveDuration);

		Vector3 dest = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
		Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(dest, MoveDuration).SetEase(Ease.InOutExpo);

		// Both tweens use MoveDuration, so they finish together.
		yield return moveTween.WaitForCompletion();

		yield return scaleTween.WaitForCompletion();

		// Bounce effects play only when the count is 2, 4 or 5.
		if (MoveableController.NbCompletedMoves == 2 || MoveableController.NbCompletedMoves == 4 || MoveableController.NbCompletedMoves == 5) {
			if (MoveableController.WaterShadesController != null) {
				StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
			}
			MonoBehaviour.Instantiate(ScriptableObjectsManager.PrefabLibrary.RicochetParticleSystem, MoveableController.GlobalTransform, false);
			gameView.SoundManager.PlayRicochetSound();
		}

		// From the fifth completion on, the child trail particles stop.
		if (MoveableController.NbCompletedMoves >= 5) {
			ParticleSystem particleSys = gameObject.GetComponentInChildren<ParticleSystem>();
			if (particleSys != null) {
				particleSys.Stop();
			}
		}
	}

#endregion
}
