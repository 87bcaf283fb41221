/*
 * Shows an in-game message screen by painting a background bitmap, a list of menu items and a text
 * onto a Graphics surface. The background is loaded from an embedded resource whenever a file name
 * is given, either through the second constructor or through the write-only
 * BackgroundImageFilename property. Draw paints in a fixed order (background, then menu items,
 * then text), so later layers cover earlier ones. MouseUp hands a click point to the menu items in
 * list order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RenraRix.GameFramework.Message
{
    public class GameMessage
    {
        private string _filename;
        private Bitmap _background;

        private SolidBrush _textbrush;
        private Rectangle _formdimensions;

        public List<Menuitem> MenuItems { get; set; }

        public string BackgroundImageFilename
        {
            set
            {
                _filename = value;
                InitBackground();
            }
        }

        public string Title { get; set; }
        public Rectangle TitlePosition { get; set; }
        public bool Active { get; set; }
        public Font TextFont { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Write-only: the new brush replaces the one from Init or from an earlier set, and the old
        /// brush is disposed.
        /// </summary>
        public Color TextColor
        {
            set
            {
                if (_textbrush != null) _textbrush.Dispose();
                _textbrush = new SolidBrush(value);
            }
        }
        public Rectangle TextPosition { get; set; }
        public StringFormat TextFormat { get; set; }

        /// <summary>
        /// Each Draw call sets this to true, and nothing in this class resets it.
        /// </summary>
        public bool Drawn { get; set; }

        public GameMessage(Rectangle formdimensions)
        {
            _formdimensions = formdimensions;
            Init();
        }

        public GameMessage(string backgroundimage, Rectangle formdimensions)
        {
            _formdimensions = formdimensions;
            Init();
            _filename = backgroundimage;
            InitBackground();
        }

        private void InitBackground()
        {
            // The file name is looked up under the ".Messages." resource path. A bitmap loaded
            // before is released once the new one is in.
            Bitmap old = _background;
            _background = GameFrameworkStatics.GetEmbeddedBitmap(".Messages." + _filename);
            if (old != null) old.Dispose();
        }

        private void Init()
        {
            MenuItems = new List<Menuitem>();
            TextFont = new Font(FontFamily.GenericSerif, 10f, FontStyle.Bold);
            _textbrush = new SolidBrush(Color.Black);
            TextFormat = new StringFormat() { Alignment = StringAlignment.Center };
            Text = "Message text";
        }

        public void Draw(Graphics g)
        {
            if(_background != null)
            {
                Rectangle target = new Rectangle();

                target.X = 0;
                target.Y = 0;
                // The target is the whole form size at the origin and the source is the whole
                // bitmap, so the image is stretched to fill the form.
                target.Size = _formdimensions.Size;
                g.DrawImage(_background,
                    target,
                    0,
                    0,
                    _background.Width,
                    _background.Height,
                    GraphicsUnit.Pixel,
                    GameFrameworkStatics.GameImageAttributes
                );
            }

            foreach(Menuitem item in MenuItems)
            {
                item.Draw(g);
            }

            // Only the size of TextPosition is used: X is fixed at 0 and Y is 40 percent of its
            // height, so a height of 200 gives 80.0 before ParseInt.
            Rectangle textrect = new Rectangle();
            textrect.Size = TextPosition.Size;
            textrect.X = 0;
            textrect.Y = RenraRix.Common.Maths.ParseInt(TextPosition.Height * 0.4);
            g.DrawString(Text, TextFont, _textbrush, textrect, TextFormat);
            this.Drawn = true;
        }

        public void MouseUp(Point p)
        {
            foreach(Menuitem item in MenuItems)
            {
                // Only the first item whose Checkhit returns true gets the click, and later items
                // are not checked.
                if(item.Checkhit(p)){
                    break;
                }
            }
        }
    }
}
