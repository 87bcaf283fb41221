/*
 * Carries the result of CardFunctions.GetWinner, which is the winning player together with the
 * score and hand type taken from the winning column index.
 */
using RenraRix.Games.PokerTwist.Poker;

namespace RenraRix.Games.PokerTwist
{
    public class PokerWinner
    {
        private PokerPlayer _player;
        private ScoreTypes _Score;
        private PokerFunctions.Hand.HandTypes _hand;

        public PokerPlayer Player { get { return _player; } set { _player = value; } }
        public ScoreTypes Score { get { return _Score; } set { _Score = value; } }
        public PokerFunctions.Hand.HandTypes Hand { get { return _hand; } set { _hand = value; } }
    }
}
