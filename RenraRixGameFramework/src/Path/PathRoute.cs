/*
 * Models a route between two grid points as an ordered list of PathLine segments plus nested child
 * routes. The route's length is the sum of each segment's GetSize. ToString shows the first and
 * last segments with that length, and CleanUp recurses through the inner routes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace RenraRix.GameFramework.Path {
    public class PathRoute {
        private Point _startGridPoint;
        private Point _endGridPoint;
        private List<PathLine> _lines;
        private List<PathRoute> _innerRoutes;
        public Point StartGridPoint { get { return this._startGridPoint; } set { this._startGridPoint = value; } }
        public Point EndGridPoint { get { return this._endGridPoint; } set { this._endGridPoint = value; } }
        public List<PathLine> Lines { get { return this._lines; } set { this._lines = value; } }
        /// <summary>
        /// Both lists start empty, not null, so the loops below work at once, though the setters
        /// can still replace them.
        /// </summary>
        public PathRoute() {
            this.Lines = new List<PathLine>();
            this.InnerRoutes = new List<PathRoute>();
        }
        public List<PathRoute> InnerRoutes { get { return this._innerRoutes; } set { this._innerRoutes = value; } }
        /// <summary>
        /// An empty Lines list gives 0. Segments of size 3 and 4 give 7.
        /// </summary>
        public Int32 GetRouteLength() {
            Int32 totalLength = 0;
            foreach (PathLine line in this.Lines) {
                totalLength += line.GetSize();
            }
            return totalLength;
        }
        public override String ToString() {
            // Lines must hold at least one segment, or Lines[0] throws. With a single segment,
            // that segment is printed on both sides of ">".
            return this.Lines[0].ToString() + " > " + this.Lines[this.Lines.Count - 1].ToString() + " # Length: " + GetRouteLength();
        }
        /// <summary>
        /// Walks the inner routes depth-first. A route with no inner routes returns at once.
        /// </summary>
        public void CleanUp() {
            foreach (PathRoute route in this.InnerRoutes) {
                route.CleanUp();
            }
        }
    }
}
