/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace RenraRix.Games.PokerTwist.Poker
{
    using RenraRix.GameFramework;
    using System.Runtime.CompilerServices;

    internal class PokerPlayersActions
    {
        public PokerPlayersActions()
        {
        }
    }
}
