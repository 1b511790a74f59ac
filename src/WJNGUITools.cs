/// <summary>
/// NGUI helper that scrolls a UIScrollView automatically; it is also called as an extension method.
/// </summary>
public static class WJNGUITools
{
    public static void ScrollViewAutoScroll(this UIScrollView scrollView, float p1, float p2)
    {
        throw new System.NotImplementedException();
    }
}
