namespace Candy
{
    /// <summary>
    /// A callback with no arguments, as the loading transitions take it.
    /// </summary>
    public delegate void ED_Void();
}
