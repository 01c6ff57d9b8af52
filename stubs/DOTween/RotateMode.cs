// Stand-in for DOTween (DG.Tweening): rotate modes (Fast = shortest route, as DOTween).
namespace DG.Tweening
{
    public enum RotateMode { Fast }
}
