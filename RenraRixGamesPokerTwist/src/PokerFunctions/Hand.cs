using System;
using System.Collections.Generic;

namespace RenraRix.PokerFunctions
{
    /// <summary>
    /// Poker hand evaluation on a standard 52-card deck. A card is two characters, rank then suit
    /// (2-9, t, j, q, k, a; c, d, h, s) in either case, and a hand is a mask with one bit a card.
    /// </summary>
    public static class Hand
    {
        public enum HandTypes
        {
            HighCard,
            Pair,
            TwoPair,
            Trips,
            Straight,
            Flush,
            FullHouse,
            FourOfAKind,
            StraightFlush
        }

        /// <summary>
        /// Rank names by rank index, 0 for a two up to 12 for an ace.
        /// </summary>
        public static string[] ranktbl = { "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King", "Ace" };

        private const string Ranks = "23456789tjqka";
        private const string Suits = "cdhs";

        /// <summary>
        /// The cards as a mask: card bit suit * 13 + rank. Example: "as7h" sets bits 12 and 31.
        /// </summary>
        public static ulong ParseHand(string cards)
        {
            string s = cards.Replace(" ", "").ToLower();
            if (s.Length % 2 != 0)
                throw new ArgumentException("Cards are two characters each: " + cards);
            ulong mask = 0;
            for (int i = 0; i < s.Length; i += 2)
            {
                int rank = Ranks.IndexOf(s[i]);
                int suit = Suits.IndexOf(s[i + 1]);
                if (rank < 0 || suit < 0)
                    throw new ArgumentException("Not a card: " + s.Substring(i, 2));
                mask |= 1UL << (suit * 13 + rank);
            }
            return mask;
        }

        /// <summary>
        /// The value of the best five-card hand among the numberOfCards (5 to 7) cards of the mask.
        /// The hand type sits above the five ranks that decide within it, four bits each, highest
        /// first, so a better hand has a higher value and equal hands an equal one.
        /// </summary>
        public static uint Evaluate(ulong mask, int numberOfCards)
        {
            int[] suits = new int[4];
            int[] counts = new int[13];
            int flush = 0;
            for (int suit = 0; suit < 4; suit++)
            {
                suits[suit] = (int)((mask >> (suit * 13)) & 0x1FFF);
                int cards = 0;
                for (int rank = 0; rank < 13; rank++)
                {
                    if ((suits[suit] & (1 << rank)) != 0)
                    {
                        counts[rank]++;
                        cards++;
                    }
                }
                if (cards >= 5)
                    flush = suits[suit];
            }
            int all = suits[0] | suits[1] | suits[2] | suits[3];
            int straightflush = StraightTop(flush), straight = StraightTop(all);

            List<int> quads = new List<int>(), trips = new List<int>(), pairs = new List<int>();
            for (int rank = 12; rank >= 0; rank--)
            {
                if (counts[rank] == 4) quads.Add(rank);
                if (counts[rank] == 3) trips.Add(rank);
                if (counts[rank] == 2) pairs.Add(rank);
            }

            if (straightflush >= 0)
                return Value(HandTypes.StraightFlush, straightflush);
            if (quads.Count > 0)
                return Value(HandTypes.FourOfAKind, Ranked(all, 1, quads[0]));
            if (trips.Count > 0 && (trips.Count > 1 || pairs.Count > 0))
                return Value(HandTypes.FullHouse, trips[0], Math.Max(trips.Count > 1 ? trips[1] : -1, pairs.Count > 0 ? pairs[0] : -1));
            if (flush != 0)
                return Value(HandTypes.Flush, Ranked(flush, 5));
            if (straight >= 0)
                return Value(HandTypes.Straight, straight);
            if (trips.Count > 0)
                return Value(HandTypes.Trips, Ranked(all, 2, trips[0]));
            if (pairs.Count > 1)
                return Value(HandTypes.TwoPair, Ranked(all, 1, pairs[0], pairs[1]));
            if (pairs.Count > 0)
                return Value(HandTypes.Pair, Ranked(all, 3, pairs[0]));
            return Value(HandTypes.HighCard, Ranked(all, 5));
        }

        public static HandTypes HandType(uint value)
        {
            return (HandTypes)(value >> 20);
        }

        /// <summary>
        /// The rank index of the hand's top card: for a pair the pair's rank, for a straight its
        /// highest card.
        /// </summary>
        public static int TopCard(uint value)
        {
            return (int)((value >> 16) & 0xF);
        }

        /// <summary>
        /// Over every opponent pocket pair and every completion of the board from the unseen cards,
        /// player[t] becomes the share of deals the player wins holding hand type t, and
        /// opponent[t] the share the opponent wins with type t. A tie counts half to each.
        /// </summary>
        public static void HandPlayerOpponentOdds(string pocket, string board, ref double[] player, ref double[] opponent)
        {
            ulong pocketmask = ParseHand(pocket);
            ulong boardmask = ParseHand(board);
            List<int> unseen = new List<int>();
            for (int card = 0; card < 52; card++)
                if (((pocketmask | boardmask) & (1UL << card)) == 0)
                    unseen.Add(card);

            player = new double[9];
            opponent = new double[9];
            double deals = 0;
            for (int a = 0; a < unseen.Count; a++)
            {
                for (int b = a + 1; b < unseen.Count; b++)
                {
                    ulong opponentmask = (1UL << unseen[a]) | (1UL << unseen[b]);
                    foreach (ulong rest in Completions(unseen, opponentmask, 5 - board.Replace(" ", "").Length / 2, 0))
                    {
                        uint playervalue = Evaluate(pocketmask | boardmask | rest, 7);
                        uint opponentvalue = Evaluate(opponentmask | boardmask | rest, 7);
                        double share = playervalue == opponentvalue ? 0.5 : 1;
                        if (playervalue >= opponentvalue)
                            player[(int)HandType(playervalue)] += share;
                        if (opponentvalue >= playervalue)
                            opponent[(int)HandType(opponentvalue)] += share;
                        deals++;
                    }
                }
            }
            for (int t = 0; t < 9; t++)
            {
                player[t] /= deals;
                opponent[t] /= deals;
            }
        }

        /// <summary>
        /// Every set of count cards from cards[start..] that are not in dead, as masks.
        /// </summary>
        private static IEnumerable<ulong> Completions(List<int> cards, ulong dead, int count, int start)
        {
            if (count <= 0)
            {
                yield return 0;
                yield break;
            }
            for (int i = start; i < cards.Count; i++)
            {
                ulong card = 1UL << cards[i];
                if ((dead & card) != 0)
                    continue;
                foreach (ulong rest in Completions(cards, dead, count - 1, i + 1))
                    yield return card | rest;
            }
        }

        /// <summary>
        /// The highest rank of a five-card run in the rank bits, the wheel (ace to five) counting
        /// five high; -1 when there is none.
        /// </summary>
        private static int StraightTop(int ranks)
        {
            for (int top = 12; top >= 4; top--)
                if (((ranks >> (top - 4)) & 0x1F) == 0x1F)
                    return top;
            if ((ranks & 0x100F) == 0x100F)
                return 3;
            return -1;
        }

        /// <summary>
        /// The leading ranks, then up to count of the highest other ranks in the rank bits.
        /// </summary>
        private static int[] Ranked(int ranks, int count, params int[] leading)
        {
            List<int> ranked = new List<int>(leading);
            for (int rank = 12; rank >= 0 && ranked.Count < leading.Length + count; rank--)
                if ((ranks & (1 << rank)) != 0 && Array.IndexOf(leading, rank) < 0)
                    ranked.Add(rank);
            return ranked.ToArray();
        }

        /// <summary>
        /// The hand type above up to five ranks, four bits each, the first highest.
        /// </summary>
        private static uint Value(HandTypes type, params int[] ranks)
        {
            uint value = (uint)type << 20;
            for (int i = 0; i < ranks.Length; i++)
                value |= (uint)ranks[i] << (16 - 4 * i);
            return value;
        }
    }
}
