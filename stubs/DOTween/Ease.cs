// Stand-in for DOTween (DG.Tweening): the eases the game uses (computed in Tween.Evaluate).
namespace DG.Tweening
{
    public enum Ease { Linear, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, OutElastic, OutBounce, OutFlash }
}
