/*
 * Holds one player's logged win amounts and best hand type; AverageWin is computed from Wins on
 * every read.
 */
using RenraRix.Common;
using System.Collections.Generic;
using System.Linq;

namespace RenraRix.Games.PokerTwist.Poker
{
    internal class ScoreLoggingData
    {
        public int AverageWin
        {
            get
            {
                // An empty list returns 0, because Average throws on a sequence with no elements.
                if (this.Wins.Count <= 0)
                {
                    return 0;
                }
                // Example: wins of 10, 20 and 35 average 21.67, which Maths.ParseInt turns into an
                // int.
                return Maths.ParseInt(this.Wins.Average());
            }
        }

        private RenraRix.PokerFunctions.Hand.HandTypes highestCombination;

        public RenraRix.PokerFunctions.Hand.HandTypes HighestCombination
        {
            get
            {
                return this.highestCombination;
            }
            set
            {
                this.highestCombination = value;
            }
        }

        private List<int> wins;

        public List<int> Wins
        {
            get
            {
                return this.wins;
            }
            set
            {
                this.wins = value;
            }
        }

        public ScoreLoggingData()
        {
            this.Wins = new List<int>();
        }
    }
}
