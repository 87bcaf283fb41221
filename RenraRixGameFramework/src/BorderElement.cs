using System.Drawing;

namespace RenraRix.GameFramework
{
    /// <summary>
    /// Raamobject voor het level, begeet een area (x,y,width,height) voor het totale level object
    /// Levelelement kan wel in de border element zitten, maar wordt in principe herkent als een 'game-boundary'
    /// </summary>
    public class BorderElement:LevelElement
    {
        /// <summary>
        /// Stores the border width; the rectangle itself goes to LevelElement as the element's
        /// area.
        /// </summary>
        private int _bordersize=1;
        public BorderElement(Rectangle formdimensions, int size):base(formdimensions)
        {
            _bordersize = size;

        }
    }
}
