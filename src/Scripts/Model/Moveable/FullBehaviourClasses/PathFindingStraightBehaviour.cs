// Goes straight on and turns on obstacles, for a body of any size (hero, swimmers, boards)
public class PathFindingStraightBehaviour : PathFindingBaseBehaviour
{
}
