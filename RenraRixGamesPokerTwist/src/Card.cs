/*
 * Represents one playing card that draws itself onto a GDI+ surface. It shows a face bitmap with a
 * suit symbol and two corner rank labels when open, and a back bitmap when closed. The constructor
 * stores the bitmaps and the symbol rectangle. The brush, string formats, corner points and raised
 * "selected" geometry are built lazily by Init on the first DrawCard call, once Number, Type and
 * SymbolImage have been set. Setting Position rebuilds the geometry from ElementPosition. ToString
 * and Code produce text labels and fill the rank and suit strings on demand if drawing has not
 * done so yet.
 */
using System;
using System.Drawing;
using RenraRix.Common;
using RenraRix.GameFramework;

namespace RenraRix.Games.PokerTwist
{
    public class Card : LevelElement
    {
        #region Constructors

        /// <summary>
        /// Init level element
        /// </summary>
        public Card()
            : base(new Rectangle())
        {
        }

        /// <summary>
        /// Face bitmap, drawn when the card is open or in debug mode; a null value simply skips
        /// that layer.
        /// </summary>
        protected Bitmap _cardbackground;
        /// <summary>
        /// Back bitmap, drawn whenever the card is closed.
        /// </summary>
        protected Bitmap _cardclosedbackground;

        /// <summary>
        /// Symbol rectangle and pen width are fixed here, but rank colour, label points and
        /// selected offsets wait for Init, because Number, Type and SymbolImage are normally
        /// assigned after construction.
        /// </summary>
        public Card(Rectangle dimensions, Bitmap cardbackground, Bitmap cardclosedbackground)
            : base(dimensions)
        {
            ElementPosition = dimensions;
            _cardbackground = cardbackground;
            _cardclosedbackground = cardclosedbackground;
            _symboldimensions = GetSymbolLocation();
            // The selection underline scales with card width, e.g. a 60-pixel-wide card gets a
            // 6-pixel pen.
            _cardselectedline.Width = dimensions.Width / 10;
        }

        /// <summary>
        /// Precondition is a non-null SymbolImage, otherwise it throws before anything is built.
        /// Label points must be set before InitSelectedCard, which copies them into the raised
        /// variants.
        /// </summary>
        private void Init()
        {
            if (SymbolImage == null)
                throw new Exception("Empty image");
            // Red for diamonds and hearts, black for spades and clubs. A Type outside these four
            // leaves the brush null.
            switch (Type)
            {
                case CardType.Diamond:
                case CardType.Heart:
                    _numberbrush = new SolidBrush(Color.Red);
                    break;
                case CardType.Spade:
                case CardType.Club:
                    _numberbrush = new SolidBrush(Color.Black);
                    break;
            }
            GetNumberString();
            // Far/Far alignment makes the lower-right point the bottom-right corner of the text,
            // so that label grows up and left from it. The top-left label grows down and right
            // from its point.
            _lowerrightformat = new StringFormat(StringFormatFlags.NoClip) { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Far };
            _topleftformat = new StringFormat(StringFormatFlags.NoClip) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Near };

            SetNumberLocations();

            InitSelectedCard();

            // Set last so a throw above leaves the card uninitiated and DrawCard retries Init on
            // the next draw.
            Initiated = true;
        }

        #endregion Constructors

        #region Private Properties

        public bool Initiated { get; set; } /*!< Is card initiated */

        private System.Drawing.Rectangle _symboldimensions; /*!< _sybolcoordinates */

        private Point _topleftnumberlocation; /*!< _topleftnumberlocation */
        private Point _lowerrightnumberlocation; /*!< _lowerrightnumberlocation */

        private string _typestring; /*!< _typestring */
        private string _numberstring; /*!< _numberstring */
        private Font _numberfont = new Font(FontFamily.GenericMonospace, 12, FontStyle.Bold); /*!< _numberfont */
        private SolidBrush _numberbrush; /*!< _numberbrush */
        private StringFormat _topleftformat;
        private StringFormat _lowerrightformat;

        /// <summary>
        /// Copies of the normal geometry shifted up, used instead of it while Selected is true.
        /// </summary>
        private Rectangle _cardselectedrectangle;
        private Rectangle _symbolselectedrectangle;
        private Point _topleftselectedrectangle;
        private Point _lowerrightselectedrectangle;
        private Pen _cardselectedline = new Pen(Color.Black);

        /// <summary>
        /// Get string of number given no card number (n.b. quicker than integer)
        /// </summary>
        private void GetNumberString()
        {
            // Maps the rank to a one-character label. A rank not listed here leaves _numberstring
            // unchanged.
            switch (Number)
            {
                case CardNumber.J:
                    _numberstring = "J";
                    break;
                case CardNumber.K:
                    _numberstring = "K";
                    break;
                case CardNumber.Q:
                    _numberstring = "Q";
                    break;
                case CardNumber.A:
                    _numberstring = "A";
                    break;
                case CardNumber.Number2:
                    _numberstring = "2";
                    break;
                case CardNumber.Number3:
                    _numberstring = "3";
                    break;
                case CardNumber.Number4:
                    _numberstring = "4";
                    break;
                case CardNumber.Number5:
                    _numberstring = "5";
                    break;
                case CardNumber.Number6:
                    _numberstring = "6";
                    break;
                case CardNumber.Number7:
                    _numberstring = "7";
                    break;
                case CardNumber.Number8:
                    _numberstring = "8";
                    break;
                case CardNumber.Number9:
                    _numberstring = "9";
                    break;
            }
        }

        /// <summary>
        /// Get string of type given card type
        /// </summary>
        private void GetTypeString()
        {
            // One letter per suit, used only by Code.
            switch (Type)
            {
                case CardType.Club:
                    _typestring = "C";
                    break;
                case CardType.Diamond:
                    _typestring = "D";
                    break;
                case CardType.Heart:
                    _typestring = "H";
                    break;
                case CardType.Spade:
                    _typestring = "S";
                    break;
            }
        }

        /// <summary>
        /// init sizes and coordinates of selected card
        /// </summary>
        private void InitSelectedCard()
        {
            // Every piece is raised by one twentieth of the card height, e.g. 120 / 20 = 6 pixels,
            // so a selected card visibly lifts out of the row.
            _cardselectedrectangle = ElementPosition;
            _cardselectedrectangle.Y -= ElementPosition.Height / 20;

            _symbolselectedrectangle = _symboldimensions;
            _symbolselectedrectangle.Y -= ElementPosition.Height / 20;

            _topleftselectedrectangle = _topleftnumberlocation;
            _topleftselectedrectangle.Y -= ElementPosition.Height / 20;

            _lowerrightselectedrectangle = _lowerrightnumberlocation;
            _lowerrightselectedrectangle.Y -= ElementPosition.Height / 20;
        }

        #endregion Private Properties

        #region Public Properties

        public bool Selected { get; set; } /*!< Is card selected */
        public bool InHand { get; set; }
        public bool Open { get { return _open; } set { _open = value; } }
        private bool _open;
        public Rectangle ClosedCardPosition { get; set; }

        public Bitmap SymbolImage { get; set; } /*!< Get/Set symbol Image */
        public CardNumber Number { get; set; } /*!< Get/Set CardNumber */
        public CardType Type { get; set; } /*!< Get/Set CardType */

        /// <summary>
        /// Set position, update symbol and number position
        /// </summary>
        public Point Position
        {
            set
            {
                // Runs first because the symbol rectangle and number points derive from
                // ElementPosition, and the number points before InitSelectedCard, which copies
                // them. The property is write-only.
                UpdatePosition(value);
                _symboldimensions = GetSymbolLocation();
                SetNumberLocations();
                InitSelectedCard();
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Dimensions of symbol within card with borders in card
        /// </summary>
        /// <returns></returns>
        private Rectangle GetSymbolLocation()
        {
            // Centred half-size box: a card at (0,0) sized 80x120 gives a symbol at (20,30) sized
            // 40x60.
            return new Rectangle { Height = ElementPosition.Height / 2, Width = ElementPosition.Width / 2, X = ElementPosition.X + (ElementPosition.Width / 4), Y = ElementPosition.Y + (ElementPosition.Height / 4) };
        }

        /// <summary>
        /// Set top left and lower right positions for cardnumber
        /// </summary>
        private void SetNumberLocations()
        {
            // Top-left label sits 10% in from each edge, e.g. (8,12) on an 80x120 card at the
            // origin.
            _topleftnumberlocation = new Point(ElementPosition.X + Maths.ParseInt(ElementPosition.Width * 0.1), ElementPosition.Y + Maths.ParseInt(ElementPosition.Height * 0.1));
            // Lower-right anchor is 10% in from the right and 20% up from the bottom, e.g. (72,96)
            // for the same card.
            _lowerrightnumberlocation = new Point(ElementPosition.X + ElementPosition.Width - Maths.ParseInt(ElementPosition.Width * 0.1), (ElementPosition.Y + ElementPosition.Height) - Maths.ParseInt(ElementPosition.Height * 0.2));
        }

        /// <summary>
        /// Draw cards white background, symbol/type, number on unhidden places
        /// </summary>
        /// <param name="g"></param>
        public void DrawCard(Graphics g, Rectangle position)
        {
            // Lazy initialisation happens here, so Number, Type and SymbolImage must be set before
            // the first draw.
            if (!Initiated)
                Init();
            // In debug mode a closed card draws its face first and then the back over it, because
            // the next test only checks Open.
            if (_cardbackground != null && (Open || GameFrameworkStatics.DebugMode))
                g.DrawImage(_cardbackground, Selected ? _cardselectedrectangle : position, 0, 0, _cardbackground.Width, _cardbackground.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
            if (_cardclosedbackground != null && !Open)
                g.DrawImage(_cardclosedbackground, Selected ? _cardselectedrectangle : position, 0, 0, _cardclosedbackground.Width, _cardclosedbackground.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
            if (Open || GameFrameworkStatics.DebugMode)
            {
                // The underline runs across ElementPosition's width at the bottom edge of the
                // raised card, leaving a band beneath it.
                if (Selected)
                    g.DrawLine(_cardselectedline, ElementPosition.X, (Selected ? _cardselectedrectangle.Y : position.Y) + position.Height, ElementPosition.X + ElementPosition.Width, (Selected ? _cardselectedrectangle.Y : position.Y) + position.Height);
                if (SymbolImage != null)
                    g.DrawImage(SymbolImage, Selected ? _symbolselectedrectangle : _symboldimensions, 0, 0, SymbolImage.Width, SymbolImage.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
                // Labels and symbol use the card's own stored geometry, not the position argument,
                // so drawing at another rectangle moves only the backgrounds.
                g.DrawString(_numberstring, _numberfont, _numberbrush, _topleftnumberlocation.X, Selected ? _topleftselectedrectangle.Y : _topleftnumberlocation.Y, _topleftformat);
                g.DrawString(_numberstring, _numberfont, _numberbrush, _lowerrightnumberlocation.X, Selected ? _lowerrightselectedrectangle.Y : _lowerrightnumberlocation.Y, _lowerrightformat);
            }
        }

        /// <summary>
        /// Draw only color, symbol and number
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(Graphics g)
        {
            // Draws at the card's own rectangle.
            DrawCard(g, ElementPosition);
        }

        /// <summary>
        /// type + number
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Fills the rank string on demand, since ToString can run before Init.
            if (string.IsNullOrEmpty(_numberstring)) GetNumberString();
            // Uses the enum name of the suit, e.g. "Spade A".
            return Type + " " + _numberstring;
        }

        /// <summary>
        /// Object Code without type
        /// </summary>
        /// <returns></returns>
        public string Code()
        {
            // Both strings are filled on demand. For an ace of spades this returns "A" + "S" =
            // "AS".
            if (string.IsNullOrEmpty(_numberstring))
                GetNumberString();
            if (string.IsNullOrEmpty(_typestring))
                GetTypeString();
            return _numberstring + _typestring;
        }
    }
}
