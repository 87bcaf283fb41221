/*
 * Shows an options screen whose rows toggle sound and log saving, cycle a player icon and open an
 * on-screen keyboard for the player name. A close area at the bottom stores the chosen values as
 * game objects and returns to "menu". Init must run before Draw, because it builds the font,
 * brush, formats and the _values map that Draw reads. While _keyboard is set, clicks go to the
 * keyboard, the menu items are inactive and hidden, and a different background is shown. Values
 * live only in the _config_ fields until close.
 */
using RenraRix.Common;
using RenraRix.GameFramework;
using RenraRix.GameFramework.Keyboard;
using RenraRix.GameFramework.Sys;
using System.Collections.Generic;
using System.Drawing;

namespace RenraRix.Games.PokerTwist
{
    internal class FormOptions : GameForm
    {
        private Font _scorefont;

        private SolidBrush _scorebrush;

        private string _config_name = "Player";

        private string _config_sound = "On";

        private string _config_difficulty = "Average";

        private string _config_savelog = "Off";

        /// <summary>
        /// The image name and the index start in step: index 0 is male0.gif in the order
        /// profileimage_actionhandler cycles through.
        /// </summary>
        private string _config_profileimagename = "male0.gif";

        private int _config_profileindex = 0;

        /// <summary>
        /// Set only while the player name is being typed; MouseUp, Draw and DrawActions all branch
        /// on whether it is null.
        /// </summary>
        private FormKeyboard _keyboard;

        private Bitmap _config_profileimage;

        private Size _config_profile_size;

        private StringFormat _configformat;

        /// <summary>
        /// Horizontal margin of 3% of the form width. Labels start at it, and values end at Width
        /// minus it.
        /// </summary>
        private int _marge;

        /// <summary>
        /// Maps a row's item name to that row's top y, so Draw can write each value on the same
        /// line as its label.
        /// </summary>
        private Dictionary<string, int> _values;

        public FormOptions(Rectangle formdimensions, string name)
            : base(formdimensions)
        {
            base.Name = name;
        }

        public override void Init()
        {
            this.InitBackground("options.gif");
            this._scorefont = new Font("BROADWAY", 14f, FontStyle.Bold);
            this._scorebrush = new SolidBrush(Color.FromArgb(43, 144, 49));
            this._values = new Dictionary<string, int>();
            this._configformat = new StringFormat()
            {
                Alignment = StringAlignment.Far
            };
            StringFormat labelformat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near
            };
            // Rows start at 30% of the height and are each 14.58% high. For a 600-pixel form that
            // gives rows about 87 pixels tall at roughly 180, 267, 354 and 441.
            int rowtop = Maths.ParseInt(base.FormDimensions.Height * 0.3);
            int height = Maths.ParseInt(base.FormDimensions.Height * 0.1458);
            this._marge = Maths.ParseInt(base.FormDimensions.Width * 0.03);
            Menuitem sound = new Menuitem("sound", new Rectangle(this._marge, rowtop, base.FormDimensions.Width, height), MenuItemAction.None)
            {
                Text = "Sound volume",
                Font = this._scorefont,
                Brush = this._scorebrush,
                ActiveColor = this._scorebrush.Color,
                PassiveColor = this._scorebrush.Color,
                Format = labelformat
            };
            sound.actionhandler += new Menuitem.ActionHandler(this.sound_actionhandler);
            base.AddMenuItem(sound);
            this._values["sound"] = rowtop;
            rowtop += height;
            Menuitem playername = new Menuitem("name", new Rectangle(this._marge, rowtop, base.FormDimensions.Width, height), MenuItemAction.Internal)
            {
                Text = "Player name",
                Font = this._scorefont,
                Brush = this._scorebrush,
                ActiveColor = this._scorebrush.Color,
                PassiveColor = this._scorebrush.Color,
                Format = labelformat
            };
            playername.actionhandler += new Menuitem.ActionHandler(this.name_actionhandler);
            base.AddMenuItem(playername);
            this._values["name"] = rowtop;
            rowtop += height;
            Menuitem profileimage = new Menuitem("profileimage", new Rectangle(this._marge, rowtop, base.FormDimensions.Width, height), MenuItemAction.Internal)
            {
                Text = "Player icon",
                Font = this._scorefont,
                Brush = this._scorebrush,
                ActiveColor = this._scorebrush.Color,
                PassiveColor = this._scorebrush.Color,
                Format = labelformat
            };
            profileimage.actionhandler += new Menuitem.ActionHandler(this.profileimage_actionhandler);
            base.AddMenuItem(profileimage);
            this._values["profileimage"] = rowtop;
            // The icon is drawn as a square whose side is 5.25% of the form width, for example 42
            // pixels on an 800-pixel form.
            this._config_profile_size = new Size(Maths.ParseInt(base.FormDimensions.Width * 0.0525), Maths.ParseInt(base.FormDimensions.Width * 0.0525));
            // Loads the starting icon from the embedded resources so Draw has an image before any
            // click.
            this._config_profileimage = GameFrameworkStatics.GetEmbeddedBitmap(string.Concat(".Profile.", this._config_profileimagename));
            rowtop += height;
            Menuitem savelogfile = new Menuitem("savelogfile", new Rectangle(this._marge, rowtop, base.FormDimensions.Width, height), MenuItemAction.Internal)
            {
                Text = "Save logfile",
                Font = this._scorefont,
                Brush = this._scorebrush,
                ActiveColor = this._scorebrush.Color,
                PassiveColor = this._scorebrush.Color,
                Format = labelformat
            };
            savelogfile.actionhandler += new Menuitem.ActionHandler(this.savelogfile_actionhandler);
            base.AddMenuItem(savelogfile);
            this._values["savelogfile"] = rowtop;
            // The close area ignores the row sequence and sits at 88.33% of the height. It spans
            // the full width and has no text.
            rowtop = Maths.ParseInt(base.FormDimensions.Height * 0.8833);
            Menuitem close = new Menuitem("Close", new Rectangle(0, rowtop, base.FormDimensions.Width, height), MenuItemAction.Internal)
            {
                Format = new StringFormat()
                {
                    Alignment = StringAlignment.Center
                },
                Text = ""
            };
            close.actionhandler += new Menuitem.ActionHandler(this.close_actionhandler);
            base.AddMenuItem(close);
            base.Initiated = true;
        }

        /// <summary>
        /// While the keyboard is open, clicks are hit-tested only against it and never reach the
        /// menu items. Changed is set on every click in either case, marking the screen for
        /// redrawing.
        /// </summary>
        public override void MouseUp(Point p)
        {
            if (this._keyboard == null)
            {
                base.MouseUp(p);
            }
            else
            {
                this._keyboard.CheckHit(p);
            }
            base.Changed = true;
        }

        private void name_actionhandler(string name)
        {
            // Only a click made while no keyboard is open clears the name and opens the keyboard.
            // Typing therefore starts from an empty name, and the old name is gone once the
            // keyboard opens.
            if (this._keyboard == null)
            {
                this._config_name = string.Empty;
                this.InitBackground("options_playername.jpg");
                this._keyboard = new FormKeyboard(base.FormDimensions);
                this._keyboard.keyactionhandler += new FormKeyboard.KeyActionHandler(this._keyboard_keyactionhandler);
            }
            // All menu items are made inactive and stay off until Enter sets them active again.
            foreach (Menuitem menuitem in base.Menuitems)
            {
                menuitem.Active = false;
            }
        }

        /// <summary>
        /// Backspace removes one character and does nothing on an empty name. Enter closes the keyboard
        /// and restores the background and menu items, keeping whatever was typed.
        /// </summary>
        private void _keyboard_keyactionhandler(FormKeyboard.FormKeyboardKeys key)
        {
            switch (key)
            {
                case FormKeyboard.FormKeyboardKeys.Backspace:
                    {
                        if (this._config_name.Length > 0)
                        {
                            this._config_name = this._config_name.Remove(this._config_name.Length - 1, 1);
                            break;
                        }
                        break;
                    }
                case FormKeyboard.FormKeyboardKeys.Enter:
                    {
                        this.InitBackground("options.gif");
                        foreach (Menuitem menuitem in base.Menuitems)
                        {
                            menuitem.Active = true;
                        }
                        // Clearing the keyboard reference sends MouseUp and Draw back to their
                        // menu branches.
                        this._keyboard = null;
                        break;
                    }
                default:
                    {
                        // string.Concat uses the enum value's text, so every other key appends its
                        // member name to the player name.
                        this._config_name = string.Concat(this._config_name, key);
                        break;
                    }
            }
        }

        private void difficulty_actionhandler(string name)
        {
            // Any value other than "Average" becomes "Average", so repeated calls alternate
            // between the two values.
            this._config_difficulty = (this._config_difficulty == "Average" ? "Hard" : "Average");
        }

        public override void Draw(Graphics g)
        {
            // Null entries in the background list are skipped.
            if (this._backgrounds != null)
            {
                foreach (RenraRix.GameFramework.Background background in this._backgrounds)
                {
                    if (background == null)
                    {
                        continue;
                    }
                    background.Draw(g);
                }
            }
            // Labels and values are hidden while the keyboard is open; only the backgrounds and
            // the keyboard are drawn.
            if (this._keyboard == null)
            {
                foreach (Menuitem menuitem in base.Menuitems)
                {
                    menuitem.Draw(g);
                }
                // Values are right-aligned at Width - _marge on the top line of their row,
                // opposite the left-aligned labels.
                g.DrawString(this._config_sound, this._scorefont, this._scorebrush, base.FormDimensions.Width - this._marge, this._values["sound"], this._configformat);
                g.DrawString(this._config_name, this._scorefont, this._scorebrush, base.FormDimensions.Width - this._marge, this._values["name"], this._configformat);
                g.DrawString(this._config_savelog, this._scorefont, this._scorebrush, base.FormDimensions.Width - this._marge, this._values["savelogfile"], this._configformat);
                if (this._config_profileimage != null)
                {
                    // The icon's right edge lines up with the value text, since x is Width -
                    // _marge - side. The full bitmap is scaled into that square.
                    g.DrawImage(this._config_profileimage, new Rectangle(base.FormDimensions.Width - this._marge - this._config_profile_size.Width, this._values["profileimage"], this._config_profile_size.Width, this._config_profile_size.Height), 0, 0, this._config_profileimage.Width, this._config_profileimage.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
                }
            }
            // DrawActions draws the keyboard last, over everything else.
            this.DrawActions(g);
        }

        public override void Act()
        {
        }

        public override void DrawActions(Graphics g)
        {
            base.DrawActions(g);
            if (this._keyboard != null)
            {
                this._keyboard.Draw(g);
            }
        }

        private void sound_actionhandler(string name)
        {
            this._config_sound = (this._config_sound == "On" ? "Off" : "On");
        }

        private void savelogfile_actionhandler(string name)
        {
            this._config_savelog = (this._config_savelog == "On" ? "Off" : "On");
        }

        private void profileimage_actionhandler(string name)
        {
            // Cycles the index from 0 to 7, where 0 to 3 map to male0 to male3 and 4 to 7 map to
            // female0 to female3. Example: index 5 gives "fe" + "male" + 1 + ".gif" =
            // "female1.gif". After 7 the index wraps to 0, giving male0.gif.
            this._config_profileindex++;
            if (this._config_profileindex > 7)
            {
                this._config_profileindex = 0;
            }
            this._config_profileimagename = string.Concat(new object[] { (this._config_profileindex > 3 ? "fe" : ""), "male", (this._config_profileindex > 3 ? this._config_profileindex - 4 : this._config_profileindex), ".gif" });
            this._config_profileimage = GameFrameworkStatics.GetEmbeddedBitmap(string.Concat(".Profile.", this._config_profileimagename));
        }

        private void close_actionhandler(string name)
        {
            // Nothing reaches the shared game objects until the close area is clicked.
            GameFrameworkStatics.SetGameObject("config_sound", this._config_sound);
            // Only "Off" silences the sound; any other value sets VERY_HIGH, with no level in
            // between.
            GameFrameworkStatics.Soundvolume = (this._config_sound == "Off" ? SoundVolumes.OFF : SoundVolumes.VERY_HIGH);
            GameFrameworkStatics.SetGameObject("config_difficulty", this._config_difficulty);
            // The name is stored exactly as typed, even when it is empty.
            GameFrameworkStatics.SetGameObject("config_name", this._config_name);
            GameFrameworkStatics.SetGameObject("config_playericon", this._config_profileimagename);
            GameFrameworkStatics.SetGameObject("config_savelogfile", this._config_savelog);
            this.mi_actionhandler("menu");
        }
    }
}
