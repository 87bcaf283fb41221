namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// What a seat last did; UKN, the first, is a new seat that shows no state.
    /// </summary>
    public enum PokerPlayerState
    {
        UKN,
        None,
        Waiting,
        Thinking,
        Checked,
        Called,
        Raised,
        ReRaised,
        AllIn,
        Folded,
        Blindaction
    }
}
