/*
 * Shows the title menu: a background picture with five text-less hot spots on its right side, four
 * that switch forms by name and one that quits the game. The assembly version is printed in small
 * right-aligned type along the bottom edge. The constructor places the hot spots, while Init
 * supplies the version text and the strip it is drawn in.
 */
using System;
using System.Drawing;
using RenraRix.GameFramework;
using RenraRix.Common;

namespace RenraRix.Games.PokerTwist
{
    /// <summary>
    /// Every rectangle is a fraction of the form size, so the layout scales with the form.
    /// </summary>
    class FormMenu : GameForm
    {
        private Font _versionfont = new Font(System.Drawing.FontFamily.GenericMonospace, 8.0f, System.Drawing.FontStyle.Bold);
        private StringFormat _versionformat = new StringFormat() {Alignment = StringAlignment.Far};
        private SolidBrush _versionbrush = new SolidBrush(Color.Black);
        private String _version;
        private Rectangle _versionrect;
        /// <summary>
        /// Game, poker and highscores span the right 40 percent of the width; options and quit span
        /// the right 30 percent. Each hot spot is 11.5 percent of the height tall, and the empty
        /// Text leaves the clickable area to the background picture.
        /// </summary>
        public FormMenu(Rectangle dimensions, String name) : base(dimensions)
        {
            Name = name;
            InitBackground("menu.jpg");
            Menuitem game = new Menuitem("game", dimensions: 
                new Rectangle((FormDimensions.Width * 0.6).ParseInt(),
                              (FormDimensions.Height * 0.08541).ParseInt(),
                              (FormDimensions.Width * 0.4).ParseInt(),
                              (FormDimensions.Height * 0.115).ParseInt()), ma : MenuItemAction.FormChange);
            
            game.Text = "";            
            AddMenuItem(game);
            Menuitem poker = new Menuitem("poker", 
                dimensions: new Rectangle((FormDimensions.Width * 0.6).ParseInt(),
                              (FormDimensions.Height * 0.2125).ParseInt(),
                              (FormDimensions.Width * 0.4).ParseInt(),
                              (FormDimensions.Height * 0.115).ParseInt()), ma: MenuItemAction.FormChange);
            poker.Text = "";            
            AddMenuItem(poker);
            Menuitem scores = new Menuitem("highscores", dimensions: new Rectangle((FormDimensions.Width * 0.6).ParseInt(),
                              (FormDimensions.Height * 0.35625).ParseInt(),
                              (FormDimensions.Width * 0.4).ParseInt(),
                              (FormDimensions.Height * 0.115).ParseInt()), ma: MenuItemAction.FormChange);
            scores.Text = "";
            AddMenuItem(scores);
            Menuitem options = new Menuitem("options", dimensions: 
                new Rectangle((FormDimensions.Width * 0.7).ParseInt(),
                              (FormDimensions.Height * 0.4854166).ParseInt(),
                              (FormDimensions.Width * 0.3).ParseInt(),
                              (FormDimensions.Height * 0.115).ParseInt()), ma: MenuItemAction.FormChange);
            options.Text = "";
            AddMenuItem(options);
            Menuitem quit = new Menuitem("quit", dimensions:
                new Rectangle((FormDimensions.Width * 0.7).ParseInt(),
                              (FormDimensions.Height * 0.625).ParseInt(),
                              (FormDimensions.Width * 0.3).ParseInt(),
                              (FormDimensions.Height * 0.115).ParseInt()), ma: MenuItemAction.Quitgame);
            quit.Text = "";            
            AddMenuItem(quit);
        }
        public override void Init()
        {
            // Read in Init so the text is ready before DrawActions runs; the strip is the bottom 5
            // percent of the form, across its full width.
            _version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            _versionrect = new Rectangle(0, (FormDimensions.Height * 0.95).ParseInt(), 
                                         FormDimensions.Width, (FormDimensions.Height * 0.05).ParseInt());
            Changed = true;
        }
        public override void DrawActions(Graphics g)
        {
            // The base paint comes first so the version sits on top; clearing Changed afterwards
            // means the menu repaints only when something sets it again.
            base.DrawActions(g);
            g.DrawString("v: " + _version, _versionfont, _versionbrush, _versionrect, _versionformat);
            Changed = false;
        }
    }
}
