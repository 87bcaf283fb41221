/*
 * Chooses a player action for a game stage from options read out of an embedded XML file. The
 * constructor parses the file once and groups its Option elements into lists keyed by stage. The
 * numeric GetDescission overload maps a win chance, and a bet measured against the player's
 * credits, onto levels. The level overload first gives a random override option its chance and
 * otherwise returns the first option matching both levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using RenraRix.Common;
using RenraRix.GameFramework;
using Level = RenraRix.Games.PokerTwist.Poker.PokerDescission.Level;

namespace RenraRix.Games.PokerTwist.Poker
{
    public class DescissionHandler
    {
        /// <summary>
        /// Holds one option list per game stage, and a later Descission element for the same stage
        /// replaces the earlier list.
        /// </summary>
        private Dictionary<Gamestate, List<PokerDescission>> descissions = new Dictionary<Gamestate, List<PokerDescission>>();
        private XDocument xdoc;

        public DescissionHandler()
        {
            using (StreamReader sr = new StreamReader(GameFrameworkStatics.GetStream("PokerDescissions.xml")))
            {
                string xml = sr.ReadToEnd();
                // Line-break characters are removed before the text is parsed.
                xml = Regex.Replace(xml, @"[\r|\n]", "");
                xdoc = System.Xml.Linq.XDocument.Parse(xml);
                foreach (XElement xe in xdoc.Root.Elements("Descission"))
                {
                    // A gamestate attribute outside the four known stages falls back to NewDeck.
                    Gamestate gs = Gamestate.NewDeck;
                    switch (xe.Attribute("gamestate").Value.ToLower())
                    {
                        case "preflop": gs = Gamestate.PreFlop; break;
                        case "flop": gs = Gamestate.Flop; break;
                        case "turn": gs = Gamestate.Turn; break;
                        case "river": gs = Gamestate.River; break;
                    }
                    List<PokerDescission> dss = new List<PokerDescission>();
                    foreach (XElement option in xe.Elements("Option"))
                    {
                        dss.Add(new PokerDescission(option));
                    }

                    descissions[gs] = dss;
                }
            }
        }

        public PokerPlayerState GetDescission(Gamestate state, int credits, double bet, double chance)
        {
            Level chanceLevel = (chance > 0.75 ? Level.ChanceHigh : (chance < 0.3 ? Level.ChanceLow : Level.ChanceMedium));
            // Credits divided by bet rank the bet. With 100 credits, a bet of 30 gives 3.33 and
            // High, a bet of 20 gives 5 and Medium, and a bet of 10 gives 10 and Low; a bet of
            // zero is Low.
            Level betLevel = (bet == 0 ? Level.Low : (credits / bet < 4 ? Level.High : (credits / bet < 6 ? Level.Medium : Level.Low)));
            return GetDescission(state, betLevel, chanceLevel);
        }

        public delegate void MessageActionHandler(string message);

        public virtual event MessageActionHandler messageactionhandler;

        public PokerPlayerState GetDescission(Gamestate state, Level bet, Level chance)
        {
            // Only the first option for this chance level with a positive Chance is tried, at odds
            // of one in 1/Chance; for a Chance of 0.25, a chancedice of 4 wins one call in four.
            var descdice = descissions[state].Where(k => k.Cards == chance && k.Chance > 0);
            if (descdice.Any())
            {
                Random rnd = new Random();
                int chancedice = Maths.ParseInt(1.0 / descdice.First().Chance);
                if (rnd.Next(chancedice) == 0)
                {
                    if (GameFrameworkStatics.DebugMode)
                        this.messageactionhandler("Chance " + chancedice + " : " + descdice.First().Descission.ToString());
                    return descdice.First().Descission;
                }
            }
            // The fallback needs an option matching both levels, and First() throws
            // InvalidOperationException when none does; a stage with no list makes the dictionary
            // lookup throw KeyNotFoundException.
            var descs = descissions[state].Where(k => k.Bet == bet && k.Cards == chance);
            if (GameFrameworkStatics.DebugMode)
                this.messageactionhandler(descs.First().ToString());
            return descs.First().Descission;
        }
    }
}
