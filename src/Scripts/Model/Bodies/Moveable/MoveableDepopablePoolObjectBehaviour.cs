/*
 * Flags this pool object for depop once its completed move count reaches DepopAfterXMoves, then
 * finishes the move normally.
 */
using UnityEngine;

public class MoveableDepopablePoolObjectBehaviour : MoveablePoolObjectBehaviour
{
    public ushort DepopAfterXMoves = 1;

    public override void EndMove()
    {
        if (MoveableController.NbCompletedMoves >= DepopAfterXMoves)
        {
            MoveableController.IsRequestingDepop = true;
        }

        base.EndMove();
    }
}
