/*
 * Declares a Menuitem subclass that adds nothing and hands its name, bounds and action to the
 * base.
 */
namespace PokerTwist.Poker
{
    using RenraRix.GameFramework;
    using System.Drawing;

    internal class ActionButton : Menuitem
    {
        public ActionButton(string name, Rectangle dimensions, MenuItemAction ia) : base(name, dimensions, ia)
        {
        }
    }
}
