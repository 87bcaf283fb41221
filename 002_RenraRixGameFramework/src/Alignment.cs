namespace RenraRix.GameFramework
{
    /// <summary>
    /// Horizontal alignment: left, center or right.
    /// </summary>
    public enum Alignment
    {
        Left,
        Center,
        Right
    }
}
