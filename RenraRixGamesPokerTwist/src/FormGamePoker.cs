/*
 * Runs the poker table screen: it builds a PokerGame, places four player seats and the buttons as
 * fractions of the form size, and turns the game's events into pop-up messages, sounds, button
 * states and log lines. Act advances the game each tick unless it is paused, dealing a new deck or
 * waiting for thinking players. DrawActions paints the pot, cards, players, the buttons the game
 * currently allows and the tail of the log. Taps go to the base form first and, if no message was
 * showing, to the active buttons, whose handlers call into PokerGame. The game starts paused,
 * pauses again on focus loss or any pop-up, and quitting saves the log if configured and checks
 * the high score.
 */
using RenraRix.GameFramework;
using RenraRix.GameFramework.Message;
using RenraRix.GameFramework.Sys;
using PokerTwist.Poker;
using RenraRix.Common;
using RenraRix.Games.PokerTwist.Poker;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace RenraRix.Games.PokerTwist
{
  class FormGamePoker :GameForm
  {
    private Rectangle _buttonposition;
    /// <summary>
    /// Holds the deal, draw and ok buttons, which all share one full-width rectangle, plus the
    /// logging switch added by InitLogging.
    /// </summary>
    private Dictionary<string, Menuitem> _buttons;
    private Font _scorefont;
    private Font _betfont;
    private SolidBrush _scorebrush;
    private Rectangle _scorePosition;
    private Rectangle _betPosition;
    /// <summary>
    /// Centres the pot and bet text inside their full-width rectangles.
    /// </summary>
    private StringFormat _scorealignment = new StringFormat { Alignment = StringAlignment.Center };
    private Point _setsPosition;
    private List<Point> _playerpositions = new List<Point>();
    /// <summary>
    /// Keyed by option name (fold, call, check, raise, allin), plus "raise_" keys for raise amounts
    /// created later by UpdatePlayerRaiseOptionsPositions.
    /// </summary>
    private Dictionary<string, Menuitem> _actionbuttons = new Dictionary<string, Menuitem>();
    private ScoreMessage _message;
    private Rectangle _messageposition;
    Rectangle _speakerposition;
    private SoundVolumes _currentvolume;
    private Menuitem _volumebutton;
    private Rectangle playeractionbackgrounddimensions;
    private Bitmap playeractionsbackground;
    /// <summary>
    /// The game logic; every handler and draw call in this form reads from or forwards to this
    /// object.
    /// </summary>
    private PokerGame _pg;

    public FormGamePoker(Rectangle dimensions ,string name):base(dimensions)
    {
      Name = name;
    }

    public override void Init()
    {
      // Every position below is a fraction of FormDimensions, so the layout scales with the form;
      // on an 800 by 480 form the first seat lands at (16, 111).
      InitBackground("pokertable.jpg");

      Message = new GameMessage(FormDimensions);
      // A fresh score per table, with a custom "sets" counter starting at zero.
      GameFrameworkStatics.Gamescore = new Score {_Level = 1, _Score = 0 };
      GameFrameworkStatics.Gamescore.SetCustomField("sets", 0);

      _playerpositions = new List<Point>();
      // Four seats, in order top left, top right, bottom right, bottom left; PokerGame receives
      // them through InitPlayers.
      _playerpositions.Add(new Point(Maths.ParseInt(FormDimensions.Width * 0.02), Maths.ParseInt(FormDimensions.Height * 0.23125)));
      _playerpositions.Add(new Point(Maths.ParseInt(FormDimensions.Width * 0.67375), Maths.ParseInt(FormDimensions.Height * 0.23125)));
      _playerpositions.Add(new Point(Maths.ParseInt( FormDimensions.Width * 0.6925), Maths.ParseInt(FormDimensions.Height * 0.7083)));
      _playerpositions.Add(new Point(Maths.ParseInt(FormDimensions.Width * 0.02125),Maths.ParseInt (FormDimensions.Height * 0.7083)));

      _pg = new PokerGame(FormDimensions);
      _pg.InitPlayers(_playerpositions);
      // Event wiring must happen before the game runs, since PokerGame reports messages, sounds
      // and button changes only through these handlers.
      _pg.gamemessageactionhandler += _pg_gamemessageactionhandler;
      _pg.messageactionhandler += _pg_logmessageactionhandler;
      _pg.playsoundhandler += _pg_playsoundhandler;
      _pg.gamebuttonhandler += _pg_gamebuttonhandler;
      _pg.gamelargemessageactionhandler += AddGameMessage;

      _scorefont = new Font("BROADWAY", 14f, FontStyle.Bold);
      _scorebrush = new SolidBrush(Color.White);
      _scorePosition = new Rectangle { X = 0, Y = Maths.ParseInt( FormDimensions.Height * 0.66),
        Width = FormDimensions.Width,Height = Maths.ParseInt(FormDimensions.Height * 0.0833) };
      _setsPosition = new Point(Maths.ParseInt(FormDimensions.Width * 0.865), Maths.ParseInt(FormDimensions.Height * 0.011));
 
      _betfont = new Font("BROADWAY", 11f,FontStyle.Regular);
      // Rectangle is a struct, so this copies the score area; the bet line then sits directly
      // below the pot line.
      _betPosition = _scorePosition;
      _betPosition.Y += _betPosition.Height;

      _buttonposition = new Rectangle(0, Maths.ParseInt(FormDimensions.Height * 0.89), FormDimensions.Width / 4, Maths.ParseInt(FormDimensions.Height *0.09));
      playeractionbackgrounddimensions = new Rectangle(0,Maths.ParseInt(FormDimensions.Height * 0.86875), FormDimensions.Width ,Maths.ParseInt(FormDimensions.Height *0.1208));
      playeractionsbackground = GameFrameworkStatics.GetEmbeddedBitmap(".Backgrounds.buttonbar.jpg");

      _buttons = new Dictionary<string, Menuitem>();
      // The deal, draw and ok buttons get a full-width copy of this rectangle, so they overlap and
      // only the one the game activates is drawn and hit-tested.
      _buttonposition.Width = FormDimensions.Width;
      _buttonposition.X = 0;
      _buttons["deal"] = GenerateMenuitem("deal", "DEAL", _buttonposition);
      // Only deal starts active, so the first hand begins with a tap on it.
      _buttons["deal"].Active = true;
      _buttons["draw"] =GenerateMenuitem("draw", "DRAW", _buttonposition);
      _buttons["ok"] = GenerateMenuitem("ok", "OK", _buttonposition);


      // A small top-right corner item with no text; tapping it quits the table through
      // menu_actionhandler.
      Menuitem mi = new Menuitem("menu", new Rectangle(Maths.ParseInt(FormDimensions.Width * 0.93125),0,Maths.ParseInt(FormDimensions.Width* 0.06875),Maths.ParseInt(FormDimensions.Height * 0.1145)), MenuItemAction.OpenMenupage)
      {Text = ""};

      mi.actionhandler += menu_actionhandler;
      AddMenuItem(mi);

      _messageposition = new Rectangle(Maths.ParseInt(FormDimensions.Width * 0.3125), Maths.ParseInt(FormDimensions.Height *0.5625), Maths.ParseInt(FormDimensions.Width * 0.4), Maths.ParseInt(FormDimensions.Height * 0.4333));
      _message = new ScoreMessage(_messageposition, ".Backgrounds.scoremessage.gif");

      _actionbuttons = new Dictionary<string, Menuitem>();
      // From here each action button takes a quarter of the width; call and check share the second
      // quarter, raise takes the third and allin the fourth.
      _buttonposition.Width = FormDimensions.Width / 4;
      ActionButton actionbutton = GenerateOption("fold", "FOLD", _buttonposition);
      _actionbuttons["fold"] = actionbutton;
      _buttonposition.X += _buttonposition.Width;
      actionbutton = GenerateOption("call", "CALL", _buttonposition);
      _actionbuttons["call"] = actionbutton;
      actionbutton = GenerateOption("check", "CHECK", _buttonposition);
      _actionbuttons["check"] = actionbutton;
      _buttonposition.X += _buttonposition.Width;
      actionbutton = GenerateOption("raise", "RAISE", _buttonposition);
      _actionbuttons["raise"] = actionbutton;
      _buttonposition.X += _buttonposition.Width;
      actionbutton = GenerateOption("allin", "ALLIN", _buttonposition);
      _actionbuttons["allin"] = actionbutton;

      Initiated = true;
      Changed = true;
      InitLogging();
      // The table opens paused, so Act does nothing until something clears Pauze, such as the
      // welcome-back message.
      _pg.Pauze = true;
      AddMessageLog("Started: " + DateTime.Now.ToString());
    }

    /// <summary>
    /// Sets up the collapsible log panel: one image when expanded, another when collapsed, and a
    /// corner switch that toggles between them.
    /// </summary>
    void InitLogging()
    {
      _logging = true;
      _loggingin = GameFrameworkStatics.GetEmbeddedBitmap(".logging_in.gif");
      _logginginposition = new Rectangle(0, Maths.ParseInt(FormDimensions.Height * 0.00416), Maths.ParseInt(FormDimensions.Width * 0.0375), Maths.ParseInt(FormDimensions.Height * 0.13541));
      _loggintextposition = new Rectangle(Maths.ParseInt(FormDimensions.Width * 0.045), Maths.ParseInt(FormDimensions.Height * 0.012), Maths.ParseInt(FormDimensions.Width * 0.41625), Maths.ParseInt(FormDimensions.Height * 0.1166));
      _loggingout = GameFrameworkStatics.GetEmbeddedBitmap(".logging_out.gif");

      _loggingoutposition = new Rectangle(0, Maths.ParseInt(FormDimensions.Height * 0.00416), Maths.ParseInt(FormDimensions.Width * 0.4625), Maths.ParseInt(FormDimensions.Height * 0.13541));

      _loggingswitchposition = new Rectangle(0, 0, Maths.ParseInt(FormDimensions.Width * 0.05), Maths.ParseInt(FormDimensions.Height * 0.12));
      _loggingswitch = new Menuitem("logging", _loggingswitchposition, MenuItemAction.OpenMenupage) { Text = "" };
      _loggingswitch.actionhandler += _loggingswitch_actionhandler;
      // The switch is added both to the form's Menuitems and to _buttons, so the game's button
      // handler can also reach it by the name "logging".
      Menuitems.Add(_loggingswitch);
      _buttons.Add("logging",_loggingswitch);
    }

    Menuitem _loggingswitch;
    Rectangle _loggingswitchposition;
    bool _logging = true;
    Bitmap _loggingin;
    Rectangle _logginginposition;
    Bitmap _loggingout;
    Rectangle _loggingoutposition;
    Rectangle _loggintextposition;
    Font _loggingfont = new Font(FontFamily.GenericSerif, 6, FontStyle.Regular);
    SolidBrush _loggingfontbrush = new SolidBrush(Color.White);
    /// <summary>
    /// Every log line since the table opened; only the last few are drawn, and all are written out
    /// on quit when saving is on.
    /// </summary>
    ArrayList _logs = new ArrayList();

    private void _loggingswitch_actionhandler(string name)
    {
      _logging = !_logging;
    }
    /// <summary>
    /// Hands the pressed deal, draw or ok name to the game and hides that button until PokerGame
    /// re-enables it through _pg_gamebuttonhandler.
    /// </summary>
    private void button_actionhandler(string name)
    {
      _pg.actions_card_start(name);
      _buttons[name].Active = false;
    }

    void _pg_gamebuttonhandler(string buttonname)
    {
      // Names the form has no button for are ignored rather than throwing.
      if (!_buttons.ContainsKey(buttonname)) return;
      _buttons[buttonname].Active = true;
    }

    void _pg_playsoundhandler(string sound)
    {
      PlaySound(sound);
    }

    void _pg_logmessageactionhandler(string message)
    {
      AddMessageLog(message);
    }

    /// <summary>
    /// An empty or null message hides the score message; any other text replaces its content and
    /// shows it.
    /// </summary>
    void _pg_gamemessageactionhandler(string message)
    {
      if (_message == null) _message = new ScoreMessage(_messageposition, ".background.scoremessage.gif");
      if (string.IsNullOrEmpty(message)) _message.Active = false;
      else
      {
        _message.SetTextMargin(5);
        _message.Message = message;
        _message.Active = true;
      }
   }

    /// <summary>
    /// generate menuitems
    /// </summary>
    private Menuitem GenerateMenuitem(string name, string text, Rectangle position)
    {
      // Active and passive colours are the same, so a button's state shows only by whether it is
      // drawn; every button starts inactive.
      Menuitem mi = new Menuitem(name, position, MenuItemAction.OpenMenupage)
      {
        Text = text,
        Bounceamount = 0,
        Font = _scorefont
      };
      mi.actionhandler += button_actionhandler;
      mi.SetTextAlignment( Alignment.Center);
      mi.ActiveColor = Color.FromArgb(43,144,49);
      mi.PassiveColor = Color.FromArgb(43,144,49);
      mi.Active = false;
      return mi;
    }
    private ActionButton GenerateOption(string name, string text,Rectangle position)
    {
      ActionButton mi = new ActionButton(name, position, MenuItemAction.OpenMenupage)
      {
        Text = text,
        Active = false,
        Font = _scorefont,
        Format = new StringFormat{  Alignment = StringAlignment.Center}
      };
      // Taps on these buttons go straight to PokerGame with the button's name, such as "fold" or
      // "raise_" plus an amount.
      mi.actionhandler += _pg.actionbutton_actionhandler;
      mi.ActiveColor = Color.FromArgb(43, 144, 49);
      mi.PassiveColor = Color.FromArgb(43, 144, 49);

      return mi;
    }

    public override void Act()
    {
      // The order matters: players act first, then the game checks whether the next card step is
      // due; any of the three conditions skips the whole tick.
      if (_pg.Pauze || _pg.GameState == Gamestate.NewDeck) return; 
      if (_pg.Waitforthinkingplayers) return;
      _pg.actions_player();
      _pg.actions_card_checknext();
 

      Changed = true;
    }


    #region drawing

    /// <summary>
    /// Paints in layers: pot and bet text, cards, the button bar, players, the message, then
    /// buttons and the log on top.
    /// </summary>
    public override void DrawActions(Graphics g)
    {
      g.DrawString("Pot $ " + _pg.Pot, _scorefont, _scorebrush, _scorePosition, _scorealignment);
      // The bet line is shown only while a bet is open, that is above zero.
      if (_pg.BetCurrent > 0) g.DrawString("Bet $ " + _pg.BetCurrent, _betfont, _scorebrush, _betPosition, _scorealignment);


      foreach (var card in _pg.PlayingCards) card.Draw(g);
      // These are deferred LINQ queries, so they are re-evaluated on each Count, ToList and
      // foreach against the game's current options.
      var items = _pg.PlayerDescissionOptions.Where(po => po.Value).Select(po=>po.Key);
      var menuitems = _buttons.Values.Where(b => b.Active);
      var itemsraise = _pg.PlayerRaiseOptions.Where(po => po.Value).Select(po => po.Key);
      // The button bar background is drawn only when at least one decision, menu or raise button
      // will appear.
      if(items.Count() > 0 || menuitems.Count() >0 || itemsraise.Count() > 0) g.DrawImage(playeractionsbackground,playeractionbackgrounddimensions,0,0,playeractionsbackground.Width,playeractionsbackground.Height,GraphicsUnit.Pixel,GameFrameworkStatics.GameImageAttributes);
      foreach (PokerPlayer pl in _pg.Players) pl.Draw(g);

      // Layout is recomputed only when the game flags a change, and the flag is cleared so the
      // work is not repeated every frame.
      if(_pg.PlayerOptionsChanged)
      {
        UpdatePlayerOptionsPositions(items.ToList());
        _pg.PlayerOptionsChanged = false;
      }

      if(_pg.PlayerRaiseOptionsChanged)
      {
        UpdatePlayerRaiseOptionsPositions(itemsraise.ToList());
        _pg.PlayerRaiseOptionsChanged = false;
      }
  
      if (_message != null && _message.Active) _message.Draw(g);
      // Each active decision key must have an entry in _actionbuttons, because the dictionary
      // indexer throws for a missing key.
      foreach (string s in items)
      {
        _actionbuttons[s].Draw(g);
      }
      foreach (var mi in menuitems) mi.Draw(g);
      // Raise buttons are looked up under "raise_" plus the option name, matching how
      // UpdatePlayerRaiseOptionsPositions stores them.
      foreach (var s in itemsraise)
      {
        _actionbuttons["raise_" + s].Draw(g);
      }
      if(_logging)
      {
        g.DrawImage(_loggingout,_loggingoutposition,0,0,_loggingout.Width,_loggingout.Height,GraphicsUnit.Pixel,GameFrameworkStatics.GameImageAttributes);
        StringBuilder sb = new StringBuilder();
        // Shows the last three log lines, or five in debug mode; debug mode also stretches the
        // text area to the full form height and leaves it that way.
        int amount = 3;
        if(GameFrameworkStatics.DebugMode)
        {
          _loggintextposition.Height = FormDimensions.Height;
          amount = 5;
        }
        for(int i = (_logs.Count - amount);i < _logs.Count;i++ )
        {
          if (i < 0) continue;
          sb.AppendLine(_logs[i].ToString());
        }

        g.DrawString(sb.ToString(), _loggingfont, _loggingfontbrush, _loggintextposition);
      }else
      {
        g.DrawImage(_loggingin, _logginginposition, 0, 0, _loggingin.Width, _loggingin.Height, GraphicsUnit.Pixel, GameFrameworkStatics.GameImageAttributes);
      }
      Changed = false;
    }

    #endregion drawing

    public override void WindowFocusChanged(bool hasfocus)
    {
      // Regaining focus shows a welcome-back pop-up, which pauses the game until its button is
      // tapped; losing focus only pauses.
      if(hasfocus)
      {
        AddGameMessage("welcomeback.gif", "welcomeback");
        
      }
      else
      {
        if(_pg != null) _pg.Pauze = true;
      }
    }

    /// <summary>
    /// Also called by PokerGame through gamelargemessageactionhandler; the pop-up's single button
    /// sends buttonname to messagebox_actionhandler, and the game stays paused until a handled name
    /// resumes or quits it.
    /// </summary>
    private void AddGameMessage(string bitmapname, string buttonname)
    {
      GameMessage gm = new GameMessage(bitmapname, FormDimensions) { Active = true ,TextPosition = FormDimensions,Text = ""};
      Rectangle dimensions = new Rectangle(Maths.ParseInt(FormDimensions.Width * 0.3525), Maths.ParseInt(FormDimensions.Height * 0.652), Maths.ParseInt(FormDimensions.Width * 0.30125), Maths.ParseInt(FormDimensions.Height * 0.158));
      Menuitem mi = new Menuitem(buttonname,dimensions, MenuItemAction.OpenMenupage);
      mi.Text = "";
      mi.actionhandler += messagebox_actionhandler;
      gm.MenuItems.Add(mi);
      Message = gm;
      Changed = true;
      _pg.Pauze = true;
    }
    /// <summary>
    /// Splits the full width evenly between raise buttons: with three options on 800 pixels each is
    /// 266 wide, at x 0, 266 and 532, and the integer division leaves two pixels unused.
    /// </summary>
    private void UpdatePlayerRaiseOptionsPositions(List<string> items)
    {
      if (items.Count == 0) return;
      int buttons = items.Count;
      int itemswidth = Maths.ParseInt(FormDimensions.Width / buttons);
      int x = 0;
      ActionButton mi;
      foreach (string item in items)
      {
        if(!_actionbuttons.ContainsKey(item))
        {
             // Only Y and Height come from _buttonposition; X and Width are replaced on the next
             // line.
             mi = GenerateOption("raise_" + item, item.ToUpper(), _buttonposition);
      
              mi.Position = new Rectangle { X =x, Y = mi.Position.Y, Width = itemswidth, Height = mi.Position.Height };
              mi.Active = true;
              _actionbuttons["raise_" + item] = mi;
 
        }
        // Every listed raise option is made active whether its button was just created or already
        // existed.
        _actionbuttons["raise_" + item].Active = true;
        x += itemswidth;          
      }
    }
    /// <summary>
    /// Resizes only the existing decision buttons whose keys are in items, in the dictionary's
    /// order rather than the order of items; an empty list leaves all positions as they are.
    /// </summary>
    private void UpdatePlayerOptionsPositions(List<string> items)
    {
      if (items.Count == 0) return;
      int buttons = items.Count;
      int itemswidth = Maths.ParseInt( FormDimensions.Width / buttons);
      int x = 0;
      foreach(Menuitem mi in _actionbuttons.Where(b=> items.Contains(b.Key)).Select(b=>b.Value))
      {
        mi.Position = new Rectangle { X = x, Y = mi.Position.Y, Width = itemswidth, Height = mi.Position.Height };
        x += itemswidth;
      }
    }


    private void _volumebutton_actionhandler(string name)
    {
      if (_currentvolume == SoundVolumes.HIGH)
      {
        _volumebutton.SetBitmap("speaker_off", Alignment.Right);
        _currentvolume = SoundVolumes.OFF;
      }
      else
      {
        _volumebutton.SetBitmap("speaker_on", Alignment.Right);
        _currentvolume = SoundVolumes.HIGH;
      }

      GameFrameworkStatics.Soundvolume = _currentvolume;
      Changed = true;
    }

    /// <summary>
    /// Shuts the table down: stops the game, writes the log to a timestamped file in the current
    /// directory when the "config_savelogfile" setting is "On", then empties the log.
    /// </summary>
    private void form_quit()
    {
      Initiated = false;
      _pg.Pauze = true;
      _pg.Initiated = false;
      AddMessageLog("Quit " + DateTime.Now.ToString());


      object logfile = GameFrameworkStatics.GetGameObject("config_savelogfile");
      if(logfile != null && logfile.ToString().Equals("On"))
      {
        string filename = "pokerlog_" + DateTime.Now.ToString("ddMMyy_HHmmss") + ".txt";
        using (var writer = new StreamWriter(filename))
        {
          foreach (string s in _logs.ToArray()) writer.WriteLine(s);
        }
      }
      _logs.Clear();

      // A qualifying score is stored and the high-score pop-up is shown, whose ok button later
      // goes on to the menu; otherwise the form goes to the menu at once.
      if(GameFrameworkStatics.Gamehighscores.CheckHighscore(GameFrameworkStatics.Gamescore._Score,10))
      {
        GameFrameworkStatics.Gamehighscores.AddScore(GameFrameworkStatics.Gamescore);
        GameFrameworkStatics.Gamehighscores.Reload();

          form_addgamemessage("highscoreentry.gif", "highscore_ok");
          PlaySound("score");
              
      }
      else
      {
          mi_actionhandler("menu");
      }
      Initiated = false;
    }
    /// <summary>
    /// Builds the same pop-up as AddGameMessage, with the same button rectangle, and likewise
    /// pauses the game.
    /// </summary>
    private void form_addgamemessage(string bitmapname, string buttonname)
    {
      GameMessage gm = new GameMessage(bitmapname, FormDimensions) { Active = true, TextPosition = FormDimensions, Text = "" };
      Rectangle dimensions = new Rectangle(Maths.ParseInt(FormDimensions.Width * 0.3525), Maths.ParseInt(FormDimensions.Height * 0.652), Maths.ParseInt(FormDimensions.Width * 0.30125), Maths.ParseInt(FormDimensions.Height * 0.158));
      Menuitem mi = new Menuitem(buttonname, dimensions, MenuItemAction.OpenMenupage);
      mi.Text = "";
      mi.actionhandler += messagebox_actionhandler;
      gm.MenuItems.Add(mi);
      Message = gm;
      Changed = true;
      _pg.Pauze = true;
    }

    private void menu_actionhandler(string name)
    {
      form_quit();
    }

    private void messagebox_actionhandler(string name)
    {
     // Names not listed here do nothing, so the pop-up stays open and the game stays paused.
     switch(name)
     {
       case "closegame":
      case "timesup":
           form_quit();
           break;
         case "highscore_ok":
           Message.Active = false;
           mi_actionhandler("menu");
           break;
         case "welcomeback":
           // Hiding the pop-up before unpausing lets MouseUp and DrawActions treat the table as
           // free again.
           Message.Active = false;
                _pg.Pauze = false;
           break;
     }
    }

     #region mouseaction
    public override void MouseUp(Point p)
    {
      // A tap while a message is shown reaches only the message.
      bool messageshown = Message != null && Message.Active;
      // The flag is read before base.MouseUp, so a tap whose handling hides the message is still
      // kept from the buttons beneath it.
      base.MouseUp(p);
      if (messageshown) return;
      // Hit-testing runs in draw order, from menu buttons to decision buttons to raise buttons,
      // and stops at the first hit, so overlapping buttons never both respond.
      foreach (Menuitem b in _buttons.Values.Where(b => b.Active))
      {
        if (b.Checkhit(p))
        {
          return;
        }
      }
      foreach (var po in _pg.PlayerDescissionOptions.Where(po => po.Value))
      {
        // Options without a matching button are skipped here rather than throwing.
        if (!_actionbuttons.ContainsKey(po.Key)) continue;
        if (_actionbuttons[po.Key].Checkhit(p))
        {
          Changed = true;
          return;
        }
          
      }
      foreach(var po in _pg.PlayerRaiseOptions.Where(po => po.Value))
      {
        if (!_actionbuttons.ContainsKey("raise_"+ po.Key)) continue;
        if(_actionbuttons["raise_" + po.Key].Checkhit(p))
        {
          Changed = true;
          return;
        }
          
      }

      // A tap that hit nothing requests a redraw only while the game is running.
      if (_pg.Pauze) return;
      Changed = true;
    }
    #endregion mouseaction

    /// <summary>
    /// Lines are appended without limit; the panel shows only the tail and form_quit clears the
    /// list.
    /// </summary>
    void AddMessageLog( string s)
    {
      _logs.Add(s);
    }

  }
}
