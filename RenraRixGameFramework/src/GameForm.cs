/*
 * Base class for one game screen that keeps its backgrounds, level elements, menu items and an
 * optional message, and draws them in layers. Draw calls Init on the first frame, then paints
 * backgrounds, level elements, the subclass hook DrawActions, menu items and finally an active
 * message, so each later layer covers the earlier ones. Act advances the level elements each tick.
 * Form switching, quitting, sound and vibration are passed on through events to whatever
 * subscribes to them. Subclasses fill in behaviour by overriding the virtual hooks.
 */
using System.Collections.Generic;
using RenraRix.GameFramework.Message;


#region used namespaces

using System;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace RenraRix.GameFramework
{
	public class GameForm
	{
		#region private variables

		/// <summary>
		/// Signatures for the events the form raises; the looping-sound pair uses the returned Guid
		/// to identify a sound later.
		/// </summary>
		public delegate void switchform ( string formname );
		public delegate void quitgame ( string formname );
		public delegate void addformcontrol(Control c);
		public delegate void PlaySoundHandler(string name);
		public delegate Guid PlayLoopingSoundHandler(string name);
		public delegate void StopLoopingSoundHandler(Guid id);
		public delegate void RestartLoopingSoundHandler(Guid id);
		public delegate void VibrateHandler();

		#endregion

		#region public variables

		/// <summary>
		/// Drawn in list order, so the first background added ends up at the bottom.
		/// </summary>
		public List<Background> _backgrounds;
		private List<LevelElement> _levelelements;
		private Rectangle formdimensions;
		#endregion

		#region Properties

		public Rectangle FormDimensions
		{
			get { return this.formdimensions; }
			set { this.formdimensions = value; }
		}

		private string name;
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Set true by Init, MouseUp and a form switch; nothing in this class sets it back to
		/// false.
		/// </summary>
		private bool changed;
		public bool Changed
		{
			get { return this.changed; }
			set { this.changed = value; }
		}

		/// <summary>
		/// Draw checks this flag and calls Init once if it is still false.
		/// </summary>
		private bool initiated;
		public bool Initiated
		{
			get { return this.initiated; }
			set { this.initiated = value; }
		}

		private bool backgroundtransition;
		public bool BackgroundTransition
		{
			get { return this.backgroundtransition; }
			set { this.backgroundtransition = value; }
		}

		private GameMessage message;
		public GameMessage Message
		{
			get { return this.message; }
			set { this.message = value; }
		}

		private List<Menuitem> menuitems;
		public List<Menuitem> Menuitems 
		{
			get { return this.menuitems; } 
			set { this.menuitems = value; }
		}
		#endregion

		#region Private Events

		public virtual event switchform switchformhandler;
		public virtual event quitgame quitgamehandler;
		public virtual event addformcontrol addformcontrolhandler;
		public event PlaySoundHandler playsoundhandler;
		public event PlayLoopingSoundHandler playloopingsoundhandler;
		public event StopLoopingSoundHandler stoploopingsoundhandler;
		public event RestartLoopingSoundHandler restartloopingsoundhandler;
		public event VibrateHandler vibrationhandler;
		
		#endregion

		#region public functions

		/// <summary>
		/// Every list is created here, so Draw, Act and MouseUp can loop over them before anything
		/// has been added.
		/// </summary>
		public GameForm(Rectangle formdimensions)
		{
			this.FormDimensions = formdimensions;
			this.Name = string.Empty;
			this.Menuitems = new List<Menuitem>();
			this._levelelements = new List<LevelElement>();
			this._backgrounds = new List<Background>();
		}


		/// <summary>
		/// The level element list is replaced with a new empty one here. Elements added before the
		/// first Draw are therefore dropped, so an override should add its elements after calling
		/// base.Init.
		/// </summary>
		public virtual void Init()
		{
			this.Initiated = true;
			this.Changed = true;
			this._levelelements = new List<LevelElement>();
		}

		/// <summary>
		/// Creates a background the size of the form. Horizontal movement also sets MovingWest and
		/// vertical movement sets MovingNorth, while None sets neither, so that background stays
		/// still.
		/// </summary>
		public virtual void InitBackground(string filename,
										   MovingDirection md,
										   MovingAction ma)
		{
			Background background1 = new Background(FormDimensions.Width,FormDimensions.Height,1,1,this.FormDimensions,filename);
			background1.SetMoving(md, ma);
			if (md == MovingDirection.Horizontal)
				background1.MovingWest = true;
			if (md == MovingDirection.Vertical)
				background1.MovingNorth = true;
			if (_backgrounds == null)
				_backgrounds = new List<Background>();
			_backgrounds.Add(background1);
        }

		/// <summary>
		/// Creates a background that does not move.
		/// </summary>
		public virtual void InitBackground(string filename)
		{
			this.InitBackground(filename,MovingDirection.None,MovingAction.Stop);
		}
		
		/// <summary>
		/// Adds a plain colour fill over rectangle r instead of an image.
		/// </summary>
		public void InitBackground(Color c , Rectangle r)
		{
		    this._backgrounds.Add(new Background() { BackgroundColor = c, GameArea = r });
		}

		public virtual void Draw(Graphics g)
		{
			if(!this.Initiated)
				this.Init();
			
			if (this._backgrounds != null)
			{
				foreach (Background background in _backgrounds)
				{
                    // Null entries in the public list are skipped rather than drawn.
                    if(background != null)
					    background.Draw(g);
				}
			}			

			foreach (LevelElement le in _levelelements)
			{
				le.Draw(g);
			}

			// Subclass hook, drawn above the level elements but below the menu items and the
			// message.
			DrawActions(g);

			foreach (Menuitem mi in Menuitems)
			{
				mi.Draw(g);
			}

			if (Message != null && Message.Active)
			{
				Message.Draw(g);
			}
		}
		
		public virtual void DrawActions(Graphics g)
		{
			 
		}

		public virtual void Act()
		{
			foreach (LevelElement le in _levelelements)
			{
				le.Act();
			}
		}

		/// <summary>
		/// Only FormChange and Quitgame items are connected to this form's events. Other action
		/// types are just stored and drawn.
		/// </summary>
		public void AddMenuItem(Menuitem mi)
		{
			if (this.Menuitems == null)
				Menuitems = new List<Menuitem>();
			
			if(mi.Itemaction == MenuItemAction.FormChange)
				mi.actionhandler	+= new Menuitem.ActionHandler(mi_actionhandler);
			if(mi.Itemaction == MenuItemAction.Quitgame)	
				mi.actionhandler	+= new Menuitem.ActionHandler(mi_quitgamehandler);
			
			Menuitems.Add(mi);
		}

		public void AddLevelElement(LevelElement le)
		{
			if (this._levelelements == null)
				this._levelelements = new List<LevelElement>();
			// A null element is ignored, but the list is still created first.
			if (le == null)
				return;
			_levelelements.Add(le);
		}

		public virtual void Exit()
		{
			 
		}
		#endregion

		#region eventhandlers
		/// <summary>
		/// Passes the target form name to the switchformhandler subscriber, then marks the form as
		/// changed.
		/// </summary>
		public void mi_actionhandler(string name)
		{
			this.switchformhandler(name);
			this.Changed = true;
		}
		
		public void mi_quitgamehandler(string name)
		{
			this.quitgamehandler(name);
		}
		
		/// <summary>
		/// A key release without a speed defaults to a speed of 1.
		/// </summary>
		public virtual void KeyUp(GameFormKeys key)
		{
			this.KeyUp(key, 1);
		}

		public virtual void KeyUp(GameFormKeys key, double speed)
		{
			
		}
		
		public void RestartSound(Guid id)
		{
			this.restartloopingsoundhandler(id);
		}
		
		public void StopSound(Guid id)
		{
			this.stoploopingsoundhandler(id);
		}
		
		/// <summary>
		/// Must have an .mp3 and .ogg of the system and set build action on all platforms content.
		/// Finally use the exact filename without the extendtion (.mp3) .
		/// Make sure that the android platform has its canplay settings on true.
		/// </summary>
		/// <param name="name">Filename</param>
		/// <returns>Sound unique id. Can be used to stop thé sound. </returns>
		public Guid PlayLoopingSound(string name)
		{
			return this.playloopingsoundhandler(name);
		}
		
		public void Vibrate()
		{
			this.vibrationhandler();
		}
		
		/// <summary>
		/// Must have an .mp3 and .ogg of the system and set build action on all platforms content.
		/// Finally use the exact filename without the extendtion (.mp3) .
		/// Make sure that the android platform has its canplay settings on true.
		/// </summary>
		/// <param name="name">Filename</param>
		public void PlaySound(string name)
		{
			this.playsoundhandler(name);
		}

		#endregion

		#region inputhandlers

		/// <summary>
		/// Menu items are checked in list order, and the loop stops at the first one Checkhit
		/// reports as hit, so with overlapping items only the earliest one reacts. An active
		/// message gets the click whether or not a menu item was hit.
		/// </summary>
		public virtual  void MouseUp(Point p)
		{
			this.Changed = true;
			if (this.Menuitems != null)
			{
				foreach (Menuitem mi in this.Menuitems)
				{
					if (mi.Checkhit(p))
					{
						break;
					}
				}
			}

			if (Message != null && Message.Active)
			{
				Message.MouseUp(p);
			}
		}

		/// <summary>
		/// Empty input hooks for subclasses to override.
		/// </summary>
		public virtual void MouseDown(Point p)
		{
			 
		}

		public virtual void MouseMove(Point p)
		{

		}
		public virtual void DoubleClick(Point p)
		{
			 
		}
		
		/// <summary>
		/// Called when the window gains or loses focus; the base version does nothing.
		/// </summary>
		public virtual void WindowFocusChanged(Boolean hasfocus)
		{
			
		}
		#endregion

	}

}
