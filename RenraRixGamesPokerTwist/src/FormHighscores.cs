/*
 * Draws a high-score screen with two tables, one for "jacksorbetter" scores and one for
 * "texasholdm" scores, over the highscores.gif background. On every DrawActions pass it calls
 * LoadHighscores for the first type and draws that table, then calls it again for the second type.
 * The shared _highscores list therefore holds only the type being drawn at that moment. Positions
 * are fractions of FormDimensions, so the layout scales with the form. Both the menu item near the
 * bottom and MouseUp lead back to "menu".
 */
using RenraRix.Common;
using RenraRix.GameFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace RenraRix.Games.PokerTwist
{
    internal class FormHighscores : GameForm
    {
        private SolidBrush _scorebrush = new SolidBrush(Color.Black);

        private Font _scorefont = new Font(FontFamily.GenericSerif, 10f, FontStyle.Bold);

        public FormHighscores(Rectangle dimensions, string name)
            : base(dimensions)
        {
            base.Name = name;
            this.InitBackground("highscores.gif");
            // The menu area is sized from the form. For an 800×600 form it starts near (282, 530)
            // and is about 241 by 69 pixels.
            Rectangle menuarea = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.3525), Maths.ParseInt(base.FormDimensions.Height * 0.883), Maths.ParseInt(base.FormDimensions.Width * 0.30125), Maths.ParseInt(base.FormDimensions.Height * 0.1145));
            base.AddMenuItem(new Menuitem("menu", menuarea, MenuItemAction.Show)
            {
                Text = ""
            });
        }

        /// <summary>
        /// Holds only the result of the latest LoadHighscores call, which DrawActions makes before
        /// each table.
        /// </summary>
        private List<RenraRix.GameFramework.Score> _highscores;

        private void LoadHighscores(string type, int count)
        {
            // The custom field names are assigned before Reload on every call. The filter below
            // reads "type", and the second table reads "timespan", "besthand" and "averagewin".
            GameFrameworkStatics.Gamehighscores.CustomFields = new string[] { "timespan", "besthand", "averagewin", "type" };
            GameFrameworkStatics.Gamehighscores.Reload();
            GameFrameworkStatics.Gamehighscores.Scores.Sort();
            // Filters to the requested type, then Take keeps the first count matches in the order
            // Sort left them. Only those are then reordered by _Score, highest first. Example:
            // with count 3 and five matching scores, the first three after Sort are kept and then
            // shown highest score first. Fewer matches give fewer rows, and no matches give an
            // empty list.
            this._highscores = Enumerable.ToList<RenraRix.GameFramework.Score>(Enumerable.OrderByDescending<RenraRix.GameFramework.Score, int>(Enumerable.Take<RenraRix.GameFramework.Score>(Enumerable.Where<RenraRix.GameFramework.Score>(GameFrameworkStatics.Gamehighscores.Scores, (RenraRix.GameFramework.Score s) => s.GetCustomField("type").Equals(type)), count), (RenraRix.GameFramework.Score s) => s._Score));
        }

        /// <summary>
        /// Any click on this form goes straight to the "menu" action, wherever it lands, without
        /// hit-testing the menu item.
        /// </summary>
        public override void MouseUp(Point p)
        {
            this.mi_actionhandler("menu");
        }

        public override void DrawActions(Graphics g)
        {
            this.LoadHighscores("jacksorbetter", 3);
            StringFormat nearformat = new StringFormat()
            {
                Alignment = StringAlignment.Near
            };
            StringFormat centerformat = new StringFormat()
            {
                Alignment = StringAlignment.Center
            };
            StringFormat farformat = new StringFormat()
            {
                Alignment = StringAlignment.Far
            };
            // Table area for the first list. For an 800×600 form it starts at about (50, 72) and
            // is 700 by 360, so rows are 36 pixels apart.
            Rectangle table = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.0625), Maths.ParseInt(base.FormDimensions.Height * 0.12), Maths.ParseInt(base.FormDimensions.Width * 0.875), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            g.DrawString("Name", this._scorefont, this._scorebrush, table.Left, table.Top, nearformat);
            // Dates are centred across the whole form width rather than the table, because the
            // rectangle starts at x 0.
            g.DrawString("Date", this._scorefont, this._scorebrush, new Rectangle(0, table.Top, base.FormDimensions.Width, table.Height), centerformat);
            g.DrawString("Score", this._scorefont, this._scorebrush, table.Left + table.Width, table.Top, farformat);
            int row = 1;
            foreach (RenraRix.GameFramework.Score score in this._highscores)
            {
                // Each row sits one tenth of the table height below the previous one, with row 1
                // directly under the headers. With a 360-pixel table the three scores land at Top
                // + 36, Top + 72 and Top + 108.
                g.DrawString(score._Name, this._scorefont, this._scorebrush, table.Left, table.Top + (row * table.Height / 10), nearformat);
                g.DrawString(score._DateTime.ToString("dd/MM HH:mm"), this._scorefont, this._scorebrush, new Rectangle(0, table.Top + (row * table.Height / 10), base.FormDimensions.Width, table.Height), centerformat);
                g.DrawString(score._Score.ToString(), this._scorefont, this._scorebrush, table.Left + table.Width, table.Top + (row * table.Height / 10), farformat);
                row++;
            }
            // The formats are needed only for the first table; the second table draws at plain
            // points with default formatting.
            nearformat.Dispose();
            centerformat.Dispose();
            farformat.Dispose();
            // Replaces _highscores with up to three "texasholdm" scores for the second table,
            // which sits lower on the form.
            this.LoadHighscores("texasholdm", 3);
            // Each column's X is where its text starts and its Y is the header row. For a
            // 600-pixel form the headers sit at about y 360, and rows are 36 pixels apart.
            Rectangle namecolumn = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.04), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.16), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            Rectangle datecolumn = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.23), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.2), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            Rectangle timecolumn = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.39), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.2), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            Rectangle handcolumn = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.5975), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.2), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            Rectangle scorecolumn = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.8425), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.2), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            g.DrawString("Name", this._scorefont, this._scorebrush, namecolumn);
            g.DrawString("Date", this._scorefont, this._scorebrush, datecolumn);
            g.DrawString("Time", this._scorefont, this._scorebrush, timecolumn);
            g.DrawString("Hand", this._scorefont, this._scorebrush, handcolumn);
            g.DrawString("Score", this._scorefont, this._scorebrush, scorecolumn);
            row = 1;
            foreach (RenraRix.GameFramework.Score score in this._highscores)
            {
                g.DrawString(score._Name, this._scorefont, this._scorebrush, namecolumn.X, namecolumn.Y + (row * namecolumn.Height / 10));
                g.DrawString(score._DateTime.ToString("dd/MM"), this._scorefont, this._scorebrush, datecolumn.X, datecolumn.Y + (row * datecolumn.Height / 10));
                g.DrawString(score.GetCustomField("timespan"), this._scorefont, this._scorebrush, timecolumn.X, timecolumn.Y + (row * timecolumn.Height / 10));
                g.DrawString(score.GetCustomField("besthand"), this._scorefont, this._scorebrush, handcolumn.X, handcolumn.Y + (row * handcolumn.Height / 10));
                // The column headed Score shows the "averagewin" custom field, not _Score.
                g.DrawString(score.GetCustomField("averagewin"), this._scorefont, this._scorebrush, scorecolumn.X, scorecolumn.Y + (row * scorecolumn.Height / 10));
                row++;
            }
            base.Changed = false;
        }
    }
}
