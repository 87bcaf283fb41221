/*
 * Models one seat at the poker table. It holds the player's private chip count, the cards dealt to
 * them and their current state, and it draws the seat background, cards, profile picture and
 * status text. action__setdescission is the betting entry point. It applies a call, raise, all-in
 * or fold against the chips the player still has. It then tracks this round's payment and the
 * running total, and raises the payment event followed by the action event so the table can
 * collect the chips and move on. The constructor works out the layout: card start point, status
 * text box and background. cards_addcards lays out each new hand from that start point.
 */
using RenraRix.Common;
using RenraRix.GameFramework;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RenraRix.Games.PokerTwist
{
    public class PokerPlayer
    {
        /// <summary>
        /// Handle the action of the player
        /// </summary>
        /// <param name="sender"></param>
        public delegate void PokerActionHandler(PokerPlayer sender);
        /// <summary>
        /// Raised after every decision, always after the payment event.
        /// </summary>
        public virtual event PokerActionHandler pokeractionhandler; /*!< PokerActionHandler*/
        /// <summary>
        /// Handle the payout of the player
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="credits"></param>
        public delegate void PokerPaymentHandler(PokerPlayer sender, int credits);
        /// <summary>
        /// Reports the chips actually moved by a decision: 0 on a fold, and the increment paid
        /// otherwise.
        /// </summary>
        public virtual event PokerPaymentHandler pokerpaymenthandler; /*!< PokerPaymentHandler*/

        #region Position

        private Size _cardsize; /*!< _cardsize */
        private Rectangle _statusPosition; /*!< _statusPosition */
        private Rectangle _creditsPosition; /*!< _creditsPosition */
        private Bitmap _playerbitmap; /*!< _playerbitmap */
        private Rectangle _playerbitmapposition; /*!< _playerbitmapposition */
        private Rectangle _profileposition; /*!< _profileposition */

        public Point Position { get; set; } /*!< Position */
        public Rectangle PositionClosed { get; set; } /*!< PositionClosed */

        public Bitmap ProfileImage { get; set; } /*!< Get/Set ProfileImage */

        /// <summary>
        /// Set size of profile to postion over other profile/status/credits
        /// </summary>
        public Size ProfleSize { set { _profileposition = new Rectangle(); _profileposition.Size = value; _profileposition.X = _creditsPosition.X; _profileposition.Y = _creditsPosition.Y - value.Height; } }

        #endregion Position

        #region Private Properties

        public string Name { get; set; } /*!< Get/Set Name */

        Font f = new Font("BROADWAY", 7); /*!< f */
        SolidBrush b = new SolidBrush(Color.White); /*!< b */
        StringFormat sf = new StringFormat() { Alignment = StringAlignment.Near }; /*!< sf */

        /// <summary>
        /// Only reachable through credits_get, credits_add and credits_set.
        /// </summary>
        private int Credits { get; set; } /*!< Get/Set Credits */
        private List<Card> Cards { get; set; } /*!< Get/Set Cards */

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// PlayerState player
        /// </summary>
        public PokerPlayerState State { get; set; }
        public int CreditsPayedTotal { get; set; }
        private int _creditspayed = 0;
        /// <summary>
        /// Every assignment also adds its value to CreditsPayedTotal. Code that replaces the round
        /// payment must first subtract the old amount from the total, as action__setdescission
        /// does.
        /// </summary>
        public int CreditsPayed
        {
            get
            {
                return _creditspayed;
            }
            set
            {
                _creditspayed = value;
                CreditsPayedTotal += value;
            }
        }
        public PokerPlayerType Type { get; set; }
        public int PlayerIndex { get; set; }

        public bool SmallBlind { get; set; }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Init a standard pokerplayer (UKN)
        /// </summary>
        /// <param name="position"></param>
        /// <param name="cardsize"></param>
        /// <param name="startcredits"></param>
        /// <param name="creditsbackground"></param>
        public PokerPlayer(Point position, Size cardsize, int startcredits, Size creditsbackground, int index)
        {
            _cardsize = cardsize;
            Position = position;
            Credits = startcredits;
            PlayerIndex = index;

            _playerbitmap = GameFrameworkStatics.GetEmbeddedBitmap(".Backgrounds.playerbackground.gif");

            _playerbitmapposition = new Rectangle { Location = position, Size = creditsbackground };
            Cards = new List<Card>();

            // Vertical offset that centres the cards on the background, e.g. a 90-pixel card on a
            // 50-pixel background gives 20.
            int cardsoffset = Maths.ParseInt((cardsize.Height - _playerbitmapposition.Height) / 2);
            int creditsinset = Maths.ParseInt(creditsbackground.Width * 0.015);
            // Cards start half a card width before the background's right edge and are raised by
            // that offset. With position (100,200), background 120x50 and card 60x90, they start
            // at (190,180).
            Position = new Point(Position.X + creditsbackground.Width - cardsize.Width / 2, Position.Y - cardsoffset);
            Point creditslocation = position;
            creditslocation.X += creditsinset * 2;

            // The status text box has the background's size, nudged right by twice the inset and
            // down by half of it. The profile size setter later places the picture directly above
            // this box.
            _creditsPosition = new Rectangle { Location = creditslocation, Size = creditsbackground };
            _creditsPosition.Y += creditsinset / 2;
        }

        #endregion Constructor

        /// <summary>
        /// Pick a random raise option
        /// </summary>
        /// <param name="bet"></param>
        /// <param name="smallblind"></param>
        private void RaiseAI(int bet, int smallblind)
        {
            // The smallest raise is the current bet, or twice the small blind when nothing has
            // been bet.
            int min = bet > 0 ? bet : smallblind * 2;
            var options = GetRaiseOptions(min);
            bet = options[Maths.Random(options.Length)];
        }

        /// <param name="bet"></param>
        /// <param name="state"></param>
        public void action__setdescission(int bet, PokerPlayerState state)
        {
            // bet is the player's target total for the round, not an increment; the paid amount is
            // subtracted below.
            State = state;
            if (State == PokerPlayerState.AllIn && bet < Credits + CreditsPayed)
            {
                // All-in sets the target to at least the remaining chips plus what was paid this
                // round, so every chip left is paid below.
                bet = Credits + CreditsPayedTotal;
            }
            else if (State == PokerPlayerState.Folded)
            {
                // A fold hides the cards and reports a zero payment without touching any credits.
                foreach (Card c in Cards)
                {
                    c.Open = false;
                }
                pokerpaymenthandler(this, 0);
                pokeractionhandler(this);
                return;
            }
            // Turns the target into the increment still owed. The total is first reduced by the
            // old round payment, because the setter below adds the whole new round payment back.
            // Example: paid 20, total 50, target 60 gives bet 40 and total 30; paying 40 then sets
            // the round payment to 60 and the total to 90.
            if (CreditsPayed > 0) { bet -= CreditsPayed; CreditsPayedTotal -= CreditsPayed; }
            
            // Short stack: every chip left is paid, and that increment is the reported amount.
            if ((Credits - bet) < 0)
            {
                // Short stack: with 25 chips left against an increment of 40, the payment grows by
                // 25, 25 is reported and credits reach zero.
                CreditsPayed = CreditsPayed + Credits;
                bet = Credits;
                Credits = 0;
            }
            else
            {
                Credits -= bet;
                CreditsPayed = CreditsPayed + bet;
            }
            // Any decision that empties the stack becomes all-in, whatever state was requested.
            if (Credits <= 0)
                State = PokerPlayerState.AllIn;
            pokerpaymenthandler(this, bet);
            pokeractionhandler(this);
        }

        /// <summary>
        /// Calculate different raise options
        /// </summary>
        /// <param name="minimum"></param>
        /// <returns></returns>
        public int[] GetRaiseOptions(int minimum)
        {
            // Offers the minimum, then doubles of it, as the stack allows. A stack of at least ten
            // times the minimum drops the all-in option. Minimum 10 and 60 credits give
            // [10,20,40,60]; 100 credits give [10,20,40,80]; 15 credits give only [15].
            List<int> ret = new List<int>();
            bool ignoreall = false;
            if (Credits >= minimum * 2)
            {
                ret.Add(minimum);
                if (Credits >= minimum * 3)
                {
                    ret.Add(minimum * 2);
                    if (Credits >= minimum * 5)
                    {
                        ret.Add(minimum * 4);
                        if (Credits >= minimum * 10)
                        {
                            ignoreall = true;
                            ret.Add(minimum * 8);
                        }
                    }
                }
            }
            // All-in is the fallback, so the array is never empty.
            if (!ignoreall)
                ret.Add(Credits);
            return ret.ToArray();
        }

        /// <summary>
        /// Draw cards
        /// </summary>
        /// <param name="g"></param>
        public void Draw(Graphics g)
        {
            if (_playerbitmap != null)
            {
                g.DrawImage(_playerbitmap, _playerbitmapposition, 0, 0, _playerbitmap.Width, _playerbitmap.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
            }
            // Only the first two cards are drawn. A folded player shows no cards.
            if (State != PokerPlayerState.Folded && Cards.Count > 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    // The second card is drawn at its overlapping closed position while hidden,
                    // and both cards are in debug mode. Otherwise a card is drawn at its laid-out
                    // position.
                    if ((!Cards[i].Open && i == 1) || GameFrameworkStatics.DebugMode)
                        Cards[i].DrawCard(g, Cards[i].ClosedCardPosition);
                    else
                        Cards[i].Draw(g);
                }
            }
            if (ProfileImage != null)
            {
                g.DrawImage(ProfileImage, _profileposition, 0, 0, ProfileImage.Width, ProfileImage.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
            }
            // Status text: an optional "(SB)" before the name, the credits on the next line, then
            // the state unless it is UKN.
            g.DrawString((SmallBlind ? "(SB)" : "") + Name + Environment.NewLine + "$ " + Credits + ((State != PokerPlayerState.UKN) ? Environment.NewLine + State : ""), f, b, _creditsPosition, sf);
        }

        public override string ToString()
        {
            // Reads the first two cards, so it needs a hand of at least two.
            return Name + " " + State + " " + credits_get() + " | " + CreditsPayed + " | " + Cards[0] + "-" + Cards[1];
        }

        #region methods

        public void cards_open()
        {
            foreach (Card c in Cards)
            {
                c.Open = true;
            }
        }

        public void cards_close()
        {
            foreach (Card c in Cards)
            {
                c.Open = false;
            }
        }

        /// <param name="cards"></param>
        public void cards_addcards(List<Card> cards)
        {
            // Replaces the hand and lays it out from Position. Open positions step by 1.05 card
            // widths, and closed positions by 0.4 widths so hidden cards overlap. With 60-pixel
            // cards, open X offsets are 0, 63, 126 and closed offsets are 0, 24, 48.
            Cards = new List<Card>();
            Point p = Position;
            Rectangle closedposition = new Rectangle { Location = Position, Size = _cardsize };
            foreach (Card c in cards)
            {
                // ElementPosition is set before Position because the Position setter derives the
                // symbol and label geometry from it.
                c.ElementPosition = new Rectangle { Size = _cardsize, Location = p };
                c.Position = p;
                c.ClosedCardPosition = closedposition;
                c.Open = true;
                c.InHand = true;
                Cards.Add(c);
                p.X += Maths.ParseInt(c.ElementPosition.Width * 1.05);
                closedposition = new Rectangle { X = Maths.ParseInt(closedposition.X + c.ElementPosition.Width * 0.4), Y = p.Y, Size = _cardsize };
            }
        }

        /// <param name="c"></param>
        public void cards_addcard(Card c)
        {
            // Appends without any layout, so the card keeps its current position and flags.
            Cards.Add(c);
        }

        public void cards_clear()
        {
            Cards.Clear();
        }

        /// <returns></returns>
        public List<Card> cards_get()
        {
            return Cards;
        }

        /// <returns></returns>
        public int credits_get()
        {
            return Credits;
        }

        /// <param name="amount"></param>
        public void credits_add(int amount)
        {
            // No bounds check: a negative amount lowers the stack and can take it below zero.
            Credits += amount;
        }

        /// <param name="amount"></param>
        public void credits_set(int amount)
        {
            Credits = amount;
        }
        #endregion methods

    }
}
