/*
 * Collects per-player results. Each UpdateLogging call adds one win amount and keeps the best hand
 * type seen so far, and GetData returns what was collected. StartTime and EndTime are plain values
 * that callers set and read.
 */
using RenraRix.Common;
using System;
using System.Collections.Generic;

namespace RenraRix.Games.PokerTwist.Poker
{
    internal class ScoreLogging
    {
        private DateTime startTime;

        private DateTime endTime;

        private Dictionary<PokerPlayer, ScoreLoggingData> data = new Dictionary<PokerPlayer, ScoreLoggingData>();

        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }
            set
            {
                this.startTime = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return this.endTime;
            }
            set
            {
                this.endTime = value;
            }
        }

        public void UpdateLogging(int win, RenraRix.PokerFunctions.Hand.HandTypes handtype, PokerPlayer pp)
        {
            // The first update for a player creates that player's entry.
            if (!this.data.ContainsKey(pp))
            {
                this.data[pp] = new ScoreLoggingData();
            }
            this.data[pp].Wins.Add(win);
            // Hand types are compared by enum order, so a weaker hand reported later leaves the
            // best one in place.
            this.data[pp].HighestCombination = (handtype > this.data[pp].HighestCombination ? handtype : this.data[pp].HighestCombination);
        }

        public ScoreLoggingData GetData(PokerPlayer pp)
        {
            // An unknown player gets a fresh, empty record that is not stored, so changes made to
            // it are lost.
            if (!this.data.ContainsKey(pp))
            {
                return new ScoreLoggingData();
            }
            return this.data[pp];
        }
    }
}
