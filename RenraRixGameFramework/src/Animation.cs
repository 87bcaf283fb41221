/*
 * Moves a level element toward an end point by a fixed step on each UpdateElementPosition call,
 * and snaps it onto the end point once it has passed it. The constructor turns Vertical or
 * Horizontal into a compass direction. AddDelay holds the movement back until a Windows Forms
 * timer finds the delay elapsed and sets Started.
 */
using System;
using System.Drawing;

namespace RenraRix.GameFramework
{
    public class Animation
    {
        /// <summary>
        /// is de beweging al gedaan, is verplaatster naar de eindpositie?
        /// </summary>
        /// <value><c>true</c> if done; otherwise, <c>false</c>.</value>
        public bool Done { get; set; }
        /// <summary>
        /// Set by the constructor; AddDelay clears it and the timer sets it again, and
        /// UpdateElementPosition skips all movement while it is false.
        /// </summary>
        public bool Started { get; set; }

        private Point _startposition;
        private Point _endposition;
        private int _speed;
        private TimeSpan _delay;
        private DateTime _start;
        private System.Windows.Forms.Timer _timer;

        private MovingDirection _direction;

        public Animation(Point start, Point end, MovingDirection direction, int speed)
        {
            _startposition = start;
            _endposition   = end;
            _direction     = direction;
            _speed         = speed;
            Started        = true;
            // The start point is used only to pick the direction: start Y 100 and end Y 40 gives
            // North.
            if(_direction==MovingDirection.Vertical) _direction = (_startposition.Y < _endposition.Y) ? MovingDirection.South : MovingDirection.North;
            if (_direction == MovingDirection.Horizontal) _direction = (_startposition.X < _endposition.X) ? MovingDirection.East : MovingDirection.West;
        }

        public void AddDelay(TimeSpan ts)
        {
            Started = false;
            _start = DateTime.Now;
            _delay = ts;
            _timer = new System.Windows.Forms.Timer();
            // Ticks every 50 ms on the UI message loop, so Started turns true up to about one
            // interval after the delay ends.
            _timer.Interval = 50;
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Enabled = true;
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            // Once the delay is over the timer has done its work and is released.
            if ((DateTime.Now - _start) > _delay)
            {
                this.Started = true;
                _timer.Enabled = false;
                _timer.Dispose();
            }
        }

        public void UpdateElementPosition(LevelElement le)
        {
            // Done is set only after the element passes the end: Y 100, end 80, speed 10 steps to
            // 90, then 80, then 70, which snaps back to 80.
            if (Done || !Started) return;
            switch (_direction)
            {
                case MovingDirection.North:
                    le.UpdatePositionByVector(new Point(0, -_speed));
                    if (le.ElementPosition.Y < _endposition.Y) { Done = true; le.UpdatePosition(_endposition); }
                    break;
                case MovingDirection.South:
                    le.UpdatePositionByVector(new Point(0, _speed));
                    if (le.ElementPosition.Y > _endposition.Y) { Done = true; le.UpdatePosition(_endposition); }
                    break;
                case MovingDirection.West:
                    le.UpdatePositionByVector(new Point(-_speed, 0));
                    if (le.ElementPosition.X < _endposition.X) { Done = true; le.UpdatePosition(_endposition); }
                    break;
                case MovingDirection.East:
                    le.UpdatePositionByVector(new Point(_speed, 0));
                    if (le.ElementPosition.X > _endposition.X) { Done = true; le.UpdatePosition(_endposition); }
                    break;
                    

            }
        }
    }
}
