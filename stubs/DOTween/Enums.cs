// Stand-in for DOTween's enums (DG.Tweening.Ease, LoopType, RotateMode): the values the game uses.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        InCirc,
        OutCubic,
        OutQuart,
        OutExpo,
        InBack,
        OutBack,
        Flash
    }

    public enum LoopType
    {
        Restart,    // DOTween's default loop type (SetLoops(n))
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public delegate void TweenCallback();
}
