/*
 * Stands in for DOTween's Ease: the easing curves the game names. The stand-in moves every tween
 * linearly whatever its ease.
 */
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
        OutQuad
    }
}
