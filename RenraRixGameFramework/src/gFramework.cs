using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RenraRix.GameFramework.Sys;

namespace RenraRix.GameFramework
{
    /// <summary>
    /// The game's window. It hosts the GameForm screens, runs the game loop on a timer, and passes
    /// input, sounds and screen switches to and from the active screen.
    /// </summary>
    public class gFramework : Form
    {
        #region private variables

        /// <summary>
        /// The screens by their Name, and the Name of the active one.
        /// </summary>
        protected Dictionary<string, GameForm> _forms = new Dictionary<string, GameForm>();
        protected string _activeform;

        private Dictionary<string, string> _sounds = new Dictionary<string, string>();
        private Timer _timer = new Timer();
        private bool _lostfocus;

        #endregion

        #region public functions

        /// <summary>
        /// Sets the statics every resource lookup reads, the WVGA settings and the high scores file
        /// in the content folder, and sizes the window to the WVGA screen.
        /// </summary>
        public gFramework(Assembly gameassembly, string name_space)
        {
            GameFrameworkStatics.GameAssembly = gameassembly;
            GameFrameworkStatics.Name_space = name_space;
            GameFrameworkStatics.Systemsettings = new SystemSettingsWVGA();
            GameFrameworkStatics.Gamehighscores = new Highscores("highscores.xml", new string[0]);

            this.DoubleBuffered = true;
            this.ChangeWindowOrientation(MovingDirection.Horizontal);

            this._timer.Tick += new EventHandler(gFramework_tick);
            this.Paint += new PaintEventHandler(gFramework_paint);
            this.MouseUp += new MouseEventHandler(gFramework_mouseup);
            this.MouseDown += new MouseEventHandler(gFramework_mousedown);
            this.MouseMove += new MouseEventHandler(gFramework_mousemove);
            this.MouseDoubleClick += new MouseEventHandler(gFramework_doubleclick);
            this.KeyUp += new KeyEventHandler(gFramework_keyup);
            this.GotFocus += new EventHandler(gFramework_GotFocus);
            this.GotFocus += new EventHandler(gFramework_activated);
            this.LostFocus += new EventHandler(gFramework_LostFocus);
            this.Activated += new EventHandler(gFramework_activated);
        }

        /// <summary>
        /// Horizontal gives the landscape screen, Vertical the portrait one.
        /// </summary>
        public void ChangeWindowOrientation(MovingDirection md)
        {
            if (md == MovingDirection.Horizontal)
                this.ClientSize = new Size(800, 480);
            if (md == MovingDirection.Vertical)
                this.ClientSize = new Size(480, 800);
            SystemState.WindowOrientation = (int)md;
        }

        public void SetFramesPerSEcond(float fps)
        {
            this._timer.Interval = (int)(1000 / fps);
        }

        public void AddSound(string name, string filename)
        {
            this._sounds[name] = filename;
        }

        /// <summary>
        /// Registers the screen under its Name and subscribes to its events; the first screen
        /// added is the one Start shows.
        /// </summary>
        public void AddForm(GameForm f)
        {
            this._forms[f.Name] = f;
            if (this._activeform == null)
                this._activeform = f.Name;
            f.switchformhandler += new GameForm.switchform(gf_switchformhandler);
            f.quitgamehandler += new GameForm.quitgame(gf_quitgamehandler);
            f.playsoundhandler += new GameForm.PlaySoundHandler(gf_playsoundhandler);
            f.playloopingsoundhandler += new GameForm.PlayLoopingSoundHandler(Sound.PlayLoopingSoundV3);
            f.stoploopingsoundhandler += new GameForm.StopLoopingSoundHandler(Sound.StopLoopingSoundV3);
            f.restartloopingsoundhandler += new GameForm.RestartLoopingSoundHandler(Sound.RestartLoopingSoundV3);
            f.vibrationhandler += new GameForm.VibrateHandler(gf_vibrationhandler);
            f.addformcontrolhandler += new GameForm.addformcontrol(gf_addformcontrolhandler);
        }

        /// <summary>
        /// Shows the first screen added and starts the game loop.
        /// </summary>
        public void Start()
        {
            this._forms[this._activeform].Changed = true;
            this._timer.Enabled = true;
        }

        #endregion

        #region eventhandlers

        /// <summary>
        /// Leaves the active screen and shows the named one, initiating it first when needed.
        /// </summary>
        public virtual void gf_switchformhandler(string formname)
        {
            this._forms[this._activeform].Exit();
            this._activeform = formname;
            GameForm f = this._forms[formname];
            if (!f.Initiated)
                f.Init();
            f.Changed = true;
            this.Invalidate();
        }

        public void gf_quitgamehandler(string formname)
        {
            this.Close();
        }

        /// <summary>
        /// Plays the sound registered under the name from the content folder.
        /// </summary>
        public void gf_playsoundhandler(string name)
        {
            Sound.PlaySound(GameFrameworkStatics.GetContentPath() + this._sounds[name], false);
        }

        private void gf_vibrationhandler()
        {
            Vibration.Vibrate();
        }

        private void gf_addformcontrolhandler(Control c)
        {
            this.Controls.Add(c);
        }

        public virtual void gFramework_GotFocus(object sender, EventArgs e)
        {
        }

        public virtual void gFramework_LostFocus(object sender, EventArgs e)
        {
            this._lostfocus = true;
        }

        /// <summary>
        /// Called when the window is activated again after it lost focus.
        /// </summary>
        public virtual void gFramework_ReturnFromFocus()
        {
            this._lostfocus = false;
        }

        /// <summary>
        /// Activated or GotFocus, whichever comes first, ends a loss of focus; without a window
        /// manager Mono raises only GotFocus.
        /// </summary>
        private void gFramework_activated(object sender, EventArgs e)
        {
            if (this._lostfocus)
                this.gFramework_ReturnFromFocus();
        }

        private void gFramework_tick(object sender, EventArgs e)
        {
            GameForm f = this._forms[this._activeform];
            f.Act();
            if (f.Changed)
                this.Invalidate();
        }

        private void gFramework_paint(object sender, PaintEventArgs e)
        {
            this._forms[this._activeform].Draw(e.Graphics);
        }

        #endregion

        #region inputhandlers

        private void gFramework_mouseup(object sender, MouseEventArgs e)
        {
            this._forms[this._activeform].MouseUp(e.Location);
        }

        private void gFramework_mousedown(object sender, MouseEventArgs e)
        {
            this._forms[this._activeform].MouseDown(e.Location);
        }

        private void gFramework_mousemove(object sender, MouseEventArgs e)
        {
            this._forms[this._activeform].MouseMove(e.Location);
        }

        private void gFramework_doubleclick(object sender, MouseEventArgs e)
        {
            this._forms[this._activeform].DoubleClick(e.Location);
        }

        /// <summary>
        /// The arrow keys and Enter reach the active screen; other keys are ignored.
        /// </summary>
        private void gFramework_keyup(object sender, KeyEventArgs e)
        {
            GameForm f = this._forms[this._activeform];
            switch (e.KeyCode)
            {
                case Keys.Up: f.KeyUp(GameFormKeys.Up); break;
                case Keys.Down: f.KeyUp(GameFormKeys.Down); break;
                case Keys.Left: f.KeyUp(GameFormKeys.Left); break;
                case Keys.Right: f.KeyUp(GameFormKeys.Right); break;
                case Keys.Enter: f.KeyUp(GameFormKeys.Enter); break;
            }
        }

        #endregion
    }
}
