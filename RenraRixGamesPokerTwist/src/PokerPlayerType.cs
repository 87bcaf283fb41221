namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// Who plays a seat: the computer (the default) or the person at the phone.
    /// </summary>
    public enum PokerPlayerType
    {
        Auto,
        Manual
    }
}
