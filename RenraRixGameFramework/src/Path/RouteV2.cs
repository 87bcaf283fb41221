/*
 * Holds a PathRoute with a stored length in Size, which PathActions caches under "start > end"
 * keys. It is either built empty from two points and filled line by line, or taken from a finished
 * route.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace RenraRix.GameFramework.Path
{
    public class RouteV2 : PathRoute
    {
        #region Props
        private int _size;
        public int Size { get { return _size; } set { _size = value; } }
        #endregion
        public RouteV2(Point start, Point end)
        {
            this.StartGridPoint = start;
            this.EndGridPoint = end;
            this.Size = 0;
            this.Lines = new List<PathLine>();
        }
        public RouteV2(PathRoute pr)
        {
            this.StartGridPoint = pr.StartGridPoint;
            this.EndGridPoint = pr.EndGridPoint;
            this.Lines = pr.Lines;
            // Here Size comes from GetRouteLength; routes from the other constructor get Size from
            // their caller.
            this.Size = pr.GetRouteLength();
        }
    }
}
