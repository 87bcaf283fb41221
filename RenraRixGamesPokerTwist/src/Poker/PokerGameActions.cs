/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace RenraRix.Games.PokerTwist.Poker
{
    using RenraRix.GameFramework;

    internal class PokerGameActions
    {
        public PokerGameActions()
        {
        }
    }
}
