/*
 * Adds AI behaviour access, a planned bounce-back type, a move-completion flag and the tiles it
 * expects to occupy.
 */
using System.Collections.Generic;

public interface IMoveableAIController : IMoveableController {
    BounceBackTypeEnum ForseenBounceBackFromFrontalCrash { get; set; }
    AbstractMoveableAIBaseBehaviour MoveableAIBehaviour { get; }
    bool HasMoveableAIBehaviour { get; }

    bool WillCompleteMove { get; set; }

    List<TileCoordinates> GetForseenOccupiedTiles();
}
