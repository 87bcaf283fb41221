namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// Card ranks from two up to the ace; both decks cast 1 to 11, three to ace.
    /// </summary>
    public enum CardNumber
    {
        Number2,
        Number3,
        Number4,
        Number5,
        Number6,
        Number7,
        Number8,
        Number9,
        J,
        Q,
        K,
        A
    }
}
