using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RenraRix.GameFramework;
using RenraRix.Games.PokerTwist;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenraRixGames.Tests
{
    /// <summary>
    /// The game's window as Program starts it, with the screens and the mouse open to the tests.
    /// </summary>
    internal class TestGame : Game
    {
        public string ActiveName { get { return _activeform; } }

        public GameForm Screen(string name)
        {
            return _forms[name];
        }

        /// <summary>
        /// A tap: the mouse goes down and up at the point, as on the phone's screen.
        /// </summary>
        public void Tap(Point p)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        /// <summary>
        /// The window gets focus back, after it lost focus first when lost is set. Without a window
        /// manager, as under Xvfb, Mono raises GotFocus and no Activated.
        /// </summary>
        public void Activate(bool lost)
        {
            if (lost)
                OnLostFocus(System.EventArgs.Empty);
            OnGotFocus(System.EventArgs.Empty);
        }

        /// <summary>
        /// Paints the active screen once, as the window does.
        /// </summary>
        public void PaintScreen()
        {
            using (Bitmap b = new Bitmap(800, 480))
            using (Graphics g = Graphics.FromImage(b))
            {
                _forms[_activeform].Draw(g);
            }
        }

        public static Point Center(Rectangle r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
