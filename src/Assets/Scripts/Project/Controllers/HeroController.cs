/*
 * Wires its MoveableHeroBehaviour at every setup and counts each ended move before that behaviour
 * ends it.
 */
using UnityEngine;

// The player's swimmer: moved by GameManager through its MoveableHeroBehaviour
public class HeroController : CharacterBaseController
{
    #region Properties
    public MoveableHeroBehaviour MoveBehaviour
    {
        get { return _itemGameObject.SafeGetComponent<MoveableHeroBehaviour>(false); }
    }
    #endregion

    #region Setup
    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        base.SetupComponents(preserveExistingValues);
        // Set again at each setup, because a prefab swap brings a new behaviour component.
        MoveBehaviour.MoveableController = this;
    }
    #endregion

    #region Turn
    public override void EndMove()
    {
        // Counted without any condition, unlike an NPC's move.
        Item.NbCompletedMoves++;
        MoveBehaviour.EndMove();
        ResetForecast();
    }
    #endregion
}
