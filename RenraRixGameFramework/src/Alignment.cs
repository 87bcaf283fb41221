namespace RenraRix.GameFramework
{
    /// <summary>
    /// Horizontal alignment: left, center, right or both.
    /// </summary>
    public enum Alignment
    {
        Left,
        Center,
        Right,
        Both
    }
}
