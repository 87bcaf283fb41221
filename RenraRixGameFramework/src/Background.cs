using System;
using System.Reflection;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;

namespace RenraRix.GameFramework
{
    /// <summary>
    /// A background image drawn into GameArea. It can scroll one pixel per Draw with wrap-around,
    /// and an optional cover image is drawn on top.
    /// </summary>
    public class Background
    {
        private Bitmap _bmpBackground;
        private Graphics _grpBackground;

        private bool _moving=false;
        private bool _movingNorth=false;
        private bool _movingWest=false;

        private Rectangle _gameArea;
        private string _filename;
        private ImageAttributes _ia;
        private Assembly _asm;
        private int _level;
        private int _speed;
        private SolidBrush _backgroundcolorbrush = new SolidBrush(Color.Black);
        private Color _backgroundcolor=Color.Black;
        private int _x = 0;
        private int _y = 0;
        /// <summary>
        /// The backgroundcolor of this background object
        /// </summary>
        /// <value>The color of the background.</value>
        public Color BackgroundColor
        {
            get { return _backgroundcolor; }
            // The brush is rebuilt so that Draw's fill color follows the new value.
            set { _backgroundcolor = value; _backgroundcolorbrush = new SolidBrush(value); }
        }
        public Bitmap BMPBackground
        {
            get { return _bmpBackground; }
        }
        /// <summary>
        /// If the game has an cover image.. this is the place to set in as an bitmap
        /// </summary>
        /// <value>The cover image.</value>
        public Bitmap CoverImage { get; set; }

        public bool Moving
        {
            get { return _moving; }
            set { _moving = value; }
        }
        public bool MovingNorth
        {
            get { return _movingNorth; }
            set { _movingNorth = value; }
        }
        public bool MovingWest
        {
            get { return _movingWest; }
            set { _movingWest = value; }
        }
        public MovingDirection Movingdirection { get; set; }
        public MovingAction Movingaction { get; set; }

        public Rectangle GameArea
        {
            get { return _gameArea; }
            set { _gameArea = value; }
        }
        public string FileName
        {
            get { return _filename; }
            // Setting the file name reloads the bitmap at once through Reset.
            set { _filename = value;Reset(); }
        }
        /// <summary>
        /// Stel in of de achtergrond moet bewegen, handig voor racespellen
        /// </summary>
        /// <param name="md">The MD.</param>
        /// <param name="ma">The ma.</param>
        public void SetMoving(MovingDirection md, MovingAction ma)
        {
            // Without a loaded bitmap the call is ignored. None leaves Moving as it was, but Draw
            // then scrolls nowhere because neither direction branch matches.
            if (_bmpBackground == null) return;
            this.Movingaction = ma;
            this.Movingdirection = md;
            if (md != MovingDirection.None) this.Moving = true;
        }
        /// <summary>
        /// Initialize a new instance of <see cref="Background"/> class.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="level">The level.</param>
        /// <param name="speedInt">The speedInt.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="filename">The filename.</param>
        public Background(int width, int height, int level, int speedInt, Rectangle rect, string filename) {
            InitBackground(width, height, level, speedInt, rect, filename, false, false);
        }
        /// <summary>
        /// Initialize a new instance of <see cref="Background"/> class.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="level">The level.</param>
        /// <param name="speedInt">The speedInt.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="moving">if set to <c>true</c> [moving].</param>
        /// <param name="movingNorth">if set to <c>true</c> [moving north].</param>
        public Background(int width, int height, int level, int speedInt, Rectangle rect, string filename, bool moving, bool movingNorth)
        {
            InitBackground(width, height, level, speedInt, rect, filename, moving, movingNorth);
        }
        private void InitBackground(int width, int height, int level, int speedInt, Rectangle rect, string filename, bool moving, bool movingNorth)
        {
            _filename = filename;
            try
            {
                string s= "Images." + GameFrameworkStatics.Systemsettings.GameDeviceResoltuion + ".Backgrounds." + _filename;
                System.IO.Stream st = GameFrameworkStatics.GetStream(s);
                if (st == null) st = GameFrameworkStatics.GetStream(s);

                _bmpBackground = new Bitmap(st);
            }
            catch (System.IO.FileNotFoundException fnfx)
            {
                throw new Exception("File not found, the file sould be in de App_data.Images.Backgrounds folder as embedded resource",fnfx);
            }
            catch (Exception e)
            {
                throw new Exception("There was an problem loading the background image", e);
            }
            _grpBackground = Graphics.FromImage(_bmpBackground);
            _ia = GameFrameworkStatics.GameImageAttributes;
            _gameArea = rect;
            _moving = moving;
            _movingNorth = movingNorth;
            _y = 0;
        }
        public void Reset()
        {
            Bitmap old = _bmpBackground;
            // The file is loaded as the constructor loads it: for resolution WVGA and file sky.gif
            // the resource is Images.WVGA.Backgrounds.sky.gif. The old bitmap is disposed once the
            // new one is loaded, so a load that fails keeps it.
            string rname = "Images." + GameFrameworkStatics.Systemsettings.GameDeviceResoltuion + ".Backgrounds." + _filename;
            _bmpBackground = new Bitmap(GameFrameworkStatics.GetStream(rname));
            if (old != null) old.Dispose();
        }
        public Background(){ //For XML Deserialization!!
        }
        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
                // Changing the level reloads the bitmap for the current file name.
                Reset();
            }
        }
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }
        public int Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
            }
        }
        public void Draw(Graphics g)
        {
            // Speed is not used here; each Draw scrolls by exactly one pixel.
            if (_moving)
            {
                if (Movingdirection == MovingDirection.Vertical) {
                    if (_movingNorth)
                    {
                        // _y runs from 0 down to -Height and then wraps to 0. With Height 320, it
                        // resets when it reaches -321.
                        _y--;
                        if (_y < -_bmpBackground.Height) _y = 0;
                    }
                    else
                    {
                        _y++;
                        // Moving south, the offset climbs back to 0 and then jumps to -Height.
                        if (_y > 0) _y = -_bmpBackground.Height;
                    }
                }
                if (Movingdirection == MovingDirection.Horizontal){
                    if (_movingWest)
                    {
                        // Horizontal works the same way on _x: west counts up toward 0 and wraps
                        // to -Width, east counts down to -Width and wraps to 0.
                        _x++;
                        if (_x > 0) _x = -_bmpBackground.Width;
                    }
                    else
                    {
                        _x--;
                        if (_x < -_bmpBackground.Width) _x = 0;
                    }
                }
            }
            // _x and _y are the source offset into the bitmap. The game-wide image attributes are
            // used here, not _ia.
            if (_bmpBackground == null) g.FillRectangle(_backgroundcolorbrush, GameArea);
            else g.DrawImage(_bmpBackground, GameArea, _x, _y,_bmpBackground.Width,_bmpBackground.Height,GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);

            // The cover is drawn after the background so it stays on top, stretched over the whole
            // GameArea.
            if(CoverImage!=null) g.DrawImage(CoverImage, GameArea,0,0,CoverImage.Width,CoverImage.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
        }
        /// <summary>
        /// Releases both the drawing surface and the bitmap; a Draw after this uses the disposed
        /// bitmap.
        /// </summary>
        public void Dispose(){
            if (_grpBackground != null) _grpBackground.Dispose();
            if (_bmpBackground != null) _bmpBackground.Dispose();
        }
    }
}
