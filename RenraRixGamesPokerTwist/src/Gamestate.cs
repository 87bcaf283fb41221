namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// Stage of a hand: a new deck, then the betting streets.
    /// </summary>
    public enum Gamestate
    {
        NewDeck,
        PreFlop,
        Flop,
        Turn,
        River
    }
}
