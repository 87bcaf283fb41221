using RenraRix.Common;
using RenraRix.GameFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// Highscore screen with two tables: "jacksorbetter" entries above and "texasholdm" entries
    /// below, with the extra custom fields.
    /// </summary>
    internal class FormHighscores : GameForm
    {
        private SolidBrush _scorebrush = new SolidBrush(Color.Black);

        private Font _scorefont = new Font(FontFamily.GenericSerif, 10f, FontStyle.Bold);

        public FormHighscores(Rectangle dimensions, string name)
            : base(dimensions)
        {
            base.Name = name;
            this.InitBackground("highscores.gif");
            // Return area: 35.25% from the left, 88.3% down, 30.125% wide and 11.45% tall. Its
            // text is empty, so only the background shows there.
            Rectangle rectangle = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.3525), Maths.ParseInt(base.FormDimensions.Height * 0.883), Maths.ParseInt(base.FormDimensions.Width * 0.30125), Maths.ParseInt(base.FormDimensions.Height * 0.1145));
            base.AddMenuItem(new Menuitem("menu", rectangle, MenuItemAction.Show)
            {
                Text = ""
            });
        }

        private List<RenraRix.GameFramework.Score> _highscores;

        private void LoadHighscores(string type, int count)
        {
            // These field names must match the names later read with GetCustomField.
            GameFrameworkStatics.Gamehighscores.CustomFields = new string[] { "timespan", "besthand", "averagewin", "type" };
            GameFrameworkStatics.Gamehighscores.Reload();
            GameFrameworkStatics.Gamehighscores.Scores.Sort();
            // Entries are filtered by type, the first count are taken in the order left by Sort,
            // and only then ordered by score descending. Which entries appear therefore depends on
            // Sort, not on the final ordering.
            this._highscores = Enumerable.ToList<RenraRix.GameFramework.Score>(Enumerable.OrderByDescending<RenraRix.GameFramework.Score, int>(Enumerable.Take<RenraRix.GameFramework.Score>(Enumerable.Where<RenraRix.GameFramework.Score>(GameFrameworkStatics.Gamehighscores.Scores, (RenraRix.GameFramework.Score s) => s.GetCustomField("type").Equals(type)), count), (RenraRix.GameFramework.Score s) => s._Score));
        }

        /// <summary>
        /// A tap anywhere returns to the menu, not just inside the menu item's rectangle.
        /// </summary>
        public override void MouseUp(Point p)
        {
            this.mi_actionhandler("menu");
        }

        /// <summary>
        /// Highscores are reloaded on every DrawActions call. The second load overwrites
        /// _highscores, so the first table must be drawn before it.
        /// </summary>
        public override void DrawActions(Graphics g)
        {
            this.LoadHighscores("jacksorbetter", 3);
            StringFormat stringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near
            };
            StringFormat stringFormat1 = new StringFormat()
            {
                Alignment = StringAlignment.Center
            };
            StringFormat stringFormat2 = new StringFormat()
            {
                Alignment = StringAlignment.Far
            };
            // Upper table: 6.25% left, 12% down, 87.5% wide, 60% tall. Row n is drawn at top +
            // n*height/10 in integer math; at form height 480 the rect is 288 tall, so the rows
            // fall 28, 57 and 86 below the top.
            Rectangle rectangle = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.0625), Maths.ParseInt(base.FormDimensions.Height * 0.12), Maths.ParseInt(base.FormDimensions.Width * 0.875), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            g.DrawString("Name", this._scorefont, this._scorebrush, rectangle.Left, rectangle.Top, stringFormat);
            // Date text is centered across the whole form width, not the table rectangle.
            g.DrawString("Date", this._scorefont, this._scorebrush, new Rectangle(0, rectangle.Top, base.FormDimensions.Width, rectangle.Height), stringFormat1);
            // Score text is right-aligned at the table's right edge.
            g.DrawString("Score", this._scorefont, this._scorebrush, rectangle.Left + rectangle.Width, rectangle.Top, stringFormat2);
            int num = 1;
            foreach (RenraRix.GameFramework.Score _highscore in this._highscores)
            {
                g.DrawString(_highscore._Name, this._scorefont, this._scorebrush, rectangle.Left, rectangle.Top + (num * rectangle.Height / 10), stringFormat);
                // Day/month and 24-hour time.
                g.DrawString(_highscore._DateTime.ToString("dd/MM HH:mm"), this._scorefont, this._scorebrush, new Rectangle(0, rectangle.Top + (num * rectangle.Height / 10), base.FormDimensions.Width, rectangle.Height), stringFormat1);
                g.DrawString(_highscore._Score.ToString(), this._scorefont, this._scorebrush, rectangle.Left + rectangle.Width, rectangle.Top + (num * rectangle.Height / 10), stringFormat2);
                num++;
            }
            stringFormat.Dispose();
            stringFormat1.Dispose();
            stringFormat2.Dispose();
            this.LoadHighscores("texasholdm", 3);
            // Every lower-table column starts at 60% of the height and is 60% tall. Rows use the
            // same tenth-of-height step; at form height 480 the rows are at 316, 345 and 374.
            Rectangle rectangle1 = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.04), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.16), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            Rectangle rectangle2 = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.23), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.2), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            Rectangle rectangle3 = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.39), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.2), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            Rectangle rectangle4 = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.5975), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.2), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            Rectangle rectangle5 = new Rectangle(Maths.ParseInt(base.FormDimensions.Width * 0.8425), Maths.ParseInt(base.FormDimensions.Height * 0.6), Maths.ParseInt(base.FormDimensions.Width * 0.2), Maths.ParseInt(base.FormDimensions.Height * 0.6));
            g.DrawString("Name", this._scorefont, this._scorebrush, rectangle1);
            g.DrawString("Date", this._scorefont, this._scorebrush, rectangle2);
            g.DrawString("Time", this._scorefont, this._scorebrush, rectangle3);
            g.DrawString("Hand", this._scorefont, this._scorebrush, rectangle4);
            g.DrawString("Score", this._scorefont, this._scorebrush, rectangle5);
            num = 1;
            foreach (RenraRix.GameFramework.Score _score in this._highscores)
            {
                g.DrawString(_score._Name, this._scorefont, this._scorebrush, rectangle1.X, rectangle1.Y + (num * rectangle1.Height / 10));
                g.DrawString(_score._DateTime.ToString("dd/MM"), this._scorefont, this._scorebrush, rectangle2.X, rectangle2.Y + (num * rectangle2.Height / 10));
                g.DrawString(_score.GetCustomField("timespan"), this._scorefont, this._scorebrush, rectangle3.X, rectangle3.Y + (num * rectangle3.Height / 10));
                g.DrawString(_score.GetCustomField("besthand"), this._scorefont, this._scorebrush, rectangle4.X, rectangle4.Y + (num * rectangle4.Height / 10));
                // The "Score" column shows the stored averagewin field, not _Score.
                g.DrawString(_score.GetCustomField("averagewin"), this._scorefont, this._scorebrush, rectangle5.X, rectangle5.Y + (num * rectangle5.Height / 10));
                num++;
            }
            // Clearing Changed stops redraws until something marks the form changed again.
            base.Changed = false;
        }
    }
}
