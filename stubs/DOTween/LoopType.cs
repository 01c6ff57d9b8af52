// Stand-in for DOTween (DG.Tweening): loop types.
namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo, Incremental }
}
