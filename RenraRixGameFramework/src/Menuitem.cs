using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Reflection;
using System.Drawing;
namespace RenraRix.GameFramework
{
    /// <summary>
    /// A menu entry drawn as text or as an embedded bitmap. The active entry bounces sideways and
    /// can carry inner items, of which only the active one is drawn, just above the entry.
    /// </summary>
    public class Menuitem
    {
        public delegate void ActionHandler(string name);
        /// <summary>
        /// Wordt aangeroepen met de naam van het item wanneer een punt het item raakt.
        /// </summary>
        public virtual event ActionHandler actionhandler;

        private System.Collections.Generic.List<Menuitem> _innerItems;
        private System.Drawing.Pen _pen;
        private System.Reflection.Assembly _asm;
        private System.Drawing.Bitmap _bitmap=null;
        private System.Drawing.Bitmap _bitmaphover=null;
        private System.Drawing.Imaging.ImageAttributes _ia;
        private int _activeinneritem=0;
        public MenuItemAction Itemaction;
        private bool _bounceup;


        /// <summary>
        /// Its a inneritem
        /// Inner items don't bounce
        /// </summary>
        public bool IsChild;
        /// <summary>
        /// Naam van de item
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Positie van het item
        /// </summary>
        /// <value>The position.</value>
        public Rectangle Position { get; set; }
        /// <summary>
        /// Tekst van de menuknop
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }
        /// <summary>
        /// Font van de menuknop
        /// </summary>
        /// <value>The font.</value>
        public Font Font { get; set; }
        /// <summary>
        /// Brush van de menuknop
        /// </summary>
        /// <value>The brush.</value>
        public SolidBrush Brush { get; set; }
        /// <summary>
        /// grootte van het font
        /// </summary>
        /// <value>The size of the font.</value>
        public float Fontsize { get; set; }
        /// <summary>
        /// Actieve menuknop, dit betekent dat de focus op deze knop is komen te liggen
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        public bool Active { get; set; }
        /// <summary>
        /// Kleur van de menuknop wanneer de focus op de knop ligt
        /// </summary>
        /// <value>The color of the active.</value>
        public System.Drawing.Color ActiveColor { get; set; }
        /// <summary>
        /// kleur van de menuknop wanneer de focus niet op de knop ligt
        /// </summary>
        /// <value>The color of the passive.</value>
        public System.Drawing.Color PassiveColor { get; set; }
        /// <summary>
        /// het formaat van de tekst
        /// </summary>
        /// <value>The format.</value>
        public System.Drawing.StringFormat Format { get; set; }
        /// <summary>
        /// De bounceamount is de hoeveelheid zigzags, als de bounceacount Acount is dan bounced het item eerst naar rechts en naar links
        /// De waarde 1 betekent dat de button (de tekst) beweegt 1 pixel naar rechts, daarna weer naar links totdat de amount (positief of negatief getal)
        /// is bereikt en dan gaat hij bijna priam. dit wordt herhaald.
        /// </summary>
        public double Bounceamount = 1;
        /// <summary>
        /// Bounce direction flips once the absolute value of Bounceamount exceeds Bouncemax / 2;
        /// with 6 that happens when it reaches 4. Setting Bounceamount to 0 turns the bounce off.
        /// </summary>
        public double Bouncemax = 6;

        /// <summary>
        /// Initialize a new instance of <see cref="Menuitem"/>class.
        /// </summary>
        public Menuitem() { Init(); }


        /// <summary>
        /// Stel de bitmap met de naam in
        /// </summary>
        /// <param name="name"></param>
        public void SetBitmap(string name) { SetBitmap(name, Alignment.Center); }
        /// <summary>
        /// Stel de bitmap met de naam in
        /// </summary>
        /// <param name="name"></param>
        /// <param name="a">The alignment.</param>
        public void SetBitmap(string name, Alignment a)
        {
            _asm = System.Reflection.Assembly.GetExecutingAssembly();
            try
            {
                // If the hover image is missing, the normal one is used, so Draw always has a
                // bitmap for the active state.
                _bitmap = GameFrameworkStatics.GetEmbeddedBitmap(".Menuitems." + name + ".gif");
                try
                {
                    _bitmaphover = GameFrameworkStatics.GetEmbeddedBitmap(".Menuitems." + name + "_hover.gif");
                }
                catch (Exception ex) { _bitmaphover = _bitmap; }
            }
            catch (System.IO.FileNotFoundException fnfx)
            {
                throw new Exception("File not found, the file sould be in de App_data.Images.Menuitems folder as embedded resource", fnfx);
            }
            catch (Exception e)
            {
                throw new Exception("There was an problem loading the Menuitems image", e);
            }
            _ia = new System.Drawing.Imaging.ImageAttributes();
            // Equal low and high keys make exactly this one color transparent when the bitmap is
            // drawn with _ia.
            _ia.SetColorKey(System.Drawing.Color.FromArgb(0, 51, 153), System.Drawing.Color.FromArgb(0, 51, 153));

            // The shift uses the current Position size, not the bitmap size, and is applied again
            // on each call. Example: Position (100, 50, 40, 20) with Center becomes (80, 40, 40,
            // 20), Left gives (60, 30, 40, 20), and Right keeps it as is.
            Point p = new Point(Position.X, Position.Y);
            if (a == Alignment.Left) p = new Point(Position.X - Position.Width, Position.Y - Position.Height); 
            else if (a == Alignment.Center) p = new Point(Position.X - Position.Width/2, Position.Y - Position.Height/2);
            
            Position = new Rectangle(p.X, p.Y, Position.Size.Width, Position.Size.Height);
        }

        private void Init()
        {
            Fontsize = 20;
            Font = new Font(System.Drawing.FontFamily.GenericSansSerif, Fontsize, FontStyle.Bold);
            Format = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoClip);
            // By default the text sits in the bottom-right corner of Position and is not clipped
            // to it.
            Format.Alignment = StringAlignment.Far;
            Format.LineAlignment = StringAlignment.Far;

            Brush = new SolidBrush(System.Drawing.Color.Yellow);
            _pen = new System.Drawing.Pen(Color.Yellow);
            ActiveColor = System.Drawing.Color.FromArgb(99, 139, 178);
            PassiveColor = System.Drawing.Color.FromArgb(162, 191, 218);
        }
        /// <summary>
        /// Stel de tekstwaarding in, bij linkw wordt de tekst verticaal aan de linker kant weergegeven
        /// </summary>
        /// <param name="a">The alignment.</param>
        public void SetTextAlignment(Alignment a)
        {
            switch (a)
            {
                case Alignment.Center:
                    Format.Alignment = StringAlignment.Center;
                    Format.LineAlignment = StringAlignment.Center;
                    break;
                // Left puts the text in the top-left corner of Position.
                case Alignment.Left:
                    Format.Alignment = StringAlignment.Near;
                    Format.LineAlignment = StringAlignment.Near;
                    break;
                case Alignment.Right:
                    Format.Alignment = StringAlignment.Far;
                    Format.LineAlignment = StringAlignment.Far;
                    break;
            }
        }
        /// <summary>
        /// Initialize a new instance of <see cref="Menuitem"/>class.
        /// </summary>
        /// <param name="n">The N.</param>
        /// <param name="dimensions">The position.</param>
        /// <param name="ma">The item action.</param>
        public Menuitem(string n, Rectangle dimensions, MenuItemAction ma)
        {
            Init();
            this.Name = n;
            this.Position = dimensions;
            // Text starts out equal to the name. Checkhit reports Name, so changing Text does not
            // change what the handler receives.
            this.Text = n;
            this.Itemaction = ma;
        }

        /// <summary>
        /// Add a list of menuitems (horizontal)
        /// </summary>
        /// <param name="inneritems"></param>
        public void AddInnerItems(List<Menuitem> inneritems)
        {
            // The list is kept as given, not copied, and no item is marked Active here. An active
            // index past the new list's end goes back to the first item.
            _innerItems = inneritems;
            if (_innerItems != null && _activeinneritem >= _innerItems.Count) _activeinneritem = 0;
        }
        /// <summary>
        /// Add a list of menuitems (horizontal)
        /// </summary>
        /// <param name="menuitems"></param>
        public void AddInnerItems(string[] menuitems)
        {
            _innerItems = new List<Menuitem>();
            foreach (string m in menuitems)
            {
                Menuitem m1 = new Menuitem();
                m1.Name = m;
                // Each name needs an embedded bitmap. If one is missing, SetBitmap throws and the
                // list stays partly filled.
                m1.SetBitmap(m);
                m1.Position = new Rectangle(Position.X, Position.Y - Position.Width, Position.Width, Position.Height);
                m1.IsChild = true;
                _innerItems.Add(m1);
            }
            // An active index past the new list's end goes back to the first item. An empty
            // array has no item at this index, so the next line throws.
            if (_activeinneritem >= _innerItems.Count) _activeinneritem = 0;
            _innerItems[_activeinneritem].Active = true;
        }
        public bool HasInnerItems()
        {
            return (_innerItems != null && _innerItems.Count > 0);
        }
        /// <summary>
        /// Set AT RUNTIME a inner item Active
        /// </summary>
        /// <param name="name"></param>
        public void SetActiveInnerItem(string name)
        {
            if (_innerItems == null || _innerItems.Count == 0) return;
            foreach (Menuitem m1 in _innerItems)
            {
                // Names compare case-insensitively, and an unknown name leaves the index
                // unchanged. Only the index moves; the Active flags of the items are not touched.
                for (var i = 0; i < _innerItems.Count; i++) if (_innerItems[i].Name.ToLower() == name.ToLower()) { _activeinneritem = i; return; }
            }
        }
        public Menuitem GetActiveInnerItem()
        {
            if (_innerItems == null || _innerItems.Count == 0) return null;
            return _innerItems[_activeinneritem];
        }
        /// <summary>
        /// This methode handles the action of a inner item
        /// </summary>
        public void ItemAction(bool MoveRight)
        {
            // Only SelectMultiple items cycle their inner items; for any other action this does
            // nothing.
            if (Itemaction != MenuItemAction.SelectMultiple) return;
            if (_innerItems == null || _innerItems.Count == 0) return;

            _innerItems[_activeinneritem].Active = false;

            // MoveRight true steps to the previous index and false to the next. Both wrap: with
            // three items, index 0 goes back to 2 and index 2 forward to 0.
            _activeinneritem = (MoveRight) ? _activeinneritem-1 : _activeinneritem+1;
            if (_activeinneritem >= _innerItems.Count) _activeinneritem = 0;
            if (_activeinneritem < 0) _activeinneritem = _innerItems.Count-1;
            _innerItems[_activeinneritem].Active = true;

        }
        /// <summary>
        /// Check if the menuitems is hit by a point
        /// </summary>
        /// <param name="p">The p.</param>
        /// <returns></returns>
        public bool Checkhit(Point p)
        {
            bool hit = false;
            // Bounds are exclusive: with Position (10, 10, 20, 20), only X and Y from 11 to 29
            // count as a hit.
            bool binX = p.X > Position.X && p.X < Position.X + Position.Width;
            bool binY = p.Y > Position.Y && p.Y < Position.Y + Position.Height;
            if (binX && binY)
            {
                hit = true;
                // The handler runs before the result is returned, once for each point that hits.
                if (actionhandler != null) actionhandler(this.Name);
            }
            return hit;
        }
        public void Draw(System.Drawing.Graphics g)
        {

            Rectangle bounce=this.Position;
            //Bounce effecten (mits die aan staan bij dit item uit te voeren)
            if (Active && !IsChild && Bounceamount != 0)
            {
                // The drawn shift is only this one-pixel step; Bounceamount just tracks where the
                // item is in the cycle.
                int bounceamount = (_bounceup) ? -1 : 1;
                Bounceamount+=bounceamount;
                // The count steps over 0, which would switch the bounce off.
                if (Bounceamount == 0) Bounceamount += bounceamount;
                if (Math.Abs(Bounceamount) > Bouncemax / 2) _bounceup = !_bounceup;

                bounce.X += bounceamount;
            }

            if (_bitmap != null)
            {
                // The source rectangle takes the size of _bitmap for both images, so the hover
                // image is read at that size.
                g.DrawImage(
                    (Active)?_bitmaphover:_bitmap,
                    bounce,0,0,_bitmap.Width,_bitmap.Height,
                    System.Drawing.GraphicsUnit.Pixel, 
                    _ia);
            }
            else
            {
                // Brush is shared by every draw, so its color is set again each time from the
                // active state.
                Brush.Color = (Active) ? ActiveColor : PassiveColor;
                g.DrawString(this.Text, this.Font, Brush, bounce, Format);
            }
            if (GameFrameworkStatics.DebugMode) g.DrawRectangle(_pen, bounce);

            //Here the inner items are drawed
            if (_innerItems == null || _innerItems.Count == 0) return;
            // The active inner item is placed each frame with its bottom edge on this item's top
            // edge, which overwrites any Position set on it elsewhere.
            _innerItems[_activeinneritem].Position = 
                new Rectangle(Position.X,Position.Y-_innerItems[_activeinneritem].Position.Size.Height,
                _innerItems[_activeinneritem].Position.Size.Width,_innerItems[_activeinneritem].Position.Size.Height);
            _innerItems[_activeinneritem].Draw(g);
        }
        public override string ToString()
        {
            return Name + " (active:"+ Active +")";
        }
    }


}
