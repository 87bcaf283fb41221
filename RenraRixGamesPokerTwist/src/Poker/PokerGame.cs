/*
 * Runs a Texas hold'em table. It builds and shuffles a deck, seats _playerscount players with seat
 * 0 as the manual player, posts blinds, and deals two cards to each player and five face-down
 * table cards. The table cards are then opened street by street before the pot is paid out. The
 * public entry points are actions_player for each seat's turn, actions_card_checknext to test
 * whether betting is settled, actions_card_start to deal the next street or start a hand, and
 * actionbutton_actionhandler for the human's buttons. These calls share GameState, _currentplayer,
 * BetCurrent, Raiser, Pot and each player's CreditsPayed and State. PokerPlayer reports back
 * through its payment and action events, which add to Pot and move Raiser and BetCurrent. Players
 * left with zero credits are dropped when the next hand starts, and the game ends when one player
 * or no manual player remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using RenraRix.Common;
using RenraRix.PokerFunctions;
using Level = RenraRix.Games.PokerTwist.Poker.PokerDescission.Level;

namespace RenraRix.Games.PokerTwist.Poker
{
    internal class PokerGame
    {
        /// <summary>
        /// Receives log lines such as each player's move, the street name and the winner. This
        /// event and the other events here are invoked without a null check, so each needs a
        /// handler before the first hand.
        /// </summary>
        public delegate void MessageActionHandler(string message);
        public virtual event MessageActionHandler messageactionhandler;
        public delegate void PlaySoundHandler(string sound);
        public virtual event PlaySoundHandler playsoundhandler;
        public delegate void GameMessageActionHandler(string message);
        public virtual event GameMessageActionHandler gamemessageactionhandler;
        /// <summary>
        /// Receives a button name: "ok" when no further hand can follow, "deal" when one can, and
        /// "draw" when a human still in the hand must confirm the next street.
        /// </summary>
        public delegate void GameButtonHandler(string buttonname);
        public virtual event GameButtonHandler gamebuttonhandler;

        CardFunctions _cardf;
        List<Card> _cards = new List<Card>();

        /// <summary>
        /// Selects the branch in actions_card_start: NewDeck starts a hand, PreFlop, Flop and Turn
        /// each open more table cards and advance, and a settled River ends the hand in
        /// actions_card_checknext.
        /// </summary>
        public Gamestate GameState = Gamestate.NewDeck;
        Dictionary<ScoreTypes, int> _scores;
        /// <summary>
        /// While true, actions_player only moves the seat on and asks nobody to act. It is set when
        /// a street or hand ends and cleared when the next one starts.
        /// </summary>
        bool _newRound = false;
        int _playerstartamount = 100;
        int _playerscount = 4;
        /// <summary>
        /// Starts at 3 so that the first advance in actions_gameround_start_blind_next wraps to
        /// seat 0 when there are four players.
        /// </summary>
        int _smallblindIndex = 3;
        /// <summary>
        /// The small blind; the big blind is twice this. It doubles once for each player found bust
        /// at the start of a hand, e.g. 5 becomes 10 with one bust player and 20 with two.
        /// </summary>
        int _smallblindAmount = 5;
        int _betCurrent;
        DescissionHandler _dh = new DescissionHandler();
        /// <summary>
        /// Index into Players of the seat whose turn it is; actions_player_next advances it
        /// circularly over seats that have not folded.
        /// </summary>
        int _currentplayer = 2;
        /// <summary>
        /// The human player, whom game over scores even once bust and gone from Players.
        /// </summary>
        PokerPlayer _humanplayer;

        string[] _playernames = { "John", "Laura", "Frank", "Victor", "Ralph", "Marcel", "Antonio", "Cindy", "Diane" };
        Dictionary<string, bool> _playersexes = new Dictionary<string, bool>();

        /// <summary>
        /// Maps a button name to whether it is enabled for the human's turn; PlayerOptionsChanged
        /// is set whenever these flags are rewritten for a new turn.
        /// </summary>
        public Dictionary<string, bool> PlayerDescissionOptions { get; set; }
        /// <summary>
        /// Holds "back" plus each offered raise amount as text, filled by
        /// actions_player_showraiseoptions.
        /// </summary>
        public Dictionary<string, bool> PlayerRaiseOptions { get; set; }

        Bitmap cardbackground;
        Bitmap cardclosedbackground;
        Rectangle carddimensions;
        Size _playercardsize;

        Rectangle FormDimensions;

        public bool Initiated { get; set; }

        public ScoreLogging _scorelogging { get; set; }

        /// <summary>
        /// Holds a per-seat estimate from poker_calculatechances, which the auto player's decision
        /// reads; it is rebuilt every time a seat is computed.
        /// </summary>
        Dictionary<int, double> chances = new Dictionary<int, double>();

        public delegate void GameLargeMessageActionHandler(string bitmapname, string buttonname);
        public virtual event GameLargeMessageActionHandler gamelargemessageactionhandler;

        public List<Card> PlayingCards { get; set; }


        /// <summary>
        /// Set while a seat is Thinking; actions_player_descision clears it once no seat is
        /// Thinking.
        /// </summary>
        public bool Waitforthinkingplayers { get; set; }
        public List<PokerPlayer> Players { get; set; }
        public int Pot { get; set; }
        public int BetPrev { get; set; }
        public int BetCurrent
        {
            get
            {
                return _betCurrent;
            }
            set
            {
                _betCurrent = value;
            }
        }
        public bool Pauze { get; set; }
        /// <summary>
        /// PlayerIndex of the last player who raised or went all-in; the human is not offered a
        /// raise while they are this player.
        /// </summary>
        public int Raiser { get; set; }

        PokerPlayerState _prevstate = PokerPlayerState.None;
        public bool PlayerOptionsChanged { get; set; }
        public bool PlayerRaiseOptionsChanged { get; set; }
        Dictionary<PokerPlayer, int> _allin_bets = new Dictionary<PokerPlayer, int>();
        
        /// <summary>
        /// Turns every human button off and builds and shuffles the deck through Init; players are
        /// seated later by InitPlayers.
        /// </summary>
        public PokerGame(Rectangle formdimensions)
        {
            FormDimensions = formdimensions;
            this.Players = new List<PokerPlayer>();
            this.PlayingCards = new List<Card>();
            this.BetCurrent = 2;

            PlayerDescissionOptions = new Dictionary<string, bool>();
            PlayerDescissionOptions["deal"] = false;
            PlayerDescissionOptions["ok"] = false;
            PlayerDescissionOptions["check"] = false;
            PlayerDescissionOptions["fold"] = false;
            PlayerDescissionOptions["call"] = false;
            PlayerDescissionOptions["raise"] = false;

            PlayerRaiseOptions = new Dictionary<string, bool>();

            Init();
        }

        /// <summary>
        /// Card sizes come from the form size, e.g. a form 800 wide gives table cards 70 wide
        /// (0.0875, which overrides the earlier width) and player cards 56 wide (0.07). It loads
        /// the card images, builds one card per type and number, shuffles them and starts the score
        /// log clock.
        /// </summary>
        void Init()
        {
            carddimensions = new Rectangle();

            carddimensions.Width = Maths.ParseInt((FormDimensions.Width * 0.1675));
            carddimensions.Height = Maths.ParseInt((FormDimensions.Height * 0.39375));

            cardbackground = GameFramework.GameFrameworkStatics.GetEmbeddedBitmap(".card.gif");
            cardclosedbackground = GameFramework.GameFrameworkStatics.GetEmbeddedBitmap(".card_closed.gif");

            // Decision-handler messages get the name of the seat in _currentplayer as a prefix.
            _dh.messageactionhandler += new DescissionHandler.MessageActionHandler(_dh_messageactionhandler);
            _playercardsize = new Size(Maths.ParseInt(FormDimensions.Width * 0.07), Maths.ParseInt(FormDimensions.Height * 0.16875));

            this.carddimensions.Size = new Size(Maths.ParseInt((FormDimensions.Width * 0.0875)), Maths.ParseInt((FormDimensions.Height * 0.2083)));

            _cardf = new CardFunctions();
            
            _cards = new List<Card>();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 1; j < 12; j++)
                {
                    Card cd = new Card(this.carddimensions, this.cardbackground, this.cardclosedbackground);
                    cd.Type = ((CardType)i);
                    cd.Number = ((CardNumber)j);
                    cd.SymbolImage = _cardf.CardSymbols[((CardType)i)];

                    this._cards.Add(cd);
                }
            }

            PlayingCards = new List<Card>();

            Maths.ShuffleList<Card>(this._cards);

            GameState = Gamestate.NewDeck;
            _scorelogging = new ScoreLogging();
            _scorelogging.StartTime = DateTime.Now;
            InitScoreList();
        }

        void _dh_messageactionhandler(string message)
        {
            this.messageactionhandler(Players[_currentplayer].Name + " : " + message);
        }

        /// <summary>
        /// positions needs at least _playerscount entries, one per seat. The names are shuffled and
        /// the first ones taken in seat order. Each player's payment and action events are hooked
        /// so that Pot and the betting state follow their moves.
        /// </summary>
        public void InitPlayers(List<Point> positions)
        {
            this.Players = new List<PokerPlayer>();

            Point position = new Point(10, 100);
            Size size = new Size(Maths.ParseInt(FormDimensions.Width * 0.19625), Maths.ParseInt(FormDimensions.Height * 0.13958));

            _playersexes["John"] = true;
            _playersexes["Laura"] = false;
            _playersexes["Frank"] = true;
            _playersexes["Victor"] = true;
            _playersexes["Ralph"] = true;
            _playersexes["Marcel"] = true;
            _playersexes["Antonio"] = true;
            _playersexes["Cindy"] = false;
            _playersexes["Diane"] = true;

            Maths.shuffleArray(_playernames);

            for (int i = 0; i < this._playerscount; i++)
            {
                position = positions[i];
                PokerPlayer newplayer = new PokerPlayer(position, _playercardsize, this._playerstartamount, size, i);
                newplayer.Name = "Player" + (i + 1);
                newplayer.pokerpaymenthandler += new PokerPlayer.PokerPaymentHandler(actions_player_payment);
                newplayer.pokeractionhandler += new PokerPlayer.PokerActionHandler(actions_player_descision);

                newplayer.Name = _playernames[i];

                // The image is chosen by the sex flag and the seat index, e.g. Laura in seat 1
                // loads ".Profile.female1.gif".
                string imagename = ".Profile." + (_playersexes[_playernames[i]] ? "" : "fe") + "male" + i + ".gif";

                newplayer.ProfileImage = GameFramework.GameFrameworkStatics.GetEmbeddedBitmap(imagename);
                newplayer.ProfleSize = new Size(Maths.ParseInt(FormDimensions.Width * 0.0525), Maths.ParseInt(FormDimensions.Width * 0.0525));

                this.Players.Add(newplayer);
            }

            // Seat 0 becomes the manual player.
            int id = 0;
            Players[id].Type = PokerPlayerType.Manual;
            _humanplayer = Players[id];

            string pname = GameFramework.GameFrameworkStatics.GetGameObject("config_name") as string;
            Players[id].Name = string.IsNullOrEmpty(pname) ? "Player" : pname;
            
            // A configured icon replaces the seat's profile image; the Bitmap constructor makes a
            // new bitmap from the embedded one.
            string pimage = GameFramework.GameFrameworkStatics.GetGameObject("config_playericon") as string;
            if (!string.IsNullOrEmpty(pimage))
                Players[id].ProfileImage = new Bitmap(GameFramework.GameFrameworkStatics.GetEmbeddedBitmap(".Profile." + pimage));

            foreach (PokerPlayer p in Players)
                p.cards_close();
         }

        void InitScoreList()
        {
            _scores = new Dictionary<ScoreTypes, int>();
            _scores[ScoreTypes.None] = -150;
            _scores[ScoreTypes.Pair] = 100;
            _scores[ScoreTypes.TwoPairs] = 250;
            _scores[ScoreTypes.ThreeOfAKind] = 500;
            _scores[ScoreTypes.Straight] = 1000;
            _scores[ScoreTypes.Flush] = 2500;
            _scores[ScoreTypes.FullHouse] = 5000;
            _scores[ScoreTypes.FourOfAKind] = 10000;
            _scores[ScoreTypes.StraightFlush] = 50000;
            _scores[ScoreTypes.RoyalFlush] = 100000;

        }

        //RESULT / CHANGE THINGS AFTER THE USER HAS PLAYED A HAND
        void actions_gameround_end()
        {
            actions_gameround_end(null);
        }

        //RESULT / CHANGE THINGS AFTER THE USER HAS PLAYED A HAND
        void actions_gameround_end(PokerPlayer forcewinner)

        {
            if (forcewinner == null)
            {
                PokerWinner winner = _cardf.GetWinner(Players.Where(w => w.State != PokerPlayerState.Folded).ToList(), PlayingCards);

                // With two or more all-in players, anyone who paid more in total than the winner
                // gets the excess back from the pot. For example, if the winner paid 50 in total
                // and another player paid 80, that player gets 30 back and Pot drops by 30.
                if (Players.Where(p => p.State == PokerPlayerState.AllIn).Count() > 1)
                {
                    int max = Players.Where(p => p.State == PokerPlayerState.AllIn).Select(p => p.CreditsPayedTotal).Max();

                    if (winner.Player.CreditsPayedTotal < max)
                    {
                        foreach (PokerPlayer p in Players.Where(p => p.CreditsPayedTotal > winner.Player.CreditsPayedTotal))
                        {
                            int diff = p.CreditsPayedTotal - winner.Player.CreditsPayedTotal;
                            p.credits_add(diff);
                            Pot -= diff;
                        }
                    }
                }

                // The shown gain is Pot minus the winner's own total stake, e.g. Pot 200 with 50
                // from the winner shows +150; the winner is still credited the whole pot.
                gamemessageactionhandler("Winner (+" + (Pot - winner.Player.CreditsPayedTotal) + ")" + Environment.NewLine + winner.Player.Name + Environment.NewLine + winner.Hand);
                messageactionhandler("Winner: " + winner.Player.Name + " | " + winner.Hand + " ($ " + (Pot - winner.Player.CreditsPayedTotal) + ")");
                _scorelogging.UpdateLogging(Pot - winner.Player.CreditsPayedTotal, winner.Hand, winner.Player);
                winner.Player.credits_add(Pot);
            }
            else
            {
                gamemessageactionhandler("Winner (+" + (Pot - forcewinner.CreditsPayedTotal) + ")" + Environment.NewLine + forcewinner.Name);
                messageactionhandler("Winner: " + forcewinner.Name + " ($ " + (Pot - forcewinner.CreditsPayedTotal) + ")");
                forcewinner.credits_add(Pot);
            }


            Pot = 0;
            BetCurrent = 0;

            // Auto players still in the hand show their cards, and all paid counters reset for the
            // next hand.
            foreach (PokerPlayer p in Players)
            {
                if (p.Type == PokerPlayerType.Auto && p.State != PokerPlayerState.Folded)
                {
                    p.cards_open();
                }

                p.CreditsPayed = 0;
                p.CreditsPayedTotal = 0;
            }

            ResetPlayerDescissionOptions();

            // check_nextgame picks the button: "deal" when another hand can be played, "ok"
            // otherwise.
            if(!check_nextgame())
                gamebuttonhandler("ok");
            else 
                gamebuttonhandler("deal");

            // With _newRound and Pauze set, actions_player stops asking seats to act until the
            // next hand starts.
            GameState = Gamestate.NewDeck; _newRound = true; Pauze = true;
        }

        /// <summary>
        /// Ends the game when one player is left or no manual player remains. It shows the winner
        /// image if a manual player is left and the loser image otherwise, records the human's high
        /// score, and returns false so no new hand is dealt.
        /// </summary>
        bool actions_game_checknextround()
        {
            int playercount = Players.Count(p => p.Type == PokerPlayerType.Manual);

            if (Players.Count == 1 || playercount == 0)
            {
                if (playercount > 0)
                    gamelargemessageactionhandler("winner.gif", "closegame");
                else
                {
                    gamelargemessageactionhandler("loser.gif", "closegame");
                }

                // The human's logged results go into the high score, whoever is left.
                actions_game_over(_humanplayer);

                Pauze = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a high-score entry for pp from the score log: the elapsed play time, the average
        /// win as the score, and the best hand.
        /// </summary>
        void actions_game_over(PokerPlayer pp)
        {
            _scorelogging.EndTime = DateTime.Now;

            GameFramework.Score s = new GameFramework.Score();


            GameFramework.GameFrameworkStatics.Gamescore = new GameFramework.Score();

            s._DateTime = DateTime.Now;
            s._Name = pp.Name;

            var diff = (_scorelogging.EndTime - _scorelogging.StartTime);

            // Minutes and Seconds are components of the span rather than totals, so hours do not
            // appear.
            s.SetCustomField("timespan", diff.Minutes.ToString("00") + ":" + diff.Seconds.ToString("00"));

            ScoreLoggingData data = _scorelogging.GetData(pp);

            s._Score = data.AverageWin;
            s.SetCustomField("averagewin", data.AverageWin );
            s.SetCustomField("besthand", data.HighestCombination);
            s.SetCustomField("type", "texasholdm");


            GameFramework.GameFrameworkStatics.Gamehighscores.CustomFields = new string[] { "timespan", "besthand", "averagewin", "type" };

            GameFramework.GameFrameworkStatics.Gamehighscores.AddScore(s);
            
        }

        //START THE GAME, OR SET THE GAME UP FOR NEW ROUND
        void actions_gameround_start()
        {
            gamemessageactionhandler(string.Empty);
            ResetPlayerDescissionOptions();


            foreach (PokerPlayer p in Players)
            {
                if (p.credits_get() == 0)
                {
                    _smallblindAmount += _smallblindAmount;
                }
                p.State = PokerPlayerState.Waiting;
            }
            
            Players.RemoveAll(p => p.credits_get() == 0);

            if (!actions_game_checknextround())
                return;

            PlayingCards.Clear();

            actions_gameround_start_newdeck();

            GameState = Gamestate.PreFlop;

            actions_gameround_start_blind_next();
            actions_gameround_start_blind_actions();

            _newRound = false;
            Pauze = false;
        }

        void _pg_logmessageactionhandler(string message)
        {
            messageactionhandler( message);
        }

        //SETUP NEW SMALL BLIND
        void actions_gameround_start_blind_next()
        {
            bool foundblind = false;

            if (_smallblindIndex >= 0 && Players.Count > _smallblindIndex)
                Players[_smallblindIndex].SmallBlind = false;

            while (!foundblind)
            {

                _smallblindIndex++;

                if (_smallblindIndex >= Players.Count) _smallblindIndex = 0;

                foundblind = !(Players[_smallblindIndex].State == PokerPlayerState.Folded);
            }

            Players[_smallblindIndex].SmallBlind = true;
        }

        /// <summary>
        /// Posts both blinds starting at the small blind seat. That seat pays _smallblindAmount,
        /// the next seat that has not folded pays double and becomes Raiser, and _currentplayer
        /// ends on the seat after the big blind. Example: a blind of 5 gives payments of 5 and 10
        /// and BetCurrent 10.
        /// </summary>
        void actions_gameround_start_blind_actions()
        {
            _currentplayer = _smallblindIndex;

            actions_player_makedescission(Players[_smallblindIndex], null, _smallblindAmount, 0, 0, null, null, PokerPlayerState.Blindaction, _smallblindAmount);
            actions_player_next();

            BetCurrent = 0;
            BetCurrent = _smallblindAmount * 2;
            
            actions_player_makedescission(Players[_currentplayer], null, BetCurrent, 0, 0, null, null, PokerPlayerState.Blindaction, _smallblindAmount);
            Raiser = _currentplayer;
            actions_player_next();

        }

        //SETUP NEW DECK
        void actions_gameround_start_newdeck()
        {
            PlayingCards = new List<Card>();

            int startx = Maths.ParseInt(FormDimensions.Width * 0.265);
            int spacex = Maths.ParseInt(FormDimensions.Width * 0.01375);
            int starty = Maths.ParseInt(FormDimensions.Height * 0.425);

            Maths.ShuffleList<Card>(this._cards);

            this._currentplayer = _smallblindIndex;

            foreach (Card c in this._cards)
                c.InHand = false;

            for (int i = 0; i < 5; i++)
            {
                PlayingCards.Add(actions_getrandomcard());
                PlayingCards[i].Open = false;
                PlayingCards[i].ElementPosition = this.carddimensions;
                PlayingCards[i].Position = new Point(startx + (i * (this.carddimensions.Width + spacex)), starty);
            }

            foreach (PokerPlayer p in Players)
                actions_player_newcards(p);

        }

        /// <summary>
        /// Raised and AllIn make this player the raiser and raise BetCurrent to what they have
        /// paid this round; a short all-in never lowers it. Waitforthinkingplayers is cleared once
        /// nobody is Thinking.
        /// </summary>
        void actions_player_descision(PokerPlayer player)
        {
            messageactionhandler( player.Name + ": " + player.State + (player.CreditsPayed > 0 && player.State != PokerPlayerState.Folded ? "($ " + player.CreditsPayed + ")" : ""));
            
            if( player.State == PokerPlayerState.Raised || player.State == PokerPlayerState.AllIn)
            {
                Raiser = player.PlayerIndex;
                BetCurrent = Math.Max(BetCurrent, player.CreditsPayed);
            }
            

            if (Players.Count(p => p.State == PokerPlayerState.Thinking) == 0)
                Waitforthinkingplayers = false;

            //PLAYER HAS FOLDED


            if (player.State == PokerPlayerState.Folded)
            {
                player.cards_close();
            }
        }




        /// <summary>
        /// Sets an auto player's move. With forcestate None, the decision handler picks a state
        /// from the street, the player's credits, the bet and the win chance; any other forcestate,
        /// as for the blinds, skips that step. action__setdescission then applies the bet and
        /// state.
        /// </summary>
        void actions_player_makedescission( PokerPlayer pp, List<Card> cards, int bet, double chance, int pot, PokerPlayer prevplayer, PokerPlayer raiser, PokerPlayerState forcestate, int smallblind)
        {
            //checksthe hands of the pokerplayer
            string playerHand = _cardf.GetHand(pp.cards_get());
            string tablehand = _cardf.GetHand(cards);

            int raiseammount = 0;

            if (forcestate == PokerPlayerState.None)
            {
                pp.State = _dh.GetDescission(GameState, pp.credits_get(), bet, chance);
            }


            // A player holding less than 1.5 small blinds is forced all-in, e.g. with a blind of
            // 5, 7 credits is below 7.5.
            if (pp.credits_get() < smallblind * 1.5)
                pp.State = PokerPlayerState.AllIn;



            if (pp.State == PokerPlayerState.Raised)
            {
                // A raise adds a random amount from actions_RaiseAI on top of the bet to match.
                raiseammount = actions_RaiseAI(pp, bet);
                bet += raiseammount;
            }
            else if (pp.State == PokerPlayerState.AllIn && raiseammount > bet)
            {
                bet = raiseammount;
            }


            if (pp.State == PokerPlayerState.AllIn)
            {
                _allin_bets[pp] = raiseammount;

            }

            pp.action__setdescission(bet, pp.State);
        }

        void actions_player_makedescission_oud(PokerPlayer pp, List<Card> cards, int bet, double chance, int pot, PokerPlayer prevplayer, PokerPlayer raiser, PokerPlayerState forcestate, int smallblind)
        {
            PokerPlayerState state = PokerPlayerState.None;

            if (forcestate != PokerPlayerState.None)
            {
                pp.action__setdescission(bet, forcestate);
                return;
            }

            double avgcredits = Players.Average(p => p.credits_get());
            double creditsratio = pp.credits_get() / (avgcredits == 0 ? 1 : avgcredits);


            Level playercredits = creditsratio < 0.30 ? Level.High : creditsratio > 0.70 ? Level.Low : Level.Medium;

            Level playerdescission = chance > 0.75 ? Level.Low : chance < 0.30 ? Level.High : Level.Medium;

            double betratio = bet / (pp.credits_get() == 0 ? 1 : pp.credits_get());

            Level wager = betratio < 0.30 ? Level.Low : betratio > 0.70 ? Level.High : Level.Medium;

            Random r = new Random();


            if (playerdescission == Level.High)
            {
                //good hand, but bet high = fold

                if (wager == Level.Low)
                    state = bet == 0 ? PokerPlayerState.Checked : PokerPlayerState.Called;
                else
                    state = PokerPlayerState.Folded;
            }


            if (playerdescission == Level.Medium)
            {
                if (wager == Level.Low)
                {
                    state = PokerPlayerState.Raised;
                    bet += actions_RaiseAI(pp, bet);

                }
                if (wager == Level.Medium)
                    state = bet == 0 ? PokerPlayerState.Checked : PokerPlayerState.Called;
                if (wager == Level.High)
                {
                    state = PokerPlayerState.Folded;
                }

                if (r.Next(8) == 1)
                    state = PokerPlayerState.AllIn;
            }

            if (playerdescission == Level.Low)
            {
                if (playercredits == Level.Low)
                {
                    state = PokerPlayerState.Raised;
                    bet += actions_RaiseAI(pp, bet);
                }
                else
                    state = bet == 0 ? PokerPlayerState.Checked : PokerPlayerState.Called;

                if (r.Next(4) == 1)
                    state = PokerPlayerState.AllIn;
            }

            if (Maths.Random())
            {
                switch (Maths.Random(6))
                {
                    case 1:
                        state = PokerPlayerState.Raised;
                        bet += actions_RaiseAI(pp, bet);
                        break;

                    case 2:
                        state = PokerPlayerState.AllIn;
                        break;

                    case 3:
                        state = PokerPlayerState.Folded;
                        break;
                }
            }


            if (bet >= pp.credits_get() && state != PokerPlayerState.Folded)
            {
                state = PokerPlayerState.AllIn;
            }

            if (state == PokerPlayerState.Raised && raiser != null && raiser != pp)
                state = PokerPlayerState.ReRaised;

            pp.action__setdescission(bet, state);

        }

        /// <summary>
        /// Picks one raise at random from actions_GetRaiseOptions. The minimum is the bet, or
        /// double the small blind when nothing has been bet.
        /// </summary>
        int actions_RaiseAI(PokerPlayer pp, int bet)
        {
            int minimum = bet > 0 ? bet : _smallblindAmount * 2;

            int[] options = actions_GetRaiseOptions(pp, minimum);

            return options[Maths.Random(options.Length)];
        }


        /// <summary>
        /// Offers the minimum when the player holds at least twice it, double the minimum at three
        /// times, and quadruple at five times. The whole stack is added unless quadruple was
        /// offered. Example with minimum 10: 25 credits gives {10, 25}, 60 gives {10, 20, 40} and
        /// 15 gives {15}. The list is never empty, which actions_RaiseAI relies on to index it.
        /// </summary>
        public int[] actions_GetRaiseOptions( PokerPlayer pp, int minimum)
        {
            List<int>  betRaises = new List<int>();

            bool istoomuch = false;

            if (pp.credits_get() >= minimum*2)
            {
                betRaises.Add(minimum);

                if(pp.credits_get() >= minimum*3)
                {
                    betRaises.Add(minimum*2);
                    if (pp.credits_get() >= minimum * 5)
                    {
                        istoomuch = true;
                        betRaises.Add(minimum * 4);
                    }
                }
            }
            if(!istoomuch)
                betRaises.Add(pp.credits_get());

            return betRaises.ToArray();
        }

        /// <summary>
        /// Hooked to each player's payment event, so every credit a player pays goes into Pot.
        /// </summary>
        void actions_player_payment(PokerPlayer player, int credits)
        {
            Pot += credits;
        }

        
        /// <summary>
        /// Advances _currentplayer circularly to the next seat that has not folded and resets its
        /// chance entry. At least one such seat must exist for the loop to end.
        /// </summary>
        void actions_player_next()
        {
            bool valid = false;

            while (!valid)
            {
                _currentplayer++;
                if (_currentplayer >= Players.Count) _currentplayer = 0;

                if (Players[_currentplayer].State != PokerPlayerState.Folded)
                {
                    valid = true;
                    chances[_currentplayer] = 0;


                }
            }
        }

        void actions_player_raiseactions(PokerPlayer pp, int amount)
        { 
        }


        /// <summary>
        /// Gives the current seat its turn and is called repeatedly. It only moves to the next seat
        /// when a street or hand has just ended, a seat is still Thinking, the current seat has
        /// folded or is all-in, or the current seat has already acted and paid at least BetCurrent.
        /// Otherwise the seat is marked Thinking. An auto player is decided at once from its
        /// computed chance; a manual player gets buttons and the game pauses.
        /// </summary>
        public void actions_player()
        {
            bool runnextplayer = false;

            if (_newRound)
                runnextplayer = true;

            if (!runnextplayer && Players.Count(p => p.State == PokerPlayerState.Thinking) > 0)
                runnextplayer = true;  

            if (!runnextplayer && (Players[_currentplayer].State == PokerPlayerState.Folded || Players[_currentplayer].State == PokerPlayerState.AllIn))
                runnextplayer = true;

            // A Waiting player must act even when paid up. After a new street, BetCurrent and
            // CreditsPayed are both 0, so this is what lets each player check.
            if (!runnextplayer && Players[_currentplayer].CreditsPayed >= BetCurrent && Players[_currentplayer].State != PokerPlayerState.Waiting)
                runnextplayer = true;


            if (runnextplayer)
            {
                actions_player_next();
                return;
            }

            //mark current player as in battle mode
            Players[_currentplayer].State = PokerPlayerState.Thinking;

            this.Waitforthinkingplayers = true;

            //Determine what decision he or she will make
            if (Players[_currentplayer].Type == PokerPlayerType.Auto)
            {
                poker_calculatechances(_currentplayer);
                actions_player_makedescission(Players[_currentplayer], this.PlayingCards, this.BetCurrent, chances[_currentplayer], this.Pot, null, null, PokerPlayerState.None, _smallblindAmount);
            }
            else if (Players[_currentplayer].Type == PokerPlayerType.Manual)
                actions_player_showdescissionoptions(Players[_currentplayer]);
         }



        

        /// <summary>
        /// Fold and all-in are always offered. Check is offered only when BetCurrent is 0;
        /// otherwise call is offered when credits exceed BetCurrent. Raise needs a bet on the
        /// table, needs the player not to be Raiser, and needs credits above four times the larger
        /// of BetCurrent and the small blind, e.g. more than 40 with BetCurrent 10 and a blind of
        /// 5.
        /// </summary>
        void actions_player_showdescissionoptions(PokerPlayer player)
        {
            ResetPlayerDescissionOptions();
            int credits = player.credits_get();
            bool canBet = credits > this.BetCurrent;
            bool canRaise = credits > Math.Max(BetCurrent * 4, _smallblindAmount *4);


            PlayerDescissionOptions["fold"] = true;

            if (BetCurrent == 0)
                PlayerDescissionOptions["check"] = true;
            else
            {
                if (canBet)
                    PlayerDescissionOptions["call"] = true;
            }

            if(Raiser != player.PlayerIndex && BetCurrent != 0 && canRaise)
            {

                    PlayerDescissionOptions["raise"] = true;
            }


            PlayerDescissionOptions["allin"] = true;

            this.PlayerOptionsChanged = true;
            this.Pauze = true;
        }

        /// <summary>
        /// Replaces the main buttons with back plus one button per raise amount the player offers.
        /// The minimum is BetCurrent, or double the small blind when nothing has been bet.
        /// </summary>
        void actions_player_showraiseoptions(PokerPlayer player)
        {
            ResetPlayerDescissionOptions();
            
            PlayerRaiseOptions["back"] = true;

            int minimum = BetCurrent > 0 ? BetCurrent : _smallblindAmount*2;
            foreach(int raiseop in player.GetRaiseOptions(minimum))
                PlayerRaiseOptions[raiseop.ToString()] = true;

            this.PlayerRaiseOptionsChanged = true;
        }
        
        //PRINT CARDS OF NEW PLAYERS
        void actions_player_newcards(PokerPlayer p)
        {
            Maths.ShuffleList<Card>(this._cards);

            p.cards_addcards(_cards.Where(c => !PlayingCards.Contains(c) && !c.InHand).Take(2).ToList());

            if (p.Type == PokerPlayerType.Auto)
                p.cards_close();
        }

        //CHECK IF ALL PLAYERS HAVE CALLED THE BET, AND IF YOU CAN CONTINUE TO THE NEXT TURN OR TO THE CARD END
        public bool actions_card_checknext()
        {
            //IF only ONE player is not folded
            if (Players.Count(p => p.State != PokerPlayerState.Folded) == 1)
            {
                actions_gameround_end(Players.Where(p => p.State != PokerPlayerState.Folded).First());
                GameState = Gamestate.NewDeck;
                Pauze = true;
                return false;
            }

            // A player still owes action if they are under the highest payment on this street and
            // neither folded nor all-in, or if they are Thinking or Waiting. A count of zero means
            // the betting round is settled.
            int checkmax = Players.Where(p => p.State != PokerPlayerState.Folded).Max(p => p.CreditsPayed);
            int checkcount = Players.Count(p =>
                {
                    return (
                    (p.CreditsPayed < checkmax
                        && p.State != PokerPlayerState.Folded
                        && p.State != PokerPlayerState.AllIn) ||
                    p.State == PokerPlayerState.Thinking ||
                    p.State == PokerPlayerState.Waiting);
                });

            // Betting is over when nobody owes action or when check_allallin says no more betting
            // is possible. On the River that ends the hand; on any other street it ends the
            // street.
            if (check_allallin() || checkcount == 0)
            {
                if (GameState == Gamestate.River)
                {
                    actions_gameround_end();
                }
                else
                {
                    actions_card_end();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ends a street. When all-ins have stopped the betting, the all-in players and the top
        /// payers show their cards, every table card opens and the state jumps to River.
        /// actions_card_start has no River case, so the next settled check ends the hand. The next
        /// street is dealt at once unless, outside the all-in case, a manual player is still in;
        /// then the draw button waits for them.
        /// </summary>
        void actions_card_end()
        {
            _newRound = true;
            Pauze = true;


            bool allin = check_allallin();

            if (allin)
            {
                    int maxpayed = Players.Max(p => p.CreditsPayedTotal);

                    foreach (PokerPlayer p in Players.Where(p => p.State == PokerPlayerState.AllIn || p.State != PokerPlayerState.Folded && p.CreditsPayedTotal >= maxpayed))
                        p.cards_open();

                    for (int i = 0; i < 5; i++)
                        this.PlayingCards[i].Open = true;

                GameState = Gamestate.River;
            }

            bool show = !allin && Players.Where(p => p.Type == PokerPlayerType.Manual && p.State != PokerPlayerState.Folded).Count() != 0;
            
            if (!show)
            {
                actions_card_start(null);
                return;
            }
            else
                gamebuttonhandler("draw");
            
        }


        /// <summary>
        /// A new betting street starts from the small blind seat. Active players go back to Waiting
        /// with nothing paid this round; folded and all-in players keep their state, and all-in
        /// players too have nothing paid this round.
        /// </summary>
        void actions_card_next()
        {
            this._currentplayer = _smallblindIndex;

            foreach (PokerPlayer p in Players.Where(p => p.State != PokerPlayerState.Folded && p.State != PokerPlayerState.AllIn))
            {
                p.State = PokerPlayerState.Waiting;
                p.CreditsPayed = 0;
            }
            foreach (PokerPlayer p in Players.Where(p => p.State == PokerPlayerState.AllIn))
                p.CreditsPayed = 0;

            this.BetCurrent = 0;
            _newRound = false;
        }

        /// <summary>
        /// Deals the next street from GameState. PreFlop opens the first three table cards and
        /// moves to Flop, Flop opens the fourth, Turn opens the fifth and moves to River, and
        /// NewDeck starts a new hand. Each street case resets betting through actions_card_next
        /// before the state moves on.
        /// </summary>
        public void actions_card_start(object sender)
        {
            if (this.GameState == Gamestate.Flop || this.GameState == Gamestate.River || this.GameState == Gamestate.Turn)
                messageactionhandler("Turn: " + GameState);

            Pauze = false;

            switch (this.GameState)
            {
                case Gamestate.PreFlop:
                    this.PlayingCards[0].Open = true;
                    this.PlayingCards[1].Open = true;
                    this.PlayingCards[2].Open = true;

                    actions_card_next();

                    this.GameState = Gamestate.Flop;

                    break;

                case Gamestate.Flop:
                    this.PlayingCards[3].Open = true;

                    actions_card_next();

                    this.GameState = Gamestate.Turn;

                    break;

                case Gamestate.Turn:
                    this.PlayingCards[4].Open = true;

                    actions_card_next();

                    this.GameState = Gamestate.River;

                    break;

                case Gamestate.NewDeck:
                    actions_gameround_start();

                    this._newRound = false;

                    GameState = Gamestate.PreFlop;
                    break;
            }
        }

        /// <summary>
        /// Applies a human button to the seat in _currentplayer. Raise and raise_back only swap
        /// between button sets, so the flags are kept; every other name clears them after the move.
        /// </summary>
        public void actionbutton_actionhandler(string name)
        {
            Pauze = false;

            bool resetdescissionbox = true;

            switch (name)
            {
                case "call":
                    this.Players[this._currentplayer]
                        .action__setdescission(this.BetCurrent, PokerPlayerState.Called);
                    break;
                case "fold":
                    this.Players[this._currentplayer]
                        .action__setdescission(0, PokerPlayerState.Folded);
                    break;
                case "check":
                    this.Players[this._currentplayer]
                        .action__setdescission(0, PokerPlayerState.Checked);
                    break;

                case "raise":
                    actions_player_showraiseoptions(Players[this._currentplayer]);
                    resetdescissionbox = false;
                    break;

                // Matched before the default branch, so raise_back is never parsed as an amount.
                case "raise_back":
                    actions_player_showdescissionoptions(Players[this._currentplayer]);
                    resetdescissionbox = false;
                    break;

                // All-in counts what the player still holds plus what they paid this street, e.g.
                // 40 left and 10 paid is 50. That becomes BetCurrent when it is above it.
                case "allin":
                    int totalcredits = this.Players[this._currentplayer].credits_get()
                        + this.Players[this._currentplayer].CreditsPayed;

                    //if you raise all in
                    if (totalcredits > BetCurrent)
                        BetCurrent = totalcredits;
                    else
                        BetCurrent = BetCurrent;

                    this.Players[this._currentplayer]
                        .action__setdescission(BetCurrent, PokerPlayerState.AllIn);
                    
                    break;

                default:
                    // raise_N adds N to BetCurrent, e.g. BetCurrent 10 with raise_20 gives 30. A
                    // name with no digits after raise_ makes int.Parse throw a FormatException.
                    if (name.StartsWith("raise_"))
                    {
                        int raiseammount = int.Parse( System.Text.RegularExpressions.Regex.Match(name, @"raise_([0-9]*)").Groups[1].Value);
                            
                        BetCurrent += raiseammount;

                        this.Players[this._currentplayer]
                                .action__setdescission(BetCurrent, PokerPlayerState.Raised);
                    }
                    break;
            }

            if (resetdescissionbox)
                this.ResetPlayerDescissionOptions();



        }

        /// <summary>
        /// Encodes the table cards and the seat's hole cards and asks Hand.HandPlayerOpponentOdds
        /// for two nine-slot arrays. The positive entries of the opponent array are summed into
        /// chances, for this seat only, since the dictionary is replaced on each call.
        /// </summary>
        void poker_calculatechances(int index)
        {
            string pokercode = string.Empty;
            string playeroneCode = string.Empty;
            double[] opponentchancesagainstplayer = new double[9];
            double[] playerchanceagainstopponents = new double[9];


            pokercode = _cardf.GetCardsCode(this.PlayingCards, true);

            chances = new Dictionary<int, double>();

            double total;

            playeroneCode = _cardf.GetCardsCode(Players[index].cards_get(), true);
            Hand.HandPlayerOpponentOdds(playeroneCode, pokercode, ref opponentchancesagainstplayer, ref playerchanceagainstopponents);

            total = 0;
            for (int j = 0; j < 9; j++)
            {
                if (opponentchancesagainstplayer[j] > 0)
                    total += opponentchancesagainstplayer[j];
            }

            chances[index] = total;

        }

        /// <summary>
        /// Draws a random card from those neither on the table nor flagged InHand; at least one
        /// such card must remain.
        /// </summary>
        Card actions_getrandomcard()
        {
            Random r = new Random();

            List<Card> cardstemp = _cards.Where(c => !PlayingCards.Contains(c) && !c.InHand).ToList();

            return cardstemp[r.Next(cardstemp.Count)];
        }

        void ActivatePlayerDescissionOptions(string[] options)
        {
            ResetPlayerDescissionOptions();

            foreach (string s in options)
                PlayerDescissionOptions[s] = true;
        }

        /// <summary>
        /// Turns every flag off in both maps but keeps the keys, so each option name stays present
        /// with a false value.
        /// </summary>
        void ResetPlayerDescissionOptions()
        {
            for (int i = 0; i < PlayerDescissionOptions.Count; i++)
            {
                KeyValuePair<string, bool> kvp = PlayerDescissionOptions.ElementAt(i);
                PlayerDescissionOptions[kvp.Key] = false;
            }

            for (int i = 0; i < PlayerRaiseOptions.Count; i++)
            {
                KeyValuePair<string, bool> kvp = PlayerRaiseOptions.ElementAt(i);
                PlayerRaiseOptions[kvp.Key] = false;
            }
        }

        /// <summary>
        /// Reports whether all-ins have stopped further betting. It is true when every player still
        /// in is all-in. It is also true when exactly one player still in is not all-in and that
        /// player has paid at least the largest all-in total. Example: three players in, two all-in
        /// with totals 40 and 60, and the third has paid 60 in total gives true.
        /// </summary>
        bool check_allallin()
        {
            IEnumerable<PokerPlayer> Alliners = Players.Where(p => p.State == PokerPlayerState.AllIn);

            if (Alliners == null || Alliners.Count() == 0)
                return false;

            if (Alliners.Count() == GetNOActivePlayers())
                return true;

            int checkmaxallin = Alliners.Select(p => p.CreditsPayedTotal).Max();

            int count = Players.Count(p => { return p.State != PokerPlayerState.Folded && p.State != PokerPlayerState.AllIn && p.CreditsPayedTotal >= checkmaxallin; });

            return (count == 1 && (GetNOActivePlayers() - Alliners.Count()) == 1);
        }

        /// <summary>
        /// Another hand can follow when more than one player who has not folded still has credits
        /// and a manual player is still seated.
        /// </summary>
        bool check_nextgame()
        {
            int destinationcount = Players.Count(p => p.State != PokerPlayerState.Folded && p.credits_get() > 0);
            int playerstogo = Players.Count(p => p.Type == PokerPlayerType.Manual);

            return destinationcount > 1 && playerstogo > 0;
        }

        /// <summary>
        /// Counts players who have not folded, all-in players included.
        /// </summary>
        public int GetNOActivePlayers()
        {
            return Players.Where(p => p.State != PokerPlayerState.Folded).Count();
        }

    }
}
