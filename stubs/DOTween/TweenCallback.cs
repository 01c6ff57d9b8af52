// Stand-in for DOTween (DG.Tweening): the callback delegate.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
