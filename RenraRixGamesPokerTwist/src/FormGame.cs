/*
 * Runs a timed single-player draw poker game on a 44-card deck. A deal button puts five cards down
 * and the player taps cards to hold them. The same spot then works as a draw button twice,
 * replacing every unheld card each time. After the second draw the hand is valued, with a pair
 * counting only when its rank is Jack, Queen, King or Ace, and the table's points go to the shared
 * game score and a message box. Act runs a five-minute clock and picks the live button from
 * _gamestate, DrawActions paints from that state, and MouseUp routes taps. The pauze flag is set
 * by every game message and halts both the clock and card taps; ending the game checks for a high
 * score and then leads to the menu action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using RenraRix.GameFramework;
using RenraRix.Games.PokerTwist;
using RenraRix.Common;
using RenraRix.PokerFunctions;
using Sys = RenraRix.GameFramework.Sys;
using System.Text.RegularExpressions;

namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// The hand moves NewDeck, then Flop after the deal, Turn after the first draw and River after
    /// the second. In River the draw button deals the next hand, so each hand takes three taps on
    /// the one button spot.
    /// </summary>
    class FormGame : GameForm
    {
        /// <summary>
        /// Static and shared by all instances; it picks the index of each card drawn.
        /// </summary>
        private static readonly Random _random = new Random();
        /// <summary>
        /// All 44 cards, rebuilt on each Init and reused across hands; a card is free to draw only
        /// while it is not in _playingcards.
        /// </summary>
        private List<Card> _cards = new List<Card>();
        /// <summary>
        /// The five cards on the table, left to right; a replacement takes the slot and position of
        /// the card it replaces.
        /// </summary>
        private List<Card> _playingcards = new List<Card>();
        /// <summary>
        /// Deal and draw share this rectangle; Act keeps only one of them active, so a tap reaches
        /// one.
        /// </summary>
        private Rectangle _buttonposition;
        private Dictionary<string, LevelElement> _buttons;
        /// <summary>
        /// Init overwrites this with NewDeck before any hand is played.
        /// </summary>
        private Gamestate _gamestate = Gamestate.Flop;
        private Font _scorefont;
        private SolidBrush _scorebrush;
        private Point _scorePosition;
       
        /// <summary>
        /// DrawActions draws the remaining-time clock at this point, not a sets count.
        /// </summary>
        private Point _setsPosition;
       
        
        /// <summary>
        /// Far alignment makes the given X the right edge of the text, so the score and the clock
        /// grow leftward.
        /// </summary>
        private StringFormat _scorealignment = new StringFormat() { Alignment = StringAlignment.Far };
        private CardFunctions _cardf;
        private Dictionary<ScoreTypes, int> _scores;
        private ScoreMessage _message;
        private Rectangle _messageposition;
        private TimeSpan _maxtime;
        private TimeSpan _donetime = new TimeSpan(); // maxtime less donetime is the time that is left.
        private Bitmap cardbackground;
        private Bitmap cardclosedbackground;
        private Rectangle carddimensions;
        /// <summary>
        /// While true, Act leaves the clock alone and MouseUp ignores cards; every game message
        /// sets it, and dealing or closing the welcome-back message clears it.
        /// </summary>
        private bool pauze = true;
        private Rectangle _speakerposition;
        private Sys.SoundVolumes _currentvolume;
        private Menuitem _volumebutton;
        /// <summary>
        /// Act adds one second to _donetime on a call once more than this has passed since
        /// _prevdate.
        /// </summary>
        private TimeSpan _interval = new TimeSpan(0, 0, 1);
        private DateTime _prevdate = DateTime.Now;

        /// <summary>
        /// Empty until the first DrawDots call, which uses a zero width as the sign to compute all
        /// dot geometry.
        /// </summary>
        private Rectangle DotBorderPosition, DotPosition;
        private int DotBorderSize;
        private Pen DotBorder;
        private SolidBrush DotBackground = new SolidBrush(Color.White);
        private SolidBrush DotForeground;

        private Rectangle Dot2BorderPosition, Dot2Position;
        private Rectangle Dot3BorderPosition, Dot3Position;
        

        public FormGame(Rectangle dimensions, string name) : base(dimensions)
        {            
            Name = name;
        }
        /// <summary>
        /// Resets the session: level 1, score 0, a new 44-card deck, a five-minute clock, NewDeck
        /// state and the sound setting from Options. It starts paused; the first deal unpauses.
        /// </summary>
        public override void Init()
        {
            InitBackground("game.gif");
            GameFrameworkStatics.Gamescore = new Score() {_Level = 1, _Score = 0};
            GameFrameworkStatics.Gamescore.SetCustomField("sets", 0);
            _cardf = new CardFunctions();

            // Init can run more than once per form, because StopGame and Exit clear Initiated and
            // Act then calls Init again, so the old font and brush are released first.
            if (_scorefont != null) _scorefont.Dispose();
            if (_scorebrush != null) _scorebrush.Dispose();
            _scorefont = new Font("BROADWAY", 14.0f, System.Drawing.FontStyle.Bold);
            _scorebrush = new SolidBrush(Color.White);
            
            _scorePosition = new Point((FormDimensions.Width * 0.45).ParseInt(), (FormDimensions.Height * 0.011).ParseInt());

            _setsPosition = new Point((FormDimensions.Width * 0.865).ParseInt(), (FormDimensions.Height * 0.011).ParseInt());

            _buttonposition = new Rectangle((FormDimensions.Width * 0.4025).ParseInt(),
                                                (FormDimensions.Height * 0.8895).ParseInt(), 
                (FormDimensions.Width * 0.20125).ParseInt(), 
                (FormDimensions.Height * 0.10208).ParseInt());

            // Both buttons share _buttonposition; only deal starts active, and Act resets both
            // flags on every unpaused call.
            _buttons = new Dictionary<string,LevelElement>();
            var button = new LevelElement(_buttonposition);
            button.ElementImage = GameFrameworkStatics.GetEmbeddedBitmap(".Buttons.deal.gif");
            button.hithandler += new LevelElement.HitHandler(button_hithandler);
            button.Active = true;
            _buttons["deal"] = button;

            var draw = new LevelElement(_buttonposition);
            draw.hithandler +=new LevelElement.HitHandler(button_hithandler);
            draw.ElementImage = GameFrameworkStatics.GetEmbeddedBitmap(".Buttons.draw.gif");
            draw.Active = false;
            _buttons["draw"] = draw;

            // A text-less top-right hot spot; its handler ends the game through StopGame.
            var mi = new Menuitem("menu", new Rectangle((FormDimensions.Width * 0.93125).ParseInt(),
                                                                            0, 
                                                                            (FormDimensions.Width * 0.06875).ParseInt(), 
                                                                            (FormDimensions.Height * 0.1145).ParseInt()),
                                                                            MenuItemAction.DontCloseForm);
            mi.actionhandler += new Menuitem.ActionHandler(menu_actionhandler);
            mi.Text = "";
            AddMenuItem(mi);

            _messageposition = new Rectangle((FormDimensions.Width * 0.3125).ParseInt(),
                                             (FormDimensions.Height * 0.62).ParseInt(),
                                             (FormDimensions.Width * 0.4).ParseInt(),
                                             (FormDimensions.Height * 0.3583).ParseInt());
            _message = new ScoreMessage(_messageposition, ".Backgrounds.pokermessage.gif");
            // Only the size is set here; GetNewDeck and GetNewCards give each card its position.
            carddimensions = new System.Drawing.Rectangle()
                {
                    Width = (FormDimensions.Width * 0.1675).ParseInt(),
                    Height = (FormDimensions.Height * 0.39375).ParseInt()
                };

            cardbackground = GameFrameworkStatics.GetEmbeddedBitmap(".card.gif");
            cardclosedbackground = GameFrameworkStatics.GetEmbeddedBitmap(".card_closed.gif");
            _cards = new List<Card>();
            // Four types times numbers 1 through 11 make 44 cards; each shares the two background
            // bitmaps and toggles its selection through card_hithandler.
            for(int i = 0; i < 4; i++)
            {
                for(int j = 1; j < 12; j++)
                {
                    Card card = new Card(carddimensions, cardbackground, cardclosedbackground) {Type = (CardType) i, Number = (CardNumber) j, SymbolImage = _cardf.CardSymbols[(CardType)i]};                                            
                    card.hithandler += new LevelElement.HitHandler(card_hithandler);
                    card.Open = true;
                    _cards.Add(card);
                }
            }
            _playingcards = new List<Card>();
            _maxtime = new TimeSpan(0, 0, 5, 0);
            _donetime = new TimeSpan();
            // The shuffle does not set the deal order, since GetRandomCard picks at random among
            // free cards.
            _cards.ShuffleList<Card>();
            _gamestate = Gamestate.NewDeck;
            InitScoreList();

            _speakerposition = new Rectangle((FormDimensions.Width * 0.9225).ParseInt(),
                                             (FormDimensions.Height * 0.905).ParseInt(),
                                             (FormDimensions.Width * 0.06875).ParseInt(),
                                             (FormDimensions.Height * 0.0666).ParseInt());
            _volumebutton = new Menuitem("volume", _speakerposition, MenuItemAction.DontCloseForm) { Text = "", Format = new StringFormat() { Alignment = StringAlignment.Far } };
            _volumebutton.actionhandler += new Menuitem.ActionHandler(_volumebutton_actionhandler);
            // As in Options, only the exact text "Off" mutes the sound.
            _currentvolume = "Off".Equals(GameFrameworkStatics.GetGameObject("config_sound")) ? Sys.SoundVolumes.OFF : Sys.SoundVolumes.VERY_HIGH;
            _volumebutton.SetBitmap(_currentvolume == Sys.SoundVolumes.OFF ? "speaker_off" : "speaker_on", Alignment.Both);
            GameFrameworkStatics.Soundvolume = _currentvolume;
            AddMenuItem(_volumebutton);
            // Initiated keeps Act from calling Init again until StopGame or Exit clears it.
            Initiated = true;
            Changed = true;
            pauze = true;

            
        }

        /// <summary>
        /// Toggles between two volumes only; any value other than VERY_HIGH switches to VERY_HIGH.
        /// </summary>
        private void _volumebutton_actionhandler(string name)
        {
            if (_currentvolume == Sys.SoundVolumes.VERY_HIGH)
            {
                _volumebutton.SetBitmap("speaker_off", Alignment.Both);
                _currentvolume = Sys.SoundVolumes.OFF;
            }
            else
            {
                _volumebutton.SetBitmap("speaker_on", Alignment.Both); 
                _currentvolume = Sys.SoundVolumes.VERY_HIGH;
            }
            GameFrameworkStatics.Soundvolume = _currentvolume;
            Changed = true;
        }
        /// <summary>
        /// Runs each frame: initializes on first use, then, unless paused, ticks the clock, checks
        /// for time up and picks the live button.
        /// </summary>
        public override void Act()
        {
            if(!Initiated)
                Init();
            if(pauze)
                return;
            Changed = true;

            // One second is added per call however long the gap, and _prevdate restarts from now;
            // a 2.5-second gap still adds only 1 second.
            var elapsed = DateTime.Now - _prevdate;
            if(elapsed>_interval)
           {
               _prevdate = DateTime.Now;
               _donetime += new TimeSpan(0,0, 1);
           }
            // AddGameMessage pauses the game, so later calls return before this check until play
            // resumes.
            if(_donetime>=_maxtime)
                AddGameMessage("timesup.gif", "timesup");
            // Deal is live only between hands; in Flop, Turn and River the draw button is the live
            // one.
            switch(_gamestate)
            {
                case Gamestate.NewDeck:                    
                    _buttons["deal"].Active = true;
                    break;
                default:
                    _buttons["deal"].Active = false;
                    break;
            }
            _buttons["draw"].Active = !_buttons["deal"].Active;

        }
        /// <summary>
        /// Paints in layers: clock, score, progress dots, the five cards, the score message over
        /// the cards, then one button chosen by state rather than by its Active flag.
        /// </summary>
        public override void DrawActions(Graphics g)
        {
            // With 3 minutes 53 seconds done, 5:00 less that leaves 1:07, drawn as "01:07".
            var time = _maxtime - _donetime;
            g.DrawString(time.Minutes.ToString().PadLeft(2, '0') + ":" + time.Seconds.ToString().PadLeft(2,'0'), _scorefont, _scorebrush, _setsPosition.X, _setsPosition.Y, _scorealignment);            
            g.DrawString(GameFrameworkStatics.Gamescore._Score.ToString(), _scorefont, _scorebrush, _scorePosition.X, _scorePosition.Y, _scorealignment);
            DrawDots(g);
            
            foreach(Card c in _playingcards)
                c.Draw(g);
            
            if(_message != null && _message.Active)
                _message.Draw(g);
            switch(_gamestate)
            {
                case Gamestate.NewDeck:
                    _buttons["deal"].Draw(g);               
                    break;
                default:
                    _buttons["draw"].Draw(g);                
                    break;
            }
        }
        /// <summary>
        /// Three dots show hand progress: the first is always filled, the second in Turn and River,
        /// the third only in River.
        /// </summary>
        private void DrawDots(Graphics g)
        {
            // Computed once; on an 800 by 480 form the outer circle is 30 pixels wide at X 8, the
            // border pen is 3, the inner dot is 18 wide and inset by 6, and each later dot sits 36
            // pixels further right.
            if(DotBorderPosition.Width == 0)
            {
                DotBorderPosition = new Rectangle((FormDimensions.Width * 0.01).ParseInt(),
                                                  (FormDimensions.Height * 0.916).ParseInt(),
                                                  (FormDimensions.Width * 0.0375).ParseInt(),
                                                  (FormDimensions.Height * 0.0625).ParseInt());
                DotBorderSize = (DotBorderPosition.Width * 0.1).ParseInt();
                DotBorder = new Pen(Color.FromArgb(43,144,49), DotBorderSize);
                DotForeground = new SolidBrush(DotBorder.Color);
                
                // Inset by twice the pen width on each side so white shows between border and dot;
                // the height copies the width to keep it round.
                DotPosition = DotBorderPosition;
                DotPosition.X += DotBorderSize*2;
                DotPosition.Y += DotBorderSize*2;
                DotPosition.Width -= DotBorderSize*4;
                DotPosition.Height = DotPosition.Width;

                
                // Dots two and three copy the first dot's size and Y and step right by 1.2 outer
                // widths, leaving a fifth of a width between circles.
                Dot2BorderPosition = DotBorderPosition;
                Dot2BorderPosition.X += (Dot2BorderPosition.Width*1.2).ParseInt();
                Dot2Position = Dot2BorderPosition;
                Dot2Position.X += DotBorderSize * 2;
                Dot2Position.Y = DotPosition.Y;
                Dot2Position.Size = DotPosition.Size;
                
                
                Dot3BorderPosition = Dot2BorderPosition;
                Dot3BorderPosition.X += (Dot3BorderPosition.Width*1.2).ParseInt();                
                Dot3Position = Dot3BorderPosition;
                Dot3Position.X += DotBorderSize * 2;
                Dot3Position.Y = DotPosition.Y;
                Dot3Position.Size = DotPosition.Size;


            }
            g.FillEllipse(DotBackground, DotBorderPosition);
            g.DrawEllipse(DotBorder, DotBorderPosition);
            g.FillEllipse(DotForeground, DotPosition);
            
            g.FillEllipse(DotBackground, Dot2BorderPosition);
            g.DrawEllipse(DotBorder, Dot2BorderPosition);
            if (_gamestate == Gamestate.River || _gamestate == Gamestate.Turn)
                g.FillEllipse(DotForeground, Dot2Position);
            
            g.FillEllipse(DotBackground, Dot3BorderPosition);
            g.DrawEllipse(DotBorder, Dot3BorderPosition);
            if (_gamestate == Gamestate.River )
                g.FillEllipse(DotForeground, Dot3Position);

        }
        /// <summary>
        /// Ends the session: pauses and clears Initiated so the next Act rebuilds everything
        /// through Init.
        /// </summary>
        public void StopGame()
        {
            pauze = true;
            Initiated = false;
            // A qualifying score takes the configured name, or "Player" when none is set, and is
            // saved; its highscore_ok message then leads to the menu, while a non-qualifying score
            // goes to the inherited menu action at once.
            if (GameFrameworkStatics.Gamehighscores.CheckHighscore(GameFrameworkStatics.Gamescore._Score, 10))
            {
                string name = GameFrameworkStatics.GetGameObject("config_name") as string;
                GameFrameworkStatics.Gamescore._Name = String.IsNullOrEmpty(name) ? "Player" : name;
                GameFrameworkStatics.Gamescore.SetCustomField("type", "jacksorbetter");
                GameFrameworkStatics.Gamehighscores.AddScore(GameFrameworkStatics.Gamescore);
                GameFrameworkStatics.Gamehighscores.Reload();
                AddGameMessage("highscoreentry.gif", "highscore_ok");
                PlaySound("score");       
            }
            else            
                mi_actionhandler("menu");                            
        }
        /// <summary>
        /// Clearing Initiated makes the next Act run Init, so coming back to this form starts a
        /// fresh game.
        /// </summary>
        public override void Exit()
        {
            Initiated = false;
        }
        /// <summary>
        /// Replaces the form's Message with a full-form picture carrying one text-less button whose
        /// name tells messagebox_actionhandler what to do; showing it also pauses the game.
        /// </summary>
        private void AddGameMessage(string bitmapname, string buttonname)
        {
            var m = new RenraRix.GameFramework.Message.GameMessage(bitmapname, FormDimensions) { Active = true, TextPosition = FormDimensions, Text = ""};
            Rectangle recta = new Rectangle((FormDimensions.Width * 0.3525).ParseInt(),
                                            (FormDimensions.Height * 0.652).ParseInt(),
                                            (FormDimensions.Width * 0.30125).ParseInt(),
                                            (FormDimensions.Height * 0.158).ParseInt());
            Menuitem item = new Menuitem(buttonname, recta, MenuItemAction.DontCloseForm) { Text = "" };
            item.actionhandler += new Menuitem.ActionHandler(messagebox_actionhandler);
            m.MenuItems.Add(item);
            Message = m;
            Changed = true;
            pauze = true;
        }
       

        /// <summary>
        /// Only welcomeback resumes play; timesup ends the game and highscore_ok goes to the menu.
        /// </summary>
        private void messagebox_actionhandler(string name)
        {
            switch (name)
            {
                case "timesup":
                    Message.Active = false;
                    StopGame(); 
                    break;
                case "highscore_ok":
                    Message.Active = false;
                    mi_actionhandler("menu");
                    break;
                case "welcomeback":
                    pauze = false;
                    Message.Active = false;
                    break;
            }       
        }
        /// <summary>
        /// Regaining focus always asks the player to resume, even if the game was already paused,
        /// and closing that message unpauses.
        /// </summary>
        public override void WindowFocusChanged(bool hasfocus)
        {
            if (hasfocus)
            {
                AddGameMessage("welcomeback.gif", "welcomeback");
            }
            else
                pauze = true;            
        }
        public override void MouseUp(System.Drawing.Point p)
        {
            // A tap that closes a message reaches no card, and a tap while a message is shown
            // reaches no button.
            bool paused = pauze;
            bool messageshown = Message != null && Message.Active;
            // The base form handles the tap first and may close a message, so the pause and
            // message state were read before this call.
            base.MouseUp(p);
            foreach(var action in _buttons)
            {
                var button = action.Value;
                if (button.Active == false || messageshown)
                    continue;
                button.Checkhit(new Rectangle() { Location = p, Width = 1, Height = 1 });
            }
            // Testing the value read before base.MouseUp keeps a tap that resumes play, such as
            // the deal tap that clears pauze, from also reaching a card.
            if(pauze || paused)
                return;
            // Cards take taps only while a hand is played: after the deal, until it is scored.
            if(_gamestate == Gamestate.Flop || _gamestate == Gamestate.Turn)
            {
                foreach(Card ca in _playingcards)
                    ca.Checkhit(new Rectangle() {Location = p, Width = 1, Height =1});
            }
            Changed = true;
        }
        /// <summary>
        /// Dictionary keys are all possible scores, the values are the points these are worth.
        /// </summary>
        private void InitScoreList()
        {
            _scores = new Dictionary<ScoreTypes, int>();
            // A hand with no paying score costs 1000 points, so the total can drop below zero.
            _scores[ScoreTypes.None] = -1000;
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
        /// <summary>
        /// Selected marks a card to hold; GetNewCards keeps selected cards and replaces the rest.
        /// </summary>
        private void card_hithandler(object sender)
        {
            (sender as Card).Selected = !(sender as Card).Selected;
            PlaySound("select");
            Changed = true;
        }
        /// <summary>
        /// Clearing _playingcards first frees all 44 cards, so the five picks come from the full
        /// deck and never repeat within the hand.
        /// </summary>
        private void GetNewDeck()
        {
            _playingcards = new List<Card>();
            Int32 firstcardpos = (FormDimensions.Width * 0.05875).ParseInt();
            Int32 cardpadding = (FormDimensions.Width * 0.01375).ParseInt();
            Int32 cardysource = (FormDimensions.Height * 0.46875).ParseInt();
            for(Int32 i = 0; i < 5; i ++)                
            {
                _playingcards.Add(GetRandomCard());
                _playingcards[i].Selected = false;
                // Cards sit one card width plus padding apart; on an 800 by 480 form that is 134
                // plus 11, giving X 47, 192, 337, 482 and 627 at Y 225.
                _playingcards[i].Position = new Point(firstcardpos + (i * (carddimensions.Width + cardpadding)), cardysource);
            }
        }

        /// <summary>
        /// Picks uniformly among deck cards not on the table; with five on the table that is one of
        /// 39.
        /// </summary>
        private Card GetRandomCard()
        {
            var tmplist = _cards.Where(c=>!_playingcards.Contains(c)).ToList<Card>();
            return tmplist[_random.Next(tmplist.Count)];
        }
        /// <summary>
        /// The top-right hot spot ends the game with the high-score check rather than only changing
        /// forms.
        /// </summary>
        private void menu_actionhandler(string name)
        {
            StopGame();
        }
        /// <summary>
        /// Serves both buttons; the state decides the action: Flop runs the first draw, Turn the
        /// second draw with scoring, and River or NewDeck deals a fresh hand, hides the last score
        /// message and resumes play.
        /// </summary>
        private void button_hithandler(object sender)
        {
            switch(_gamestate)
            {
                case Gamestate.Flop:
                    FlopActions();
                    break;
                case Gamestate.Turn:
                    TurnActions();
                    break;                            
                case Gamestate.River:
                case Gamestate.NewDeck:
                    _playingcards.Clear();
                    GetNewDeck();
                    PlaySound("score");
                    _gamestate = Gamestate.Flop;
                    _message.Active = false;
                    pauze = false;
                    break;
            }
            
        }
        /// <summary>
        /// Second draw: replaces unheld cards, values the five cards and adds the points; only here
        /// is a hand scored.
        /// </summary>
        private void TurnActions()
        {
            GetNewCards();
            var hand = Hand.ParseHand(_cardf.GetHand(_playingcards));
            var score = Hand.Evaluate(hand, 5);
            var handenum = (ScoreTypes)Hand.HandType(score);
            // A pair of tens drops to None and costs 1000, while a pair of kings keeps its 100
            // points.
            if (handenum == ScoreTypes.Pair)
            {
                var ranking = Hand.ranktbl[Hand.TopCard(score)];
                if (!Regex.Match(ranking, "Jack|Queen|King|Ace").Success)
                    handenum = ScoreTypes.None;
            }
            if (_scores == null)
                InitScoreList();
            // Hand types without a table entry count as None.
            if (!_scores.ContainsKey(handenum))
            {
                handenum = ScoreTypes.None; ;
            }
            GameFrameworkStatics.Gamescore._Score += _scores[handenum];
            PlaySound(handenum == ScoreTypes.None ? "wrong" : "score");
            foreach (var c in _playingcards)
                c.Selected = false;
            // River makes the next button hit deal a new hand and fills the third progress dot.
            _gamestate = Gamestate.River;
            if (_message == null)
                _message = new ScoreMessage(_messageposition, "\\Backgrounds\\pokermessage.gif");
            _message.Active = true;
            // Two lines: the hand's name, then the points with a plus sign for gains, so a flush
            // shows "+ 2500" and a missed hand "-1000".
            _message.Message = _cardf.CardScores[handenum] + Environment.NewLine + (_scores[handenum] > 0 ? "+ " : "") + _scores[handenum];            
            _message.SetTextMargin(5);


        }

        /// <summary>
        /// First draw: replaces unheld cards and moves to Turn without scoring; held cards stay
        /// selected into the second draw.
        /// </summary>
        private void FlopActions()
        {
            GetNewCards();
            _gamestate = Gamestate.Turn;
        }
        /// <summary>
        /// Walks the hand in order and swaps each unselected card for a free one, leaving selected
        /// cards and their selection alone. A card swapped out earlier in the loop is free again
        /// for later slots, so it can come back.
        /// </summary>
        public void GetNewCards()
        {
            for (Int32 i = 0; i < _playingcards.Count; i++)
            {
                if (_playingcards[i].Selected)
                {
                    // do nothing if the cards are selected, they stay unchanged
                }
                else
                {
                     _playingcards[i].Selected = false;
                     Card card = GetRandomCard();
                     // The new card takes the old card's screen location, keeping the
                     // left-to-right layout.
                     card.Position = _playingcards[i].ElementPosition.Location;
                     card.Selected = false;
                    _playingcards[i] = card; 
                }             
            }
        }
    }
}
