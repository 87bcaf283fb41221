/*
 * Holds one decision rule made of a bet level, a card level, the resulting player state and an
 * optional chance. A rule is built from an XML element's attributes or from a Hashtable with the
 * same keys. Both constructors pass strings to Init. Init matches them case-insensitively and
 * leaves a field at its default when the text is empty or unrecognised.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RenraRix.Games.PokerTwist.Poker
{
    public partial class PokerDescission
    {
        private PokerDescission.Level bet;

        private PokerDescission.Level cards;

        private PokerPlayerState descission;

        private double chance;

        /// <summary>
        /// The source element for rules read from XML; the Hashtable constructor leaves it null.
        /// </summary>
        private XElement xmlLine;

        public PokerDescission.Level Bet
        {
            get
            {
                return this.bet;
            }
            set
            {
                this.bet = value;
            }
        }

        public PokerDescission.Level Cards
        {
            get
            {
                return this.cards;
            }
            set
            {
                this.cards = value;
            }
        }

        public PokerPlayerState Descission
        {
            get
            {
                return this.descission;
            }
            set
            {
                this.descission = value;
            }
        }

        public double Chance
        {
            get
            {
                return this.chance;
            }
            set
            {
                this.chance = value;
            }
        }

        public XElement XmlLine
        {
            get
            {
                return this.xmlLine;
            }
            set
            {
                this.xmlLine = value;
            }
        }

        public PokerDescission(XElement xe)
        {
            // Missing attributes become empty strings, so Init receives "" rather than null.
            string betvalue = (xe.Attribute("bet") != null ? xe.Attribute("bet").Value : "");
            string cardsvalue = (xe.Attribute("cards") != null ? xe.Attribute("cards").Value : "");
            string descissionvalue = (xe.Attribute("descission") != null ? xe.Attribute("descission").Value : "");
            string chancevalue = (xe.Attribute("chance") != null ? xe.Attribute("chance").Value : "");
            this.XmlLine = xe;
            this.Init(betvalue, cardsvalue, descissionvalue, chancevalue);
        }

        private void Init(string bet, string cards, string descission, string chance)
        {
            // An empty bet is skipped, leaving Bet at the enum's default value. Unrecognised text,
            // such as "huge", has the same effect.
            if (!string.IsNullOrEmpty(bet))
            {
                switch (bet.ToLower())
                {
                    case "low":
                        {
                            this.Bet = PokerDescission.Level.Low;
                            break;
                        }
                    case "medium":
                        {
                            this.Bet = PokerDescission.Level.Medium;
                            break;
                        }
                    case "high":
                        {
                            this.Bet = PokerDescission.Level.High;
                            break;
                        }
                }
            }
            // Empty or unrecognised cards and descission text leave those properties at their
            // defaults.
            switch (cards.ToLower())
            {
                case "bad":
                    {
                        this.Cards = PokerDescission.Level.Bad;
                        break;
                    }
                case "average":
                    {
                        this.Cards = PokerDescission.Level.Average;
                        break;
                    }
                case "good":
                    {
                        this.Cards = PokerDescission.Level.Good;
                        break;
                    }
            }
            switch (descission.ToLower())
            {
                case "call":
                    {
                        this.Descission = PokerPlayerState.Called;
                        break;
                    }
                case "fold":
                    {
                        this.Descission = PokerPlayerState.Folded;
                        break;
                    }
                case "raise":
                    {
                        this.Descission = PokerPlayerState.Raised;
                        break;
                    }
                case "allin":
                    {
                        this.Descission = PokerPlayerState.AllIn;
                        break;
                    }
            }
            if (!string.IsNullOrEmpty(chance))
            {
                // The chance is written with a dot, whatever the machine locale. Text that does
                // not parse throws.
                this.Chance = double.Parse(chance.ToLower(), CultureInfo.InvariantCulture);
            }
        }

        public PokerDescission(Hashtable ht)
        {
            // bet and chance are optional, but cards and descission must be present. A missing key
            // makes the indexer return null, and ToString then throws.
            this.Init((ht.ContainsKey("bet") ? ht["bet"].ToString() : ""), ht["cards"].ToString(), ht["descission"].ToString(), (ht.ContainsKey("chance") ? ht["chance"].ToString() : ""));
        }

        public override string ToString()
        {
            // Example: bet "high", cards "good" and descission "raise" print as "High | Good :
            // Raised". The chance is not included.
            return string.Concat(new object[] { this.Bet, " | ", this.Cards, " : ", this.Descission });
        }
    }
}
