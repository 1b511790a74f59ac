using DG.Tweening;

/// <summary>
/// NGUI helper that scrolls a UIScrollView automatically; it is also called as an extension method.
/// </summary>
public static class WJNGUITools
{
    // After delay seconds the view glides to the far end of its content and back to the start,
    // taking duration seconds in all, so the player sees everything it holds.
    public static void ScrollViewAutoScroll(this UIScrollView scrollView, float duration, float delay)
    {
        float amount = 0;
        DOTween.Sequence()
            .AppendInterval(delay)
            .Append(DOTween.To(() => amount, x => scrollView.SetDragAmount(amount = x, 0, false), 1, duration / 2))
            .Append(DOTween.To(() => amount, x => scrollView.SetDragAmount(amount = x, 0, false), 0, duration / 2))
            .SetTarget(scrollView);
    }
}
