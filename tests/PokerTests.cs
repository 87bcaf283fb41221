/*
 * Tests the jacks or better screen, the hold'em table and the poker logic they share. Screen tests
 * open a game from the menu, tap buttons and cards at their centers, and call Act to move the
 * screen on as its timer would. They read and set private state through TestGame.Field and
 * reflection. Logic tests call Hand's evaluator, odds and rank table, CardFunctions scoring and
 * winner choice, and DescissionHandler directly, with cards built by Cards or NewCard. Score, the
 * highscores file and configuration persist in GameFrameworkStatics and on disk, so tests that set
 * a configuration value clear it again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using RenraRix.GameFramework;
using RenraRix.GameFramework.Keyboard;
using RenraRix.Games.PokerTwist;
using RenraRix.Games.PokerTwist.Poker;
using RenraRix.PokerFunctions;
using Xunit;

namespace RenraRixGames.Tests
{
    public class PokerTests
    {
        /// <summary>
        /// Taps the named item on the menu screen, so the menu must be the active screen when this
        /// is called.
        /// </summary>
        private static void Open(TestGame g, string screen)
        {
            g.Tap(TestGame.Center(g.Screen("menu").Menuitems.First(m => m.Name == screen).Position));
        }

        private static Card NewCard(CardNumber n, CardType t)
        {
            // Every card gets the same 10 by 10 rectangle. Only Number and Type are set, which is
            // all the scoring calls here read.
            return new Card(new Rectangle(0, 0, 10, 10), null, null) { Number = n, Type = t };
        }

        /// <summary>
        /// Cards from two-character codes, rank then suit: "9h" is the nine of hearts.
        /// </summary>
        private static List<Card> Cards(string codes)
        {
            List<Card> cards = new List<Card>();
            // Each pair of characters is looked up by position in the two strings, so codes must
            // be lower case. "9h" gives (CardNumber)7 and (CardType)2, and a 14-character string
            // such as "2c2d2h2s9c9d5h" gives seven cards. A character that is not in a string
            // gives index -1.
            for (int i = 0; i < codes.Length; i += 2)
                cards.Add(NewCard((CardNumber)"23456789jqka".IndexOf(codes[i]), (CardType)"cdhs".IndexOf(codes[i + 1])));
            return cards;
        }

        private static uint Value(string cards)
        {
            // Each card takes two characters, so "JsJh3c5d8h" is evaluated as five cards. Unlike
            // Cards, ParseHand also accepts upper case and T, as EvaluateOrdersHands shows.
            return Hand.Evaluate(Hand.ParseHand(cards), cards.Length / 2);
        }

        /// <summary>
        /// Opens the hold'em table; its game, its buttons and the human's decision options come out.
        /// </summary>
        private static GameForm OpenTable(TestGame g, out PokerGame pg, out Dictionary<string, Menuitem> buttons, out Dictionary<string, Menuitem> options)
        {
            Open(g, "poker");
            GameForm f = g.Screen("poker");
            // _pg is the game that holds the players, pot and state. _buttons holds deal, draw and
            // logging, and _actionbuttons holds the check, call and fold options the human taps.
            pg = TestGame.Field<PokerGame>(f, "_pg");
            buttons = TestGame.Field<Dictionary<string, Menuitem>>(f, "_buttons");
            options = TestGame.Field<Dictionary<string, Menuitem>>(f, "_actionbuttons");
            return f;
        }

        /// <summary>
        /// Deals, draws once, then holds the given five cards of the deck through the second draw.
        /// </summary>
        private static void PlayHand(TestGame g, params Card[] hand)
        {
            GameForm f = g.Screen("game");
            // One button serves the deal, the first draw and the second draw in turn. The same
            // point is tapped three times, each tap followed by Act so the screen can finish that
            // step.
            Point button = TestGame.Center(TestGame.Field<Dictionary<string, LevelElement>>(f, "_buttons")["deal"].ElementPosition);
            g.Tap(button);
            Assert.DoesNotContain(TestGame.Field<List<Card>>(f, "_playingcards"), c => c.Selected);
            f.Act();
            g.Tap(button);
            f.Act();
            List<Card> deck = TestGame.Field<List<Card>>(f, "_cards");
            List<Card> playing = TestGame.Field<List<Card>>(f, "_playingcards");
            // The slots are captured before the swap, so each chosen deck card takes a dealt
            // card's place and position. deck.First throws when a requested card is not in the
            // deck.
            Point[] slots = playing.Select(c => c.ElementPosition.Location).ToArray();
            for (int i = 0; i < 5; i++)
            {
                playing[i] = deck.First(d => d.Number == hand[i].Number && d.Type == hand[i].Type);
                playing[i].Position = slots[i];
            }
            // Each chosen card is found again in the playing list and tapped at its new center to
            // hold it. All five must be selected before the last tap draws and scores.
            foreach (Card c in hand.Select(h => playing.First(p => p.Number == h.Number && p.Type == h.Type)))
                g.Tap(TestGame.Center(c.ElementPosition));
            Assert.All(playing, c => Assert.True(c.Selected));
            g.Tap(button);
            f.Act();
        }

        [Fact]
        public void JacksOrBetterScoresTheHeldHand()
        {
            using (TestGame g = new TestGame())
            {
                Open(g, "game");
                PlayHand(g, NewCard(CardNumber.J, CardType.Spade), NewCard(CardNumber.J, CardType.Heart),
                    NewCard(CardNumber.Number3, CardType.Club), NewCard(CardNumber.Number5, CardType.Diamond), NewCard(CardNumber.Number8, CardType.Heart));
                // The held pair of jacks leaves the score at 100.
                Assert.Equal(100, GameFrameworkStatics.Gamescore._Score);

                // Once the hand is scored a tap holds no card, and the next deal starts with none.
                List<Card> playing = TestGame.Field<List<Card>>(g.Screen("game"), "_playingcards");
                g.Tap(TestGame.Center(playing[0].ElementPosition));
                Assert.False(playing[0].Selected);

                PlayHand(g, NewCard(CardNumber.Number9, CardType.Spade), NewCard(CardNumber.Number9, CardType.Heart),
                    NewCard(CardNumber.Number3, CardType.Club), NewCard(CardNumber.Number5, CardType.Diamond), NewCard(CardNumber.Number8, CardType.Heart));
                // A pair of nines is below jacks, so the hand scores as None. The score falls by
                // 1000, from 100 to -900.
                Assert.Equal(-900, GameFrameworkStatics.Gamescore._Score);
                Assert.Contains("None", TestGame.Field<ScoreMessage>(g.Screen("game"), "_message").Message);

                // A card moved to another height lifts its numbers with it when held.
                GameForm f = g.Screen("game");
                Card moved = TestGame.Field<List<Card>>(f, "_playingcards")[0];
                moved.Position = new Point(moved.ElementPosition.X, moved.ElementPosition.Y - 100);
                // The card is moved 100 pixels up. Its selection marker must follow, staying
                // height/20 above its top-left number: for a card 100 pixels high, that is 5
                // pixels.
                Assert.Equal(TestGame.Field<Point>(moved, "_topleftnumberlocation").Y - moved.ElementPosition.Height / 20, TestGame.Field<Point>(moved, "_topleftselectedrectangle").Y);

                // Time runs out before the second draw: the draw button scores nothing while the
                // message is up, and leaving with no high score takes the message down.
                Point button = TestGame.Center(TestGame.Field<Dictionary<string, LevelElement>>(f, "_buttons")["deal"].ElementPosition);
                g.Tap(button);
                f.Act();
                g.Tap(button);
                f.Act();
                // Setting _donetime to five minutes by reflection lets the next Act find the time
                // used up without waiting.
                f.GetType().GetField("_donetime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, new TimeSpan(0, 5, 0));
                f.Act();
                Assert.Equal("timesup", f.Message.MenuItems[0].Name);
                // With the time's-up message showing, this draw tap must leave the score at -900.
                g.Tap(button);
                Assert.Equal(-900, GameFrameworkStatics.Gamescore._Score);
                g.Tap(TestGame.Center(f.Message.MenuItems[0].Position));
                Assert.Equal("menu", g.ActiveName);
                Assert.False(f.Message.Active);
            }
        }

        [Fact]
        public void CardsScoreKeepsTheStrongerHand()
        {
            using (new TestGame())
            {
                CardFunctions cf = new CardFunctions();
                // Each string holds seven cards, and the best five decide. "2c2d9c9d5h5skh" holds
                // three pairs and still scores TwoPairs. "2c2d9c9dkskhkd" holds kings with two
                // pairs and scores FullHouse. "3h4h5h6s7cjhkh" holds both a 3-to-7 straight and a
                // heart flush, and the flush is kept.
                Assert.Equal(ScoreTypes.FourOfAKind, cf.GetCardsScore(Cards("2c2d2h2s9c9d5h")));
                Assert.Equal(ScoreTypes.TwoPairs, cf.GetCardsScore(Cards("2c2d9c9d5h5skh")));
                Assert.Equal(ScoreTypes.FullHouse, cf.GetCardsScore(Cards("2c2d2h9c9d9hks")));
                Assert.Equal(ScoreTypes.FullHouse, cf.GetCardsScore(Cards("2c2d9c9dkskhkd")));
                Assert.Equal(ScoreTypes.Flush, cf.GetCardsScore(Cards("3h4h5h6s7cjhkh")));
                Assert.Equal(ScoreTypes.StraightFlush, cf.GetCardsScore(Cards("5h6h7h8h9hjc2d")));
            }
        }

        [Fact]
        public void HoldemHandPlaysToTheShowdown()
        {
            using (TestGame g = new TestGame())
            {
                PokerGame pg;
                Dictionary<string, Menuitem> buttons, options;
                GameForm f = OpenTable(g, out pg, out buttons, out options);
                g.Tap(TestGame.Center(buttons["deal"].Position));
                // The blinds are taken at the deal, 5 plus 10. The pot holds 15 and the stacks
                // hold 385, so 400 chips are in play.
                Assert.Equal(15, pg.Pot);
                Assert.Equal(385, pg.Players.Sum(p => p.credits_get()));

                // Collects every state a computer player reaches, to show at the end that the
                // computers took part in the betting.
                HashSet<PokerPlayerState> decided = new HashSet<PokerPlayerState>();
                bool offered = false;
                // The cap of 500 steps stops a stuck table from looping forever. Each step runs
                // one Act and repaints the table.
                for (int i = 0; i < 500 && pg.GameState != Gamestate.NewDeck; i++)
                {
                    f.Act();
                    g.PaintScreen();
                    foreach (PokerPlayer p in pg.Players.Where(p => p.Type == PokerPlayerType.Auto))
                        decided.Add(p.State);
                    // The human takes the first open option of check or call. Fold ends the list
                    // and its predicate is always true, so First cannot fail.
                    string choice = new[] { "check", "call", "fold" }.First(o => pg.PlayerDescissionOptions[o] || o == "fold");
                    // An open fold option is the sign that the human must act. Otherwise the draw
                    // button, when shown, moves the hand on.
                    if (pg.PlayerDescissionOptions["fold"])
                    {
                        offered = true;
                        g.Tap(TestGame.Center(options[choice].Position));
                    }
                    else if (buttons["draw"].Active)
                        g.Tap(TestGame.Center(buttons["draw"].Position));
                }

                Assert.Equal(Gamestate.NewDeck, pg.GameState);
                Assert.True(offered);
                Assert.True(decided.Overlaps(new[] { PokerPlayerState.Called, PokerPlayerState.Raised, PokerPlayerState.Folded, PokerPlayerState.AllIn }));
                // After the showdown the pot is paid out in full. It holds 0, and the stacks hold
                // all 400 again.
                Assert.Equal(0, pg.Pot);
                Assert.Equal(400, pg.Players.Sum(p => p.credits_get()));
                Assert.StartsWith("Winner", TestGame.Field<ScoreMessage>(f, "_message").Message);
            }
        }

        /// <summary>
        /// A seat no player sits at: with it as the raiser, every computer calls.
        /// </summary>
        private const int NoSeat = 4;

        /// <summary>
        /// Runs the table as FormGamePoker's timer does until the human may act or a button shows.
        /// A computer on its turn raises by 10 when it sits at the raiser's seat and calls
        /// otherwise.
        /// </summary>
        private static void RunTable(GameForm f, PokerGame pg, int raiser)
        {
            Dictionary<string, Menuitem> buttons = TestGame.Field<Dictionary<string, Menuitem>>(f, "_buttons");
            // The loop stops when the human has any option, when any button other than logging is
            // active, or after 200 steps. The logging button is left out of that check.
            for (int i = 0; i < 200 && !pg.PlayerDescissionOptions.Values.Any(o => o) && !buttons.Values.Any(b => b.Active && b.Name != "logging"); i++)
            {
                // _currentplayer is read again on each step, so a decision goes to whoever Act has
                // passed the turn to. The human, and a computer that is not Waiting, are left to
                // Act alone.
                PokerPlayer p = pg.Players[TestGame.Field<int>(pg, "_currentplayer")];
                if (p.Type == PokerPlayerType.Auto && p.State == PokerPlayerState.Waiting)
                    p.action__setdescission(pg.BetCurrent + (p.PlayerIndex == raiser ? 10 : 0), p.PlayerIndex == raiser ? PokerPlayerState.Raised : PokerPlayerState.Called);
                f.Act();
            }
        }

        [Fact]
        public void HoldemShortAllInKeepsTheBet()
        {
            using (TestGame g = new TestGame())
            {
                PokerGame pg;
                Dictionary<string, Menuitem> buttons, options;
                GameForm f = OpenTable(g, out pg, out buttons, out options);
                // Both computers after the blinds can call only part of the big blind.
                pg.Players[2].credits_set(7);
                pg.Players[3].credits_set(7);
                g.Tap(TestGame.Center(buttons["deal"].Position));
                RunTable(f, pg, NoSeat);
                // Player 3 has 7 credits against the big blind of 10, so it goes all-in. The bet
                // to match must stay at 10 and not drop to the 7 the player could pay.
                Assert.Equal(PokerPlayerState.AllIn, pg.Players[3].State);
                Assert.Equal(10, pg.BetCurrent);

                g.Tap(TestGame.Center(options["call"].Position));
                RunTable(f, pg, NoSeat);
                Assert.True(buttons["draw"].Active);
                // The human's call pays the whole 10, not the smaller all-in amounts.
                Assert.Equal(10, pg.Players[0].CreditsPayed);

                // On the flop the all-in players have paid nothing yet, so two checks settle it.
                g.Tap(TestGame.Center(buttons["draw"].Position));
                RunTable(f, pg, NoSeat);
                g.Tap(TestGame.Center(options["check"].Position));
                RunTable(f, pg, NoSeat);
                // Once both checks are in, the round closes and the draw button shows again.
                Assert.True(buttons["draw"].Active);
            }

            // The big blind goes all-in against a bet above its stack but below its stack and
            // blind together, and the small blind calls a bet above both: every chip goes in, and
            // the pot gets just those chips.
            using (TestGame g = new TestGame())
            {
                PokerGame pg;
                Dictionary<string, Menuitem> buttons, options;
                OpenTable(g, out pg, out buttons, out options);
                g.Tap(TestGame.Center(buttons["deal"].Position));
                // The blinds are found by what they paid at the deal: 10 marks the big blind and 5
                // the small blind.
                PokerPlayer blind = pg.Players.First(p => p.CreditsPayed == 10);
                // credits_get() + 5 is more than the big blind's stack but less than that stack
                // plus the 10 it has already paid.
                blind.action__setdescission(blind.credits_get() + 5, PokerPlayerState.AllIn);
                PokerPlayer small = pg.Players.First(p => p.CreditsPayed == 5);
                small.action__setdescission(200, PokerPlayerState.Called);
                // Both stacks end at 0, and the pot plus all stacks still makes 400. No chip is
                // created or lost when these bets are capped.
                Assert.Equal(0, blind.credits_get() + small.credits_get());
                Assert.Equal(400, pg.Pot + pg.Players.Sum(p => p.credits_get()));
            }
        }

        [Fact]
        public void HoldemFlopRaiseIsAnswered()
        {
            using (TestGame g = new TestGame())
            {
                PokerGame pg;
                Dictionary<string, Menuitem> buttons, options;
                GameForm f = OpenTable(g, out pg, out buttons, out options);
                g.Tap(TestGame.Center(buttons["deal"].Position));
                RunTable(f, pg, NoSeat);
                g.Tap(TestGame.Center(options["call"].Position));
                RunTable(f, pg, NoSeat);
                g.Tap(TestGame.Center(buttons["draw"].Position));
                // The calls settle the preflop round, and the draw tap moves the hand to the flop.
                Assert.Equal(Gamestate.Flop, pg.GameState);

                // The human checks first; the raise after it comes back to the human.
                RunTable(f, pg, 1);
                g.Tap(TestGame.Center(options["check"].Position));
                RunTable(f, pg, 1);
                // After player 1's raise the human must call again. The round stays open, so the
                // draw button stays hidden.
                Assert.True(pg.PlayerDescissionOptions["call"]);
                Assert.False(buttons["draw"].Active);
                g.Tap(TestGame.Center(options["call"].Position));
                RunTable(f, pg, 1);
                Assert.True(buttons["draw"].Active);
                // After the raise of 10 over the check, every player has paid 10. This shows that
                // CreditsPayed counts only the current round.
                Assert.All(pg.Players, p => Assert.Equal(10, p.CreditsPayed));
            }
        }

        [Fact]
        public void HighscoresKeepEachGamesEntries()
        {
            using (new TestGame())
            {
                // Deleting the highscores file first means the count below sees only the entries
                // these two runs write.
                File.Delete(GameFrameworkStatics.GetContentPath().Replace('\\', '/') + "highscores.xml");
            }
            using (TestGame g = new TestGame())
            {
                Open(g, "game");
                PlayHand(g, NewCard(CardNumber.J, CardType.Spade), NewCard(CardNumber.J, CardType.Heart),
                    NewCard(CardNumber.Number3, CardType.Club), NewCard(CardNumber.Number5, CardType.Diamond), NewCard(CardNumber.Number8, CardType.Heart));
                // Leaving jacks or better through its menu item records the score of 100.
                g.Tap(TestGame.Center(g.Screen("game").Menuitems.First(m => m.Name == "menu").Position));
            }
            // The next run: the human busts at the table, and game over scores the human.
            using (TestGame g = new TestGame())
            {
                Open(g, "poker");
                GameForm f = g.Screen("poker");
                PokerGame pg = TestGame.Field<PokerGame>(f, "_pg");
                // With no credits, the human is bust at the deal, and the table shows the message
                // whose first item closes the game.
                pg.Players[0].credits_set(0);
                g.Tap(TestGame.Center(TestGame.Field<Dictionary<string, Menuitem>>(f, "_buttons")["deal"].Position));
                Assert.Equal("closegame", f.Message.MenuItems[0].Name);
            }

            // The file is read back with the custom fields type and timespan, which set each
            // game's entries apart.
            List<Score> scores = new Highscores("highscores.xml", new[] { "type", "timespan" }).Scores;
            Assert.Equal(2, scores.Count);
            Assert.Contains(scores, s => s._Name == "Player" && s._Score == 100 && s.GetCustomField("type") == "jacksorbetter");
            // The hold'em entry must carry a nonempty timespan. Its score is not checked.
            Assert.Contains(scores, s => s._Name == "Player" && s.GetCustomField("type") == "texasholdm" && s.GetCustomField("timespan") != "");
        }

        [Fact]
        public void OptionsNameReachesTheGame()
        {
            using (TestGame g = new TestGame())
            {
                Open(g, "options");
                GameForm f = g.Screen("options");
                g.Tap(TestGame.Center(f.Menuitems.First(m => m.Name == "name").Position));
                List<FormKeyboardKey> keys = TestGame.Field<List<FormKeyboardKey>>(TestGame.Field<FormKeyboard>(f, "_keyboard"), "_keys");
                foreach (string name in new[] { "B", "O", "X", "BACKSPACE", "B", "ENTER" })
                    g.Tap(TestGame.Center(keys.Find(k => k.Name == name).Position));
                Assert.Null(TestGame.Field<FormKeyboard>(f, "_keyboard"));
                g.Tap(TestGame.Center(f.Menuitems.First(m => m.Name == "Close").Position));

                Assert.Equal("menu", g.ActiveName);
                // Close stores the name under config_name. The next table seats the human, player
                // 0, under that name.
                Assert.Equal("BOB", GameFrameworkStatics.GetGameObject("config_name"));
                Open(g, "poker");
                Assert.Equal("BOB", TestGame.Field<PokerGame>(g.Screen("poker"), "_pg").Players[0].Name);
                // Clearing config_name keeps this name from reaching later tests through the
                // shared statics.
                GameFrameworkStatics.SetGameObject("config_name", null);
            }
        }

        [Fact]
        public void EvaluateOrdersHands()
        {
            // The strings follow HandTypes order, from high card at index 0 to straight flush at
            // 8. t is therefore both the expected type and the position whose value must beat the
            // previous hand's.
            string[] ascending = { "2c5d9hJsKd", "2c2d9hJsKd", "2c2d9h9sKd", "2c2d2h9sKd", "5c6d7h8s9d", "2h5h9hJhKh", "2c2d2h9s9d", "2c2d2h2s9d", "5h6h7h8h9h" };
            for (int t = 0; t < ascending.Length; t++)
            {
                Assert.Equal((Hand.HandTypes)t, Hand.HandType(Value(ascending[t])));
                if (t > 0)
                    Assert.True(Value(ascending[t]) > Value(ascending[t - 1]), ascending[t]);
            }
            // Within one type, ranks and then kickers decide. Aces beat kings, and with equal aces
            // the 9 kicker beats the 8.
            Assert.True(Value("AcAd9h5s3d") > Value("KhKs9c5d3h"));
            Assert.True(Value("AcAd9h5s3d") > Value("AhAs8c5d3h"));
            // Rank and suit letters are read regardless of case, so both spellings give the same
            // value.
            Assert.Equal(Value("AcAd9h5s3d"), Value("AHAS9C5D3H"));
            // The ace plays low in A-2-3-4-5, which is a straight ranked below 2-to-6.
            Assert.True(Value("Ac2d3h4s5d") < Value("2c3d4h5s6d"));
            Assert.Equal(Hand.HandTypes.Straight, Hand.HandType(Value("Ac2d3h4s5d")));
            // From seven cards the best five are chosen, and T stands for ten.
            Assert.Equal(Hand.HandTypes.StraightFlush, Hand.HandType(Value("AcKcQcJcTc2d3d")));
            Assert.Equal(Hand.HandTypes.FullHouse, Hand.HandType(Value("2c2d2h9s9d9cKd")));
            // TopCard gives the deciding rank, which indexes ranktbl for its name.
            Assert.Equal("Jack", Hand.ranktbl[Hand.TopCard(Value("JsJh3c5d8h"))]);
            Assert.Throws<ArgumentException>(() => Hand.ParseHand("Xs"));
        }

        [Fact]
        public void OddsShareTheDeals()
        {
            double[] player = new double[9], opponent = new double[9];
            // The board is already five cards, so the player's hand is fixed at three aces and all
            // of its share falls in the Trips slot. Player and opponent shares together make 1 to
            // six decimals.
            Hand.HandPlayerOpponentOdds("AsAh", "Ac7d2h9sKd", ref player, ref opponent);
            Assert.True(player.Sum() <= 1 && player.Sum() > 0.9);
            Assert.Equal(1, player.Sum() + opponent.Sum(), 6);
            Assert.Equal(player.Sum(), player[(int)Hand.HandTypes.Trips], 6);
        }

        [Fact]
        public void GetWinnerPicksTheStrongerHand()
        {
            using (new TestGame())
            {
                // On the board 3-5-8-9-K, the 6-7 pocket makes a 5-to-9 straight that beats the
                // pair of jacks. The kings would make trips, but that player has folded.
                List<Card> board = new List<Card> { NewCard(CardNumber.Number3, CardType.Club), NewCard(CardNumber.Number5, CardType.Diamond),
                    NewCard(CardNumber.Number8, CardType.Heart), NewCard(CardNumber.Number9, CardType.Spade), NewCard(CardNumber.K, CardType.Diamond) };
                List<PokerPlayer> players = new List<PokerPlayer>();
                foreach (Card[] pocket in new[] {
                    new[] { NewCard(CardNumber.J, CardType.Spade), NewCard(CardNumber.J, CardType.Heart) },
                    new[] { NewCard(CardNumber.Number6, CardType.Club), NewCard(CardNumber.Number7, CardType.Diamond) },
                    new[] { NewCard(CardNumber.K, CardType.Club), NewCard(CardNumber.K, CardType.Heart) } })
                {
                    // Each player's index is its position in the list, so players[1] is the
                    // straight.
                    PokerPlayer p = new PokerPlayer(new Point(0, 0), new Size(10, 10), 100, new Size(10, 10), players.Count);
                    p.cards_addcards(pocket.ToList());
                    players.Add(p);
                }
                players[2].State = PokerPlayerState.Folded;

                PokerWinner winner = new CardFunctions().GetWinner(players, board);
                Assert.Same(players[1], winner.Player);
                Assert.Equal(Hand.HandTypes.Straight, winner.Hand);
                // Without the straight the jacks win, because folding removes the stronger kings
                // from the choice.
                Assert.Same(players[0], new CardFunctions().GetWinner(players.Take(1).Concat(players.Skip(2)).ToList(), board).Player);
            }
        }

        [Fact]
        public void ComputerDecisionsFollowTheTable()
        {
            using (new TestGame())
            {
                DescissionHandler dh = new DescissionHandler();
                // The same arguments give different decisions, so each case is sampled 200 times.
                // At the river these arguments may only fold or raise, and folds must be more than
                // 150 of the 200.
                List<PokerPlayerState> highbad = Enumerable.Range(0, 200).Select(i => dh.GetDescission(Gamestate.River, 100, 30, 0.1)).ToList();
                Assert.All(highbad, s => Assert.Contains(s, new[] { PokerPlayerState.Folded, PokerPlayerState.Raised }));
                Assert.True(highbad.Count(s => s == PokerPlayerState.Folded) > 150);
                List<PokerPlayerState> lowgood = Enumerable.Range(0, 200).Select(i => dh.GetDescission(Gamestate.PreFlop, 100, 0, 0.9)).ToList();
                Assert.All(lowgood, s => Assert.Contains(s, new[] { PokerPlayerState.Raised, PokerPlayerState.AllIn }));

                // A table with no chance option for the cards decides by the levels alone.
                TestGame.Field<Dictionary<Gamestate, List<PokerDescission>>>(dh, "descissions")[Gamestate.River].RemoveAll(d => d.Chance > 0);
                Assert.All(Enumerable.Range(0, 20).Select(i => dh.GetDescission(Gamestate.River, 100, 30, 0.1)), s => Assert.Equal(PokerPlayerState.Folded, s));

                // A machine whose locale writes a decimal comma reads the same chances.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // The handler reads its table in the constructor, so only that call runs under
                // de-DE. The culture is restored in finally so the rest of the thread keeps its
                // own.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    dh = new DescissionHandler();
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                // Every nonzero river chance must still read as 0.05 after loading under a culture
                // that writes decimal commas.
                Assert.All(TestGame.Field<Dictionary<Gamestate, List<PokerDescission>>>(dh, "descissions")[Gamestate.River].Where(d => d.Chance > 0), d => Assert.Equal(0.05, d.Chance));
            }
        }
    }
}
