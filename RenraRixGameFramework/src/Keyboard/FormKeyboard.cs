/*
 * An on-screen letter keyboard scaled to a form rectangle: it lays out keys from Keyboard.xml,
 * draws them and builds up a typed string from clicks. The constructor loads the XML and fills the
 * name-to-key table, then ReadLayout turns the config's fractions into pixel rectangles for every
 * key and for the typed-text strip. Draw paints the optional background, the optional layout
 * panel, the key outlines and labels, and the typed string. CheckHit finds the first key under a
 * point, edits the typed text and then raises the event with that key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Drawing;
using System.Linq;

namespace RenraRix.GameFramework.Keyboard
{
    public class FormKeyboard
    {
        /// <summary>
        /// Letter values double as typed characters, because CheckHit appends the enum value's name
        /// to the text.
        /// </summary>
        public enum FormKeyboardKeys {A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Enter, Backspace };

        public delegate void KeyActionHandler(FormKeyboardKeys key);
        /// <summary>
        /// Raised at most once per CheckHit, after the typed text has already been changed for that
        /// key.
        /// </summary>
        public virtual event KeyActionHandler keyactionhandler;

        private XmlDocument _xdoc;
        private StringFormat _keyformat = new StringFormat() { Alignment = StringAlignment.Center };
        private List<FormKeyboardKey> _keys;
        private Rectangle _formdimensions;
        private Font _keyfont;
        private SolidBrush _keybrush;
        private Pen _keypen;
        private SolidBrush _backgroundbrush;
        private Pen _backgroundpen;
        private Rectangle _layout, _typedlayout;
        private bool _drawlayoutoutline;
        private Bitmap _background;
        /// <summary>
        /// Keys are upper-case names; a key name in the XML that is not here makes ReadLayout throw
        /// when looking it up.
        /// </summary>
        private Dictionary<string, FormKeyboardKeys> _keytable;
        /// <summary>
        /// Starts null; string concatenation treats null as empty, so the first letter typed yields
        /// a one-character string.
        /// </summary>
        private string _typed;

        /// <summary>
        /// Only the width and height of this rectangle are used; every size and position is a
        /// fraction of them.
        /// </summary>
        public FormKeyboard(Rectangle formdimenions)
        {
            _formdimensions = formdimenions;

            _xdoc = new XmlDocument();

            System.IO.Stream s = GameFrameworkStatics.GetContentStream("Keyboard.xml");
            // The document is loaded from the content path; the stream opened above is not used
            // for loading, and is closed.
            if (s != null) s.Dispose();
            _xdoc.Load(GameFrameworkStatics.GetContentPath() + "Keyboard.xml");

            _keyfont = new Font(FontFamily.GenericMonospace, 12f, FontStyle.Bold);
            _keybrush = new SolidBrush(Color.Black);
            _keypen = new Pen(Color.Black, 2f);
            _backgroundbrush = new SolidBrush(Color.LightGray);
            _backgroundpen = new Pen(Color.Gray, 2f);

            _keytable = new Dictionary<string, FormKeyboardKeys>();
            _keytable["A"] = FormKeyboardKeys.A;
            _keytable["B"] = FormKeyboardKeys.B;
            _keytable["C"] = FormKeyboardKeys.C;
            _keytable["D"] = FormKeyboardKeys.D;
            _keytable["E"] = FormKeyboardKeys.E;
            _keytable["F"] = FormKeyboardKeys.F;
            _keytable["G"] = FormKeyboardKeys.G;
            _keytable["H"] = FormKeyboardKeys.H;
            _keytable["I"] = FormKeyboardKeys.I;
            _keytable["J"] = FormKeyboardKeys.J;
            _keytable["K"] = FormKeyboardKeys.K;
            _keytable["L"] = FormKeyboardKeys.L;
            _keytable["M"] = FormKeyboardKeys.M;
            _keytable["N"] = FormKeyboardKeys.N;
            _keytable["O"] = FormKeyboardKeys.O;
            _keytable["P"] = FormKeyboardKeys.P;
            _keytable["Q"] = FormKeyboardKeys.Q;
            _keytable["R"] = FormKeyboardKeys.R;
            _keytable["S"] = FormKeyboardKeys.S;
            _keytable["T"] = FormKeyboardKeys.T;
            _keytable["U"] = FormKeyboardKeys.U;
            _keytable["V"] = FormKeyboardKeys.V;
            _keytable["W"] = FormKeyboardKeys.W;
            _keytable["X"] = FormKeyboardKeys.X;
            _keytable["Y"] = FormKeyboardKeys.Y;
            _keytable["Z"] = FormKeyboardKeys.Z;
            _keytable["ENTER"] = FormKeyboardKeys.Enter;
            _keytable["BACKSPACE"] = FormKeyboardKeys.Backspace;
            
            // Must stay after the table is filled, since each key read from the XML is looked up
            // in it.
            ReadLayout();
        }

        private void ReadLayout()
        {
            XmlElement xe = _xdoc["KeyboardConfig"];
            // Sizes in the config are fractions of the form, written with a dot whatever the
            // machine locale: widths and the margin scale with form width, heights with form
            // height. Example: width 800 and KeyWidth 0.08 give 64-pixel keys.
            int w = Common.Maths.ParseInt(_formdimensions.Width * double.Parse(xe["KeyWidth"].InnerText, CultureInfo.InvariantCulture));
            int h = Common.Maths.ParseInt(_formdimensions.Height * double.Parse(xe["KeyHeight"].InnerText, CultureInfo.InvariantCulture));
            int m = Common.Maths.ParseInt(_formdimensions.Width * double.Parse(xe["Marge"].InnerText, CultureInfo.InvariantCulture));

            // Background is optional; without it nothing is drawn behind the keys unless the
            // outline flag is set.
            if (xe["Background"] != null)
            {
                string bgr = xe["Background"].InnerText;
                _background = GameFrameworkStatics.GetContentBitmap(bgr);
            }

            XmlElement layoutelem = xe["Layout"];

            _layout = new Rectangle();
            _layout.X = Common.Maths.ParseInt(_formdimensions.Width * double.Parse(layoutelem["X"].InnerText, CultureInfo.InvariantCulture));
            _layout.Y = Common.Maths.ParseInt(_formdimensions.Height * double.Parse(layoutelem["Y"].InnerText, CultureInfo.InvariantCulture));
            _layout.Width = Common.Maths.ParseInt(_formdimensions.Width * double.Parse(layoutelem["Width"].InnerText, CultureInfo.InvariantCulture));
            _layout.Height = Common.Maths.ParseInt(_formdimensions.Height * double.Parse(layoutelem["Height"].InnerText, CultureInfo.InvariantCulture));
            // Exact, case-sensitive match: any other text, including "true", leaves the panel off.
            _drawlayoutoutline = layoutelem["DrawOutline"].InnerText.Equals("True");

            // The typed-text strip spans the whole form width, is one key tall and sits one margin
            // below the layout's top.
            _typedlayout = new Rectangle(0, _layout.Y + m, _formdimensions.Width, h);

            // read the keys
            _keys = new List<FormKeyboardKey>();
            // The first row starts exactly where the typed strip ends: layout top plus one margin
            // plus one key height.
            int y = _layout.Y + h + m;
            int x;
            foreach (XmlElement r in xe["KeyboardRows"].GetElementsByTagName("Row"))
            {
                // wt is the row width in key units: each key counts one, and a width="n" key adds
                // n-1 more. Example: nine keys, one of width 3, give 11 units.
                int wt = r["Keys"].ChildNodes.Count;
                foreach (XmlElement k in r["Keys"].ChildNodes)
                    if (k.Attributes["width"] != null)
                        wt += int.Parse(k.Attributes["width"].Value) - 1;

                // The left edge centres the layout width in the form, not using the layout's X,
                // then centres the row's wt*(w+m) pixels in it. Example: form 800, layout 600, wt
                // 10, w 50, m 10 give 100 + 0 = 100.
                x = (_formdimensions.Width - _layout.Width) / 2 + (_layout.Width - wt * (w + m)) / 2;
                foreach (XmlElement k in r["Keys"].ChildNodes)
                {
                    // The label is the element text upper-cased; a name attribute changes only the
                    // table lookup, so a key can show one text and act as another key.
                    string kt = k.InnerText.ToUpper();
                    string kn = kt;
                    if (k.Attributes["name"] != null)
                        kn = k.Attributes["name"].Value;

                    int mw = 1;
                    if (k.Attributes["width"] != null)
                        mw = int.Parse(k.Attributes["width"].Value);

                    FormKeyboardKey fkk = new FormKeyboardKey() { Name = kn, Text = kt};
                    // A wide key spans its full units including the inner margins, and like a
                    // single key leaves out the trailing margin, so it ends where the next key
                    // begins minus that margin.
                    fkk.Position = new Rectangle(x, y, mw > 1 ? (w + m) * mw - m : w, h);
                    // Upper-cased so names like "enter" still match the table.
                    fkk.Key = _keytable[fkk.Name.ToUpper()];
                    _keys.Add(fkk);
                    
                    // Advancing by whole units including margins puts the next key one margin past
                    // this key's right edge.
                    x += (w + m) * mw;
                }
                // Rows step down by one key height plus one margin.
                y += h + m;
            }
        }

        public void Draw(Graphics g)
        {
            if (_background != null)
            {
                // The whole bitmap is stretched into the layout rectangle with the framework's
                // shared image attributes.
                g.DrawImage(_background,
                    _layout,
                    0, 0, _background.Width, _background.Height,
                    GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
            }

            // Drawn after the bitmap, so with both enabled this panel covers the background image.
            if(_drawlayoutoutline)
            {
                g.FillRectangle(_backgroundbrush, _layout);
                g.DrawRectangle(_backgroundpen, _layout);
            }

            foreach (FormKeyboardKey k in _keys)
            {
                // Keys are only outlined, never filled, so whatever is behind them shows through.
                g.DrawRectangle(_keypen, k.Position);
                g.DrawString(k.Text, _keyfont, _keybrush, k.Position, _keyformat);
            }
            
            // Centred horizontally in the strip, like the key labels.
            g.DrawString(_typed, _keyfont, _keybrush, _typedlayout, _keyformat);
        }

        public void CheckHit(Point p)
        {
            // The point is tested as a 1x1 rectangle, so a key's left and top edges count as hits
            // and its right and bottom edges do not.
            foreach (FormKeyboardKey k in _keys.Where((k) =>
            {
                Rectangle r = k.Position;
                Rectangle rt = new Rectangle() { Location = p, Size = new Size(1, 1) };
                return r.IntersectsWith(rt);
            }))
            {
                switch(k.Key)
                {
                    case FormKeyboardKeys.Backspace:
                        // Backspace on null or empty text changes nothing, but the event still
                        // fires.
                        if (!string.IsNullOrEmpty(_typed))
                            _typed = _typed.Remove(_typed.Length - 1, 1);
                        break;
                    case FormKeyboardKeys.Enter:
                        // Enter types nothing; the handler still hears it.
                        break;
                    default:
                        // Appending the enum value appends its name, so FormKeyboardKeys.Q adds
                        // "Q".
                        _typed += k.Key;
                        break;
                }
                if (keyactionhandler != null)
                    keyactionhandler(k.Key);
                // Only the first matching key is handled; a point that misses every key changes
                // nothing and raises no event.
                return;
            }
        }
    }
}
