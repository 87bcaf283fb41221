/*
 * Draws a background bitmap stretched over a fixed rectangle, then a bold white text message
 * centred horizontally on top of it. Drawing is skipped when the embedded bitmap is null.
 * SetTextMargin can shrink the area that the text uses.
 */
using System.Drawing;
using RenraRix.GameFramework;

namespace RenraRix.Games.PokerTwist
{
    internal class ScoreMessage
    {
        private Bitmap Background;
        private Rectangle Position;
        private Font _scorefont;
        private SolidBrush _scorebrush;
        private Point _scorepoint;
        private StringFormat _scoreformat;
        /// <summary>
        /// Stays empty until SetTextMargin is called, and while it is empty, Draw places the text
        /// in the whole Position instead.
        /// </summary>
        private Rectangle _textposition = new Rectangle();


        public bool Active { get; set; } = false;

        public string Message { get; set; } = "";

        public ScoreMessage(Rectangle position, string filename)
        {
            Background = GameFrameworkStatics.GetEmbeddedBitmap(filename);
            Position = position;
            Init();
        }

        private void Init()
        {
            _scorefont = new Font("BROADWAY", 12, FontStyle.Bold);
            _scorebrush = new SolidBrush(Color.White);
            _scoreformat = new StringFormat() { Alignment = StringAlignment.Center };
        }


        public void SetTextMargin(int marge)
        {
            // The margin is applied on all four sides, so a margin of 10 on (0,0,200,50) gives
            // (10,10,180,30).
            _textposition = new Rectangle(Position.X + marge, Position.Y + marge, Position.Width - marge * 2, Position.Height - marge * 2);
        }

        public void Draw(Graphics g)
        {
            if (Background == null)
                return;
            g.DrawImage(Background, Position, 0, 0, Background.Width, Background.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
            // Only horizontal alignment is set, so the text sits at the top of its rectangle.
            g.DrawString(Message, _scorefont, _scorebrush, _textposition.IsEmpty ? Position : _textposition, _scoreformat);
        }
    }
}
