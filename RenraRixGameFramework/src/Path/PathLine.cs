using System;
using System.Collections.Generic;
using System.Drawing;

namespace RenraRix.GameFramework.Path
{
    /// <summary>
    /// A straight run of grid cells from a start cell to an end cell, with its ends in pixels.
    /// </summary>
    public class PathLine
    {
        private Point _startGridPoint;
        private Point _endGridPoint;
        private Point _endPosition;
        private Rectangle _position;
        private List<Point> _gridPositions;

        public Point StartGridPoint { get { return this._startGridPoint; } }
        public Point EndGridPoint { get { return this._endGridPoint; } }
        public Point EndPosition { get { return this._endPosition; } }
        /// <summary>
        /// Every grid cell from start to end, in order, both ends included.
        /// </summary>
        public List<Point> GridPositions { get { return this._gridPositions; } }
        /// <summary>
        /// The pixel area the line's cells cover; the midpoint is half a cell.
        /// </summary>
        public Rectangle Position { get { return this._position; } }

        /// <summary>
        /// The colour names how the line would be drawn; nothing here draws it.
        /// </summary>
        public PathLine(Point startGridPoint, Point endGridPoint, Point startPosition, Point endPosition, Point midpoint, Color color)
            : this(startGridPoint, endGridPoint, startPosition, endPosition, midpoint)
        {
        }

        public PathLine(Point startGridPoint, Point endGridPoint, Point startPosition, Point endPosition, Point midpoint)
        {
            this._startGridPoint = startGridPoint;
            this._endGridPoint = endGridPoint;
            this._endPosition = endPosition;
            this._position = new Rectangle(Math.Min(startPosition.X, endPosition.X),
                                           Math.Min(startPosition.Y, endPosition.Y),
                                           Math.Abs(endPosition.X - startPosition.X) + midpoint.X * 2,
                                           Math.Abs(endPosition.Y - startPosition.Y) + midpoint.Y * 2);
            this._gridPositions = new List<Point>();
            Point p = startGridPoint;
            this._gridPositions.Add(p);
            while (p != endGridPoint)
            {
                if (p.X != endGridPoint.X) p.X += Math.Sign(endGridPoint.X - p.X);
                else p.Y += Math.Sign(endGridPoint.Y - p.Y);
                this._gridPositions.Add(p);
            }
        }

        /// <summary>
        /// The length in grid positions.
        /// </summary>
        public int GetSize()
        {
            return this._gridPositions.Count;
        }

        public override string ToString()
        {
            return this._startGridPoint.X + "|" + this._startGridPoint.Y + " - " + this._endGridPoint.X + "|" + this._endGridPoint.Y;
        }
    }
}
