/*
 * Sets up the poker game's main window on top of gFramework. The constructor fixes horizontal
 * orientation and copies the client rectangle and high-score field names into the shared
 * GameFrameworkStatics. It then registers four sounds and five named forms before starting the
 * framework. The focus overrides find the active form by name in the inherited _forms map, mark it
 * Changed or tell it about the focus change, and set horizontal orientation again. Form switches
 * made through this override play the menu_select sound after the base switch.
 */
namespace RenraRix.Games.PokerTwist
{
    using RenraRix.GameFramework;
    using RenraRix.Games.PokerTwist;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    public class Game : gFramework
    {
        private IContainer components = null;

        public Game() : base(Assembly.GetExecutingAssembly(), "GALVOVIA.Games.PokerTwist")
        {
            base.ChangeWindowOrientation(MovingDirection.Horizontal);
            GameFrameworkStatics.DebugMode = false;
            GameFrameworkStatics.ClientRectangle = base.ClientRectangle;
            // The high scores keep the fields the games store from the start, so that adding a
            // score rewrites every earlier entry whole.
            GameFrameworkStatics.Gamehighscores.CustomFields = new string[] { "timespan", "besthand", "averagewin", "type" };
            GameFrameworkStatics.Gamehighscores.Reload();
            // Five frames per second is the framework's redraw rate.
            base.SetFramesPerSEcond(5f);
            base.AddSound("select", "select.wav");
            base.AddSound("menu_select", "menu_select.wav");
            base.AddSound("score", "score.wav");
            base.AddSound("wrong", "wrong.wav");
            base.AddForm(new FormMenu(base.ClientRectangle, "menu"));
            base.AddForm(new FormHighscores(base.ClientRectangle, "highscores"));
            base.AddForm(new FormGame(base.ClientRectangle, "game"));
            base.AddForm(new FormGamePoker(base.ClientRectangle, "poker"));
            base.AddForm(new FormOptions(base.ClientRectangle, "options"));
            // Start is called last, once every sound and form has been registered.
            this.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public override void gFramework_GotFocus(object sender, EventArgs e)
        {
            // Indexing is skipped when there are no forms, no active form name, or a name that is
            // not in the map.
            if (((this._forms != null) && !string.IsNullOrEmpty(this._activeform)) && this._forms.ContainsKey(this._activeform))
            {
                this._forms[this._activeform].Changed = true;
            }
            base.ChangeWindowOrientation(MovingDirection.Horizontal);
        }

        public override void gf_switchformhandler(string formname)
        {
            // The sound plays only after the base handler has made the switch.
            base.gf_switchformhandler(formname);
            base.gf_playsoundhandler("menu_select");
        }

        public override void gFramework_LostFocus(object sender, EventArgs e)
        {
            // The base handler runs first, and only then is the active form told it lost focus.
            base.gFramework_LostFocus(sender, e);
            if (((this._forms != null) && !string.IsNullOrEmpty(this._activeform)) && this._forms.ContainsKey(this._activeform))
            {
                this._forms[this._activeform].WindowFocusChanged(false);
            }
        }

        public override void gFramework_ReturnFromFocus()
        {
            // After the base handler runs, the active form is flagged Changed and told it regained
            // focus.
            base.gFramework_ReturnFromFocus();
            if (((this._forms != null) && !string.IsNullOrEmpty(this._activeform)) && this._forms.ContainsKey(this._activeform))
            {
                this._forms[this._activeform].Changed = true;
                this._forms[this._activeform].WindowFocusChanged(true);
            }
            base.ChangeWindowOrientation(MovingDirection.Horizontal);
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            base.ClientSize = new Size(0x140, 240);
            base.Location = new Point(0, 0);
            base.Name = "Game";
            this.Text = "Game";
            base.WindowState = FormWindowState.Maximized;
            base.ResumeLayout(false);
        }
    }
}
