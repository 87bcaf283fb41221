namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// Hand scores. None to StraightFlush carry the numbers of Hand.HandTypes, since FormGame casts one into the other.
    /// </summary>
    public enum ScoreTypes
    {
        None,
        Pair,
        TwoPairs,
        ThreeOfAKind,
        Straight,
        Flush,
        FullHouse,
        FourOfAKind,
        StraightFlush,
        RoyalFlush
    }
}
