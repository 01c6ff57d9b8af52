/*
 * Generic pool object pop behaviour. Its encounter animation throws, so any object that meets a
 * character needs a subclass that overrides it.
 */
using System.Collections;
using UnityEngine;


public class PoolObjectBasePopVisualBehaviour : AbstractPoolObjectPopVisualBehaviour
{
    public override IEnumerator DoWaitAnimationEncounterCharacter(GameView gameView)
    {
        throw new System.Exception("Pool Object Base Pop Visual Behaviour : DOWaitAnimationEncounterCharacter should be overridden");
    }
}
