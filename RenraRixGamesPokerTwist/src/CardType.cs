namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// The four suits; both decks cast 0 to 3.
    /// </summary>
    public enum CardType
    {
        Club,
        Diamond,
        Heart,
        Spade
    }
}
