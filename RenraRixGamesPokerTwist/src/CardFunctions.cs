/*
 * Turns cards into short text codes, names scores, loads suit images and ranks hands. GetWinner
 * sends each active player's cards and the shared board through EvaluateHand, which builds code
 * strings with GetHand and passes them to Hand.HandPlayerOpponentOdds, then picks the player
 * holding the highest nonzero column. GetCardsScore is a separate path that scores a card list on
 * its own, trying CheckPairs before CheckFlush. The constructor fills the score names and suit
 * images, while GetCardCode builds its code tables on first use and keeps them in instance fields
 * for later calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using RenraRix.Common;
using RenraRix.GameFramework;
using RenraRix.PokerFunctions;

namespace RenraRix.Games.PokerTwist
{
    public class CardFunctions
    {
        /// <summary>
        /// Suit-to-letter and number-to-character tables, filled by GetCardCode on its first call
        /// rather than by the constructor.
        /// </summary>
        private Dictionary<CardType, char> _cardtypes;
        private Dictionary<CardNumber, char> _cardnumbers;
        /// <summary>
        /// Display text for each score, set by the constructor and replaceable through CardScores.
        /// </summary>
        private Dictionary<ScoreTypes, string> _cardscores;
        /// <summary>
        /// Suit images keyed by suit, filled by InitCardSymbols; in debug mode a failed load can
        /// leave some suits out.
        /// </summary>
        private Dictionary<CardType, System.Drawing.Bitmap> _cardsymbols;

        /// <summary>
        /// Hidden cards are skipped unless includehidden is set, and an empty list gives an empty
        /// string. For example, an open jack of hearts followed by a closed card gives "jh" when
        /// includehidden is false.
        /// </summary>
        public string GetCardsCode(List<Card> cards, bool includehidden)
        {
            string code = string.Empty;
            foreach (Card card in cards)
            {
                if (includehidden || card.Open)
                    code += this.GetCardCode(card);
            }
            return code;
        }

        /// <summary>
        /// The code is the number character followed by the suit letter, so the ace of spades gives
        /// "as". A number or suit missing from the tables makes the dictionary lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private string GetCardCode(Card c)
        {
            if (_cardtypes == null || _cardtypes.Count == 0)
            {
                _cardtypes = new Dictionary<CardType, char>();
                _cardtypes[CardType.Club] = 'c';
                _cardtypes[CardType.Diamond] = 'd';
                _cardtypes[CardType.Heart] = 'h';
                _cardtypes[CardType.Spade] = 's';
            }
            if (_cardnumbers == null || _cardnumbers.Count == 0)
            {
                _cardnumbers = new Dictionary<CardNumber, char>();
                _cardnumbers[CardNumber.Number2] = '2';
                _cardnumbers[CardNumber.Number3] = '3';
                _cardnumbers[CardNumber.Number4] = '4';
                _cardnumbers[CardNumber.Number5] = '5';
                _cardnumbers[CardNumber.Number6] = '6';
                _cardnumbers[CardNumber.Number7] = '7';
                _cardnumbers[CardNumber.Number8] = '8';
                _cardnumbers[CardNumber.Number9] = '9';
                _cardnumbers[CardNumber.J] = 'j';
                _cardnumbers[CardNumber.Q] = 'q';
                _cardnumbers[CardNumber.K] = 'k';
                _cardnumbers[CardNumber.A] = 'a';
            }
            return _cardnumbers[c.Number] + "" + _cardtypes[c.Type];
        }

        public Dictionary<ScoreTypes, string> CardScores { get { return _cardscores; } set { _cardscores = value; } }

        public Dictionary<CardType, System.Drawing.Bitmap> CardSymbols { get { return _cardsymbols; } set { _cardsymbols = value; } }
        
        public CardFunctions()
        {
            this.CardScores = new Dictionary<ScoreTypes, string>();
            this.CardScores[ScoreTypes.Flush] = "Flush";
            this.CardScores[ScoreTypes.None] = "None";
            this.CardScores[ScoreTypes.TwoPairs] = "Two pair";
            this.CardScores[ScoreTypes.ThreeOfAKind] = "Three of a kind";
            this.CardScores[ScoreTypes.StraightFlush] = "Straight flush";
            this.CardScores[ScoreTypes.RoyalFlush] = "Royal flush";
            this.CardScores[ScoreTypes.Pair] = "Pair";
            this.CardScores[ScoreTypes.Straight] = "Straight";
            this.CardScores[ScoreTypes.FullHouse] = "Full house";
            this.CardScores[ScoreTypes.FourOfAKind] = "Four of a kind";
            this.InitCardSymbols();
        }

        /// <summary>
        /// All four loads share one try block, so a failure stops the loads after it. In debug mode
        /// the error is swallowed and CardSymbols keeps only the suits added before it; otherwise
        /// the exception is rethrown.
        /// </summary>
        private void InitCardSymbols()
        {
            this.CardSymbols = new Dictionary<CardType, Bitmap>();
            try
            {
                CardSymbols.Add(CardType.Club, GameFrameworkStatics.GetEmbeddedBitmap(".Symbols.clubs.gif"));
                CardSymbols.Add(CardType.Spade, GameFrameworkStatics.GetEmbeddedBitmap(".Symbols.spades.gif"));
                CardSymbols.Add(CardType.Heart, GameFrameworkStatics.GetEmbeddedBitmap(".Symbols.hearts.gif"));
                CardSymbols.Add(CardType.Diamond, GameFrameworkStatics.GetEmbeddedBitmap(".Symbols.diamonds.gif"));
            }
            catch (Exception e)
            {
                if (!GameFrameworkStatics.DebugMode)
                    throw e;
            }
        }

        public PokerWinner GetWinner(List<PokerPlayer> players, List<Card> deck)
        {
            ScoreTypes maxScore = ScoreTypes.None;
            Hand.HandTypes maxHand = 0;
            double[][] hands = new double[4][];
            
            for (int t = 0; t < players.Count; t++)
            {
                // Folded players get an all-zero row of nine columns, so they can never win a
                // column, because a win needs a value above zero.
                if (players[t].State == PokerPlayerState.Folded)
                    hands[t] = new double[9];
                else
                    hands[t] = this.EvaluateHand(players[t].cards_get(), deck);
            }
            int foundhandrank = -1;
            // Columns are scanned from last to first, and the loop stops after the first column
            // where any player has a value above zero. Within that column the largest value wins,
            // and a tie keeps the earlier player because the test is strictly greater. For
            // example, if nothing is above zero past column 5 and players 1 and 2 hold 0.4 and 0.6
            // there, player 2 wins with hand and score type 5.
            for (int t = hands[0].Length - 1; t >= 0; t--)
            {
                if (foundhandrank >= 0)
                    break;
                double maxchance = 0.0;
                for (int m = 0; m < players.Count; m++)
                {
                    if (hands[m][t] > maxchance)
                    {
                        maxchance = hands[m][t];
                        foundhandrank = m;
                        // The column index itself becomes the hand type, and the score of the
                        // same number.
                        maxHand = (Hand.HandTypes)t;
                        maxScore = (ScoreTypes)t;
                    }
                }
            }
            return new PokerWinner() { Player = players[foundhandrank], Score = maxScore, Hand = maxHand };
        }

        public string GetHand(List<Card> cards)
        {
            string val = string.Empty;
            if (cards == null)
                return val;

            foreach (Card c in cards)
                val += c.Code();
            return val;
        }

        /// <summary>
        /// Both card lists become code strings. The odds call fills the player's nine-slot array,
        /// which is returned, and the opponent array it also receives is discarded.
        /// </summary>
        public double[] EvaluateHand(List<Card> playercards, List<Card> boardcards)
        {
            string ph = GetHand(playercards);
            string bh = GetHand(boardcards);
            double[] hand = new double[9];
            double[] opphand = new double[9];

            Hand.HandPlayerOpponentOdds(ph, bh, ref hand, ref opphand);
            return hand;
        }

        /// <summary>
        /// A score from CheckPairs ends the search, so CheckFlush runs only when no number appears
        /// two or more times.
        /// </summary>
        public ScoreTypes GetCardsScore(List<Card> cards)
        {
            ScoreTypes st = ScoreTypes.None;
            st = this.CheckPairs(cards);
            if (st == ScoreTypes.None)
                st = this.CheckFlush(cards);
            if (st != ScoreTypes.None)
                return st;
            
            return ScoreTypes.None;
        }

        /// <summary>
        /// To use the Flush, you must have 5 card with the same type
        /// </summary>
        private ScoreTypes CheckFlush(List<Card> cards)
        {
            ScoreTypes score = ScoreTypes.None;
            
            
            // Sorting by the number's enum value makes each five-card window ascending, so a
            // difference of exactly 4 between its first and fifth card, such as values 3 and 7, is
            // taken as a run.
            cards = cards.ToList().OrderBy(c => (int)c.Number).ToList();
            List<Card> flushcards = new List<Card>();
            // Each window of five is tested. The last match wins, so the highest run is kept,
            // unless only the run found before it shares one suit.
            for(int t=0; t < cards.Count-4; t++)
            {
                int rnd = (int)cards[t + 4].Number - (int)cards[t].Number;
                if (rnd == 4 && (flushcards.GroupBy(c => c.Type).Count() != 1 || cards.GetRange(t, 5).GroupBy(c => c.Type).Count() == 1))
                {
                    score = ScoreTypes.Straight;
                    flushcards = new List<Card>();
                    flushcards.AddRange(cards.GetRange(t, 5));
                }
            }
            // When the kept run is all one suit, a Straight becomes a StraightFlush, and a
            // RoyalFlush if its top card is an ace.
            var flushgroup = flushcards.ToList().GroupBy(c => c.Type);
            if (flushgroup.Count() == 1)
                if (score == ScoreTypes.Straight)
                {
                    score = ScoreTypes.StraightFlush;
                    if (flushcards[4].Number == CardNumber.A)
                        score = ScoreTypes.RoyalFlush;
                }
                else
                    score = ScoreTypes.Flush;

            if (score == ScoreTypes.None || score == ScoreTypes.Straight)
            {
                var groupbytype = cards.ToList().GroupBy(c => c.Type);
                int countflush = groupbytype.Max(c => c.Count());
                // Five or more cards of one suit make a flush even without a run, and beat a
                // straight of other suits.
                if (countflush > 4)
                {
                    score = ScoreTypes.Flush;
                }
            }

            return score;
        }

        /// <summary>
        /// To use the Pair, you must have 2 card with the same number
        /// </summary>
        private ScoreTypes CheckPairs(List<Card> cards)
        {
            ScoreTypes score = ScoreTypes.None;
            // Groups are combined in order. A pair plus a three, or two threes, make a full house,
            // two pairs make two pairs, and four of a number sets four of a kind. A group never
            // lowers a stronger score found before it.
            foreach (var group in cards.ToList().GroupBy(c => c.Number))
            {
                // For example, groups of 3 then 2 give ThreeOfAKind then FullHouse. Three groups
                // of 2 give Pair, then TwoPairs, and the third pair leaves TwoPairs unchanged.
                int ccount = group.Count();
                if (ccount < 2) continue;
                else if (ccount == 2 && score == ScoreTypes.Pair) score = ScoreTypes.TwoPairs;
                else if (ccount == 2 && score == ScoreTypes.ThreeOfAKind) score = ScoreTypes.FullHouse;
                else if (ccount == 2 && score == ScoreTypes.None) score = ScoreTypes.Pair;
                else if (ccount == 3 && score >= ScoreTypes.Pair && score <= ScoreTypes.ThreeOfAKind) score = ScoreTypes.FullHouse;
                else if (ccount == 3 && score == ScoreTypes.None) score = ScoreTypes.ThreeOfAKind;
                else if (ccount == 4) score = ScoreTypes.FourOfAKind;
            }
            return score;
        }
    }
}
